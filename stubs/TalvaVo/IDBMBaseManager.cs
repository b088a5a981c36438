// Stand-in for the host program's TalvaVo.DBManager library: only the members that the GML import calls.
using System.Data;

namespace TalvaVo.DBManager
{
    /// <summary>
    /// The tax database as the host hands it to the import: one connection and the rendering of
    /// values as SQL literals for the string.Format templates.
    /// </summary>
    public interface IDBMBaseManager
    {
        IDBMConnection Connection { get; }

        /// <summary>NULL for a null or empty string, otherwise a quoted literal.</summary>
        string StringToSql(string value);

        /// <summary>NULL for null, otherwise the number in the invariant culture.</summary>
        string NumericToSql(int? value);

        string NumericToSql(float? value);
    }

    public interface IDBMConnection
    {
        object ExecuteScalar(string sql);

        int ExecuteNonQuery(string sql);

        IDataReader ExecuteReader(string sql);

        IDbTransaction BeginTransaction();
    }
}
