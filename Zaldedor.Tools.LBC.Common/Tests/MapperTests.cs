/*
 * Integration tests for the catalogue mappers, run against one shared database that the one-time
 * setup creates in a temporary file and fills by executing a SQL script as a single command. Each
 * test builds fresh mappers over the shared DAO and checks market- and language-specific lookups,
 * null for unknown codes, exceptions from failed or empty booster queries, and reloading when the
 * market or panel model changes. One test edits a row and restores it in a finally block, since
 * the database outlives each test. Two tests use their own DAO on files without the schema to see
 * how failures are reported.
 */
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
        /// <summary>
        /// Set once in CreateDatabase and used by nearly every test; the rows it reaches are
        /// shared, so a test that changes data must put it back.
        /// </summary>
        private IItsDao _dao;
        private readonly LBCCalculations _calc = new LBCCalculations();
        private readonly PictureLoader _pictures = new PictureLoader();

        [OneTimeSetUp]
        public void CreateDatabase()
        {
            // A random file name keeps a run from colliding with a database left in the temp
            // folder by an earlier run.
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".mdb");
            File.WriteAllBytes(path, new byte[0]);
            AccessFactory.UseConfiguredProviders();
            _dao = new ItsDao(DataProviderType.Microsoft);
            _dao.SetDatabasePath(path);
            // The script is read from the test output directory, so DesignerDB.sql has to be
            // copied there with the build.
            var script = File.ReadAllText(Path.Combine(TestContext.CurrentContext.TestDirectory, "DesignerDB.sql"));
            // The whole script goes through one command; the tables and rows every test expects
            // exist only after this runs.
            _dao.ExecuteNonQuery(_dao.GetDbCommand(script));
        }

        [Test]
        public void Panels_ForMarketInItsLanguage_AndOneByCode()
        {
            var panels = new PanelMapper(_dao, Brand.Zaldedor, _pictures).GetPanels(Market.Germany, Language.German);
            Assert.That(panels.Select(p => p.ItemCode), Is.EqualTo(new[] { "P-50" }));
            // The German description and the DE-prefixed part number show that both the market and
            // the language took effect.
            Assert.That(panels[0].Description, Is.EqualTo("Zweiringzentrale"));
            Assert.That(panels[0].PartNumber, Is.EqualTo("DE-P-50"));
            Assert.That(panels[0].Image, Is.Not.Null);

            var panel = new PanelMapper(_dao, Brand.Zaldedor, _pictures).GetPanelBasic("P-3000", Market.UK, Language.English);
            Assert.That(panel.Model, Is.EqualTo(PanelModel.ID3000_Opal));
            // Duty factors come back in this order, and the next line depends on it by reading the
            // Opal entry at index 2.
            Assert.That(panel.DutyFactors.Select(d => d.Protocol), Is.EqualTo(new[] { Protocol.CLIP, Protocol.CLIP, Protocol.Opal }));
            Assert.That(panel.DutyFactors[2].Factor, Is.EqualTo(0.09));
            // Compared within 1e-9, unlike the other values here, which are compared exactly.
            Assert.That(panel.IntrinisicPanelCurrentAlarm_mA, Is.EqualTo(300).Within(1e-9));
        }

        [Test]
        public void Psus_AndUnknownCodeGivesNull()
        {
            var mapper = new PsuMapper(_dao, Brand.Zaldedor);
            // Single() also requires that UK and ID50 yield exactly one PSU.
            var psu = mapper.GetPsus(Market.UK, Language.English, PanelModel.ID50, false).Single();
            Assert.That(psu.PartNumber, Is.EqualTo("UK-PSU-1"));
            Assert.That(psu.MaxBateryCapacity, Is.EqualTo(38));
            Assert.That(mapper.GetPsuBasic("PSU-1", Market.Germany, Language.German, PanelModel.ID50).Description, Is.EqualTo("Netzteil"));
            // An unknown code gives null here rather than an exception.
            Assert.That(mapper.GetPsuBasic("NO-SUCH", Market.UK, Language.English, PanelModel.ID50), Is.Null);
        }

        [Test]
        public void Libs_AndOneByCode()
        {
            var mapper = new LibMapper(_dao, Brand.Zaldedor, _calc);
            var lib = mapper.GetLibs(Market.UK, Language.English, PanelModel.ID50, 0, false).Single();
            Assert.That(lib.MaxRc_ForComms, Is.EqualTo(30));
            Assert.That(lib.Vlc_volts, Is.EqualTo(0.8));
            // The German lookup expects 40 where the UK list gave 30.
            Assert.That(mapper.GetLibBasic("LIB-1", Market.Germany, PanelModel.ID50, Language.German, 100).MaxRc_ForComms, Is.EqualTo(40));
            Assert.That(mapper.GetLibBasic("NO-SUCH", Market.UK, PanelModel.ID50, Language.English, 0), Is.Null);
        }

        [Test]
        public void Batteries_OnlyThoseOfTheMarket()
        {
            var mapper = new BatteryMapper(_dao, Brand.Zaldedor, _pictures);
            // Only BAT-7 is listed for Germany; BAT-38 is reached only through the UK lookup
            // below.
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
            // An unknown code gives null, unlike the failing and empty cases tested below, which
            // throw.
            Assert.That(mapper.GetBooster("NO-SUCH", PanelModel.ID50, Market.UK, 100), Is.Null);
        }

        [Test]
        public void Booster_FailedQuery_ReachesCaller()
        {
            var dao = new ItsDao(DataProviderType.Microsoft);
            // GetTempFileName creates an empty file with none of the script's tables, so the
            // booster query itself fails.
            dao.SetDatabasePath(Path.GetTempFileName());
            // Any exception type satisfies Throws.Exception; the test only requires that the
            // failure is not turned into a null result.
            Assert.That(() => new BoosterMapper(dao, Brand.Zaldedor, _calc).GetBooster("002-629", PanelModel.ID50, Market.UK, 0), Throws.Exception);
        }

        [Test]
        public void CacheOfAnotherMarketOrPanel_IsReloaded()
        {
            // Each pair below first fills a mapper for UK, English and ID50, then asks for another
            // market or panel; a stale cache would answer with the UK and ID50 data.
            var panels = new PanelMapper(_dao, Brand.Zaldedor, _pictures);
            panels.GetPanels(Market.UK, Language.English);
            Assert.That(panels.GetPanels(Market.Germany, Language.German).Select(p => p.ItemCode), Is.EqualTo(new[] { "P-50" }));

            var batteries = new BatteryMapper(_dao, Brand.Zaldedor, _pictures);
            batteries.GetBatteries(Market.UK, Language.English, PanelModel.ID50, false);
            // BAT-38 is UK-only, so after the UK load a German lookup must find nothing.
            Assert.That(batteries.GetBattery("BAT-38", Market.Germany, Language.German, PanelModel.ID50), Is.Null);
            // No battery fits a Pearl panel, so an empty list shows the cache was replaced rather
            // than reused.
            Assert.That(batteries.GetBatteries(Market.UK, Language.English, PanelModel.Pearl, false), Is.Empty);

            var psus = new PsuMapper(_dao, Brand.Zaldedor);
            psus.GetPsus(Market.UK, Language.English, PanelModel.ID50, false);
            // Italy has no PSU-1 entry, so null shows the lookup used the new market.
            Assert.That(psus.GetPsuBasic("PSU-1", Market.Italy, Language.English, PanelModel.ID50), Is.Null);
            Assert.That(psus.GetPsus(Market.UK, Language.English, PanelModel.Pearl, false), Is.Empty);

            var aux = new AuxMapper(_dao, Brand.Zaldedor, _pictures, _calc);
            aux.GetAux(Market.UK, Language.English, PanelModel.ID50, 0, false);
            Assert.That(aux.GetAuxBasic("AUX-1", Market.Italy, Language.English, PanelModel.ID50, 0), Is.Null);
            Assert.That(aux.GetAux(Market.UK, Language.English, PanelModel.Pearl, 0, false), Is.Empty);

            var equipment = new EquipmentMapper(_dao, Brand.Zaldedor, _pictures, _calc);
            equipment.GetEquipment(Market.UK, Language.English, PanelModel.ID50, 0, false);
            Assert.That(equipment.GetEquipmentBasic("EXT-1", Market.Italy, Language.English, PanelModel.ID50, 0), Is.Null);
            Assert.That(equipment.GetEquipment(Market.UK, Language.English, PanelModel.Pearl, 0, false), Is.Empty);

            var periph = new PeriphMapper(_dao, Brand.Zaldedor, _pictures, _calc);
            periph.GetPeriph(Market.UK, Language.English, PanelModel.ID50, 0, false);
            Assert.That(periph.GetPeriphBasic("PER-1", Market.Italy, Language.English, PanelModel.ID50, 0), Is.Null);
            Assert.That(periph.GetPeriph(Market.UK, Language.English, PanelModel.Pearl, 0, false), Is.Empty);

            var libs = new LibMapper(_dao, Brand.Zaldedor, _calc);
            libs.GetLibs(Market.UK, Language.English, PanelModel.ID50, 0, false);
            Assert.That(libs.GetLibs(Market.UK, Language.English, PanelModel.Pearl, 0, false), Is.Empty);

            // No booster fits a Pearl panel: the empty result throws, as on a fresh mapper.
            var boosters = new BoosterMapper(_dao, Brand.Zaldedor, _calc);
            boosters.GetBooster("002-629", PanelModel.ID50, Market.UK, 0);
            Assert.That(() => boosters.GetBooster("002-629", PanelModel.Pearl, Market.UK, 0), Throws.Exception);
        }

        [Test]
        public void Devices_ForBrandMarketAndPanel_SounderCurrentsForTone()
        {
            var sounders = new SounderMapper(_dao);
            var devices = new DeviceMapper(_dao, Brand.Zaldedor, sounders, _pictures, _calc)
                .GetDevices(Market.UK, PanelModel.ID50, Language.English, 0, 1, false);
            Assert.That(devices.Select(d => d.ItemCode), Is.EquivalentTo(new[] { "DET-1", "CAL-1", "SND-1", "MOD-1" }));
            // SND-1 carries three currents, compared exactly and in this order.
            Assert.That(devices.Single(d => d.ItemCode == "SND-1").Ia_mA, Is.EqualTo(new[] { 0.005, 0.007, 0.009 }));
            Assert.That(devices.Single(d => d.ItemCode == "MOD-1").Category, Is.EqualTo(DeviceCategory.Modules));

            // A different brand over the same database returns its own single device for Germany
            // and ID3000.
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
        public void Devices_AnotherMarketOrPanel_Reload_ReturnedListKept()
        {
            var mapper = new DeviceMapper(_dao, Brand.Zaldedor, new SounderMapper(_dao), _pictures, _calc);
            var list = mapper.GetDevices(Market.UK, PanelModel.ID50, Language.English, 0, 1, false);
            Assert.That(mapper.GetDevices(Market.UK, PanelModel.ID3000, Language.English, 0, 1, false).Select(d => d.ItemCode), Does.Contain("ISO-1"));
            // The first list still has its four items after the reload, so the mapper must hand
            // out a new list instead of refilling the one it returned.
            Assert.That(list.Count, Is.EqualTo(4));
            Assert.That(mapper.GetDevices(Market.Germany, PanelModel.ID3000, Language.German).Select(d => d.ItemCode), Is.EquivalentTo(new[] { "DET-1", "CAL-1", "MOD-1", "ISO-1" }));
            // ISO-1 is absent from the ID50 list, so a lookup for ID50 must give null even after
            // ID3000 was loaded.
            Assert.That(mapper.GetDeviceBasic("ISO-1", Market.Germany, PanelModel.ID50, 0), Is.Null);
        }

        [Test]
        public void Devices_Refresh_TakesChangedValues()
        {
            var mapper = new DeviceMapper(_dao, Brand.Honeywell, new SounderMapper(_dao), _pictures, _calc);
            mapper.GetDevices(Market.UK, PanelModel.ID50, Language.English, 0, 1, false);
            // The row changes after the mapper has cached it; only the refresh argument true on
            // the next call makes it read the new value.
            SetValidQuantity("DET-2", 99);
            try
            {
                Assert.That(mapper.GetDevices(Market.UK, PanelModel.ID50, Language.English, 0, 1, true).Single().ValidQuantity, Is.EqualTo(99));
            }
            finally
            {
                // Restored in finally so later tests see 250 even when the assertion fails.
                SetValidQuantity("DET-2", 250);
            }
        }

        private void SetValidQuantity(string itemCode, int quantity)
        {
            // Values go in as parameters, added in the order the placeholders appear in the SQL,
            // which matters for providers that bind by position, as OleDb does.
            var command = _dao.GetDbCommand("UPDATE tblEquipment SET ValidQuantity = @Quantity WHERE ItemCode = @ItemCode");
            foreach (var parameter in new Dictionary<string, object> { { "@Quantity", quantity }, { "@ItemCode", itemCode } })
            {
                var dbParameter = command.CreateParameter();
                dbParameter.ParameterName = parameter.Key;
                dbParameter.Value = parameter.Value;
                command.Parameters.Add(dbParameter);
            }
            _dao.ExecuteNonQuery(command);
        }

        [Test]
        public void Equals_NullOrOtherType_IsFalse()
        {
            var devices = new DeviceMapper(_dao, Brand.Zaldedor, new SounderMapper(_dao), _pictures, _calc);
            // Four results of the booster, device and panel types, including a device taken from
            // the list as well as one looked up by code.
            var items = new object[]
            {
                new BoosterMapper(_dao, Brand.Zaldedor, _calc).GetBooster("002-629", PanelModel.ID50, Market.UK, 0),
                devices.GetDeviceBasic("DET-1", Market.UK, PanelModel.ID50, 0),
                devices.GetDevices(Market.UK, PanelModel.ID50, Language.English)[0],
                new PanelMapper(_dao, Brand.Zaldedor, _pictures).GetPanelBasic("P-50", Market.UK, Language.English)
            };
            foreach (var item in items)
            {
                Assert.That(item.Equals(null), Is.False);
                // A string, even one matching the panel's item code, must still not count as
                // equal.
                Assert.That(item.Equals("P-50"), Is.False);
            }
        }

        [Test]
        public void Sounder_ByCodeAndTone()
        {
            var mapper = new SounderMapper(_dao);
            Assert.That(mapper.GetAV("SND-1", 2).LowVolTypical, Is.EqualTo(0.005));
            // Tone 9 has no entry for SND-1, so the lookup gives null.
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
            // ValidQuantity is selected but listed as ignored, so it keeps its default 0 instead
            // of the column's value.
            var data = _dao.GetList<PeriphData>(command, new List<string> { "ValidQuantity" }).Single();
            Assert.That(data.ItemCode, Is.EqualTo("PER-1"));
            Assert.That(data.ValidQuantity, Is.EqualTo(0));
            // Description_FR is expected null, and the NULL AlarmCurrentWorst column leaves that
            // number at 0, so a null value is not treated as an error.
            Assert.That(data.Description_FR, Is.Null);
            Assert.That(data.AlarmCurrentWorst, Is.EqualTo(0));
        }

        [Test]
        public void TestDatabaseConnection_MissingFile_FalseWithMessage()
        {
            var dao = new ItsDao(DataProviderType.Microsoft);
            // The directory does not exist, so the connection cannot open.
            dao.SetDatabasePath(Path.Combine(Path.GetTempPath(), "no-such-dir", "DesignerDB.mdb"));
            string message;
            // A failed connection is reported as false with a non-empty message, not thrown.
            Assert.That(dao.TestDatabaseConnection(out message), Is.False);
            Assert.That(message, Is.Not.Empty);
        }
    }
}
