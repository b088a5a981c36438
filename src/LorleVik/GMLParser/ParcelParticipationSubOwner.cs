/*
 * Inserts one row that links an address number to a parcel's internal number. The row carries an
 * ownership share, given both as numerator over denominator and as a percentage, plus status and
 * sub-owner codes. Each SaveToDB call runs a single insert with no existence check, so a second
 * call issues a second insert.
 */
using TalvaVo.DBManager;

namespace LorleVik.GMLParser
{
    public class ParcelParticipationSubOwner
    {
        private int addrNr;
        private int parcelIntNum;
        private int partNumerator;
        private int partDenominator;
        /// <summary>
        /// Nullable for rows with no second address; it is handed to NumericToSql as is.
        /// </summary>
        private int? secondAddrNr;
        private string cwd;
        private string statusOwnerCd;
        private string subOwnerCd;
        private float partPercent;
        private IDBMBaseManager baseManager;

        public ParcelParticipationSubOwner(IDBMBaseManager baseManager, int addrNr, int parcelIntNum, int partNumerator,
            int partDenominator, int? secondAddrNr, string cwd, string statusOwnerCd, string subOwnerCd, 
            float partPercent)
        {
            this.baseManager = baseManager;
            this.addrNr = addrNr;
            this.parcelIntNum = parcelIntNum;
            this.partNumerator = partNumerator;
            this.partDenominator = partDenominator;
            this.secondAddrNr = secondAddrNr;
            this.cwd = cwd;
            this.statusOwnerCd = statusOwnerCd;
            this.subOwnerCd = subOwnerCd;
            this.partPercent = partPercent;
        }

        public void SaveToDB()
        {
            // The share is written as given, with no check that numerator, denominator and percent
            // agree or that the denominator is nonzero.
            string sql = string.Format(GMLParserSqls.INSERT_INTO_V_PARCEL_PARTICIPATION_SUB_OWNER,
                baseManager.NumericToSql(addrNr), baseManager.NumericToSql(parcelIntNum), 
                baseManager.NumericToSql(partNumerator), baseManager.NumericToSql(partDenominator),
                baseManager.NumericToSql(secondAddrNr), baseManager.StringToSql(cwd),
                baseManager.StringToSql(statusOwnerCd), baseManager.StringToSql(subOwnerCd),
                baseManager.NumericToSql(partPercent));
            baseManager.Connection.ExecuteNonQuery(sql);
        }
    }
}
