using System.Collections.Generic;
using System.Data;

namespace Zaldedor.Tools.Services.DAO
{
    /// <summary>
    /// Data access to one database file, set with SetDatabasePath.
    /// </summary>
    public interface IItsDao
    {
        string ConnectionString { get; }

        void SetDatabasePath(string path);

        string GetDbConnectionString();

        bool TestDatabaseConnection(out string message);

        /// <summary>
        /// Returns a command on an open connection, ready to run.
        /// </summary>
        IDbCommand GetDbCommand(string sql);

        DataSet GetDataSet(IDbCommand command);

        int ExecuteNonQuery(IDbCommand command);

        List<T> GetList<T>(IDbCommand command) where T : new();

        /// <summary>
        /// Fills each settable property of T from the column of the same name, except the
        /// properties named in propertiesToIgnore.
        /// </summary>
        List<T> GetList<T>(IDbCommand command, List<string> propertiesToIgnore) where T : new();
    }
}
