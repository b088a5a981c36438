/*
 * Records every progress event of a two-file import in the order it is raised and compares them
 * with the expected values and texts.
 */
using System.Collections.Generic;
using Xunit;

namespace GMLParser.Tests
{
    public class ProgressTests : ImportTest
    {
        [Fact]
        public void ProgressReportsEachStageAndEndsAt100()
        {
            var parser = Parser(Gml("first", OneParcel()), Gml("second", OneParcel()));
            var events = new List<(int, string)>();
            parser.GMLImportProgressChange += (sender, e) => events.Add((e.ProgressValue, e.ProgressInfo));

            parser.ParseFiles();

            // The first three events come before any file is read; each file then adds half of
            // 100, so the first file ends at 50 and the second at 100.
            Assert.Equal(new[]
                {
                    (0, "Przygotowanie dokumentów"),
                    (5, "Parsowanie"),
                    (0, "Czyszczenie tabel"),
                    (0, "Odczyt danych GML z pliku first"),
                    (50, "Odczyt danych GML z pliku first"),
                    (50, "Odczytano dane GML z pliku first"),
                    (50, "Odczyt danych GML z pliku second"),
                    (100, "Odczyt danych GML z pliku second"),
                    (100, "Odczytano dane GML z pliku second"),
                },
                events);
        }
    }
}
