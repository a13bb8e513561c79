/*
 * Builds an IConfiguration for the designer UI from a panel saved in the database, by one of two
 * paths chosen in Load: the current table layout or the legacy layout. Each path finds the panel
 * by name and creates the panel item through the factory service. It then fills battery, PSU, card
 * slots, loop cable, temperature and CLIP settings, boosters and devices, looking up catalogue
 * data through the mappers with the market, language and risk from the settings reader. The
 * configuration being built lives in the shared _config field, and the battery, card and PSU
 * helpers read _config.SelectedPanel, so the panel must exist before they run. Devices on each
 * loop are grouped into quantity entries by item code, isolation, remote LED and volume. Unknown
 * device codes collect in UnLoadedDevices, and an unknown panel code sets FailMessage.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Designer.Common;
using Designer.Model;
using Designer.Model.Interfaces;
using Designer.Properties;
using Designer.Services.Interfaces;
using MoreLinq;
using Zaldedor.Tools.LBC.Common;
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.LBC.Common.Enums;
using Zaldedor.Tools.LBC.Common.Interfaces;
using Zaldedor.Tools.Services.DAO;

namespace Designer.Services
{
    /// <summary>
    /// Per-load state sits in _config, FailMessage and _unloadedDevices, so every Load call on one
    /// instance writes into the same fields.
    /// </summary>
    public class FileLoaderService : IFileLoaderService
    {
        private readonly IAuxMapper _auxMapper;

        private readonly IBatteryMapper _batteryMapper;
        private readonly IBoosterMapper _boosterMapper;
        /// <summary>
        /// Rows with this item code are boosters rather than devices. Both load paths keep them out
        /// of the device grouping and build BoosterUIData for them instead.
        /// </summary>
        private const string BoosterItemCode = "002-629";
        private readonly IItsDao _dao;
        private readonly IDeviceMapper _deviceMapper;
        private readonly IEquipmentMapper _equipmentMapper;
        private readonly IItemFactoryService _factoryService;
        private readonly ILibMapper _libMapper;
        private readonly IPanelMapper _panelMapper;

        private readonly IPeriphMapper _periphMapper;
        private readonly IPsuMapper _psuMapper;
        private readonly ISettingsReader _settingsReader;
        /// <summary>
        /// Item codes of device rows the mapper did not recognise. Nothing in this class clears the
        /// list, so it still holds codes from earlier Load calls on the same instance.
        /// </summary>
        private readonly List<string> _unloadedDevices = new List<string>();
        /// <summary>
        /// Each load path replaces this with a fresh Configuration before it reads anything. The
        /// battery, card and PSU helpers read SelectedPanel from this field, not from any
        /// configuration passed to them.
        /// </summary>
        private IConfiguration _config = new Configuration(0, 0, new Cable(CableType.Area05mm2), 0, 8);
        public List<string> UnLoadedDevices { get { return _unloadedDevices; } }

        public FileLoaderService(IItsDao dao, ISettingsReader settingsReader, IPanelMapper panelMapper,
            IPsuMapper psuMapper,
            ILibMapper libMapper, IBatteryMapper batMapper, IDeviceMapper deviceMapper,
            IPeriphMapper periphMapper, IAuxMapper auxMapper, IBoosterMapper boostMapper,
            IEquipmentMapper equipmentMapper, IItemFactoryService factoryService)
        {
            _dao = dao;
            _settingsReader = settingsReader;
            _libMapper = libMapper;
            _psuMapper = psuMapper;
            _batteryMapper = batMapper;
            _deviceMapper = deviceMapper;
            _panelMapper = panelMapper;
            _periphMapper = periphMapper;
            _auxMapper = auxMapper;
            _boosterMapper = boostMapper;
            _equipmentMapper = equipmentMapper;
            _factoryService = factoryService;
        }

        /// <summary>
        /// Set only when the panel item code is not recognised, on either path. Nothing here resets
        /// it before a new load.
        /// </summary>
        public string FailMessage { get; private set; }

        /// <summary>
        /// Returns null on failure. On the current path, any exception is caught and null is
        /// returned. On the legacy path, an unrecognised panel item code gives null.
        /// </summary>
        public IConfiguration Load(string name, DBVersion version)
        {
            if (version == DBVersion.New)
            {
                return LoadConfiguration(name);
            }
            return Legacy_LoadOldFormatConfiguration(name);

        }

        private IConfiguration LoadConfiguration(string name)
        {
            try
            {
                // Runs before any panel query on this path. An exception from it is caught below,
                // and the load then returns null.
                new DatabaseUpgradeModel().CheckInstalledDatabaseForUpgrade(_dao);

                // Single quotes in the name are doubled before it is formatted into the literal,
                // so a name such as Lab's becomes Lab''s in the query.
                var command = _dao.GetDbCommand(string.Format("SELECT PanelID FROM tblPanels WHERE PanelName='{0}'", EscapeSqlLiteral(name)));
                // The PanelID column must hold a byte for this cast. If no panel has this name,
                // Rows[0] throws, and the catch turns that into a null result.
                var id = (byte)_dao.GetDataSet(command).Tables[0].Rows[0]["PanelID"];

                // A fresh object ensures that nothing from a previous load is still in _config
                // when the panel is built.
                _config = new Configuration(0, 0, new Cable(CableType.Area05mm2), 0, 8);

                // The panel item, its loop count and its panel-level settings (including Tone) are
                // filled here. This must happen before the loop loop below, because the device
                // lookups read _config.Tone and the loop count.
                _config = LoadPanelFromDatabaseAndConvertToUiData(id, _config);

                // Loops are numbered from 1, so the bound is one past the count. With 2 loops, i
                // takes 1 and 2, which give (LoopID)1 and (LoopID)2.
                var numberLoops = _config.SelectedPanel.NumberOfLoops + 1;
                for (int i = 1; i < numberLoops; i++)
                {
                    var loopId = (LoopID)i;
                    LoadLoop_SettingsFromDatabase(id, loopId, _config);
                    LoadLoop_Devices(id, loopId);
                }
                LoadPeripheralFromDatabaseAndConvertToUiData(id);
                LoadAuxiliariesFromDatabaseAndConvertToUiData(id);
                LoadExternalEquipmentFromDatabaseAndConvertToUiData(id);
            }
            catch (Exception e)
            {
                // The partly filled _config field is left as it is, but the caller only receives
                // null.
                Console.WriteLine(e.Message);
                return null;
            }
            return _config;
        }

        /// <summary>
        /// For each saved row, the catalogue entry is looked up by item code. Its alarm and
        /// quiescent currents are multiplied by 1000, so 0.0025 becomes 2.5. The row's Quantity is
        /// unboxed as int and then converted to uint.
        /// </summary>
        private void LoadPeripheralFromDatabaseAndConvertToUiData(byte panelId)
        {
            var command = _dao.GetDbCommand(string.Format("SELECT ID, PanelID, ItemCode,Quantity FROM tblLBC_Peripherals WHERE PanelID = {0}", panelId));
            DataSet dataSet = _dao.GetDataSet(command);
            // The query runs outside this try, so a query failure ends the whole load. Only a
            // failure while converting rows shows a message box, and that skips the remaining
            // peripherals without stopping the load.
            try
            {
                foreach (DataRow row in dataSet.Tables[0].Rows)
                {
                    var itemCode = row["ItemCode"].ToString();
                    var p = _periphMapper.GetPeriphBasic(itemCode, _settingsReader.Market, _settingsReader.Language,
                        PanelModel.All,
                        _settingsReader.Risk);
                    var loadedPeriph = new PeriphUIData(p.ItemCode, p.PartNumber, p.Description, p.Details,
                        p.Image, p.AlarmCurrent * 1000d, p.QuiescentCurrent * 1000d, p.ValidQuantity,
                        (uint)(int)row["Quantity"]);

                    _config.SelectedPanel.AddPeripheral(loadedPeriph);
                }
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Works the same way as the peripheral loader, but has no local catch. Any failure here
        /// ends the whole load with null through the catch in LoadConfiguration.
        /// </summary>
        private void LoadAuxiliariesFromDatabaseAndConvertToUiData(byte panelId)
        {
            var command = _dao.GetDbCommand(string.Format("SELECT ID, PanelID, ItemCode, Quantity FROM tblLBC_Auxiliaries WHERE PanelID = {0}", panelId));
            DataSet dataSet = _dao.GetDataSet(command);
            foreach (DataRow row in dataSet.Tables[0].Rows)
            {
                var itemCode = row["ItemCode"].ToString();
                var p = _auxMapper.GetAuxBasic(itemCode, _settingsReader.Market, _settingsReader.Language,
                       PanelModel.All,
                       _settingsReader.Risk);
                var loadedAux = new AuxUIData(p.ItemCode, p.PartNumber, p.Description, p.Details,
                    p.Image, p.AlarmCurrent * 1000d, p.QuiescentCurrent * 1000d, p.ValidQuantity,
                    (uint)(int)row["Quantity"]);

                _config.SelectedPanel.AddAuxiliary(loadedAux);
            }
        }

        /// <summary>
        /// Same conversion for external equipment, also without a local catch, so an error ends the
        /// whole load with null.
        /// </summary>
        private void LoadExternalEquipmentFromDatabaseAndConvertToUiData(byte panelId)
        {
            var command = _dao.GetDbCommand(string.Format("SELECT ID, PanelID, ItemCode, Quantity FROM tblLBC_Equipments WHERE PanelID = {0}", panelId));
            DataSet dataSet = _dao.GetDataSet(command);

            foreach (DataRow row in dataSet.Tables[0].Rows)
            {
                var itemCode = row["ItemCode"].ToString();
                var p = _equipmentMapper.GetEquipmentBasic(itemCode, _settingsReader.Market, _settingsReader.Language,
                       PanelModel.All,
                       _settingsReader.Risk);
                var loadedEquipment = new EquipmentUIData(p.ItemCode, p.PartNumber, p.Description, p.Details,
                    p.Image, p.AlarmCurrent * 1000d, p.QuiescentCurrent * 1000d, p.ValidQuantity,
                    (uint)(int)row["Quantity"]);

                _config.SelectedPanel.AddEquipment(loadedEquipment);
            }
        }

        /// <summary>
        /// Reads the panel header row and turns its item code into a panel item through the mapper
        /// and factory. It then sets the blink colour and loop count and hands over to
        /// LoadAdditionalPanelSettings. Each failure here throws, and LoadConfiguration turns that
        /// into null.
        /// </summary>
        private IConfiguration LoadPanelFromDatabaseAndConvertToUiData(byte panelId, IConfiguration configuration)
        {
            var command =
                _dao.GetDbCommand(string.Format
                    (
                        "SELECT PanelID, NetworkType, PanelName, PanelItemCode, PanelType, NumberOfLoops, NumberOfZones, DeviceLEDBlinkOperation FROM tblPanels WHERE PanelId={0}",
                        panelId));
            DataSet dataSet = _dao.GetDataSet(command);
            // The two checks throw with different messages, so a missing table can be told apart
            // from a missing panel row.
            if (dataSet.Tables.Count == 0)
            {
                throw new DataException("Panel Details Not Found [dataset]");
            }
            if (dataSet.Tables[0].Rows.Count == 0)
            {
                throw new DataException("Panel Details Not Found [row]");
            }

            var fileItemCode = dataSet.Tables[0].Rows[0]["PanelItemCode"].ToString();
            var numberLoops = (byte)dataSet.Tables[0].Rows[0]["NumberOfLoops"];
            var blinkCode = (byte)dataSet.Tables[0].Rows[0]["DeviceLEDBlinkOperation"];

            // An unknown item code records a readable FailMessage for the UI before throwing. The
            // exception text itself goes only to the console in LoadConfiguration.
            FirePanel panel = _panelMapper.GetPanelBasic(fileItemCode, _settingsReader.Market, _settingsReader.Language);
            if (panel == null)
            {
                FailMessage = string.Format("{0} {1} '{2}' {3}", DisplayText.Panel, DisplayText.Item, fileItemCode, DisplayText.NotRecognised);
                throw new Exception("Unable To Load Panel From Item Code");
            }
            // From this point, configuration and _config hold the same object on this path, so the
            // helpers that read _config.SelectedPanel see this new panel.
            configuration.SelectedPanel = _factoryService.CreatePanelItem(configuration, panel);
            configuration.SelectedPanel.BlinkColour = ConvertToLedBlinkColor(blinkCode);

            // The count is raised with ++ rather than assigned. For a stored count of 3 this runs
            // twice, adding two to whatever count CreatePanelItem gave the panel.
            for (int i = 1; i < numberLoops; i++)
            {
                configuration.SelectedPanel.NumberOfLoops++;
            }
            return LoadAdditionalPanelSettings(panelId, configuration);
        }

        /// <summary>
        /// Fills battery, card slots, PSU, tone, loop LED count and on-board sounder currents from
        /// the panel config row, or from defaults when there is no row. Exceptions are printed and
        /// swallowed, so the configuration comes back with whatever was set before the failure.
        /// </summary>
        private IConfiguration LoadAdditionalPanelSettings(byte panelId, IConfiguration configuration)
        {
            try
            {
                DataSet dataSet;
                DataRow row;
                var command = _dao.GetDbCommand(string.Format
                    (
                        "SELECT ID, PanelID, SelectedBattery, SelectedPSU, SelectedLIB1,SelectedLIB2,SelectedLIB3,SelectedLIB4,NumberOfLoops,NumberOfLoopLEDsInAlarm,BatteryDerate,BatteryAlarmBackUp,BatteryQuiesBackUp,BatteryAutoSelect,SounderTone,Sounder1Current,Sounder2Current,Sounder3Current,Sounder4Current,Sounder3Active,Sounder4Active FROM tblLBC_PanelConfig WHERE PanelID = {0}",
                        panelId));
                dataSet = _dao.GetDataSet(command);

                // With no saved row, the values are: derate 1.25, auto-select on, alarm backup
                // 0.5, quiescent backup 24, 10 loop LEDs and all four sounder currents at 0. Only
                // the first card slot is filled, using the panel's own card code.
                if (dataSet.Tables[0].Rows.Count == 0)
                {
                    configuration.Battery = LoadAdditionalPanelSettings_Battery(string.Empty);
                    configuration.Battery.BatteryDeRate = 1.25;
                    configuration.Battery.AutoSelectBattery = true;
                    configuration.Battery.BatteryBackUpAlarm = 0.5;
                    configuration.Battery.BatteryBackUpQuies = 24;

                    configuration.SelectedPanel.LibOne = LoadAdditionalPanelSettings_Lib(_config.SelectedPanel.LibItemCode);
                    configuration.SelectedPsu = LoadAdditionalPanelSettings_Psu(_config.SelectedPanel.DefaultPSU);
                    configuration.Tone = _settingsReader.DefaultTone;
                    configuration.SelectedPanel.NumberOfLoopLEDs = 10;
                    configuration.SelectedPanel.OnBoardSounderOneCurrent = 0;
                    configuration.SelectedPanel.OnBoardSounderTwoCurrent = 0;
                    configuration.SelectedPanel.OnBoardSounderThreeCurrent = 0;
                    configuration.SelectedPanel.OnBoardSounderFourCurrent = 0;
                }
                else
                {
                    row = dataSet.Tables[0].Rows[0];
                    // ToString turns a DBNull battery code into an empty string. That code then
                    // falls back to the recommended battery whenever the mapper returns null for
                    // it.
                    configuration.Battery = LoadAdditionalPanelSettings_Battery(row["SelectedBattery"].ToString());
                    configuration.Battery.BatteryDeRate = (double)row["BatteryDeRate"];
                    configuration.Battery.AutoSelectBattery = (bool)row["BatteryAutoSelect"];
                    configuration.Battery.BatteryBackUpAlarm = (double)row["BatteryAlarmBackUp"];
                    configuration.Battery.BatteryBackUpQuies = (double)row["BatteryQuiesBackUp"];

                    // Each card slot falls back to the panel's own card code when its stored code
                    // is not recognised or empty (null included), as handled in
                    // LoadAdditionalPanelSettings_Lib.
                    configuration.SelectedPanel.LibOne = LoadAdditionalPanelSettings_Lib(row["SelectedLIB1"] as string);
                    configuration.SelectedPanel.LibTwo = LoadAdditionalPanelSettings_Lib(row["SelectedLIB2"] as string);
                    configuration.SelectedPanel.LibThree = LoadAdditionalPanelSettings_Lib(row["SelectedLIB3"] as string);
                    configuration.SelectedPanel.LibFour = LoadAdditionalPanelSettings_Lib(row["SelectedLIB4"] as string);
                    // Unlike the card columns, this uses a direct string cast, so a DBNull PSU
                    // code throws here. The catch then leaves tone, LED count and sounder currents
                    // at their earlier values.
                    configuration.SelectedPsu = LoadAdditionalPanelSettings_Psu((string)row["SelectedPSU"]);
                    // The tone set here is the one CreateDeviceUiDataFromDataRow later passes to
                    // the device mapper for volume-bearing devices and sounders.
                    configuration.Tone = (int)row["SounderTone"];
                    configuration.SelectedPanel.NumberOfLoopLEDs = (int)row["NumberOfLoopLEDsInAlarm"];

                    configuration.SelectedPanel.OnBoardSounderOneCurrent = (double)row["Sounder1Current"];
                    configuration.SelectedPanel.OnBoardSounderTwoCurrent = (double)row["Sounder2Current"];
                    configuration.SelectedPanel.OnBoardSounderThreeCurrent = (double)row["Sounder3Current"];
                    configuration.SelectedPanel.OnBoardSounderFourCurrent = (double)row["Sounder4Current"];
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return configuration;
        }

        /// <summary>
        /// Needs _config.SelectedPanel to be set already. If the mapper returns null for the code
        /// (an empty code included), the recommended battery is used instead.
        /// </summary>
        private BatteryItem LoadAdditionalPanelSettings_Battery(string itemCode)
        {
            BatteryItem batteryItem = _factoryService.CreateBatteryItem(_config.SelectedPanel);
            batteryItem.SelectedBattery = _batteryMapper.GetBattery(itemCode, _settingsReader.Market, _settingsReader.Language, PanelModel.All) ?? batteryItem.RecommendedBattery;
            return batteryItem;
        }

        /// <summary>
        /// Makes up to two lookups: first the stored code, with empty or null replaced by "none",
        /// and then the panel's LibItemCode if the first lookup returns null. If both return null,
        /// the result is null.
        /// </summary>
        private LibBasic LoadAdditionalPanelSettings_Lib(string itemCode)
        {
            if (string.IsNullOrEmpty(itemCode)) { itemCode = "none"; }
            return _libMapper.GetLibBasic(itemCode, _settingsReader.Market, PanelModel.All, _settingsReader.Language, _settingsReader.Risk)
                ?? _libMapper.GetLibBasic(_config.SelectedPanel.LibItemCode, 
                _settingsReader.Market, PanelModel.All,
                _settingsReader.Language, _settingsReader.Risk);
        }

        /// <summary>
        /// Tries the stored PSU code first and then the panel's DefaultPSU. The PSUItem is built
        /// from whichever lookup returns non-null, and from null if both do.
        /// </summary>
        private PSUItem LoadAdditionalPanelSettings_Psu(string itemCode)
        {
            return new PSUItem(
                _psuMapper.GetPsuBasic(itemCode, _settingsReader.Market, _settingsReader.Language, PanelModel.All)
                   ??
                    _psuMapper.GetPsuBasic(_config.SelectedPanel.DefaultPSU, _settingsReader.Market,
                    _settingsReader.Language, PanelModel.All));
        }

        /// <summary>
        /// Sets CLIP polling, cable temperature, cable size and name for one loop from its config
        /// row, or from settings-reader defaults when there is no row. Any exception is printed and
        /// swallowed, leaving the later fields of that loop unset.
        /// </summary>
        private void LoadLoop_SettingsFromDatabase(byte panelId, LoopID loopId, IConfiguration configuration)
        {
            var loopSql = string.Format
                    (
                    "SELECT PollLoopAsCLIP,CableTemp,CableCSA,LoopName FROM tblLBC_LoopConfig WHERE PanelID ={0} AND LoopID ={1}",
                    panelId, DBConversion.ConvertLoopIDToDBFormat(loopId));
            try
            {
                var command = _dao.GetDbCommand(loopSql);
                _dao.ExecuteNonQuery(command);
                DataSet dataSet = _dao.GetDataSet(command);

                // The default name formats loopId with the enum's ToString, so a defined value
                // shows as its member name, such as LoopTwo, after the display text.
                if (dataSet.Tables[0].Rows.Count == 0)
                {
                    configuration.SelectedPanel.GetLoop(loopId).PolledAsCLIP = false;
                    configuration.SelectedPanel.GetLoop(loopId).Temperature = _settingsReader.Temperature;
                    // ConvertToCable throws for values outside 0 to 4. The catch below then leaves
                    // this loop's name unset.
                    configuration.SelectedPanel.GetLoop(loopId).Cable = ConvertToCable((int)_settingsReader.CableCSA);
                    configuration.SelectedPanel.GetLoop(loopId).Name = string.Format("{0} {1}", DisplayText.Loop, loopId);
                }
                else
                {
                    DataRow row = dataSet.Tables[0].Rows[0];
                    configuration.SelectedPanel.GetLoop(loopId).PolledAsCLIP = (bool)row["PollLoopAsCLIP"];
                    configuration.SelectedPanel.GetLoop(loopId).Temperature = (int)row["CableTemp"];
                    // CableCSA must be stored as a byte. Its value goes through the same 0 to 4
                    // mapping as the default branch.
                    configuration.SelectedPanel.GetLoop(loopId).Cable = ConvertToCable((byte)row["CableCSA"]);
                    configuration.SelectedPanel.GetLoop(loopId).Name = (string)row["LoopName"];
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Loads boosters first, then reads the loop's device rows with Channel below 2. Rows with
        /// the booster code are skipped here because they were already loaded as boosters. Unknown
        /// item codes are recorded, and the rest are grouped and handed to the loop.
        /// </summary>
        private void LoadLoop_Devices(byte panelId, LoopID loopId)
        {
            LoadLoop_Boosters(panelId, loopId);
            var sqlCmds = string.Format(
                    "SELECT ID, PanelID, NetworkType, SiteID,LoopNumber, DeviceID, DeviceCategory, Description,DefaultDevType, PhysicalDevType, EnableLED_OP, PriorityScan, ZoneRefNum, ParameterIndex,InternalZoneNum, NetworkZoneNum, CellNumber, DeviceHandle, Description2, LEDOperation,Advanced, Channel, DeviceItemCode, DeviceType, Volume, Isolated, RemoteOpMode, ZoneAddress FROM tblDevices WHERE PanelID ={0} AND Channel < 2 AND LoopNumber={1}",
                panelId, DBConversion.ConvertLoopIDToDBFormat(loopId));

            var command = _dao.GetDbCommand(sqlCmds);
            DataSet dataSet = _dao.GetDataSet(command);
            LoopItem loop = _config.SelectedPanel.GetLoop(loopId);
            var loadedDevices = new List<DeviceUIData>();

            foreach (DataRow row in dataSet.Tables[0].Rows)
            {
                var itemCode = row["DeviceItemCode"].ToString();
                if (itemCode == BoosterItemCode) { continue; }
                DeviceUIData device = CreateDeviceUiDataFromDataRow(itemCode, row);
                // A null device means the mapper had no entry for the code. That row is recorded
                // in _unloadedDevices and skipped.
                if (device == null)
                {
                    _unloadedDevices.Add((string)row["DeviceItemCode"]);
                    continue;
                }
                loadedDevices.Add(device);
            }
            // InitialiseDevices is not called for a loop with no recognised devices.
            if (loadedDevices.Count == 0) { return; }

            // DistinctBy keeps the first device of each item code, so the codes are listed in the
            // order they were first read.
            var uniqueDevice = (from item in loadedDevices.DistinctBy(x => x.ItemCode)
                                select item.ItemCode).ToList();

            if (uniqueDevice.Contains(BoosterItemCode)) { uniqueDevice.Remove(BoosterItemCode); }
            var data = new List<DeviceUIData>();
            // Every item code is grouped into the 16 combinations of isolated, remote LED and
            // volume. Each combination that occurs becomes one entry carrying its count. For
            // example, 3 isolated devices at Volume.Low and 2 plain devices at Volume.Na give
            // two entries, with quantities 3 and 2.
            foreach (var itemCode in uniqueDevice)
            {
                AddMatchingVariants(data, loadedDevices, itemCode, false, false, Volume.Na);
                AddMatchingVariants(data, loadedDevices, itemCode, false, true, Volume.Na);
                AddMatchingVariants(data, loadedDevices, itemCode, true, false, Volume.Na);
                AddMatchingVariants(data, loadedDevices, itemCode, true, true, Volume.Na);
         
                AddMatchingVariants(data, loadedDevices, itemCode, false, false, Volume.Low);
                AddMatchingVariants(data, loadedDevices, itemCode, false, true, Volume.Low);
                AddMatchingVariants(data, loadedDevices, itemCode, true, false, Volume.Low);
                AddMatchingVariants(data, loadedDevices, itemCode, true, true, Volume.Low);
         
                AddMatchingVariants(data, loadedDevices, itemCode, false, false, Volume.Med);
                AddMatchingVariants(data, loadedDevices, itemCode, false, true, Volume.Med);
                AddMatchingVariants(data, loadedDevices, itemCode, true, false, Volume.Med);
                AddMatchingVariants(data, loadedDevices, itemCode, true, true, Volume.Med);
         
                AddMatchingVariants(data, loadedDevices, itemCode, false, false, Volume.High);
                AddMatchingVariants(data, loadedDevices, itemCode, false, true, Volume.High);
                AddMatchingVariants(data, loadedDevices, itemCode, true, false, Volume.High);
                AddMatchingVariants(data, loadedDevices, itemCode, true, true, Volume.High);
            }
            // The loop receives both the grouped entries with quantities and the per-address
            // device list they were counted from.
            loop.InitialiseDevices(data, loadedDevices);
        }

        /// <summary>
        /// Adds one BoosterUIData to the loop for each booster row. All of them share the catalogue
        /// values fetched once per loop, and each has its own zone, which falls back to 1 when
        /// InternalZoneNum does not parse.
        /// </summary>
        private void LoadLoop_Boosters(byte panelId, LoopID loopId)
        {
            var boosterSql = string.Format
                    (
                    "SELECT ID, PanelID, LoopNumber, DeviceID, InternalZoneNum  FROM tblDevices WHERE PanelID ={0} AND LoopNumber ={1} AND DeviceItemCode = '{2}'",
                    panelId, DBConversion.ConvertLoopIDToDBFormat(loopId), BoosterItemCode);

            var command = _dao.GetDbCommand(boosterSql);
            DataSet dataSet = _dao.GetDataSet(command);
            var p = _boosterMapper.GetBooster(BoosterItemCode, PanelModel.All, _settingsReader.Market, _settingsReader.Risk);

            for (int rowIndex = 0; rowIndex < dataSet.Tables[0].Rows.Count; rowIndex++)
            {
                int number;
                int zone = int.TryParse(dataSet.Tables[0].Rows[rowIndex]["InternalZoneNum"].ToString(), out number) ? number : 1;
                var booster = new BoosterUIData(p.ItemCode, p.BoostCurrent, p.SupplyVoltage, p.Ri_Ohms, p.QuiescentCurrent, p.DutyFactor, p.LoopCardResistance,
                    p.LoopCardVoltageDrop, zone);
                _config.SelectedPanel.GetLoop(loopId).Boosters.Add(booster);
            }
        }

        /// <summary>
        /// Builds one device from a row. A Volume that is empty, DBNull or not a byte counts as 0,
        /// and the catalogue is then looked up without a tone. Any other level uses _config.Tone.
        /// Sounders and sounder strobes are always looked up again with the tone. A level above 3,
        /// such as 5, makes ConvertToVolume throw, and nothing on the current path catches this
        /// before LoadConfiguration returns null.
        /// </summary>
        private DeviceUIData CreateDeviceUiDataFromDataRow(string itemCode, DataRow row)
        {
            int number;
            byte consumptionLevel;
            consumptionLevel = byte.TryParse(row["Volume"].ToString(), out consumptionLevel) ? consumptionLevel : (byte)0;
            DeviceBasic p = consumptionLevel == 0 
                ? _deviceMapper.GetDeviceBasic(itemCode, _settingsReader.Market, PanelModel.All, _settingsReader.Risk)
                : _deviceMapper.GetDeviceBasic(itemCode, _settingsReader.Market, PanelModel.All, _config.Tone,                 _settingsReader.Risk);
            if (p == null) { return null;}
            if(p.Category == DeviceCategory.Sounders || p.Category == DeviceCategory.SounderStrobes)
            {
                p = _deviceMapper.GetDeviceBasic(itemCode, _settingsReader.Market, PanelModel.All, _config.Tone, _settingsReader.Risk);
            }

            // DeviceID is unboxed as short and narrowed to byte. Start addresses are capped at
            // half of MaxLoopAddresses by integer division, so 250 gives 125. InternalZoneNum is
            // parsed twice, once for the zone and once for the internal zone number. Each parsed
            // field falls back to 1. A DBNull Description or Description2 turns into an empty
            // string through ToString.
            var device = new DeviceUIData((byte)(short)row["DeviceID"], p.ItemCode, p.PartNumber,
                row["Description"] == null ? string.Empty : row["Description"].ToString(),
                p.Details,
                p.Protocol, p.Image, p.Ia_mA, p.Iq_mA, p.Ri_Ohms, p.RLed_mA, p.GLed_mA, p.YLed_mA,
                ConvertToVolume(consumptionLevel), p.Category,
                (bool)row["Isolated"], p.IsolatorSwitchable, (bool)row["EnableLED_OP"], p.RemoteLEDSupported,
                p.NumberAddressesSEN, p.NumberAddressesMOD, 0, _config.SelectedPanel.MaxLoopAddresses / 2,
                int.TryParse(row["InternalZoneNum"].ToString(), out number) ? number : 1,
                int.TryParse(row["NetworkType"].ToString(), out number) ? number : 1,
                (string)row["PhysicalDevType"], (bool)row["PriorityScan"],
                int.TryParse(row["InternalZoneNum"].ToString(), out number) ? number : 1,
                int.TryParse(row["ParameterIndex"].ToString(), out number) ? number : 1,
                int.TryParse(row["NetworkZoneNum"].ToString(), out number) ? number : 1,
                int.TryParse(row["CellNumber"].ToString(), out number) ? number : 1,
                (Guid)row["DeviceHandle"],
                row["Description2"] == null ? Constants.DESCRIPTION2_DEFAULTVALUE : row["Description2"].ToString(),
                int.TryParse(row["LEDOperation"].ToString(), out number) ? number : 1,
                int.TryParse(row["Channel"].ToString(), out number) ? number : 1,
                int.TryParse(row["RemoteOpMode"].ToString(), out number) ? number : 1,
                int.TryParse(row["ZoneAddress"].ToString(), out number) ? number : 1 );

            // A sounder saved without a volume is shown at Volume.High, even though the lookup
            // above treated it as volume 0.
            if(p.Category == DeviceCategory.Sounders || p.Category == DeviceCategory.SounderStrobes)
            { if(string.IsNullOrEmpty(row["Volume"].ToString())) {device.Volume = Volume.High;} }

            return device;
        }

        #region Helpers
        /// <summary>
        /// Counts the loaded devices that match the code and all three flags. When the count is
        /// above zero, it clones the first device with that code (whatever its flags), overwrites
        /// the flags and sets Quantity to the count. Per-address values such as DeviceID therefore
        /// come from that first device. For example, three matches at Volume.Low give one entry
        /// with Quantity 3.
        /// </summary>
        private void AddMatchingVariants(List<DeviceUIData> data, List<DeviceUIData> loadedDevices, string itemCode,
            bool isolated, bool remoteLed, Volume volume)
        {
            int quantity = loadedDevices.Count(n => 
                n.ItemCode == itemCode &&
                n.IsIsolated == isolated && n.IsRemoteLed == remoteLed && n.Volume == volume);
            if (quantity == 0) { return; }
            DeviceUIData variant = loadedDevices.Find(d => d.ItemCode == itemCode).Clone();
            variant.IsRemoteLed = remoteLed;
            variant.IsIsolated = isolated;
            variant.Volume = volume;
            variant.Quantity = (uint)quantity;
            data.Add(variant);
        }

        /// <summary>
        /// A null value stays null, and string.Format then inserts an empty string into the query.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion
        #region Legacy Config File Load
        /// <summary>
        /// Returns null only when the panel item code is not recognised. Other failures on this
        /// path are not caught here and propagate out of Load.
        /// </summary>
        private IConfiguration Legacy_LoadOldFormatConfiguration(string name)
        {
            _config = new Configuration(0, 0, new Cable(CableType.Area05mm2), 0, 8);
            return Legacy_LoadPanelSettings(name) ? _config : null;
        }

        private bool Legacy_LoadPanelSettings(string panelName)
        {
            // Rows[0] throws when no header row has this name. Nothing on the legacy path catches
            // that exception.
            var command = _dao.GetDbCommand(string.Format("SELECT * FROM tblPanelHeader WHERE PanelName = '{0}'", EscapeSqlLiteral(panelName)));
            DataRow row = _dao.GetDataSet(command).Tables[0].Rows[0];
            if (row != null)
            {
                FirePanel panel = _panelMapper.GetPanelBasic(row["PanelItemCode"].ToString(), _settingsReader.Market, _settingsReader.Language);
                if (panel == null)
                {
                    FailMessage = string.Format("{0} {1} '{2}' {3}", DisplayText.Panel, DisplayText.Item, (string)row["PanelItemCode"], DisplayText.NotRecognised);
                    return false;
                }
                _config.SelectedPanel = _factoryService.CreatePanelItem(_config, panel);
            }

            command =
                _dao.GetDbCommand(string.Format("SELECT * FROM tblAdditionalPanelAndLoopSettings WHERE PanelName = '{0}'", EscapeSqlLiteral(panelName)));
            row = _dao.GetDataSet(command).Tables[0].Rows[0];
            if(row != null)
            {
                // The legacy tone column is read as a short. It must be set before the device rows
                // below, because LoadLegacyDevice passes _config.Tone to the mapper.
                _config.Tone = (short)row["KACToneSetting"];
                // The setter moves one step at a time, so the count is raised as on the current path.
                for (int i = 1; i < (short)row["NumberOfLoops"]; i++)
                    _config.SelectedPanel.NumberOfLoops++;
                _config.SelectedPanel.NumberOfLoopLEDs = (short)row["MaxNumberOfLoopLEDsInAlarm"];
                // The legacy layout stores no battery, so it is built as for a panel with no saved config.
                _config.Battery = LoadAdditionalPanelSettings_Battery(string.Empty);
                _config.Battery.BatteryBackUpAlarm = (double)row["BackupPeriodRequiredA"];
                _config.Battery.BatteryBackUpQuies = (double)row["BackupPeriodRequiredQ"];
                _config.Battery.BatteryDeRate = (double)row["BatteryDeratingCoefficient"];
                _config.Battery.AutoSelectBattery = true;
                // Loop one is assumed to exist. Each later loop is set only if the panel created
                // it, so columns for missing loops are never read.
                _config.SelectedPanel.LoopOne.Cable = DBConversion.ConvertLegacyCSAToCable((double)row["CableSizeLoop1"]);
                _config.SelectedPanel.LoopOne.Temperature = (short)row["CableTempLoop1"];
                if(_config.SelectedPanel.LoopTwo !=null)
                {
                    _config.SelectedPanel.LoopTwo.Cable = DBConversion.ConvertLegacyCSAToCable((double)row["CableSizeLoop2"]);
                    _config.SelectedPanel.LoopTwo.Temperature = (short)row["CableTempLoop2"];
                }
                if (_config.SelectedPanel.LoopThree != null)
                {
                    _config.SelectedPanel.LoopThree.Cable = DBConversion.ConvertLegacyCSAToCable((double)row["CableSizeLoop3"]);
                    _config.SelectedPanel.LoopThree.Temperature = (short)row["CableTempLoop3"];
                }
                if (_config.SelectedPanel.LoopFour != null)
                {
                    _config.SelectedPanel.LoopFour.Cable = DBConversion.ConvertLegacyCSAToCable((double)row["CableSizeLoop4"]);
                    _config.SelectedPanel.LoopFour.Temperature = (short)row["CableTempLoop4"];
                }
                if (_config.SelectedPanel.LoopFive != null)
                {
                    _config.SelectedPanel.LoopFive.Cable = DBConversion.ConvertLegacyCSAToCable((double)row["CableSizeLoop5"]);
                    _config.SelectedPanel.LoopFive.Temperature = (short)row["CableTempLoop5"];
                }
                if (_config.SelectedPanel.LoopSix != null)
                {
                    _config.SelectedPanel.LoopSix.Cable = DBConversion.ConvertLegacyCSAToCable((double)row["CableSizeLoop6"]);
                    _config.SelectedPanel.LoopSix.Temperature = (short)row["CableTempLoop6"];
                }
                if (_config.SelectedPanel.LoopSeven != null)
                {
                    _config.SelectedPanel.LoopSeven.Cable = DBConversion.ConvertLegacyCSAToCable((double)row["CableSizeLoop7"]);
                    _config.SelectedPanel.LoopSeven.Temperature = (short)row["CableTempLoop7"];
                }
                if (_config.SelectedPanel.LoopEight != null)
                {
                    _config.SelectedPanel.LoopEight.Cable = DBConversion.ConvertLegacyCSAToCable((double)row["CableSizeLoop8"]);
                    _config.SelectedPanel.LoopEight.Temperature = (short)row["CableTempLoop8"];
                }
                bool blinking = (bool)row["BlinkingLEDsMode"];
                // The legacy layout holds a blinking flag and a colour code, and DBConversion
                // combines the two into one colour.
                _config.SelectedPanel.BlinkColour = DBConversion.ConvertLegacyBlinkColour(blinking, (byte)row["LEDBlinkColour"]);

                // An empty card slot gets the panel's own card.
                if (_config.SelectedPanel.LibOne == null)
                {
                    _config.SelectedPanel.LibOne = LoadAdditionalPanelSettings_Lib(_config.SelectedPanel.LibItemCode);
                }

                // Set Psu
                _config.SelectedPsu = LoadAdditionalPanelSettings_Psu(_config.SelectedPanel.DefaultPSU);
            }

            command =
                _dao.GetDbCommand(string.Format("SELECT * FROM tblSounderCircuits WHERE PanelName = '{0}'", EscapeSqlLiteral(panelName)));
            // A panel with no row here keeps its values.
            row = _dao.GetDataSet(command).Tables[0].Rows.Cast<DataRow>().FirstOrDefault();
            if(row != null) 
            {
                _config.SelectedPanel.OnBoardSounderOneCurrent = (double)row["OnBoardSoundOneCurrent"];
                _config.SelectedPanel.OnBoardSounderTwoCurrent = (double)row["OnBoardSoundTwoCurrent"];
                _config.SelectedPanel.OnBoardSounderThreeCurrent = (double)row["OnBoardSoundThreeCurrent"];
                _config.SelectedPanel.OnBoardSounderFourCurrent = (double)row["OnBoardSoundFourCurrent"];
            }

            // The loop settings row is optional like the sounder row. When it is present, it sets
            // CLIP polling for each loop that exists, and it can add extra card slots.
            command = _dao.GetDbCommand(string.Format("SELECT * FROM tblLoopSettings WHERE PanelName = '{0}'", EscapeSqlLiteral(panelName)));
            row = _dao.GetDataSet(command).Tables[0].Rows.Cast<DataRow>().FirstOrDefault();
            if(row != null)
            {
                _config.SelectedPanel.LoopOne.PolledAsCLIP = (bool) row["PollLoop1AsCLIP"];
                if (_config.SelectedPanel.LoopTwo != null)
                {
                    _config.SelectedPanel.LoopTwo.PolledAsCLIP = (bool)row["PollLoop2AsCLIP"];
                }
                if (_config.SelectedPanel.LoopThree != null)
                {
                    _config.SelectedPanel.LoopThree.PolledAsCLIP = (bool)row["PollLoop3AsCLIP"];
                }
                if (_config.SelectedPanel.LoopFour != null)
                {
                    _config.SelectedPanel.LoopFour.PolledAsCLIP = (bool)row["PollLoop4AsCLIP"];
                }

                if (_config.SelectedPanel.LoopFive != null)
                {
                    _config.SelectedPanel.LoopFive.PolledAsCLIP = (bool)row["PollLoop5AsCLIP"];
                }
                if (_config.SelectedPanel.LoopSix != null)
                {
                    _config.SelectedPanel.LoopSix.PolledAsCLIP = (bool)row["PollLoop6AsCLIP"];
                }


                if (_config.SelectedPanel.LoopSeven != null)
                {
                    _config.SelectedPanel.LoopSeven.PolledAsCLIP = (bool)row["PollLoop7AsCLIP"];
                }
                if (_config.SelectedPanel.LoopEight != null)
                {
                    _config.SelectedPanel.LoopEight.PolledAsCLIP = (bool)row["PollLoop8AsCLIP"];
                }

                // Set Lib Cards if relevant.
                if ((bool)row["LIBCardType3_4"])
                {
                    // Each card flag fills one extra slot with the first expansion board from the
                    // catalogue, but only when the matching loop exists: the 3_4 flag needs
                    // LoopTwo, 5_6 needs LoopThree and 7_8 needs LoopFour.
                    if (_config.SelectedPanel.LoopTwo != null)
                    {
                        _config.SelectedPanel.LibTwo = Legacy_LoadDefaultLib();
                    }
                }
                if ((bool)row["LIBCardType5_6"])
                {
                    if (_config.SelectedPanel.LoopThree != null)
                    {
                        _config.SelectedPanel.LibThree = Legacy_LoadDefaultLib();
                    }
                }
                if ((bool)row["LIBCardType7_8"])
                {
                    if (_config.SelectedPanel.LoopFour != null)
                    {
                        _config.SelectedPanel.LibFour = Legacy_LoadDefaultLib();
                    }
                }
            }
            // Set again after the sounder and loop rows, so every legacy load finishes with
            // battery auto-selection on.
            _config.Battery.AutoSelectBattery = true;

            // Each device row's loop is taken from its DeviceID. Devices are gathered while
            // consecutive rows stay on the same loop, and a change of loop sends the gathered list
            // to the previous loop before a new list starts.
            command = _dao.GetDbCommand(string.Format("SELECT * FROM tblDevices WHERE PanelName = '{0}'", EscapeSqlLiteral(panelName)));
            DataSet dataSet = _dao.GetDataSet(command);

            var loadedDevices = new List<DeviceUIData>();
            var loopId = LoopID.LoopOne;
            foreach (DataRow dataRow in dataSet.Tables[0].Rows)
            {
                bool isBooster;
                DeviceUIData device = LoadLegacyDevice(dataRow, out isBooster);
                // A row with an unknown code gives a null device that is not a booster, so it is
                // skipped without changing the current loop.
                if (device != null || isBooster)
                {
                    var id = Legacy_GetLoopID((short)dataRow["DeviceID"]);
                    // The list is sent on only when it holds devices. A run made up only of
                    // boosters therefore triggers no InitialiseDevices call.
                    if(id != loopId && loadedDevices.Count > 0)
                    {
                        InitializeLoadedDevices(loadedDevices, loopId);
                        loadedDevices.Clear();
                    }
                    loopId = id;

                    int number;
                    var zone = int.TryParse(dataRow["InternalZoneNum"].ToString(), out number) ? number : 1;
                    if (isBooster)
                    {
                        // Boosters go straight onto their loop and never enter the device list.
                        var p = _boosterMapper.GetBooster(BoosterItemCode,PanelModel.All, _settingsReader.Market, _settingsReader.Risk);
                        var booster = new BoosterUIData(p.ItemCode, p.BoostCurrent, p.SupplyVoltage, p.Ri_Ohms,
                            p.QuiescentCurrent, p.DutyFactor, p.LoopCardResistance,
                            p.LoopCardVoltageDrop, zone);
                        _config.SelectedPanel.GetLoop(loopId).Boosters.Add(booster);
                    }
                    else
                    {
                        loadedDevices.Add(device);
                    }
                }
            }
            if (loadedDevices.Count > 0)
            {
                InitializeLoadedDevices(loadedDevices, loopId);
            }
            return true;
        }

        /// <summary>
        /// Lists the distinct non-booster item codes in the order first seen. Each code is then
        /// expanded over the same 16 isolation, remote LED and volume combinations as the current
        /// path, and the result is passed to the loop.
        /// </summary>
        private void InitializeLoadedDevices(List<DeviceUIData> loadedDevices, LoopID loopId)
        {
            var uniqueDevice = new List<string>();
            foreach (DeviceUIData device in loadedDevices)
            {
                if (!uniqueDevice.Contains(device.ItemCode) && device.ItemCode != BoosterItemCode)
                {
                    uniqueDevice.Add(device.ItemCode);
                }
            }
            _config.SelectedPanel.GetLoop(loopId).Clone();
            var data = new List<DeviceUIData>();
            foreach (var itemCode in uniqueDevice)
            {
                AddMatchingVariants(data, loadedDevices, itemCode, false, false, Volume.Na);
                AddMatchingVariants(data, loadedDevices, itemCode, false, true, Volume.Na);
                AddMatchingVariants(data, loadedDevices, itemCode, true, false, Volume.Na);
                AddMatchingVariants(data, loadedDevices, itemCode, true, true, Volume.Na);
        
                AddMatchingVariants(data, loadedDevices, itemCode, false, false, Volume.Low);
                AddMatchingVariants(data, loadedDevices, itemCode, false, true, Volume.Low);
                AddMatchingVariants(data, loadedDevices, itemCode, true, false, Volume.Low);
                AddMatchingVariants(data, loadedDevices, itemCode, true, true, Volume.Low);
        
                AddMatchingVariants(data, loadedDevices, itemCode, false, false, Volume.Med);
                AddMatchingVariants(data, loadedDevices, itemCode, false, true, Volume.Med);
                AddMatchingVariants(data, loadedDevices, itemCode, true, false, Volume.Med);
                AddMatchingVariants(data, loadedDevices, itemCode, true, true, Volume.Med);
        
                AddMatchingVariants(data, loadedDevices, itemCode, false, false, Volume.High);
                AddMatchingVariants(data, loadedDevices, itemCode, false, true, Volume.High);
                AddMatchingVariants(data, loadedDevices, itemCode, true, false, Volume.High);
                AddMatchingVariants(data, loadedDevices, itemCode, true, true, Volume.High);
            }
            _config.SelectedPanel.GetLoop(loopId).InitialiseDevices(data, loadedDevices);
        }

        /// <summary>
        /// Returns null for booster rows and reports them through isBooster. It also returns null
        /// when the mapper does not know the item code, which is recorded as not loaded. The legacy
        /// layout has no handle, channel, remote mode or zone address, so these get Guid.Empty and
        /// zeros.
        /// </summary>
        private DeviceUIData LoadLegacyDevice(DataRow row, out bool isBooster)
        {
            var itemCode = (string)row["DeviceItemCode"];
            isBooster = itemCode == BoosterItemCode;

            if (isBooster) { return null; }
            DeviceBasic p = (short)row["ConsumptionLevel"] == 0
                ? _deviceMapper.GetDeviceBasic(itemCode, _settingsReader.Market, PanelModel.All, _settingsReader.Risk)
                : _deviceMapper.GetDeviceBasic(itemCode, _settingsReader.Market, PanelModel.All, _config.Tone, _settingsReader.Risk);
            if (p == null)
            {
                _unloadedDevices.Add(itemCode);
                return null;
            }

            // Integer division, so an odd MaxLoopAddresses loses its half: 255 gives 127.
            var maxStartAddresses = _config.SelectedPanel.MaxLoopAddresses/2;
            // InternalZoneNum serves as both the zone and the internal zone number. Any column
            // that does not parse as an int becomes 1.
            int zoneValue = Legacy_ReadIntField("InternalZoneNum", row);
            int networkType = Legacy_ReadIntField("NetworkType", row);
            int internalZoneNum = Legacy_ReadIntField("InternalZoneNum", row);
            int parameterIndex = Legacy_ReadIntField("ParameterIndex", row);
            int networkZoneNum = Legacy_ReadIntField("NetworkZoneNum", row);
            int cellNumber = Legacy_ReadIntField("CellNumber", row);
            int ledOperation = Legacy_ReadIntField("LEDOperation", row);
            int channel = 0;
            int remoteOpMode = 0;
            int zoneAddress = 0;
            var deviceHandle = Guid.Empty;
            var physicalDevType = (string) row["PhysicalDevType"];
            bool priorityScan = (bool) row["PriorityScan"];
            var description2 = row["Description2"] == null ? Constants.DESCRIPTION2_DEFAULTVALUE : row["Description2"].ToString();
            var description = row["Description"] == null ? string.Empty : row["Description"].ToString();
            return new DeviceUIData((byte)(short)row["DeviceID"], p.ItemCode, p.PartNumber, description,
                p.Details,
                p.Protocol, p.Image, p.Ia_mA, p.Iq_mA, p.Ri_Ohms, p.RLed_mA, p.GLed_mA, p.YLed_mA, 
                Legacy_ConvertConsumptionToVolume((short)row["ConsumptionLevel"]), p.Category, 
                (bool)row["IsolatorIsSwitchableAndIsOn"], p.IsolatorSwitchable, (bool)row["EnableLED_OP"],p.RemoteLEDSupported, p.NumberAddressesSEN,
                p.NumberAddressesMOD, 0, maxStartAddresses, zoneValue, networkType, physicalDevType, 
                priorityScan, internalZoneNum, parameterIndex, networkZoneNum, cellNumber, 
                deviceHandle, description2, ledOperation, channel, remoteOpMode, zoneAddress);
        }

        /// <summary>
        /// Returns the parsed int, or 1 when the value does not parse. For example, "12" gives 12,
        /// while "" or DBNull gives 1.
        /// </summary>
        private int Legacy_ReadIntField(string columnName, DataRow row)
        {
            int i;
            return !(int.TryParse(row[columnName].ToString(), out i)) ? 1 : i;
        }

        /// <summary>
        /// Each block of 100 DeviceIDs is one loop, because earlier checks have already taken the
        /// lower values: 0 to 99 give LoopOne, 100 to 199 give LoopTwo, and up to 700 to 799 for
        /// LoopEight. For example, 245 fails the first two checks and gives LoopThree. Negative
        /// values and values of 800 or more give LoopOne.
        /// </summary>
        private LoopID Legacy_GetLoopID(int deviceId)
        {
            if (deviceId >= 0 && deviceId < 100)
            {
                return LoopID.LoopOne;
            }
            if (deviceId >= 100 && deviceId < 200)
            {
                return LoopID.LoopTwo;
            }
            if (deviceId >= 100 && deviceId < 300)
            {
                return LoopID.LoopThree;
            }
            if (deviceId >= 100 && deviceId < 400)
            {
                return LoopID.LoopFour;
            }
            if (deviceId >= 100 && deviceId < 500)
            {
                return LoopID.LoopFive;
            }
            if (deviceId >= 100 && deviceId < 600)
            {
                return LoopID.LoopSix;
            }
            if (deviceId >= 100 && deviceId < 700)
            {
                return LoopID.LoopSeven;
            }
            return deviceId >= 100 && deviceId < 800 ? LoopID.LoopEight : LoopID.LoopOne;
        }

        /// <summary>
        /// Reads RefreshLIBs and then clears it, so a refresh is requested from the mapper on one
        /// call only. Returns the first expansion board in the list, or null if there is none.
        /// </summary>
        private LibBasic Legacy_LoadDefaultLib()
        {
            bool refreshLibs = _config.RefreshLIBs;
            if (refreshLibs) { _config.RefreshLIBs = false; }
            var loadedLibs = _libMapper.GetLibs(_settingsReader.Market, _settingsReader.Language, PanelModel.All,
                _settingsReader.Risk, refreshLibs);
            LibBasic lib = null;
            foreach (var item in loadedLibs)
            {
                if (item.IsExpansionBoard)
                {
                    lib = item;
                    break;
                }
            }
            return lib;
        }

        /// <summary>
        /// Levels 0–3 map to volumes directly; any other level falls back to Volume.Na instead of
        /// throwing.
        /// </summary>
        private Volume Legacy_ConvertConsumptionToVolume(int consumption)
        {
            switch (consumption)
            {
                case 0:
                    return Volume.Na;
                case 1:
                    return Volume.Low;
                case 2:
                    return Volume.Med;
                case 3:
                    return Volume.High;
                default:
                    return Volume.Na;
            }
        }
        #endregion

        /// <summary>
        /// Maps stored cable codes 0 to 4 to the five cable areas. Any other code throws
        /// ArgumentException.
        /// </summary>
        private Cable ConvertToCable(int cable)
        {
            switch (cable)
            {
                case 0:
                    return new Cable(CableType.Area05mm2);
                case 1:
                    return new Cable(CableType.Area10mm2);
                case 2:
                    return new Cable(CableType.Area15mm2);
                case 3:
                    return new Cable(CableType.Area20mm2);
                case 4:
                    return new Cable(CableType.Area25mm2);
                default:
                    throw new ArgumentException(string.Format("Invalid cable size: {0}", cable));
            }
        }

        /// <summary>
        /// Maps 0 to 3 like Legacy_ConvertConsumptionToVolume, but any other value throws instead
        /// of falling back to Volume.Na.
        /// </summary>
        private Volume ConvertToVolume(int vol)
        {
            switch (vol)
            {
                case 0:
                    return Volume.Na;
                case 1:
                    return Volume.Low;
                case 2:
                    return Volume.Med;
                case 3:
                    return Volume.High;
                default:
                    throw new ArgumentException(string.Format("invalid volume: {0}", vol));
            }
        }

        /// <summary>
        /// Code 0 is Off and 1 is Green. Codes 2, 3, 4 and any other value all give Red.
        /// </summary>
        private LEDBlinkColour ConvertToLedBlinkColor(byte blinkCode)
        {
            switch (blinkCode)
            {
                case 0:
                    return LEDBlinkColour.Off;
                case 1:
                    return LEDBlinkColour.Green;
                case 2:
                    return LEDBlinkColour.Red;
                case 3:
                    return LEDBlinkColour.Red;
                case 4:
                    return LEDBlinkColour.Red;
                default:
                    return LEDBlinkColour.Red;
            }
        }
    }
}
