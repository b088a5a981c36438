/*
 * Imports owners of every kind that a share can point to and checks the rows of V_ADDRESS and both
 * participation views; a second test checks that holding shares are written beside ownership
 * shares with their own CWD. Both tests use a single land register unit, so every share applies to
 * each of its parcels.
 */
using System.Linq;
using Xunit;

namespace GMLParser.Tests
{
    public class OwnerTests : ImportTest
    {
        [Fact]
        public void EveryKindOfOwnerGetsItsAddressesAndShares()
        {
            // Five shares cover a person, an institution, a marriage, a group and a land
            // community, and several subjects point to the same address feature.
            Import(Gml("owners", District("141201_1.0001", "Stara Wieś"), LandRegisterUnit("jrg", "141201_1.0001.G1", "7"),
                Parcel("p1", "141201_1.0001.1", "jrg"), Parcel("p2", "141201_1.0001.2", "jrg"),
                Share("s1", "jrg", "person", "1", "4"), Share("s2", "jrg", "inst", "1", "4"), Share("s3", "jrg", "marriage", "1", "4"),
                Share("s4", "jrg", "group", "1", "8"), Share("s5", "jrg", "community", "1", "8"),
                Person("person", "Nowak", "Jan", "7", Link("adresZameldowania", "a1")),
                Address("EGB_AdresPodmiotu", "a1", "Grójec", "Polna", "4", "05-600"),
                Institution("inst", "Gmina Grójec", "123456789", "41", Link("adresSiedziby", "a2")),
                Address("EGB_AdresPodmiotu", "a2", "Grójec", "Rynek", "1", "05-600"),
                Feature("EGB_Malzenstwo", "marriage", Link("osobaFizyczna2", "husband"), Link("osobaFizyczna3", "wife")),
                Person("husband", "Wiśniewski", "Adam", "7", Link("adresStalegoPobytu", "a3")),
                Person("wife", "Wiśniewska", "Ewa", "7", Link("adresZameldowania", "a3")),
                Address("EGB_AdresPodmiotu", "a3", "Mogielnica", "Leśna", "2", "05-640"),
                Feature("EGB_PodmiotGrupowy", "group", El("nazwaPelna", "Współwłaściciele"), Link("instytucja", "coop"),
                    Link("osobaFizyczna4", "member")),
                Institution("coop", "Spółdzielnia", "987654321", "45", Link("adresSiedziby", "a2")),
                Person("member", "Lis", "Piotr", "7", Link("adresZameldowania", "a1")),
                Feature("EGB_WspolnotaGruntowa", "community", El("nazwa", "Wspólnota Stara Wieś"), El("status", "8"),
                    Link("spolkaZarzadzajaca", "manager")),
                Institution("manager", "Spółka Wspólnoty", "111111111", "3", Link("adresSiedziby", "a4")),
                Address("EGB_AdresPodmiotu", "a4", "Stara Wieś", "Główna", "10", "05-601")));

            // Addresses are numbered in feature order, one per subject even where address features
            // repeat. The marriage gives both spouses, the group gives its institution and its
            // member instead of itself, and the community gives its own name with its managing
            // institution's address. Institutions carry their regon in STAT_INFO.
            Assert.Equal(new[]
                {
                    new object[] { 1, "Nowak", "Jan", "Grójec", "Polna 4", "05-600", null, "OF" },
                    new object[] { 2, "Gmina Grójec", null, "Grójec", "Rynek 1", "05-600", "123456789", "OP" },
                    new object[] { 3, "Wiśniewski", "Adam", "Mogielnica", "Leśna 2", "05-640", null, "OF" },
                    new object[] { 4, "Wiśniewska", "Ewa", "Mogielnica", "Leśna 2", "05-640", null, "OF" },
                    new object[] { 5, "Spółdzielnia", null, "Grójec", "Rynek 1", "05-600", "987654321", "OP" },
                    new object[] { 6, "Lis", "Piotr", "Grójec", "Polna 4", "05-600", null, "OF" },
                    new object[] { 7, "Wspólnota Stara Wieś", null, "Stara Wieś", "Główna 10", "05-601", null, "OP" },
                },
                Rows("SELECT ADDR_NR, NAME_1, NAME_2, PLACE, STREET, POST_CD, STAT_INFO, ADDR_GRP_FL FROM V_ADDRESS ORDER BY ADDR_NR"));

            // Each row is one share, in the columns from ADDR_NR to PART_PERCENT. The marriage
            // share sits on the first spouse, with the second spouse in SECOND_ADDR_NR. Each group
            // member gets the group's full 1/8, and the community keeps its own status 8 rather
            // than the manager's.
            object[][] shares =
            {
                new object[] { 1, 1, 4, null, "7", "01", 25f },
                new object[] { 2, 1, 4, null, "41", "07", 25f },
                new object[] { 3, 1, 4, 4, "7", "01", 25f },
                new object[] { 5, 1, 8, null, "45", "02", 12.5f },
                new object[] { 6, 1, 8, null, "7", "01", 12.5f },
                new object[] { 7, 1, 8, null, "8", "09", 12.5f },
            };
            // Both parcels of the land register unit get every share, in the order of the addresses.
            object[][] Expected(int columns) => new[] { 1, 2 }.SelectMany(parcel => shares.Select(
                share => new object[] { parcel, "WL" }.Concat(share.Take(columns)).ToArray())).ToArray();
            // Expected(4) keeps the columns up to SECOND_ADDR_NR, so parcel 2's first row is 2,
            // WL, 1, 1, 4 and null.
            Assert.Equal(Expected(4),
                Rows("SELECT PARCEL_INT_NUM, CWD, ADDR_NR, PART_NUMERATOR, PART_DENOMINATOR, SECOND_ADDR_NR "
                    + "FROM V_PARCEL_PARTICIPATION ORDER BY PARCEL_INT_NUM, ADDR_NR"));
            // Expected(7) adds STATUS_OWNER_CD, SUB_OWNER_CD and PART_PERCENT, with the percent
            // expected as the fraction times 100, so 1/8 gives 12.5.
            Assert.Equal(Expected(7),
                Rows("SELECT PARCEL_INT_NUM, CWD, ADDR_NR, PART_NUMERATOR, PART_DENOMINATOR, SECOND_ADDR_NR, STATUS_OWNER_CD, "
                    + "SUB_OWNER_CD, PART_PERCENT FROM V_PARCEL_PARTICIPATION_SUB_OWNER ORDER BY PARCEL_INT_NUM, ADDR_NR"));
        }

        [Fact]
        public void HoldingSharesAreWrittenWithCwdWD()
        {
            // The owner's 1/1 is expected with WL and 100 percent, and the holder's 1/2 with WD
            // and 50 percent.
            Import(Gml("holders", OneParcel(), Share("s1", "jrg", "owner", "1", "1"), Holding("h1", "jrg", "holder", "1", "2"),
                Person("owner", "Nowak", "Jan", "7"), Person("holder", "Lis", "Piotr", "7")));

            Assert.Equal(new[] { new object[] { "Nowak", 1, 1, "WL" }, new object[] { "Lis", 1, 2, "WD" } },
                Rows("SELECT a.NAME_1, p.PART_NUMERATOR, p.PART_DENOMINATOR, p.CWD FROM V_PARCEL_PARTICIPATION p "
                    + "JOIN V_ADDRESS a ON a.ADDR_NR = p.ADDR_NR ORDER BY p.ADDR_NR"));
            Assert.Equal(new[] { new object[] { "WL", 100f }, new object[] { "WD", 50f } },
                Rows("SELECT CWD, PART_PERCENT FROM V_PARCEL_PARTICIPATION_SUB_OWNER ORDER BY ADDR_NR"));
        }
    }
}
