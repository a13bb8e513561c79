using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Designer.Common;
using Designer.Model;
using Designer.Model.Interfaces;
using Designer.Services.Interfaces;
using Zaldedor.Tools.LBC.Common;
using Zaldedor.Tools.Services.DAO;

namespace Designer.Services
{
    /// <summary>
    /// Writes a panel design into the project database under a name, in the current table layout,
    /// so that FileLoaderService.Load(name, DBVersion.New) rebuilds the same design. A design saved
    /// under a name that exists replaces it. Every value goes in as a command parameter.
    /// </summary>
    public class FileSaverService : IFileSaverService
    {
        private readonly IItsDao _dao;

        public FileSaverService(IItsDao dao)
        {
            _dao = dao;
        }

        /// <summary>
        /// The order matters: the panel's old id must be read before the remove service deletes
        /// its tblPanels row, because the device rows, which that service leaves, are found by it.
        /// Nothing runs in a transaction, so a failure part way leaves what was written so far and
        /// reaches the caller.
        /// </summary>
        public void Save(IFileRemoveService removeService, string name, IConfiguration config)
        {
            // The tblLBC_ tables are brought up to the current layout first, as the loader does.
            new DatabaseUpgradeModel().CheckInstalledDatabaseForUpgrade(_dao);

            var command = _dao.GetDbCommand("SELECT PanelID FROM tblPanels WHERE PanelName = @PanelName");
            AddParameter(command, "@PanelName", name);
            var oldPanels = _dao.GetDataSet(command).Tables[0];

            removeService.Remove(name, DBVersion.New);
            foreach (DataRow row in oldPanels.Rows)
            {
                command = _dao.GetDbCommand("DELETE FROM tblDevices WHERE PanelID = @PanelID");
                AddParameter(command, "@PanelID", row["PanelID"]);
                _dao.ExecuteNonQuery(command);
            }

            var panelId = GetFreePanelId();
            var panel = config.SelectedPanel;

            SavePanel(panelId, name, panel);
            SavePanelConfig(panelId, config);
            for (int i = 1; i <= panel.NumberOfLoops; i++)
            {
                var loop = panel.GetLoop((LoopID)i);
                SaveLoopConfig(panelId, loop);
                SaveLoopDevices(panelId, loop);
            }
            foreach (var per in panel.Peripherals.Values)
            {
                SaveItem("tblLBC_Peripherals", panelId, per.ItemCode, per.Quantity);
            }
            foreach (var aux in panel.Auxiliaries.Values)
            {
                SaveItem("tblLBC_Auxiliaries", panelId, aux.ItemCode, aux.Quantity);
            }
            foreach (var equ in panel.Equipments.Values)
            {
                SaveItem("tblLBC_Equipments", panelId, equ.ItemCode, equ.Quantity);
            }
        }

        /// <summary>
        /// The lowest id from 1 that neither a panel nor a device row uses. Device rows of a
        /// design removed without saving stay behind, and must not join the new panel.
        /// </summary>
        private byte GetFreePanelId()
        {
            var used = new List<int>();
            foreach (var sql in new[] { "SELECT PanelID FROM tblPanels", "SELECT DISTINCT PanelID FROM tblDevices" })
            {
                foreach (DataRow row in _dao.GetDataSet(_dao.GetDbCommand(sql)).Tables[0].Rows)
                {
                    if (row["PanelID"] != DBNull.Value)
                    {
                        used.Add(Convert.ToInt32(row["PanelID"], CultureInfo.InvariantCulture));
                    }
                }
            }

            var id = 1;
            while (used.Contains(id))
            {
                id++;
            }
            // Past 255 this throws: the column holds a byte.
            return Convert.ToByte(id);
        }

        /// <summary>
        /// The loader reads blink code 0 as Off, 1 as Green and anything else as Red, so Yellow has
        /// no code of its own and is stored as Red.
        /// </summary>
        private void SavePanel(byte panelId, string name, PanelItem panel)
        {
            byte blinkCode;
            switch (panel.BlinkColour)
            {
                case LEDBlinkColour.Off:
                    blinkCode = 0;
                    break;
                case LEDBlinkColour.Green:
                    blinkCode = 1;
                    break;
                default:
                    blinkCode = 2;
                    break;
            }

            var command = _dao.GetDbCommand("INSERT INTO tblPanels (PanelID, PanelName, PanelItemCode, NumberOfLoops, DeviceLEDBlinkOperation) VALUES (@PanelID, @PanelName, @PanelItemCode, @NumberOfLoops, @DeviceLEDBlinkOperation)");
            AddParameter(command, "@PanelID", panelId);
            AddParameter(command, "@PanelName", name);
            AddParameter(command, "@PanelItemCode", panel.ItemCode);
            AddParameter(command, "@NumberOfLoops", (byte)panel.NumberOfLoops);
            AddParameter(command, "@DeviceLEDBlinkOperation", blinkCode);
            _dao.ExecuteNonQuery(command);
        }

        /// <summary>
        /// Every column gets a value, because the loader casts each one. A card slot, PSU or battery
        /// left empty is written as an empty code.
        /// </summary>
        private void SavePanelConfig(byte panelId, IConfiguration config)
        {
            var panel = config.SelectedPanel;
            var battery = config.Battery;

            var command = _dao.GetDbCommand("INSERT INTO tblLBC_PanelConfig (PanelID, SelectedBattery, SelectedPSU, SelectedLIB1, SelectedLIB2, SelectedLIB3, SelectedLIB4, NumberOfLoops, NumberOfLoopLEDsInAlarm, BatteryDerate, BatteryAlarmBackUp, BatteryQuiesBackUp, BatteryAutoSelect, SounderTone, Sounder1Current, Sounder2Current, Sounder3Current, Sounder4Current, Sounder3Active, Sounder4Active) " +
                                        "VALUES (@PanelID, @SelectedBattery, @SelectedPSU, @SelectedLIB1, @SelectedLIB2, @SelectedLIB3, @SelectedLIB4, @NumberOfLoops, @NumberOfLoopLEDsInAlarm, @BatteryDerate, @BatteryAlarmBackUp, @BatteryQuiesBackUp, @BatteryAutoSelect, @SounderTone, @Sounder1Current, @Sounder2Current, @Sounder3Current, @Sounder4Current, @Sounder3Active, @Sounder4Active)");
            AddParameter(command, "@PanelID", panelId);
            AddParameter(command, "@SelectedBattery", battery.SelectedBattery != null ? battery.SelectedBattery.ItemCode : string.Empty);
            AddParameter(command, "@SelectedPSU", config.SelectedPsu != null ? config.SelectedPsu.ItemCode : string.Empty);
            AddParameter(command, "@SelectedLIB1", panel.LibOne != null ? panel.LibOne.ItemCode : string.Empty);
            AddParameter(command, "@SelectedLIB2", panel.LibTwo != null ? panel.LibTwo.ItemCode : string.Empty);
            AddParameter(command, "@SelectedLIB3", panel.LibThree != null ? panel.LibThree.ItemCode : string.Empty);
            AddParameter(command, "@SelectedLIB4", panel.LibFour != null ? panel.LibFour.ItemCode : string.Empty);
            AddParameter(command, "@NumberOfLoops", panel.NumberOfLoops);
            AddParameter(command, "@NumberOfLoopLEDsInAlarm", panel.NumberOfLoopLEDs);
            AddParameter(command, "@BatteryDerate", battery.BatteryDeRate);
            AddParameter(command, "@BatteryAlarmBackUp", battery.BatteryBackUpAlarm);
            AddParameter(command, "@BatteryQuiesBackUp", battery.BatteryBackUpQuies);
            AddParameter(command, "@BatteryAutoSelect", battery.AutoSelectBattery);
            AddParameter(command, "@SounderTone", config.Tone);
            AddParameter(command, "@Sounder1Current", panel.OnBoardSounderOneCurrent);
            AddParameter(command, "@Sounder2Current", panel.OnBoardSounderTwoCurrent);
            AddParameter(command, "@Sounder3Current", panel.OnBoardSounderThreeCurrent);
            AddParameter(command, "@Sounder4Current", panel.OnBoardSounderFourCurrent);
            // A sounder circuit counts as active when it carries a load.
            AddParameter(command, "@Sounder3Active", panel.OnBoardSounderThreeCurrent > 0);
            AddParameter(command, "@Sounder4Active", panel.OnBoardSounderFourCurrent > 0);
            _dao.ExecuteNonQuery(command);
        }

        /// <summary>
        /// The cable is stored as its index (0-4) and the temperature as whole degrees.
        /// </summary>
        private void SaveLoopConfig(byte panelId, LoopItem loop)
        {
            var command = _dao.GetDbCommand("INSERT INTO tblLBC_LoopConfig (PanelID, LoopID, PollLoopAsCLIP, CableTemp, CableCSA, LoopName) VALUES (@PanelID, @LoopID, @PollLoopAsCLIP, @CableTemp, @CableCSA, @LoopName)");
            AddParameter(command, "@PanelID", panelId);
            AddParameter(command, "@LoopID", Convert.ToByte(DBConversion.ConvertLoopIDToDBFormat(loop.Id), CultureInfo.InvariantCulture));
            AddParameter(command, "@PollLoopAsCLIP", loop.PolledAsCLIP);
            AddParameter(command, "@CableTemp", Convert.ToInt32(loop.Temperature));
            AddParameter(command, "@CableCSA", (byte)DBConversion.ConvertCableTypeToDBFormat(loop.Cable.CableType));
            AddParameter(command, "@LoopName", loop.Name);
            _dao.ExecuteNonQuery(command);
        }

        /// <summary>
        /// One row per fitted device, then one per booster. Devices are numbered from 1 along the
        /// loop, the loop in the hundreds. A booster keeps only its zone; its other columns take the
        /// defaults. A device without a handle gets a new one.
        /// </summary>
        private void SaveLoopDevices(byte panelId, LoopItem loop)
        {
            var number = 0;
            foreach (var device in loop.NonUniqueDevices)
            {
                number++;
                var description = device.Description ?? Constants.DESCRIPTION_DEFAULTVALUE;
                if (description.Length > Constants.DESCRIPTION_COLUMN_MAX_LENGTH)
                {
                    description = description.Substring(0, Constants.DESCRIPTION_COLUMN_MAX_LENGTH);
                }

                SaveDevice(panelId, loop.Id, number, device.ItemCode, description,
                    DBConversion.ConvertVolumeToDBFormat(device.Volume), device.IsIsolated, device.IsRemoteLed,
                    device.InternalZoneNum, device.NetworkType, device.PhysicalDevType ?? Constants.PHYSICALDEVTYPE_DEFAULTVALUE,
                    device.PriorityScan, device.ZoneRefNum, device.ParameterIndex, device.NetworkZoneNum, device.CellNumber,
                    device.DeviceHandle, device.Description2 ?? Constants.DESCRIPTION2_DEFAULTVALUE, device.LEDOperation,
                    device.Channel, device.RemoteOpMode, device.ZoneAddress);
            }

            foreach (var booster in loop.Boosters)
            {
                number++;
                SaveDevice(panelId, loop.Id, number, booster.ItemCode, Constants.DESCRIPTION_DEFAULTVALUE,
                    DBConversion.ConvertVolumeToDBFormat(Volume.Na), false, false,
                    booster.InternalZoneNum, Constants.NETWORKTYPE_DEFAULTVALUE, Constants.PHYSICALDEVTYPE_DEFAULTVALUE,
                    Constants.PRIORITYSCAN_DEFAULTVALUE, Constants.ZONEREFNUM_DEFAULTVALUE, Constants.PARAMETERINDEX_DEFAULTVALUE,
                    Constants.NETWORKZONENUM_DEFAULTVALUE, Constants.CELLNUMBER_DEFAULTVALUE, Guid.Empty,
                    Constants.DESCRIPTION2_DEFAULTVALUE, Constants.LEDOPERATION_DEFAULTVALUE, Constants.CHANNEL_DEFAULTVALUE,
                    Constants.REMOTEOPMODE_DEFAULTVALUE, Constants.ZONEADDRESS_DEFAULTVALUE);
            }
        }

        private void SaveDevice(byte panelId, LoopID loopId, int number, string itemCode, string description, int volume,
            bool isolated, bool remoteLed, int internalZoneNum, int networkType, string physicalDevType, bool priorityScan,
            int zoneRefNum, int parameterIndex, int networkZoneNum, int cellNumber, Guid deviceHandle, string description2,
            int ledOperation, int channel, int remoteOpMode, int zoneAddress)
        {
            var command = _dao.GetDbCommand(string.Format(
                "INSERT INTO tblDevices (PanelID, LoopNumber, DeviceID, DeviceItemCode, {0}, Volume, Isolated, EnableLED_OP, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, {13}, {14}) " +
                "VALUES (@PanelID, @LoopNumber, @DeviceID, @DeviceItemCode, @Description, @Volume, @Isolated, @EnableLED_OP, @InternalZoneNum, @NetworkType, @PhysicalDevType, @PriorityScan, @ZoneRefNum, @ParameterIndex, @NetworkZoneNum, @CellNumber, @DeviceHandle, @Description2, @LEDOperation, @Channel, @RemoteOpMode, @ZoneAddress)",
                Constants.DESCRIPTION_COLUMN, Constants.INTERNALZONENUM_COLUMN, Constants.NETWORKTYPE_COLUMN,
                Constants.PHYSICALDEVTYPE_COLUMN, Constants.PRIORITYSCAN_COLUMN, Constants.ZONEREFNUM_COLUMN,
                Constants.PARAMETERINDEX_COLUMN, Constants.NETWORKZONENUM_COLUMN, Constants.CELLNUMBER_COLUMN,
                Constants.DEVICEHANDLE_COLUMN, Constants.DESCRIPTION2_COLUMN, Constants.LEDOPERATION_COLUMN,
                Constants.CHANNEL_COLUMN, Constants.REMOTEOPMODE_COLUMN, Constants.ZONEADDRESS_COLUMN));
            AddParameter(command, "@PanelID", panelId);
            AddParameter(command, "@LoopNumber", Convert.ToInt16(DBConversion.ConvertLoopIDToDBFormat(loopId), CultureInfo.InvariantCulture));
            AddParameter(command, "@DeviceID", (short)DBConversion.ConvertDeviceIDToDBFormat(loopId, number));
            AddParameter(command, "@DeviceItemCode", itemCode);
            AddParameter(command, "@Description", description);
            AddParameter(command, "@Volume", volume);
            AddParameter(command, "@Isolated", isolated);
            AddParameter(command, "@EnableLED_OP", remoteLed);
            AddParameter(command, "@InternalZoneNum", internalZoneNum);
            AddParameter(command, "@NetworkType", networkType);
            AddParameter(command, "@PhysicalDevType", physicalDevType);
            AddParameter(command, "@PriorityScan", priorityScan);
            AddParameter(command, "@ZoneRefNum", zoneRefNum);
            AddParameter(command, "@ParameterIndex", parameterIndex);
            AddParameter(command, "@NetworkZoneNum", networkZoneNum);
            AddParameter(command, "@CellNumber", cellNumber);
            AddParameter(command, "@DeviceHandle", deviceHandle == Guid.Empty ? Guid.NewGuid() : deviceHandle);
            AddParameter(command, "@Description2", description2);
            AddParameter(command, "@LEDOperation", ledOperation);
            AddParameter(command, "@Channel", channel);
            AddParameter(command, "@RemoteOpMode", remoteOpMode);
            AddParameter(command, "@ZoneAddress", zoneAddress);
            _dao.ExecuteNonQuery(command);
        }

        /// <summary>
        /// Peripherals, auxiliaries and external equipment share one layout: item code and
        /// quantity.
        /// </summary>
        private void SaveItem(string table, byte panelId, string itemCode, uint quantity)
        {
            var command = _dao.GetDbCommand(string.Format("INSERT INTO {0} (PanelID, ItemCode, Quantity) VALUES (@PanelID, @ItemCode, @Quantity)", table));
            AddParameter(command, "@PanelID", panelId);
            AddParameter(command, "@ItemCode", itemCode);
            AddParameter(command, "@Quantity", (int)quantity);
            _dao.ExecuteNonQuery(command);
        }

        /// <summary>
        /// OLE DB matches parameters by position, so they are added in the order the SQL names them.
        /// </summary>
        private static void AddParameter(IDbCommand command, string name, object value)
        {
            var parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }
    }
}
