/*
 * Static SQL templates used by the parser classes. Each template uses composite-format
 * placeholders ({0}, {1}, …) that callers fill with string.Format, using values already turned
 * into SQL literals. The MAX queries support number allocation: the caller adds 1 to the result
 * and falls back to 1 when the result is NULL. The templates cover communities, parcels, land use,
 * the area-use dictionary, addresses, participations and a log table.
 */
namespace LorleVik.GMLParser
{
    public class GMLParserSqls
    {
        public GMLParserSqls() { }

        /// <summary>
        /// Existence check keyed on all four codes; a returned row means the community is already
        /// stored.
        /// </summary>
        public static readonly string SELECT_COMMUNITY_CD_FROM_F_COMMUNITY = @"SELECT COMMUNITY_CD FROM F_COMMUNITY
            WHERE COUNTY_CD = {0}
            AND DISTRICT_CD = {1}
            AND MUNICIPALITY_CD = {2}
            AND COMMUNITY_CD = {3};";
        public static readonly string INSERT_INTO_F_COMMUNITY = @"INSERT INTO F_COMMUNITY
            (COUNTY_CD,
            DISTRICT_CD,
            MUNICIPALITY_CD,
            COMMUNITY_CD,
            COMMUNITY_NAME)
            VALUES ({0}, {1}, {2}, {3}, {4});";

        /// <summary>
        /// Parcel numbers are global across F_PARCEL, unlike shape numbers, which are counted per
        /// parcel.
        /// </summary>
        public static readonly string SELECT_MAX_PARCEL_INT_NUM = "SELECT MAX(PARCEL_INT_NUM) FROM F_PARCEL;";
        /// <summary>
        /// Ten placeholders, whose order must match the column list.
        /// </summary>
        public static readonly string INSERT_INTO_F_PARCEL = @"INSERT INTO F_PARCEL
            (PARCEL_INT_NUM,
            PARCEL_NR,
            COUNTY_CD,
            DISTRICT_CD,
            MUNICIPALITY_CD,
            COMMUNITY_CD,
            PARCEL_AREA,
            LAND_REGISTER_NR,
            PARCEL_ADD_INFO,
            OWNERSHIP_CD)
            VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9});";

        public static readonly string INSERT_INTO_F_PARCEL_LAND_USE = @"INSERT INTO F_PARCEL_LAND_USE
            (PARCEL_INT_NUM,
            SHAPE_NR,
            SOIL_QUALITY_CD,
            AREA_USE_CD,
            LAND_USE_AREA)
            VALUES ({0}, {1}, {2}, {3}, {4});";

        /// <summary>
        /// Scoped to one parcel, so shape numbers restart at 1 for each parcel.
        /// </summary>
        public static readonly string SELECT_MAX_SHAPE_NR_FOR_PARCEL_INT_NUM = "SELECT MAX(SHAPE_NR) FROM F_PARCEL_LAND_USE WHERE PARCEL_INT_NUM = {0};";
        public static readonly string SELECT_AREA_USE_CD_FROM_F_AREA_USE_DIC = "SELECT AREA_USE_CD FROM F_AREA_USE_DIC WHERE AREA_USE_CD = {0};";
        public static readonly string SELECT_MAX_AREA_USE_NR = "SELECT MAX(AREA_USE_NR) FROM F_AREA_USE_DIC;";

        public static readonly string INSERT_INTO_F_AREA_USE_DIC = @"INSERT INTO F_AREA_USE_DIC
            (AREA_USE_CD,
            AREA_USE_NAME,
            AREA_USE_NR)
            VALUES ({0}, {1}, {2});";

        public static readonly string SELECT_MAX_ADDR_NR = "SELECT MAX(ADDR_NR) FROM V_ADDRESS;";
        /// <summary>
        /// Each optional column matches either on equality or when both the column and the argument
        /// are NULL, so every placeholder after {0} is filled twice with the same literal; NAME_1
        /// uses plain equality only, so a NULL name is never matched.
        /// </summary>
        public static readonly string SELECT_ADDR_NR_FROM_V_ADDRESS = @"SELECT ADDR_NR FROM V_ADDRESS
            WHERE (NAME_1 = {0})
            AND (NAME_2 = {1} OR (NAME_2 IS NULL AND {1} IS NULL))
            AND (PLACE = {2} OR (PLACE IS NULL AND {2} IS NULL))
            AND (STREET = {3} OR (STREET IS NULL AND {3} IS NULL))
            AND (POST_CD = {4} OR (POST_CD IS NULL AND {4} IS NULL))
            AND (STAT_INFO = {5} OR (STAT_INFO IS NULL AND {5} IS NULL))
            AND (TAX_NR = {6} OR (TAX_NR IS NULL AND {6} IS NULL));";

        /// <summary>
        /// Eleven placeholders, {0} being the preallocated ADDR_NR.
        /// </summary>
        public static readonly string INSERT_INTO_V_ADDRESS = @"INSERT INTO V_ADDRESS
            (ADDR_NR,
            NAME_1,
            NAME_2,
            PLACE,
            STREET,
            POST_CD,
            STAT_INFO,
            TAX_NR,
            ADDR_GRP_FL,
            STATUS_OWNER_CD,
            SUB_OWNER_CD)
            VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10});";

        public static readonly string INSERT_INTO_V_PARCEL_PARTICIPATION = @"INSERT INTO V_PARCEL_PARTICIPATION
            (ADDR_NR,
            PARCEL_INT_NUM,
            PART_NUMERATOR,
            PART_DENOMINATOR,
            SECOND_ADDR_NR,
            CWD)
            VALUES ({0}, {1}, {2}, {3}, {4}, {5});";

        /// <summary>
        /// Log row keyed by session and file name.
        /// </summary>
        public static readonly string INSERT_INTO_FX_SWDE_LOG = @"INSERT INTO FX_SWDE_LOG
            (SESSION_ID,
            FILE_NAME,
            OBJECT_TYPE,
            PARCEL_INT_NUM,
            DZE_IDD,
            DESCRIPTION)
            VALUES ({0}, {1}, {2}, {3}, {4}, {5});";

        /// <summary>
        /// Extends the participation insert with status owner, sub-owner and percent columns,
        /// giving nine placeholders.
        /// </summary>
        public static readonly string INSERT_INTO_V_PARCEL_PARTICIPATION_SUB_OWNER = @"INSERT INTO V_PARCEL_PARTICIPATION_SUB_OWNER
            (ADDR_NR,
            PARCEL_INT_NUM,
            PART_NUMERATOR,
            PART_DENOMINATOR,
            SECOND_ADDR_NR,
            CWD,
            STATUS_OWNER_CD,
            SUB_OWNER_CD,
            PART_PERCENT)
            VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8});";
    }
}
