/*
 * Imports one file that holds an unreadable parcel and two owner problems, and checks that each
 * problem lands in FX_SWDE_LOG while the readable parcels and the owner are still written.
 */
using Xunit;

namespace GMLParser.Tests
{
    public class ErrorLogTests : ImportTest
    {
        [Fact]
        public void UnreadableParcelsAndOwnersAreLoggedAndTheImportGoesOn()
        {
            string file = Gml("errors", District("141201_1.0001", "Stara Wieś"),
                LandRegisterUnit("jrg1", "141201_1.0001.G1", "7"), LandRegisterUnit("jrg2", "141201_1.0001.G2", "7"),
                Parcel("empty", "", "jrg1"), Parcel("p1", "141201_1.0001.1", "jrg1"), Parcel("p2", "141201_1.0001.2", "jrg2"),
                Share("s1", "jrg1", "inst", "1", "1"), Institution("inst", "Gmina Grójec", "123456789", "41"));
            Import(file);

            // The parcel with an empty idDzialki is logged with a null number and DZE_IDD and
            // takes no parcel number, so p1 and p2 stay 1 and 2; p1's unit has an institution
            // without an address, and p2's unit has no share at all.
            Assert.Equal(new[]
                {
                    new object[] { "GML", file, "gml", null, null, "Nie znaleziono numeru TERYT" },
                    new object[] { "GML", file, "gml", 1, "1", "Nie znalezniono adresu właściciela działki" },
                    new object[] { "GML", file, "gml", 2, "2", "Nie znaleziono podmiotu dla działki" },
                },
                Rows("SELECT SESSION_ID, FILE_NAME, OBJECT_TYPE, PARCEL_INT_NUM, DZE_IDD, DESCRIPTION FROM FX_SWDE_LOG "
                    + "ORDER BY PARCEL_INT_NUM NULLS FIRST"));
            Assert.Equal(new[] { new object[] { 1, "1" }, new object[] { 2, "2" } },
                Rows("SELECT PARCEL_INT_NUM, PARCEL_NR FROM F_PARCEL ORDER BY PARCEL_INT_NUM"));
            Assert.Equal(new[] { new object[] { "Gmina Grójec", null, null, null } },
                Rows("SELECT NAME_1, PLACE, STREET, POST_CD FROM V_ADDRESS"));
        }
    }
}
