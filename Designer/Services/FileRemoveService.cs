/*
 * Deletes a panel's stored configuration, found by panel name, through the injected DAO. Remove
 * picks the path by version: only DBVersion.New looks up the panel's PanelID in tblPanels and then
 * deletes that panel's rows from each related table. All other versions return false. Any
 * exception on the new path is written to the console and turned into false, and no transaction is
 * opened here.
 */
using System;
using System.ComponentModel;
using Designer.Services.Interfaces;
using Zaldedor.Tools.Services.DAO;

namespace Designer.Services
{
    public class FileRemoveService : IFileRemoveService
    {
        #region Fields

        /// <summary>
        /// Source of every command and dataset this service uses.
        /// </summary>
        private readonly IItsDao _dao;

        #endregion Fields

        #region Constructors

        public FileRemoveService(IItsDao dao)
        {
            _dao = dao;
        }

        #endregion Constructors

        #region Public API

        /// <summary>
        /// Returns true only when the new-format lookup and all deletes finish without throwing.
        /// </summary>
        public bool Remove(string name, DBVersion version)
        {
            if (version != DBVersion.New) return RemoveOldFormatConfiguration();

            return RemoveConfiguration(name);
        }

        #endregion Public API

        #region Methods

        private bool RemoveConfiguration(string name)
        {            
            try
            {
                var cmd = _dao.GetDbCommand("SELECT * FROM tblPanels WHERE PanelName = @PanelName");
                var parameter = cmd.CreateParameter();
                parameter.ParameterName = "@PanelName";
                // A null name is sent as DBNull; since "= NULL" matches no row in SQL, the Rows[0]
                // access below then throws and the method returns false.
                parameter.Value = (object)name ?? DBNull.Value;
                cmd.Parameters.Add(parameter);
                var dataSet = _dao.GetDataSet(cmd);

                // Only the first matching row is used. No match, or a PanelID not boxed as a byte,
                // throws and is caught below.
                var panelId = (Byte) dataSet.Tables[0].Rows[0]["PanelID"];

                // The id is held locally, so the later deletes still work after the tblPanels row
                // is removed.
                RemovePeripherals(panelId);
                RemoveAuxiliaries(panelId);
                RemoveAuxiliaries(panelId);
                RemoveExternalEquipments(panelId);
                RemoveLoopSettings(panelId);
                RemovePanelSettings(panelId);
                RemoveConfigInfo(panelId);
                
                return true;
            }
            catch (Exception exception)
            {
                // Deletes that already ran before the exception stay applied.
                Console.WriteLine(exception);
                return false;
            }
        }

        private void RemovePeripherals(byte panelId)
        {
            // The byte id (0–255) is formatted straight into the SQL text as a number.
            var cmd = _dao.GetDbCommand(string.Format("DELETE FROM tblLBC_Peripherals WHERE PanelID ={0}", panelId));
            cmd.ExecuteNonQuery();
        }

        private void RemoveAuxiliaries(byte panelId)
        {
            var cmd = _dao.GetDbCommand(string.Format("DELETE FROM tblLBC_Auxiliaries WHERE PanelID ={0}", panelId));
            cmd.ExecuteNonQuery();
        }

        private void RemoveLoopSettings(byte panelId)
        {
            var cmd = _dao.GetDbCommand(string.Format("DELETE FROM tblLBC_LoopConfig WHERE PanelID ={0}", panelId));
            cmd.ExecuteNonQuery();
        }

        private void RemovePanelSettings(byte panelId)
        {
            var cmd = _dao.GetDbCommand(string.Format("DELETE FROM tblPanels WHERE PanelID ={0}", panelId));
            cmd.ExecuteNonQuery();

            cmd = _dao.GetDbCommand(string.Format("DELETE FROM tblLBC_PanelConfig WHERE PanelID ={0}", panelId));
            cmd.ExecuteNonQuery();
        }

        private void RemoveConfigInfo(byte panelId)
        {
            var cmd = _dao.GetDbCommand(string.Format("DELETE FROM tblPanels WHERE PanelID ={0}", panelId));
            cmd.ExecuteNonQuery();
        }

        private bool RemoveOldFormatConfiguration()
        {
            // Every non-New version ends here and reports failure.
            return false;
        }

        private void RemoveExternalEquipments(byte panelId)
        {
            var cmd = _dao.GetDbCommand(string.Format("DELETE FROM tblLBC_Equipments WHERE PanelID ={0}", panelId));
            cmd.ExecuteNonQuery();
        }

        #endregion Methods
    }
}
