/*
 * Holds one parcel's codes, area, land register number and extra info, and inserts it as a new row
 * with a freshly numbered internal key. SaveToDB reads the current highest key, adds one, inserts
 * and commits inside a transaction. ParcelIntNum then exposes the number that was assigned.
 */
using System;
using System.Globalization;
using TalvaVo.DBManager;

namespace LorleVik.GMLParser
{
    public class Parcel
    {
        private string parcelNr;
        private string countyCd;
        private string districtCd;
        private string municipalityCd;
        private string communityCd;
        private float parcelArea;
        private string landRegisterNr;
        private string parcelAddInfo;
        private string ownershipCd;
        private IDBMBaseManager baseManager;
        public string ParcelNr { get { return parcelNr; } }
        /// <summary>
        /// -1 marks a parcel whose SaveToDB has not run yet.
        /// </summary>
        private int parcelIntNum = -1;
        public int ParcelIntNum { get { return parcelIntNum; } }

        public Parcel(IDBMBaseManager baseManager, string parcelNr, string countyCd, string districtCd, string municipalityCd, string communityCd, float parcelArea, string landRegisterNr, string parcelAddInfo, string ownershipCd)
        {
            this.baseManager = baseManager;
            this.parcelNr = parcelNr;
            this.countyCd = countyCd;
            this.districtCd = districtCd;
            this.municipalityCd = municipalityCd;
            this.communityCd = communityCd;
            this.parcelArea = parcelArea;
            this.landRegisterNr = landRegisterNr;
            this.parcelAddInfo = parcelAddInfo;
            this.ownershipCd = ownershipCd;
        }

        public void SaveToDB()
        {
            using (var sqlTr = baseManager.Connection.BeginTransaction())
            {
                // This is the key used when the table is empty: a null or DBNull maximum gives 1,
                // while a maximum of 41 gives 42.
                parcelIntNum = 1;
                object value = baseManager.Connection.ExecuteScalar(GMLParserSqls.SELECT_MAX_PARCEL_INT_NUM);
                if (value != DBNull.Value && value != null)
                    parcelIntNum = (int)value + 1;
                string sql = string.Format(CultureInfo.InvariantCulture, GMLParserSqls.INSERT_INTO_F_PARCEL,
                    baseManager.NumericToSql(parcelIntNum), baseManager.StringToSql(parcelNr), baseManager.StringToSql(countyCd),
                    baseManager.StringToSql(districtCd), baseManager.StringToSql(municipalityCd), baseManager.StringToSql(communityCd),
                    baseManager.NumericToSql(parcelArea), baseManager.StringToSql(landRegisterNr), baseManager.StringToSql(parcelAddInfo), 
                    baseManager.StringToSql(ownershipCd));
                baseManager.Connection.ExecuteNonQuery(sql);
                // If any earlier step throws, Commit is skipped and leaving the using block
                // disposes the uncommitted transaction.
                sqlTr.Commit();
            }
        }
    }
}
