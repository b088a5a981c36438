/*
 * Represents one address's share (numerator over denominator) in a parcel and inserts it into
 * V_PARCEL_PARTICIPATION in a single statement, with no lookup or transaction.
 */
using TalvaVo.DBManager;

namespace LorleVik.GMLParser
{
    public class ParcelParticipation
    {
        private int addrNr;
        private int parcelIntNum;
        private int partNumerator;
        private int partDenominator;
        /// <summary>
        /// May be null; it is passed as is to NumericToSql.
        /// </summary>
        private int? secondAddrNr;
        private string cwd;
        private IDBMBaseManager baseManager;

        public ParcelParticipation(IDBMBaseManager baseManager, int addrNr, int parcelIntNum, int partNumerator, int partDenominator, int? secondAddrNr, string cwd)
        {
            this.baseManager = baseManager;
            this.addrNr = addrNr;
            this.parcelIntNum = parcelIntNum;
            this.partNumerator = partNumerator;
            this.partDenominator = partDenominator;
            this.secondAddrNr = secondAddrNr;
            this.cwd = cwd;
        }

        public void SaveToDB()
        {
            // Each call inserts a new row, so calling it twice stores the share twice.
            string strSql = string.Format(GMLParserSqls.INSERT_INTO_V_PARCEL_PARTICIPATION, baseManager.NumericToSql(addrNr), baseManager.NumericToSql(parcelIntNum), baseManager.NumericToSql(partNumerator), baseManager.NumericToSql(partDenominator), baseManager.NumericToSql(secondAddrNr), baseManager.StringToSql(cwd));
            baseManager.Connection.ExecuteNonQuery(strSql);
        }
    }
}
