// Stands in for the Access (Jet/ACE OLE DB) database engine: a connection that takes an OLE DB
// connection string ("Provider=...;Data Source=<file>") and opens that file as a SQLite
// database. A file that does not exist fails to open, as with Access.
using System.Data;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace AccessEngine
{
    public sealed class AccessConnection : DbConnection
    {
        private string _connectionString;

        internal SqliteConnection Inner { get; } = new SqliteConnection();

        public override string ConnectionString
        {
            get { return _connectionString; }
            set
            {
                _connectionString = value;
                var oleDb = new DbConnectionStringBuilder { ConnectionString = value };
                // The Provider entry is never read, so any provider name opens the file with
                // SQLite, whereas OleDb would load the named provider.
                var path = ((string)oleDb["Data Source"]).Replace('\\', Path.DirectorySeparatorChar);
                Inner.ConnectionString = new SqliteConnectionStringBuilder { DataSource = path, FailIfMissing = true }.ConnectionString;
            }
        }

        public override string Database { get { return Inner.Database; } }

        public override string DataSource { get { return Inner.DataSource; } }

        /// <summary>
        /// This gives the SQLite library's version, not the version of an Access engine.
        /// </summary>
        public override string ServerVersion { get { return Inner.ServerVersion; } }

        public override ConnectionState State { get { return Inner.State; } }

        public override void ChangeDatabase(string databaseName)
        {
            Inner.ChangeDatabase(databaseName);
        }

        public override void Open()
        {
            Inner.Open();
        }

        public override void Close()
        {
            Inner.Close();
        }

        public override DataTable GetSchema(string collectionName)
        {
            return Inner.GetSchema(collectionName);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return Inner.BeginTransaction(isolationLevel);
        }

        protected override DbCommand CreateDbCommand()
        {
            return new AccessCommand { Connection = this };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
