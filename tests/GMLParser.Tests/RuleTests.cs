/*
 * Checks which sub-owner code an owner's status leads to, and how share fractions written with M
 * are read.
 */
using Xunit;

namespace GMLParser.Tests
{
    public class RuleTests : ImportTest
    {
        /// <summary>
        /// Statuses 1 and 99 both expect 10, and an empty status expects no code; the same code is
        /// expected in V_ADDRESS and in the participation view.
        /// </summary>
        [Theory]
        [InlineData("7", "01")]
        [InlineData("45", "02")]
        [InlineData("3", "03")]
        [InlineData("4", "04")]
        [InlineData("41", "07")]
        [InlineData("8", "09")]
        [InlineData("1", "10")]
        [InlineData("99", "10")]
        [InlineData("", null)]
        public void TheSubOwnerCodeFollowsTheOwnersStatus(string status, string subOwnerCd)
        {
            Import(Gml("status", OneParcel(), Share("s1", "jrg", "person", "1", "1"), Person("person", "Nowak", "Jan", status)));

            Assert.Equal(new[] { new object[] { subOwnerCd } }, Rows("SELECT SUB_OWNER_CD FROM V_ADDRESS"));
            Assert.Equal(new[] { new object[] { subOwnerCd } }, Rows("SELECT SUB_OWNER_CD FROM V_PARCEL_PARTICIPATION_SUB_OWNER"));
        }

        [Fact]
        public void AnOwnershipShareWrittenWithMIsReadAsItsNumbers()
        {
            // M1 and 2M are expected to be read as 1 and 2, which gives 50 percent.
            Import(Gml("m", OneParcel(), Share("s1", "jrg", "person", "M1", "2M"), Person("person", "Nowak", "Jan", "7")));

            Assert.Equal(new[] { new object[] { 1, 2, 50f } },
                Rows("SELECT PART_NUMERATOR, PART_DENOMINATOR, PART_PERCENT FROM V_PARCEL_PARTICIPATION_SUB_OWNER"));
        }
    }
}
