/*
 * Checks how a natural person's two-part surname, two first names and registered address are
 * written to V_ADDRESS.
 */
using Xunit;

namespace GMLParser.Tests
{
    public class NaturalPersonTests : ImportTest
    {
        [Fact]
        public void NameAndStreetAreJoinedAndARegisteredAddressIsFound()
        {
            Import(Gml("person", OneParcel(), Share("s1", "jrg", "person", "1", "1"),
                Person("person", "Kowalska", "Anna", "7", El("drugiCzlonNazwiska", "Nowak"), El("drugieImie", "Maria"),
                    Link("adresZameldowania", "home")),
                Feature("EGB_AdresZameldowania", "home", El("kodPocztowy", "00-001"), El("miejscowosc", "Warszawa"),
                    El("ulica", "Długa"), El("numerPorzadkowy", "5"), El("numerLokalu", "2"))));

            // The expected values join the two surnames with a hyphen and the two first names with
            // a space, and write the street, house number and flat number as street house/flat.
            Assert.Equal(new[] { new object[] { "Kowalska-Nowak", "Anna Maria", "Warszawa", "Długa 5/2", "00-001" } },
                Rows("SELECT NAME_1, NAME_2, PLACE, STREET, POST_CD FROM V_ADDRESS"));
        }
    }
}
