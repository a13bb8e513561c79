// Stands in for the Access (Jet/ACE OLE DB) database engine: a command that runs Access SQL on
// SQLite. Queries run as they are; the DDL that SQLite does not take is rewritten on the way in:
// "ID AUTOINCREMENT" becomes an INTEGER PRIMARY KEY AUTOINCREMENT column, the type byte becomes
// TINYINT (read back as Byte), and an index name, which Access keeps per table and SQLite per
// database, gets the table's name in front.
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace AccessEngine
{
    public sealed class AccessCommand : DbCommand
    {
        private readonly SqliteCommand _inner = new SqliteCommand();
        private AccessConnection _connection;
        private string _commandText;

        public override string CommandText
        {
            get { return _commandText; }
            set
            {
                _commandText = value;
                _inner.CommandText = ToSqlite(value);
            }
        }

        public override int CommandTimeout
        {
            get { return _inner.CommandTimeout; }
            set { _inner.CommandTimeout = value; }
        }

        public override CommandType CommandType
        {
            get { return _inner.CommandType; }
            set { _inner.CommandType = value; }
        }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return _inner.UpdatedRowSource; }
            set { _inner.UpdatedRowSource = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
            set
            {
                _connection = (AccessConnection)value;
                _inner.Connection = _connection == null ? null : _connection.Inner;
            }
        }

        protected override DbParameterCollection DbParameterCollection { get { return _inner.Parameters; } }

        protected override DbTransaction DbTransaction
        {
            get { return _inner.Transaction; }
            set { _inner.Transaction = (SqliteTransaction)value; }
        }

        public override void Cancel()
        {
            _inner.Cancel();
        }

        public override int ExecuteNonQuery()
        {
            return _inner.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            return _inner.ExecuteScalar();
        }

        public override void Prepare()
        {
            _inner.Prepare();
        }

        protected override DbParameter CreateDbParameter()
        {
            return _inner.CreateParameter();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return _inner.ExecuteReader(behavior);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _inner.Dispose();
            }
            base.Dispose(disposing);
        }

        private static string ToSqlite(string sql)
        {
            if (sql == null || !Regex.IsMatch(sql, @"^\s*(CREATE|ALTER)\s", RegexOptions.IgnoreCase))
            {
                return sql;
            }
            sql = Regex.Replace(sql, @"\b(\w+)\s+AUTOINCREMENT\b", "$1 INTEGER PRIMARY KEY AUTOINCREMENT", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bbyte\b", "TINYINT", RegexOptions.IgnoreCase);
            return Regex.Replace(sql, @"^(\s*CREATE\s+(?:UNIQUE\s+)?INDEX\s+)(\w+)(\s+ON\s+)(\w+)", "$1$4_$2$3$4", RegexOptions.IgnoreCase);
        }
    }
}
