/*
 * Describes one land-use entry of a parcel and writes it inside one transaction. The constructor
 * builds the area-use code from ofu and ozu. SaveToDB takes the next shape number within the
 * parcel and adds the code to F_AREA_USE_DIC if it is missing. It then inserts the
 * F_PARCEL_LAND_USE row.
 */
using System;
using System.Linq;
using TalvaVo.DBManager;
using System.Data;

namespace LorleVik.GMLParser
{
    public class ParcelLandUse
    {
        private int parcelIntNum = 0;
        private int shapeNr = 0;
        private string soilQualityCd = null;
        private string areaUseCd = null;
        private float landUseArea = 0f;
        private IDBMBaseManager baseManager = null;

        public ParcelLandUse(IDBMBaseManager baseManager, int parcelIntNum, string ofu, string ozu, string ozk, float landUseArea)
        {
            this.baseManager = baseManager;
            this.parcelIntNum = parcelIntNum;
            this.soilQualityCd = ozk;
            // ofu must be non-null. Example: ofu "A-A" splits to ["A","A"] and collapses to ["A"],
            // giving "A". With ozu "B", the last part "A" differs, so the code becomes "A-B". With
            // ofu "A-C" and ozu "C", it stays "A-C".
            string[] splitOfu = ofu.Split('-');
            // Only the first two parts are compared for the collapse.
            if (splitOfu.Length > 1 && splitOfu[0] == splitOfu[1])
                splitOfu = new string[] { splitOfu[0] };
            areaUseCd = string.Join("-", splitOfu);
            if (splitOfu[splitOfu.Length - 1] != ozu && ozu != string.Empty)
                areaUseCd += "-" + ozu;
            this.landUseArea = landUseArea;
        }

        public void SaveToDB()
        {
            using IDbTransaction dbTransaction = baseManager.Connection.BeginTransaction();

            // parcelIntNum is formatted directly rather than through NumericToSql.
            string strSql = string.Format(GMLParserSqls.SELECT_MAX_SHAPE_NR_FOR_PARCEL_INT_NUM, parcelIntNum);
            // Defaults to 1 when the parcel has no rows yet, because MAX then returns NULL.
            shapeNr = 1;
            object objScalar = baseManager.Connection.ExecuteScalar(strSql);
            if (objScalar != DBNull.Value && objScalar != null)
                shapeNr = (int)objScalar + 1;
            strSql = string.Format(GMLParserSqls.SELECT_AREA_USE_CD_FROM_F_AREA_USE_DIC, baseManager.StringToSql(areaUseCd));
            using (IDataReader idr = baseManager.Connection.ExecuteReader(strSql))
            {
                // No row means the code is absent, so it is inserted using the code itself as its
                // name.
                if (!idr.Read())
                {
                    int areaUseNr = 1;
                    objScalar = baseManager.Connection.ExecuteScalar(GMLParserSqls.SELECT_MAX_AREA_USE_NR);
                    if (objScalar != DBNull.Value && objScalar != null)
                        areaUseNr = (Int16)objScalar + 1;

                    strSql = string.Format(GMLParserSqls.INSERT_INTO_F_AREA_USE_DIC, baseManager.StringToSql(areaUseCd), baseManager.StringToSql(areaUseCd), baseManager.NumericToSql(areaUseNr));
                    baseManager.Connection.ExecuteNonQuery(strSql);
                }
            }

            strSql = string.Format(GMLParserSqls.INSERT_INTO_F_PARCEL_LAND_USE, 
                baseManager.NumericToSql(parcelIntNum), baseManager.NumericToSql(shapeNr), baseManager.StringToSql(soilQualityCd),baseManager.StringToSql(areaUseCd), baseManager.NumericToSql(landUseArea));
            baseManager.Connection.ExecuteNonQuery(strSql);

            dbTransaction.Commit();
        }
    }
}
