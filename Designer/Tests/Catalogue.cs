using System.IO;
using AccessEngine;
using Designer.Model;
using Designer.Model.Interfaces;
using Designer.Services;
using Designer.Services.Interfaces;
using Zaldedor.Tools.LBC.Common.DTOs;
using NUnit.Framework;
using Zaldedor.Tools.LBC.Calculations;
using Zaldedor.Tools.LBC.Common;
using Zaldedor.Tools.LBC.Common.Enums;
using Zaldedor.Tools.LBC.Common.Mappers;
using Zaldedor.Tools.Services.DAO;
using Zaldedor.Tools.Services.DAO.DataAccess;

namespace Designer.Tests
{
    /// <summary>
    /// The device database built from DesignerDB.sql with the mappers App.OnStartup makes on it
    /// (UK, English), and configurations built from it as the program builds them. The program's
    /// container, UnityReplacement, cannot be loaded on Mono (its MainWindow property types a
    /// WPF window), so the factory service's two jobs are done here on the same mappers.
    /// </summary>
    [SetUpFixture]
    public class Catalogue
    {
        private static readonly LBCCalculations Calc = new LBCCalculations();
        private static readonly SettingsReader Settings = new SettingsReader();
        private static readonly Factory Items = new Factory();
        public static BoosterMapper Boosters;
        private static PanelMapper Panels;
        private static PsuMapper Psus;
        private static LibMapper Libs;
        private static BatteryMapper Batteries;
        private static DeviceMapper Devices;
        private static PeriphMapper Periphs;
        private static AuxMapper Auxs;
        private static EquipmentMapper Equipments;
        private static ILoopCalculator _loopCalculator;
        private static IConfiguration _config;

        private class Factory : IItemFactoryService
        {
            public BatteryItem CreateBatteryItem(PanelItem panel)
            {
                return new BatteryItem(_config, Calc, Batteries.GetBatteries(Market.UK, Language.English, panel.Model, true));
            }

            public PanelItem CreatePanelItem(IConfiguration config, FirePanel panel)
            {
                _loopCalculator.AssignNewConfig(config);
                return new PanelItem(panel, Settings, _loopCalculator, Calc, this);
            }
        }

        [OneTimeSetUp]
        public void Build()
        {
            AccessFactory.UseConfiguredProviders();
            ResetSettings();
            var dao = OpenDatabase(File.ReadAllText(Path.Combine(TestContext.CurrentContext.TestDirectory, "DesignerDB.sql")));
            var pictures = new PictureLoader();
            Devices = new DeviceMapper(dao, Brand.Zaldedor, new SounderMapper(dao), pictures, Calc);
            Auxs = new AuxMapper(dao, Brand.Zaldedor, pictures, Calc);
            Equipments = new EquipmentMapper(dao, Brand.Zaldedor, pictures, Calc);
            Periphs = new PeriphMapper(dao, Brand.Zaldedor, pictures, Calc);
            Panels = new PanelMapper(dao, Brand.Zaldedor, pictures);
            Psus = new PsuMapper(dao, Brand.Zaldedor);
            Libs = new LibMapper(dao, Brand.Zaldedor, Calc);
            Boosters = new BoosterMapper(dao, Brand.Zaldedor, Calc);
            Batteries = new BatteryMapper(dao, Brand.Zaldedor, pictures);
        }

        /// <summary>A loader on the project database, as App.OnStartup makes it.</summary>
        public static FileLoaderService Loader(IItsDao dao)
        {
            _loopCalculator = new LoopCalculator(null, Settings, null, Calc);
            return new FileLoaderService(dao, Settings, Panels, Psus, Libs, Batteries, Devices, Periphs, Auxs, Boosters, Equipments, Items);
        }

        [OneTimeTearDown]
        public void ResetSettings()
        {
            // The recent-projects list is saved in the user's settings: start and leave it empty.
            ((System.Configuration.ApplicationSettingsBase)typeof(SettingsReader).Assembly.GetType("Designer.Properties.Settings")
                .GetProperty("Default").GetValue(null)).Reset();
        }

        /// <summary>A new database file served by the Access stand-in, filled by the script.</summary>
        public static IItsDao OpenDatabase(string script)
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".mdb");
            File.WriteAllBytes(path, new byte[0]);
            IItsDao dao = new ItsDao(DataProviderType.Microsoft);
            dao.SetDatabasePath(path);
            dao.ExecuteNonQuery(dao.GetDbCommand(script));
            return dao;
        }

        /// <summary>
        /// A configuration of the panel with its own loop card, its default power supply and the
        /// battery item of its market, as the loader builds one with no saved settings.
        /// </summary>
        public static IConfiguration NewConfiguration(string panelCode, ILBCalculatorService loopCalc = null)
        {
            var config = _config = new Configuration(0.5, 24, new Cable(CableType.Area15mm2), 20, 1);
            _loopCalculator = new LoopCalculator(null, Settings, config, loopCalc ?? Calc);
            var panel = Panels.GetPanelBasic(panelCode, Market.UK, Language.English);
            config.SelectedPanel = Items.CreatePanelItem(config, panel);
            config.SelectedPanel.LibOne = Libs.GetLibBasic(panel.LibItemCode, Market.UK, PanelModel.All, Language.English, 0);
            config.SelectedPsu = new PSUItem(Psus.GetPsuBasic(panel.DefaultPSU, Market.UK, Language.English, PanelModel.All));
            config.Battery = Items.CreateBatteryItem(config.SelectedPanel);
            return config;
        }

    }
}
