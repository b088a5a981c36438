/*
 * Writes one log row per LogError call, with fixed source and extension values beside the caller's
 * file name, parcel number, identifier and description.
 */
using TalvaVo.DBManager;

namespace LorleVik.GMLParser
{
    public class ErrorLogger
    {
        private IDBMBaseManager baseManager;

        public ErrorLogger(IDBMBaseManager baseManager)
        {
            this.baseManager = baseManager;
        }

        /// <summary>
        /// parcelIntNum may be null for errors not tied to a parcel; it is handed to NumericToSql
        /// unchanged.
        /// </summary>
        public void LogError(string fileName, int? parcelIntNum, string dzIdd, string description)
        {
            string source = "GML";
            string extension = "gml";
            string sql = string.Format(GMLParserSqls.INSERT_INTO_FX_SWDE_LOG, 
                baseManager.StringToSql(source), 
                baseManager.StringToSql(fileName), baseManager.StringToSql(extension), 
                baseManager.NumericToSql(parcelIntNum), baseManager.StringToSql(dzIdd), 
                baseManager.StringToSql(description));
            baseManager.Connection.ExecuteNonQuery(sql);
        }
    }
}
