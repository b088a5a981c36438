// Stand-in for the host program's TalvaVo.DBManager library: a base manager over one open
// PostgreSQL connection through Npgsql.
using System;
using System.Data;
using System.Globalization;
using Npgsql;

namespace TalvaVo.DBManager
{
    public class DBMPostgresManager : IDBMBaseManager, IDBMConnection, IDisposable
    {
        private readonly NpgsqlConnection connection;

        public DBMPostgresManager(string connectionString)
        {
            connection = new NpgsqlConnection(connectionString);
            connection.Open();
        }

        public IDBMConnection Connection
        {
            get { return this; }
        }

        public string StringToSql(string value)
        {
            if (string.IsNullOrEmpty(value))
                return "NULL";
            return "'" + value.Replace("'", "''") + "'";
        }

        public string NumericToSql(int? value)
        {
            return value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : "NULL";
        }

        public string NumericToSql(float? value)
        {
            if (!value.HasValue)
                return "NULL";
            if (float.IsNaN(value.Value))
                return "'NaN'";
            if (float.IsInfinity(value.Value))
                return value.Value > 0 ? "'Infinity'" : "'-Infinity'";
            return value.Value.ToString(CultureInfo.InvariantCulture);
        }

        public object ExecuteScalar(string sql)
        {
            using (var command = new NpgsqlCommand(sql, connection))
                return command.ExecuteScalar();
        }

        public int ExecuteNonQuery(string sql)
        {
            using (var command = new NpgsqlCommand(sql, connection))
                return command.ExecuteNonQuery();
        }

        /// <summary>
        /// The rows are read into memory, so the connection is free for other commands while the
        /// returned reader is open, and a reader that is never disposed holds nothing.
        /// </summary>
        public IDataReader ExecuteReader(string sql)
        {
            var table = new DataTable();
            using (var command = new NpgsqlCommand(sql, connection))
            using (var reader = command.ExecuteReader())
                table.Load(reader);
            return table.CreateDataReader();
        }

        public IDbTransaction BeginTransaction()
        {
            return connection.BeginTransaction();
        }

        public void Dispose()
        {
            connection.Dispose();
        }
    }
}
