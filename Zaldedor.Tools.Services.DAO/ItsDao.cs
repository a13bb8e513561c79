using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using Zaldedor.Tools.Services.DAO.DataAccess;

namespace Zaldedor.Tools.Services.DAO
{
    /// <summary>
    /// Data access through the ADO.NET provider registered for the chosen provider type. For
    /// Microsoft that is the OLE DB provider (invariant name System.Data.OleDb) reaching an Access
    /// database file.
    /// </summary>
    public class ItsDao : IItsDao
    {
        private readonly DbProviderFactory _factory;

        public ItsDao(DataProviderType providerType)
        {
            switch (providerType)
            {
                case DataProviderType.Microsoft:
                    _factory = DbProviderFactories.GetFactory("System.Data.OleDb");
                    break;
            }
        }

        public string ConnectionString { get; private set; }

        public void SetDatabasePath(string path)
        {
            ConnectionString = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0}", path);
        }

        public string GetDbConnectionString()
        {
            return ConnectionString;
        }

        /// <summary>
        /// Opens and closes a connection to the database; the message tells why it failed.
        /// </summary>
        public bool TestDatabaseConnection(out string message)
        {
            try
            {
                using (var connection = CreateConnection())
                {
                    connection.Open();
                }
                message = string.Empty;
                return true;
            }
            catch (Exception e)
            {
                message = e.Message;
                return false;
            }
        }

        public IDbCommand GetDbCommand(string sql)
        {
            var connection = CreateConnection();
            connection.Open();
            var command = connection.CreateCommand();
            command.CommandText = sql;
            return command;
        }

        public DataSet GetDataSet(IDbCommand command)
        {
            var dataSet = new DataSet();
            try
            {
                using (var adapter = _factory.CreateDataAdapter())
                {
                    adapter.SelectCommand = (DbCommand)command;
                    adapter.Fill(dataSet);
                }
            }
            finally
            {
                command.Connection.Close();
            }
            return dataSet;
        }

        public int ExecuteNonQuery(IDbCommand command)
        {
            try
            {
                if (command.Connection.State != ConnectionState.Open)
                {
                    command.Connection.Open();
                }
                return command.ExecuteNonQuery();
            }
            finally
            {
                command.Connection.Close();
            }
        }

        public List<T> GetList<T>(IDbCommand command) where T : new()
        {
            return GetList<T>(command, new List<string>());
        }

        /// <summary>
        /// A property with no column of its name is left as it is; DBNull becomes null or the
        /// type's default, and numbers are converted to the property's type.
        /// </summary>
        public List<T> GetList<T>(IDbCommand command, List<string> propertiesToIgnore) where T : new()
        {
            var table = GetDataSet(command).Tables[0];
            var properties = typeof(T).GetProperties()
                .Where(p => p.CanWrite && !propertiesToIgnore.Contains(p.Name) && table.Columns.Contains(p.Name))
                .ToList();

            var list = new List<T>();
            foreach (DataRow row in table.Rows)
            {
                var item = new T();
                foreach (var property in properties)
                {
                    var value = row[property.Name];
                    var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    // Reflection turns null into the default of a value type.
                    property.SetValue(item, value == DBNull.Value ? null : Convert.ChangeType(value, type, CultureInfo.InvariantCulture));
                }
                list.Add(item);
            }
            return list;
        }

        private DbConnection CreateConnection()
        {
            var connection = _factory.CreateConnection();
            connection.ConnectionString = ConnectionString;
            return connection;
        }
    }
}
