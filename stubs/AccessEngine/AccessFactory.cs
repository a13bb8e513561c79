// Stands in for the Access (Jet/ACE OLE DB) database engine, which does not exist on Linux: an
// ADO.NET provider factory over SQLite (Mono.Data.Sqlite). Registered under the invariant name
// System.Data.OleDb in the configuration of the tests and the example only (see
// UseConfiguredProviders).
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Reflection;

namespace AccessEngine
{
    public sealed class AccessFactory : DbProviderFactory
    {
        public static readonly AccessFactory Instance = new AccessFactory();

        /// <summary>
        /// Puts the providers that the configuration's system.data/DbProviderFactories names under
        /// the invariant name of a provider built into the framework (System.Data.OleDb) in that
        /// provider's place. The framework lists its own providers first and drops a configured
        /// entry with the same name, so without this the entry is never found. The tests and the
        /// example call this once before the first data access.
        /// </summary>
        public static void UseConfiguredProviders()
        {
            var configured = ((DataSet)ConfigurationManager.GetSection("system.data")).Tables["DbProviderFactories"];
            DbProviderFactories.GetFactoryClasses();
            var providers = (DataTable)typeof(DbProviderFactories).GetField("_providerTable", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            foreach (DataRow entry in configured.Rows)
            {
                foreach (var provider in providers.Select(string.Format("InvariantName = '{0}'", entry["InvariantName"])))
                {
                    providers.Rows.Remove(provider);
                }
                providers.Rows.Add(entry.ItemArray);
            }
        }

        public override DbConnection CreateConnection()
        {
            return new AccessConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new AccessCommand();
        }

        public override DbDataAdapter CreateDataAdapter()
        {
            return new AccessDataAdapter();
        }
    }

    public sealed class AccessDataAdapter : DbDataAdapter
    {
    }
}
