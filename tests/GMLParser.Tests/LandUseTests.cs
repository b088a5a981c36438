/*
 * Checks how land uses nested in parcels are written to F_PARCEL_LAND_USE and F_AREA_USE_DIC, and
 * that a land use the database refuses throws without blocking a later import on the same base
 * manager.
 */
using LorleVik.GMLParser;
using Npgsql;
using Xunit;

namespace GMLParser.Tests
{
    public class LandUseTests : ImportTest
    {
        [Fact]
        public void LandUsesAreNumberedPerParcelAndTheirCodesAddedToTheDictionaryOnce()
        {
            Import(Gml("landuse", District("141201_1.0001", "Stara Wieś"), LandRegisterUnit("jrg", "141201_1.0001.G1", "7"),
                Parcel("p1", "141201_1.0001.1", "jrg", LandUse("R-R", "IV", "IV", "0.1"), LandUse("Ł", "Ł", "XX", "0.2")),
                Parcel("p2", "141201_1.0001.2", "jrg", LandUse("R", "IV", "IIIa", "0.05")),
                Parcel("p3", "141201_1.0001.3", "jrg", LandUse("", "", "I", "0.3"))));

            // SHAPE_NR restarts at 1 in each parcel, and p3's land use with empty OFU and OZU
            // gives no row. R-R with IV and R with IV both give R-IV, which enters the dictionary
            // only once.
            Assert.Equal(new[]
                {
                    new object[] { 1, 1, "IV", "R-IV", 0.1f },
                    new object[] { 1, 2, null, "Ł", 0.2f },
                    new object[] { 2, 1, "IIIa", "R-IV", 0.05f },
                },
                Rows("SELECT PARCEL_INT_NUM, SHAPE_NR, SOIL_QUALITY_CD, AREA_USE_CD, LAND_USE_AREA FROM F_PARCEL_LAND_USE "
                    + "ORDER BY PARCEL_INT_NUM, SHAPE_NR"));
            Assert.Equal(new[] { new object[] { "R-IV", "R-IV", (short)1 }, new object[] { "Ł", "Ł", (short)2 } },
                Rows("SELECT AREA_USE_CD, AREA_USE_NAME, AREA_USE_NR FROM F_AREA_USE_DIC ORDER BY AREA_USE_NR"));
            Assert.False(Utils.countParcelLandUs);
        }

        [Fact]
        public void ALandUseTheDatabaseRefusesLeavesTheConnectionFreeForTheNextImport()
        {
            // The added check makes an area of 5 fail inside the import, while an area of 0.5
            // passes.
            BaseManager.Connection.ExecuteNonQuery("ALTER TABLE F_PARCEL_LAND_USE ADD CHECK (LAND_USE_AREA < 1)");
            string district = District("141201_1.0001", "Stara Wieś"), unit = LandRegisterUnit("jrg", "141201_1.0001.G1", "7");

            Assert.Throws<PostgresException>(() => Import(Gml("refused", district, unit,
                Parcel("p1", "141201_1.0001.1", "jrg", LandUse("R", "IV", "IV", "5")))));
            // Runs on the same base manager after the failure; afterwards only the accepted row is
            // expected.
            Import(Gml("accepted", district, unit, Parcel("p1", "141201_1.0001.1", "jrg", LandUse("R", "IV", "IV", "0.5"))));

            Assert.Equal(new[] { new object[] { 1, 1, "R-IV", 0.5f } },
                Rows("SELECT PARCEL_INT_NUM, SHAPE_NR, AREA_USE_CD, LAND_USE_AREA FROM F_PARCEL_LAND_USE"));
        }
    }
}
