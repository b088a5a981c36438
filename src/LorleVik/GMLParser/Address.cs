/*
 * Holds one owner or address record and stores it in V_ADDRESS through the shared base manager.
 * SaveToDB first looks for an existing row matching seven of the fields and reuses its number; if
 * none is found, it inserts a new row numbered one above the current maximum. Every value is
 * converted to a SQL literal by StringToSql or NumericToSql before being formatted into the
 * templates from GMLParserSqls. AddrNr stays 0 until SaveToDB has run.
 */
using System;
using TalvaVo.DBManager;
using System.Data;

namespace LorleVik.GMLParser
{
    public class Address
    {
        private int addrNr = 0;
        private string name1 = null;
        private string name2 = null;
        private string place = null;
        private string street = null;
        private string postCd = null;
        private string statInfo = null;
        private string taxNr = null;
        private string addrGrpFl = null;
        private string statusOwnerCd = null;
        private string subOwnerCd = null;
        private IDBMBaseManager baseManager = null;

        public int AddrNr
        {
            get
            {
                return addrNr;
            }
        }

        public string StatusOwnerCd
        {
            get
            {
                return statusOwnerCd;
            }
        }

        public Address(IDBMBaseManager baseManager, string name1, string name2, string place, string street, string postCd, string statInfo, string taxNr, string addrGrpFl, string statusOwnerCd, string subOwnerCd)
        {
            this.baseManager = baseManager;
            this.name1 = name1;
            this.name2 = name2;
            this.place = place;
            this.street = street;
            this.postCd = postCd;
            this.statInfo = statInfo;
            this.taxNr = taxNr;
            this.addrGrpFl = addrGrpFl;
            this.statusOwnerCd = statusOwnerCd;
            this.subOwnerCd = subOwnerCd;
        }

        /// <summary>
        /// True only when place, street and postal code are all null or empty; names, tax number
        /// and the other fields are not considered.
        /// </summary>
        public bool HasNoAddress()
        {
            return string.IsNullOrEmpty(place) && string.IsNullOrEmpty(street) && string.IsNullOrEmpty(postCd);
        }

        public void SaveToDB()
        {
            // The lookup compares only name1 through taxNr, so records that differ only in
            // addrGrpFl, statusOwnerCd or subOwnerCd resolve to the same ADDR_NR.
            string strSql = string.Format(GMLParserSqls.SELECT_ADDR_NR_FROM_V_ADDRESS, baseManager.StringToSql(name1), baseManager.StringToSql(name2),
                    baseManager.StringToSql(place), baseManager.StringToSql(street), baseManager.StringToSql(postCd), baseManager.StringToSql(statInfo), baseManager.StringToSql(taxNr));
            object objScalar = baseManager.Connection.ExecuteScalar(strSql);
            // Null means the query returned no row; DBNull means the column held NULL.
            if (objScalar != DBNull.Value && objScalar != null)
            {
                // Unboxing with (int) requires the provider to return the value as Int32 exactly,
                // otherwise it throws InvalidCastException.
                addrNr = (int)objScalar;
            }
            else
            {
                using IDbTransaction dbTransaction = baseManager.Connection.BeginTransaction();

                // Starting value for an empty table, where MAX returns NULL; with a current
                // maximum of 41 the new number becomes 42.
                addrNr = 1;
                objScalar = baseManager.Connection.ExecuteScalar(GMLParserSqls.SELECT_MAX_ADDR_NR);
                if (objScalar != DBNull.Value && objScalar != null)
                    addrNr = (int)objScalar + 1;

                strSql = string.Format(GMLParserSqls.INSERT_INTO_V_ADDRESS, 
                    baseManager.NumericToSql(addrNr), baseManager.StringToSql(name1), baseManager.StringToSql(name2), baseManager.StringToSql(place), baseManager.StringToSql(street), baseManager.StringToSql(postCd), baseManager.StringToSql(statInfo), baseManager.StringToSql(taxNr), baseManager.StringToSql(addrGrpFl), baseManager.StringToSql(statusOwnerCd), baseManager.StringToSql(subOwnerCd));
                baseManager.Connection.ExecuteNonQuery(strSql);

                // If the insert throws, the using declaration disposes the transaction without
                // committing it.
                dbTransaction.Commit();
            }
        }
    }
}
