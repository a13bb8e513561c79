/*
 * Brings an OLE DB database up to the schema this program expects for five LBC tables.
 * CheckInstalledDatabaseForUpgrade stores the DAO, reads the existing table names over its own
 * connection, creates any table that is absent, then runs one check per table. Each check compares
 * the live column names with a fixed list and issues ALTER TABLE ADD COLUMN for each missing
 * column. Every SQL statement goes through the stored DAO, not the schema connection. Errors while
 * reading the schema or creating tables reach the caller, while errors inside the per-table checks
 * are printed and swallowed, so one failed table does not stop the next.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using Zaldedor.Tools.Services.DAO;

namespace Designer.Model
{
    public class DatabaseUpgradeModel
    {
        /// <summary>
        /// Assigned at the start of CheckInstalledDatabaseForUpgrade and used by every private
        /// helper, so the helpers only work once that method has set it.
        /// </summary>
        private IItsDao _dao;

        /// <summary>
        /// Order matters: missing tables are created first so that each upgrade check that follows
        /// can select from its table. On a freshly created table every listed column is already
        /// present, so its check queues no statements.
        /// </summary>
        public void CheckInstalledDatabaseForUpgrade(IItsDao dao)
        {
            try
            {
                _dao = dao;

                // This connection is opened only to read the schema. Table creation and upgrades
                // run through _dao's own commands while it stays open, and it is disposed when the
                // block ends.
                using (var con = new OleDbConnection(_dao.GetDbConnectionString()))
                {
                    con.Open();
                    // Table names from the OLE DB Tables schema. List.Contains below is an
                    // ordinal, case-sensitive match, so a table stored as tbllbc_loopconfig would
                    // count as missing and its CREATE statement would be run.
                    var tbls = con.GetSchema("Tables").AsEnumerable().Select(r => r.Field<string>("TABLE_NAME")).ToList();

                    if (tbls.Contains("tblLBC_PanelConfig") == false)
                    {
                        CreateTable_tblLBC_PanelConfig();
                    }

                    if (tbls.Contains("tblLBC_Auxiliaries") == false)
                    {
                        CreateTable_tblLBC_Auxiliaries();
                    }

                    if (tbls.Contains("tblLBC_Peripherals") == false)
                    {
                        CreateTable_tblLBC_Peripherals();
                    }

                    if (tbls.Contains("tblLBC_Equipments") == false)
                    {
                        CreateTable_tblLBC_Equipments();
                    }

                    if (tbls.Contains("tblLBC_LoopConfig") == false)
                    {
                        CreateTable_tblLBC_LoopConfig();
                    }

                    CheckAndUpgradeTable_tblLBC_PanelConfig();
                    CheckAndUpgradeTable_tblLBC_Auxiliaries();
                    CheckAndUpgradeTable_tblLBC_Peripherals();
                    CheckAndUpgradeTable_tblLBC_Equipments();
                    CheckAndUpgradeTable_tblLBC_LoopConfig();
                }
            }
            catch (Exception e)
            {
                // Logs the message, then rethrows with throw; so the caller receives the original
                // exception and stack trace.
                Console.WriteLine($"Error In Class: DatabaseUpgradeModel\n{e.Message}");
                throw;
            }
        }

        /// <summary>
        /// Creates the panel settings table with every column that
        /// CheckAndUpgradeTable_tblLBC_PanelConfig checks, so the two lists must be changed
        /// together. PanelID is NOT NULL here, while the other tables allow it to be null. Bit
        /// columns default to 0. The ID index is created in a second statement, after the table
        /// exists.
        /// </summary>
        private void CreateTable_tblLBC_PanelConfig()
        {
            _dao.ExecuteNonQuery(_dao.GetDbCommand("CREATE TABLE tblLBC_PanelConfig (ID AUTOINCREMENT, PanelID byte NOT NULL, SelectedBattery Text(255) NULL, SelectedPSU Text(255) NULL, SelectedLIB1 Text(255) NULL,SelectedLIB2 Text(255) NULL,SelectedLIB3 Text(255) NULL,SelectedLIB4 Text(255) NULL, NumberOfLoops int NULL, NumberOfLoopLEDsInAlarm int NULL,BatteryDerate double NULL, BatteryAlarmBackUp double NULL, BatteryQuiesBackUp double NULL, BatteryAutoSelect bit NULL DEFAULT ((0)),SounderTone int NULL,Sounder1Current double NULL, Sounder2Current double NULL,Sounder3Current double NULL,Sounder4Current double NULL,Sounder3Active bit NULL DEFAULT ((0)), Sounder4Active bit NULL DEFAULT ((0)))"));
            _dao.ExecuteNonQuery(_dao.GetDbCommand("CREATE INDEX myKey ON tblLBC_PanelConfig (ID DESC)"));
        }

        /// <summary>
        /// The auxiliaries, peripherals and equipments tables share one shape: an auto-numbered ID,
        /// a PanelID byte, an item code and a quantity, each of them nullable, plus a descending
        /// index on ID.
        /// </summary>
        private void CreateTable_tblLBC_Auxiliaries()
        {
            _dao.ExecuteNonQuery(_dao.GetDbCommand("CREATE TABLE tblLBC_Auxiliaries (ID AUTOINCREMENT, PanelID byte NULL, ItemCode Text(255) NULL, Quantity Int NULL)"));
            _dao.ExecuteNonQuery(_dao.GetDbCommand("CREATE INDEX myKey ON tblLBC_Auxiliaries (ID DESC)"));
        }

        /// <summary>
        /// Same layout as the auxiliaries table. Keep this column list in step with
        /// CheckAndUpgradeTable_tblLBC_Peripherals.
        /// </summary>
        private void CreateTable_tblLBC_Peripherals()
        {
            _dao.ExecuteNonQuery(_dao.GetDbCommand("CREATE TABLE tblLBC_Peripherals (ID AUTOINCREMENT, PanelID byte NULL, ItemCode Text(255) NULL, Quantity Int NULL)"));
            _dao.ExecuteNonQuery(_dao.GetDbCommand("CREATE INDEX myKey ON tblLBC_Peripherals (ID DESC)"));
        }

        /// <summary>
        /// Same layout again. Keep this column list in step with
        /// CheckAndUpgradeTable_tblLBC_Equipments.
        /// </summary>
        private void CreateTable_tblLBC_Equipments()
        {
            _dao.ExecuteNonQuery(_dao.GetDbCommand("CREATE TABLE tblLBC_Equipments (ID AUTOINCREMENT, PanelID byte NULL, ItemCode Text(255) NULL, Quantity Int NULL)"));
            _dao.ExecuteNonQuery(_dao.GetDbCommand("CREATE INDEX myKey ON tblLBC_Equipments (ID DESC)"));
        }

        /// <summary>
        /// Loop rows carry both PanelID and LoopID as nullable bytes. PollLoopAsCLIP defaults to 0,
        /// and CableCSA is a byte while CableTemp is an INT.
        /// </summary>
        private void CreateTable_tblLBC_LoopConfig()
        {
            _dao.ExecuteNonQuery(_dao.GetDbCommand("CREATE TABLE tblLBC_LoopConfig (ID AUTOINCREMENT, PanelID byte NULL, LoopID byte NULL, PollLoopAsCLIP bit NULL Default(0),CableTemp INT NULL, CableCSA byte NULL, LoopName Text(255) NULL)"));
            _dao.ExecuteNonQuery(_dao.GetDbCommand("CREATE INDEX myKey ON tblLBC_LoopConfig (ID DESC)"));
        }

        /// <summary>
        /// Reads the current column names, queues one ALTER TABLE for each missing column in the
        /// order listed, then runs them one by one. Example: a table that holds every column except
        /// Sounder3Current, Sounder4Current, Sounder3Active and Sounder4Active yields four
        /// statements, run in that order. Any exception, including one from GetTableColumnNames, is
        /// caught and only printed, so the caller moves on to the next table.
        /// </summary>
        private void CheckAndUpgradeTable_tblLBC_PanelConfig()
        {
            try
            {
                // Column names are matched ordinally and case-sensitively, like the table names in
                // the caller. ID is never checked here or in the other tables.
                var columnNames = GetTableColumnNames("SELECT * FROM tblLBC_PanelConfig");

                var sqlUpgrades = new List<string>();

                if (columnNames.Contains("PanelID") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_PanelConfig ADD COLUMN PanelID byte NOT NULL");
                }

                if (columnNames.Contains("SelectedBattery") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_PanelConfig ADD COLUMN SelectedBattery Text(255) NULL");
                }

                if (columnNames.Contains("SelectedPSU") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_PanelConfig ADD COLUMN SelectedPSU Text(255) NULL");
                }

                if (columnNames.Contains("SelectedLIB1") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_PanelConfig ADD COLUMN SelectedLIB1 Text(255) NULL");
                }

                if (columnNames.Contains("SelectedLIB2") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_PanelConfig ADD COLUMN SelectedLIB2 Text(255) NULL");
                }

                if (columnNames.Contains("SelectedLIB3") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_PanelConfig ADD COLUMN SelectedLIB3 Text(255) NULL");
                }

                if (columnNames.Contains("SelectedLIB4") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_PanelConfig ADD COLUMN SelectedLIB4 Text(255) NULL");
                }

                if (columnNames.Contains("NumberOfLoops") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_PanelConfig ADD COLUMN NumberOfLoops int NULL");
                }

                if (columnNames.Contains("NumberOfLoopLEDsInAlarm") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_PanelConfig ADD COLUMN NumberOfLoopLEDsInAlarm int NULL");
                }

                if (columnNames.Contains("BatteryDerate") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_PanelConfig ADD COLUMN BatteryDerate double NULL");
                }

                if (columnNames.Contains("BatteryAlarmBackUp") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_PanelConfig ADD COLUMN BatteryAlarmBackUp double NULL");
                }

                if (columnNames.Contains("BatteryQuiesBackUp") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_PanelConfig ADD COLUMN BatteryQuiesBackUp double NULL");
                }

                if (columnNames.Contains("BatteryAutoSelect") == false)
                {
                    // New bit columns get a default of 0, matching the CREATE TABLE definition.
                    sqlUpgrades.Add("ALTER TABLE tblLBC_PanelConfig ADD COLUMN BatteryAutoSelect bit NULL DEFAULT ((0))");
                }
                if (columnNames.Contains("SounderTone") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_PanelConfig ADD COLUMN SounderTone int NULL");
                }

                if (columnNames.Contains("Sounder1Current") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_PanelConfig ADD COLUMN Sounder1Current double NULL");
                }

                if (columnNames.Contains("Sounder2Current") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_PanelConfig ADD COLUMN Sounder2Current double NULL");
                }
                if (columnNames.Contains("Sounder3Current") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_PanelConfig ADD COLUMN Sounder3Current double NULL");
                }
                if (columnNames.Contains("Sounder4Current") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_PanelConfig ADD COLUMN Sounder4Current double NULL");
                }
                if (columnNames.Contains("Sounder3Active") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_PanelConfig ADD COLUMN Sounder3Active bit NULL DEFAULT ((0))");
                }
                if (columnNames.Contains("Sounder4Active") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_PanelConfig ADD COLUMN Sounder4Active bit NULL DEFAULT ((0))");
                }

                // Nothing is missing, so the method returns without sending any statement to the
                // database.
                if (sqlUpgrades.Count <= 0)
                {
                    return;
                }

                // Statements run in list order. If one throws, the rest of the list is not
                // executed and the catch below only prints a message.
                foreach (var sql in sqlUpgrades)
                {
                    _dao.ExecuteNonQuery(_dao.GetDbCommand(sql));
                }
            }
            catch (Exception)
            {
                Console.WriteLine("Error Upgrading Database Soft Key Settings");
            }
        }

        /// <summary>
        /// Same check-then-alter pattern as the panel table, applied to the three data columns
        /// PanelID, ItemCode and Quantity. PanelID is added as nullable here.
        /// </summary>
        private void CheckAndUpgradeTable_tblLBC_Auxiliaries()
        {
            try
            {
                var columnNames = GetTableColumnNames("SELECT * FROM tblLBC_Auxiliaries");

                var sqlUpgrades = new List<string>();

                if (columnNames.Contains("PanelID") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_Auxiliaries ADD COLUMN PanelID byte NULL");
                }

                if (columnNames.Contains("ItemCode") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_Auxiliaries ADD COLUMN ItemCode Text(255) NULL");
                }

                if (columnNames.Contains("Quantity") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_Auxiliaries ADD COLUMN Quantity Int NULL");
                }

                if (sqlUpgrades.Count <= 0)
                {
                    return;
                }

                foreach (var sql in sqlUpgrades)
                {
                    _dao.ExecuteNonQuery(_dao.GetDbCommand(sql));
                }
            }
            catch (Exception)
            {
                Console.WriteLine("Error Upgrading Database Soft Key Settings");
            }
        }
        /// <summary>
        /// Identical to the auxiliaries check except for the table name. A failure is printed and
        /// not rethrown.
        /// </summary>
        private void CheckAndUpgradeTable_tblLBC_Peripherals()
        {
            try
            {
                var columnNames = GetTableColumnNames("SELECT * FROM tblLBC_Peripherals");

                var sqlUpgrades = new List<string>();

                if (columnNames.Contains("PanelID") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_Peripherals ADD COLUMN PanelID byte NULL");
                }

                if (columnNames.Contains("ItemCode") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_Peripherals ADD COLUMN ItemCode Text(255) NULL");
                }

                if (columnNames.Contains("Quantity") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_Peripherals ADD COLUMN Quantity Int NULL");
                }

                if (sqlUpgrades.Count <= 0)
                {
                    return;
                }

                foreach (var sql in sqlUpgrades)
                {
                    _dao.ExecuteNonQuery(_dao.GetDbCommand(sql));
                }
            }
            catch (Exception)
            {
                Console.WriteLine("Error Upgrading Database Soft Key Settings");
            }
        }
        /// <summary>
        /// Identical to the auxiliaries check except for the table name. A failure is printed and
        /// not rethrown.
        /// </summary>
        private void CheckAndUpgradeTable_tblLBC_Equipments()
        {
            try
            {
                var columnNames = GetTableColumnNames("SELECT * FROM tblLBC_Equipments");

                var sqlUpgrades = new List<string>();

                if (columnNames.Contains("PanelID") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_Equipments ADD COLUMN PanelID byte NULL");
                }

                if (columnNames.Contains("ItemCode") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_Equipments ADD COLUMN ItemCode Text(255) NULL");
                }

                if (columnNames.Contains("Quantity") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_Equipments ADD COLUMN Quantity Int NULL");
                }

                if (sqlUpgrades.Count <= 0)
                {
                    return;
                }

                foreach (var sql in sqlUpgrades)
                {
                    _dao.ExecuteNonQuery(_dao.GetDbCommand(sql));
                }
            }
            catch (Exception)
            {
                Console.WriteLine("Error Upgrading Database Soft Key Settings");
            }
        }

        /// <summary>
        /// Checks the six loop columns. PollLoopAsCLIP is added with Default(0), as in the CREATE
        /// statement, and the other columns are added as nullable.
        /// </summary>
        private void CheckAndUpgradeTable_tblLBC_LoopConfig()
        {
            try
            {
                var columnNames = GetTableColumnNames("SELECT * FROM tblLBC_LoopConfig");

                var sqlUpgrades = new List<string>();

                if (columnNames.Contains("PanelID") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_LoopConfig ADD COLUMN PanelID byte NULL");
                }
                if (columnNames.Contains("LoopID") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_LoopConfig ADD COLUMN LoopID byte NULL");
                }
                if (columnNames.Contains("PollLoopAsCLIP") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_LoopConfig ADD COLUMN PollLoopAsCLIP bit NULL Default(0)");
                }
                if (columnNames.Contains("CableTemp") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_LoopConfig ADD COLUMN CableTemp INT NULL");
                }
                if (columnNames.Contains("CableCSA") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_LoopConfig ADD COLUMN CableCSA byte NULL");
                }
                if (columnNames.Contains("LoopName") == false)
                {
                    sqlUpgrades.Add("ALTER TABLE tblLBC_LoopConfig ADD COLUMN LoopName Text(255) NULL");
                }

                if (sqlUpgrades.Count <= 0)
                {
                    return;
                }

                foreach (var sql in sqlUpgrades)
                {
                    _dao.ExecuteNonQuery(_dao.GetDbCommand(sql));
                }
            }
            catch (Exception)
            {
                Console.WriteLine("Error Upgrading Database Soft Key Settings");
            }
        }

        /// <summary>
        /// Runs the given SELECT through the DAO and returns the column names of the first result
        /// table, in column order. A null data set, or one with no tables, throws
        /// ArgumentNullException, which the calling upgrade method catches and prints.
        /// </summary>
        private List<string> GetTableColumnNames(string sqlSelectStar)
        {
            var ds = _dao.GetDataSet(_dao.GetDbCommand(sqlSelectStar));

            if (ds == null)
            {
                throw new ArgumentNullException();
            }

            if (ds.Tables.Count == 0)
            {
                throw new ArgumentNullException();
            }

            // Only the first table's schema is read, and the names come from its DataColumn
            // objects.
            return ds.Tables[0].Columns.Cast<DataColumn>().Select(dc => dc.ColumnName).ToList();
        }
    }
}
