/*
 * Stores one community, keyed by county, district, municipality and community codes, in the
 * database, but only when it is not already there. The constructor keeps the codes, the name and
 * the manager. SaveToDB first runs a lookup built from the four codes. It inserts a row that also
 * carries the name only when that lookup returns nothing.
 */
using TalvaVo.DBManager;

namespace LorleVik.GMLParser
{
    public class Community
    {
        private string countyCd;
        private string districtCd;
        private string municipalityCd;
        private string communityCd;
        private string communityName;
        private IDBMBaseManager baseManager;

        public Community(IDBMBaseManager baseManager, string countyCd, string districtCd, string municipalityCd, 
            string communityCd, string communityName)
        {
            this.baseManager = baseManager;
            this.countyCd = countyCd;
            this.districtCd = districtCd;
            this.municipalityCd = municipalityCd;
            this.communityCd = communityCd;
            this.communityName = communityName;
        }

        public void SaveToDB()
        {
            string selSql = string.Format(GMLParserSqls.SELECT_COMMUNITY_CD_FROM_F_COMMUNITY, 
                baseManager.StringToSql(countyCd), baseManager.StringToSql(districtCd),
                baseManager.StringToSql(municipalityCd), baseManager.StringToSql(communityCd));
            using (var rd = baseManager.Connection.ExecuteReader(selSql))
            {
                // Only whether a first row exists matters; its columns are never read, and the
                // insert runs while this reader is still open.
                if (!rd.Read())
                {
                    string sql = string.Format(GMLParserSqls.INSERT_INTO_F_COMMUNITY,
                        baseManager.StringToSql(countyCd),
                        baseManager.StringToSql(districtCd), baseManager.StringToSql(municipalityCd),
                        baseManager.StringToSql(communityCd), baseManager.StringToSql(communityName));
                    baseManager.Connection.ExecuteNonQuery(sql);
                }
            }
        }
    }
}
