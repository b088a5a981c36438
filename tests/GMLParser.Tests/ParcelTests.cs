/*
 * Imports one district, one land register unit and two parcels, then checks the district row in
 * F_COMMUNITY and the numbered parcel rows in F_PARCEL.
 */
using Xunit;

namespace GMLParser.Tests
{
    public class ParcelTests : ImportTest
    {
        [Fact]
        public void EveryParcelIsNumberedFromOneAndItsRegistryDistrictIsWrittenOnce()
        {
            Import(Gml("parcels",
                District("141201_1.0001", "Stara Wieś"),
                LandRegisterUnit("jrg", "141201_1.0001.G12", "7"),
                Parcel("p1", "141201_1.0001.12/3", "jrg"),
                Feature("EGB_DzialkaEwidencyjna", "p2", El("idDzialki", "141201_1.0001.15"),
                    El("poleEwidencyjne", "1.5"), Link("JRG2", "jrg"))));

            // The expected codes split 141201_1.0001 into 14, 12, 011 and 0001, and there is only
            // one row even though both parcels lie in the district.
            Assert.Equal(new[] { new object[] { "14", "12", "011", "0001", "Stara Wieś" } },
                Rows("SELECT COUNTY_CD, DISTRICT_CD, MUNICIPALITY_CD, COMMUNITY_CD, COMMUNITY_NAME FROM F_COMMUNITY"));
            // PARCEL_NR and LAND_REGISTER_NR are expected as the part after the last dot of
            // idDzialki and of idJednostkiRejestrowej, for example 12/3 and G12.
            Assert.Equal(new[]
                {
                    new object[] { 1, "12/3", "14", "12", "011", "0001", 0.25f, "G12", "7" },
                    new object[] { 2, "15", "14", "12", "011", "0001", 1.5f, "G12", "7" },
                },
                Rows("SELECT PARCEL_INT_NUM, PARCEL_NR, COUNTY_CD, DISTRICT_CD, MUNICIPALITY_CD, COMMUNITY_CD, "
                    + "PARCEL_AREA, LAND_REGISTER_NR, OWNERSHIP_CD FROM F_PARCEL ORDER BY PARCEL_INT_NUM"));
        }
    }
}
