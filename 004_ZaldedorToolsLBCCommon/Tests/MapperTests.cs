using System.Collections.Generic;
using System.IO;
using System.Linq;
using AccessEngine;
using NUnit.Framework;
using Zaldedor.Tools.LBC.Calculations;
using Zaldedor.Tools.LBC.Common.Enums;
using Zaldedor.Tools.LBC.Common.Mappers;
using Zaldedor.Tools.Services.DAO;
using Zaldedor.Tools.Services.DAO.DataAccess;
using Zaldedor.Tools.Services.DAO.DTOs;

namespace Zaldedor.Tools.LBC.Common.Tests
{
    /// <summary>
    /// The catalogue mappers on a device database built from DesignerDB.sql, reached through
    /// ItsDao as the program reaches it.
    /// </summary>
    [TestFixture]
    public class MapperTests
    {
        private IItsDao _dao;
        private readonly LBCCalculations _calc = new LBCCalculations();
        private readonly PictureLoader _pictures = new PictureLoader();

        [OneTimeSetUp]
        public void CreateDatabase()
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".mdb");
            File.WriteAllBytes(path, new byte[0]);
            AccessFactory.UseConfiguredProviders();
            _dao = new ItsDao(DataProviderType.Microsoft);
            _dao.SetDatabasePath(path);
            var script = File.ReadAllText(Path.Combine(TestContext.CurrentContext.TestDirectory, "DesignerDB.sql"));
            _dao.ExecuteNonQuery(_dao.GetDbCommand(script));
        }

        [Test]
        public void Panels_ForMarketInItsLanguage_AndOneByCode()
        {
            var panels = new PanelMapper(_dao, Brand.Zaldedor, _pictures).GetPanels(Market.Germany, Language.German);
            Assert.That(panels.Select(p => p.ItemCode), Is.EqualTo(new[] { "P-50" }));
            Assert.That(panels[0].Description, Is.EqualTo("Zweiringzentrale"));
            Assert.That(panels[0].PartNumber, Is.EqualTo("DE-P-50"));
            Assert.That(panels[0].Image, Is.Not.Null);

            var panel = new PanelMapper(_dao, Brand.Zaldedor, _pictures).GetPanelBasic("P-3000", Market.UK, Language.English);
            Assert.That(panel.Model, Is.EqualTo(PanelModel.ID3000_Opal));
            Assert.That(panel.DutyFactors.Select(d => d.Protocol), Is.EqualTo(new[] { Protocol.CLIP, Protocol.CLIP, Protocol.Opal }));
            Assert.That(panel.DutyFactors[2].Factor, Is.EqualTo(0.09));
            Assert.That(panel.IntrinisicPanelCurrentAlarm_mA, Is.EqualTo(300).Within(1e-9));
        }

        [Test]
        public void Psus_AndUnknownCodeGivesNull()
        {
            var mapper = new PsuMapper(_dao, Brand.Zaldedor);
            var psu = mapper.GetPsus(Market.UK, Language.English, PanelModel.ID50, false).Single();
            Assert.That(psu.PartNumber, Is.EqualTo("UK-PSU-1"));
            Assert.That(psu.MaxBateryCapacity, Is.EqualTo(38));
            Assert.That(mapper.GetPsuBasic("PSU-1", Market.Germany, Language.German, PanelModel.ID50).Description, Is.EqualTo("Netzteil"));
            Assert.That(mapper.GetPsuBasic("NO-SUCH", Market.UK, Language.English, PanelModel.ID50), Is.Null);
        }

        [Test]
        public void Libs_AndOneByCode()
        {
            var mapper = new LibMapper(_dao, Brand.Zaldedor, _calc);
            var lib = mapper.GetLibs(Market.UK, Language.English, PanelModel.ID50, 0, false).Single();
            Assert.That(lib.MaxRc_ForComms, Is.EqualTo(30));
            Assert.That(lib.Vlc_volts, Is.EqualTo(0.8));
            Assert.That(mapper.GetLibBasic("LIB-1", Market.Germany, PanelModel.ID50, Language.German, 100).MaxRc_ForComms, Is.EqualTo(40));
            Assert.That(mapper.GetLibBasic("NO-SUCH", Market.UK, PanelModel.ID50, Language.English, 0), Is.Null);
        }

        [Test]
        public void Batteries_OnlyThoseOfTheMarket()
        {
            var mapper = new BatteryMapper(_dao, Brand.Zaldedor, _pictures);
            var battery = mapper.GetBatteries(Market.Germany, Language.German, PanelModel.ID50, false).Single();
            Assert.That(battery.ItemCode, Is.EqualTo("BAT-7"));
            Assert.That(battery.Description, Is.EqualTo("Batterie 7 Ah"));
            Assert.That(mapper.GetBattery("BAT-38", Market.UK, Language.English, PanelModel.ID3000).SizeAH, Is.EqualTo(38));
        }

        [Test]
        public void Booster_ByCode_AndUnknownCodeGivesNull()
        {
            var mapper = new BoosterMapper(_dao, Brand.Zaldedor, _calc);
            var booster = mapper.GetBooster("002-629", PanelModel.ID50, Market.UK, 100);
            Assert.That(booster.QuiescentCurrent, Is.EqualTo(0.002));
            Assert.That(booster.LoopCardResistance, Is.EqualTo(1.5));
            Assert.That(mapper.GetBooster("NO-SUCH", PanelModel.ID50, Market.UK, 100), Is.Null);
        }

        [Test]
        public void Devices_ForBrandMarketAndPanel_SounderCurrentsForTone()
        {
            var sounders = new SounderMapper(_dao);
            var devices = new DeviceMapper(_dao, Brand.Zaldedor, sounders, _pictures, _calc)
                .GetDevices(Market.UK, PanelModel.ID50, Language.English, 0, 1, false);
            Assert.That(devices.Select(d => d.ItemCode), Is.EquivalentTo(new[] { "DET-1", "CAL-1", "SND-1", "MOD-1" }));
            Assert.That(devices.Single(d => d.ItemCode == "SND-1").Ia_mA, Is.EqualTo(new[] { 0.005, 0.007, 0.009 }));
            Assert.That(devices.Single(d => d.ItemCode == "MOD-1").Category, Is.EqualTo(DeviceCategory.Modules));

            var other = new DeviceMapper(_dao, Brand.Honeywell, sounders, _pictures, _calc);
            Assert.That(other.GetDevices(Market.Germany, PanelModel.ID3000, Language.German).Single().Description, Is.EqualTo("Wärmemelder"));
        }

        [Test]
        public void Device_ByCode_AndUnknownCodeGivesNull()
        {
            var mapper = new DeviceMapper(_dao, Brand.Zaldedor, new SounderMapper(_dao), _pictures, _calc);
            var device = mapper.GetDeviceBasic("ISO-1", Market.Germany, PanelModel.ID3000, 100);
            Assert.That(device.PartNumber, Is.EqualTo("DE-ISO-1"));
            Assert.That(device.Ri_Ohms, Is.EqualTo(0.05));
            Assert.That(mapper.GetDeviceBasic("NO-SUCH", Market.Germany, PanelModel.ID3000, 100), Is.Null);
        }

        [Test]
        public void Sounder_ByCodeAndTone()
        {
            var mapper = new SounderMapper(_dao);
            Assert.That(mapper.GetAV("SND-1", 2).LowVolTypical, Is.EqualTo(0.005));
            Assert.That(mapper.GetAV("SND-1", 9), Is.Null);
        }

        [Test]
        public void Peripherals_Auxiliaries_Equipment()
        {
            var periph = new PeriphMapper(_dao, Brand.Zaldedor, _pictures, _calc);
            Assert.That(periph.GetPeriph(Market.UK, Language.English, PanelModel.ID50, 100, false).Single().ValidQuantity, Is.EqualTo(4));
            Assert.That(periph.GetPeriphBasic("PER-1", Market.Germany, Language.German, PanelModel.ID50, 0).AlarmCurrent, Is.EqualTo(0.04));
            Assert.That(periph.GetPeriphBasic("NO-SUCH", Market.UK, Language.English, PanelModel.ID50, 0), Is.Null);

            var aux = new AuxMapper(_dao, Brand.Zaldedor, _pictures, _calc);
            Assert.That(aux.GetAux(Market.UK, Language.English, PanelModel.ID50, 100, false).Single().Description, Is.EqualTo("Relay board"));
            Assert.That(aux.GetAuxBasic("AUX-1", Market.Germany, Language.German, PanelModel.ID50, 0).PartNumber, Is.EqualTo("DE-AUX-1"));

            var equipment = new EquipmentMapper(_dao, Brand.Zaldedor, _pictures, _calc);
            Assert.That(equipment.GetEquipment(Market.UK, Language.English, PanelModel.ID50, 100, false).Single().QuiescentCurrent, Is.EqualTo(0.03));
            Assert.That(equipment.GetEquipmentBasic("EXT-1", Market.Germany, Language.German, PanelModel.ID50, 0).Details, Is.EqualTo("24 V"));
        }

        [Test]
        public void GetList_SkipsIgnoredProperty_NullColumnGivesNull()
        {
            var command = _dao.GetDbCommand("SELECT T1.ItemCode, T1.ValidQuantity, T4.Description_FR, NULL AS AlarmCurrentWorst FROM tblPeripherals AS T1 INNER JOIN tblDescriptions AS T4 ON T1.ItemCode = T4.ItemCode");
            var data = _dao.GetList<PeriphData>(command, new List<string> { "ValidQuantity" }).Single();
            Assert.That(data.ItemCode, Is.EqualTo("PER-1"));
            Assert.That(data.ValidQuantity, Is.EqualTo(0));
            Assert.That(data.Description_FR, Is.Null);
            Assert.That(data.AlarmCurrentWorst, Is.EqualTo(0));
        }

        [Test]
        public void TestDatabaseConnection_MissingFile_FalseWithMessage()
        {
            var dao = new ItsDao(DataProviderType.Microsoft);
            dao.SetDatabasePath(Path.Combine(Path.GetTempPath(), "no-such-dir", "DesignerDB.mdb"));
            string message;
            Assert.That(dao.TestDatabaseConnection(out message), Is.False);
            Assert.That(message, Is.Not.Empty);
        }
    }
}
