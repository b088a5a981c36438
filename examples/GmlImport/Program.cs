// Does the host program's part: hands the import a base manager for the tax database named by
// GMLPARSER_DB and the GML files given as arguments, and prints its progress.
using System;
using TalvaVo.DBManager;

namespace GmlImport
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string connectionString = Environment.GetEnvironmentVariable("GMLPARSER_DB")
                ?? "Host=127.0.0.1;Port=5432;Database=gmlparser;Username=gmlparser;Password=gmlparser";
            using (var baseManager = new DBMPostgresManager(connectionString))
            {
                var parser = new LorleVik.GMLParser.GMLParser(baseManager, args);
                parser.GMLImportProgressChange += (sender, e) =>
                    Console.WriteLine(e.ProgressValue + "/" + e.Maximum + " " + e.ProgressInfo);
                parser.ParseFiles();
            }
        }
    }
}
