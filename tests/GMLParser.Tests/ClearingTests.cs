/*
 * Imports two GML files one after another through the same base manager and checks what the
 * database holds after the second: its community, parcels, owners and log rows replace the first
 * file's, while the area use code that the first file added stays in F_AREA_USE_DIC.
 */
using Xunit;

namespace GMLParser.Tests
{
    public class ClearingTests : ImportTest
    {
        [Fact]
        public void ASecondImportLeavesOnlyItsOwnDataButKeepsTheAreaUseCodes()
        {
            // The first file has a land use on p1, and a share and a holding for a person; the
            // second has no land use and only a share for an institution without an address.
            Import(Gml("first", District("141201_1.0001", "Stara Wieś"), LandRegisterUnit("jrg", "141201_1.0001.G1", "7"),
                Parcel("p1", "141201_1.0001.1", "jrg", LandUse("R", "IV", "IV", "0.25")), Parcel("p2", "141201_1.0001.2", "none"),
                Share("s1", "jrg", "person", "1", "1"), Holding("h1", "jrg", "person", "1", "1"), Person("person", "Nowak", "Jan", "7")));
            Import(Gml("second", District("141201_1.0002", "Nowa Wieś"), LandRegisterUnit("jrg", "141201_1.0002.G5", "1"),
                Parcel("p1", "141201_1.0002.5", "jrg"), Parcel("p2", "141201_1.0002.6", "none"),
                Share("s1", "jrg", "inst", "1", "1"), Institution("inst", "Gmina Grójec", "123456789", "41")));

            Assert.Equal(new[] { new object[] { "0002" } }, Rows("SELECT COMMUNITY_CD FROM F_COMMUNITY"));
            Assert.Equal(new[] { new object[] { 1, "5" }, new object[] { 2, "6" } },
                Rows("SELECT PARCEL_INT_NUM, PARCEL_NR FROM F_PARCEL ORDER BY PARCEL_INT_NUM"));
            // Empty because only the first file had a land use, so none of its rows remain after
            // the second import.
            Assert.Empty(Rows("SELECT * FROM F_PARCEL_LAND_USE"));
            Assert.Equal(new[] { new object[] { "R-IV" } }, Rows("SELECT AREA_USE_CD FROM F_AREA_USE_DIC"));
            Assert.Equal(new[] { new object[] { 1, "Gmina Grójec" } }, Rows("SELECT ADDR_NR, NAME_1 FROM V_ADDRESS"));
            Assert.Equal(new[] { new object[] { 1, 1 } }, Rows("SELECT ADDR_NR, PARCEL_INT_NUM FROM V_PARCEL_PARTICIPATION"));
            Assert.Equal(new[] { new object[] { 1, 1 } }, Rows("SELECT ADDR_NR, PARCEL_INT_NUM FROM V_PARCEL_PARTICIPATION_SUB_OWNER"));
            Assert.Equal(new[] { new object[] { "5", "Nie znalezniono adresu właściciela działki" }, new object[] { "6", "Nie znaleziono podmiotu dla działki" } },
                Rows("SELECT DZE_IDD, DESCRIPTION FROM FX_SWDE_LOG ORDER BY DZE_IDD"));
        }
    }
}
