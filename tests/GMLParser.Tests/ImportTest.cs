/*
 * Gives each import test a temporary folder and two connections to the database: the base manager
 * that the parser writes through, and a plain Npgsql connection that Rows reads through. Tests
 * build GML features with the string helpers, join them into a file with Gml, import with Import
 * or Parser, and compare the results of Rows. xUnit builds a new instance for each test, so the
 * constructor and Dispose run around every test. The assembly attribute runs the tests one at a
 * time because they all share one database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Npgsql;
using TalvaVo.DBManager;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GMLParser.Tests
{
    /// <summary>
    /// Base of the import tests: each test gets the schema freshly loaded into the database named
    /// by GMLPARSER_DB, writes its own GML documents and imports them as the host program does.
    /// </summary>
    public abstract class ImportTest : IDisposable
    {
        /// <summary>
        /// Falls back to the same local connection string as the host example when the variable is
        /// unset.
        /// </summary>
        private static readonly string connectionString = Environment.GetEnvironmentVariable("GMLPARSER_DB")
            ?? "Host=127.0.0.1;Port=5432;Database=gmlparser;Username=gmlparser;Password=gmlparser";
        private readonly string folder = Directory.CreateTempSubdirectory("gmlparser").FullName;
        private readonly NpgsqlConnection reader = new NpgsqlConnection(connectionString);
        /// <summary>
        /// The manager opens its connection in its own constructor, and field initializers run
        /// before the constructor body, so the connection is already open when the schema is
        /// loaded.
        /// </summary>
        protected readonly DBMPostgresManager BaseManager = new DBMPostgresManager(connectionString);

        protected ImportTest()
        {
            // The whole schema.sql from the output folder runs as a single command.
            BaseManager.Connection.ExecuteNonQuery(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")));
            reader.Open();
        }

        public void Dispose()
        {
            // Both connections are closed before the folder and the GML files written into it are
            // deleted recursively.
            reader.Dispose();
            BaseManager.Dispose();
            Directory.Delete(folder, true);
        }

        protected LorleVik.GMLParser.GMLParser Parser(params string[] files)
        {
            return new LorleVik.GMLParser.GMLParser(BaseManager, files);
        }

        protected void Import(params string[] files)
        {
            Parser(files).ParseFiles();
        }

        /// <summary>The rows of a SELECT, with NULL as null.</summary>
        protected List<object[]> Rows(string sql)
        {
            using (var command = new NpgsqlCommand(sql, reader))
            {
                using (var rd = command.ExecuteReader())
                {
                    var rows = new List<object[]>();
                    while (rd.Read())
                    {
                        var row = new object[rd.FieldCount];
                        rd.GetValues(row);
                        // Only DBNull becomes null; other values keep the CLR types that Npgsql
                        // returns, which is why the expectations use int, float or short literals.
                        rows.Add(row.Select(v => v is DBNull ? null : v).ToArray());
                    }
                    return rows;
                }
            }
        }

        /// <summary>Writes a GML feature collection of the given features and returns its path.</summary>
        protected string Gml(string name, params string[] features)
        {
            // Using the same name twice in one test overwrites the earlier file.
            string path = Path.Combine(folder, name + ".gml");
            // The root element declares the gml, egb and xlink prefixes, so every helper below can
            // use them without declaring them.
            File.WriteAllText(path, "<gml:FeatureCollection xmlns:gml=\"http://www.opengis.net/gml/3.2\" "
                + "xmlns:egb=\"ewidencjaGruntowIBudynkow:1.0\" xmlns:xlink=\"http://www.w3.org/1999/xlink\">"
                + string.Concat(features) + "</gml:FeatureCollection>", Encoding.UTF8);
            return path;
        }

        private static string LocalId(string key)
        {
            // Pads the key with zeros to 36 characters, so "p1" gives 34 zeros followed by p1; a
            // key that is already 36 characters or longer is left unchanged.
            return key.PadLeft(36, '0');
        }

        /// <summary>The gml:id of the feature with the given key, which xlink:href references carry.</summary>
        protected static string Ref(string key)
        {
            // Feature puts this string in gml:id and Link puts it in xlink:href, so a link reaches
            // the feature whose key matches it.
            return "PL.PZGiK.1_" + LocalId(key);
        }

        protected static string Feature(string type, string key, params string[] body)
        {
            // Wraps each feature in gml:featureMember, with its idIIP identifier first and the
            // body elements after it in the given order.
            return "<gml:featureMember><egb:" + type + " gml:id=\"" + Ref(key) + "\"><egb:idIIP><egb:EGB_IdentyfikatorIIP>"
                + "<egb:lokalnyId>" + LocalId(key) + "</egb:lokalnyId><egb:przestrzenNazw>PL.PZGiK.1</egb:przestrzenNazw>"
                + "</egb:EGB_IdentyfikatorIIP></egb:idIIP>" + string.Concat(body) + "</egb:" + type + "></gml:featureMember>";
        }

        protected static string El(string name, string value)
        {
            // The value is inserted unescaped, so it must be plain text without XML markup
            // characters.
            return "<egb:" + name + ">" + value + "</egb:" + name + ">";
        }

        protected static string Link(string name, string key)
        {
            return "<egb:" + name + " xlink:href=\"" + Ref(key) + "\"/>";
        }

        protected static string District(string idObrebu, string name)
        {
            // The district's key is its own idObrebu, so its gml:id is derived from it.
            return Feature("EGB_ObrebEwidencyjny", idObrebu, El("idObrebu", idObrebu), El("nazwaWlasna", name));
        }

        protected static string LandRegisterUnit(string key, string id, string group)
        {
            return Feature("EGB_JednostkaRejestrowaGruntow", key, El("idJednostkiRejestrowej", id), El("grupaRejestrowa", group));
        }

        protected static string Parcel(string key, string idDzialki, string landRegisterUnit, params string[] more)
        {
            // The area is always 0.25; ParcelTests builds a parcel with Feature directly when it
            // needs another area. Extra elements such as LandUse follow the JRG2 link.
            return Feature("EGB_DzialkaEwidencyjna", key, El("idDzialki", idDzialki), El("poleEwidencyjne", "0.25"),
                Link("JRG2", landRegisterUnit), string.Concat(more));
        }

        /// <summary>A registry district with one land register unit "jrg" and its parcel "p1".</summary>
        protected static string OneParcel()
        {
            return District("141201_1.0001", "Stara Wieś") + LandRegisterUnit("jrg", "141201_1.0001.G1", "7")
                + Parcel("p1", "141201_1.0001.1", "jrg");
        }

        /// <summary>An ownership share (EGB_UdzialWeWlasnosci) of a subject in a land register unit.</summary>
        protected static string Share(string key, string landRegisterUnit, string subject, string numerator, string denominator)
        {
            // Links the share to the unit through przedmiotUdzialuWlasnosci and to the subject
            // through podmiotUdzialuWlasnosci; the subject may be a person, an institution or one
            // of the other subject features that OwnerTests uses.
            return Feature("EGB_UdzialWeWlasnosci", key, El("rodzajPrawa", "1"),
                El("licznikUlamkaOkreslajacegoWartoscUdzialu", numerator), El("mianownikUlamkaOkreslajacegoWartoscUdzialu", denominator),
                Link("przedmiotUdzialuWlasnosci", landRegisterUnit), Link("podmiotUdzialuWlasnosci", subject));
        }

        /// <summary>A holding share (EGB_UdzialWeWladaniu) of a subject in a land register unit.</summary>
        protected static string Holding(string key, string landRegisterUnit, string subject, string numerator, string denominator)
        {
            // Has the same shape as Share, but uses the holding element names and rodzajWladania
            // in place of rodzajPrawa.
            return Feature("EGB_UdzialWeWladaniu", key, El("rodzajWladania", "2"),
                El("licznikUlamkaOkreslajacegoWartoscUdzialu", numerator), El("mianownikUlamkaOkreslajacegoWartoscUdzialu", denominator),
                Link("przedmiotUdzialuWladania", landRegisterUnit), Link("podmiotUdzialuWeWladaniu", subject));
        }

        protected static string LandUse(string ofu, string ozu, string ozk, string area)
        {
            // Not a feature: this nested element has no id and goes among a Parcel's extra
            // elements.
            return "<egb:klasouzytek><egb:EGB_Klasouzytek>" + El("OFU", ofu) + El("OZU", ozu) + El("OZK", ozk)
                + El("powierzchnia", area) + "</egb:EGB_Klasouzytek></egb:klasouzytek>";
        }

        protected static string Institution(string key, string name, string regon, string status, params string[] more)
        {
            return Feature("EGB_Instytucja", key, El("nazwaPelna", name), El("regon", regon), El("status", status), string.Concat(more));
        }

        protected static string Person(string key, string surname, string firstName, string status, params string[] more)
        {
            return Feature("EGB_OsobaFizyczna", key, El("pierwszyCzlonNazwiska", surname), El("pierwszeImie", firstName),
                El("status", status), string.Concat(more));
        }

        protected static string Address(string type, string key, string place, string street, string house, string postCode)
        {
            // The type parameter chooses the address feature, so one helper serves the different
            // address kinds that owners link to.
            return Feature(type, key, El("miejscowosc", place), El("ulica", street), El("numerPorzadkowy", house),
                El("kodPocztowy", postCode));
        }
    }
}
