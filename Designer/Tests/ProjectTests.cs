/*
 * Tests removing a configuration from a project database, loading an old-layout project, and
 * writing the three calculation reports. The database tests first build their tables and rows with
 * Catalogue.OpenDatabase. They then drive FileRemoveService or the loader from Catalogue.Loader,
 * and read the results back through the Command and Count helpers. The report tests write to a
 * uniquely named temporary file and tolerate the Win32Exception raised when nothing can open the
 * result. They then read the file back, delete it and look for expected text.
 */
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using Designer.Model;
using Designer.Services;
using DocumentFormat.OpenXml.Packaging;
using NUnit.Framework;
using Zaldedor.Tools.LBC.Common;
using Zaldedor.Tools.Services.DAO;

namespace Designer.Tests
{
    /// <summary>
    /// Project databases served by the Access stand-in, and the calculation reports. Load of the
    /// current layout and Save are not run here: both start with DatabaseUpgradeModel, whose
    /// OleDbConnection Mono does not implement (its finalizer then ends the test host).
    /// </summary>
    [TestFixture]
    public class ProjectTests
    {
        /// <summary>
        /// Builds a command for the SQL on the dao and attaches one named parameter holding the
        /// value. The parameter is made by the command's own CreateParameter, so it is of the kind
        /// that command's provider takes.
        /// </summary>
        private static IDbCommand Command(IItsDao dao, string sql, string name, object value)
        {
            var command = dao.GetDbCommand(sql);
            var parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;
            command.Parameters.Add(parameter);
            return command;
        }

        /// <summary>
        /// Counts the rows of the table whose PanelID equals panelId; Tables[0] is the only result
        /// table of the SELECT. The table name is joined into the SQL text, so it must come from
        /// the test's own list; only the id is bound as a parameter.
        /// </summary>
        private static int Count(IItsDao dao, string table, int panelId)
        {
            return dao.GetDataSet(Command(dao, "SELECT * FROM " + table + " WHERE PanelID = @PanelID", "@PanelID", panelId)).Tables[0].Rows.Count;
        }

        [Test]
        public void Remove_DeletesEveryRowOfTheNamedConfigurationOnly()
        {
            // tblPanels comes first because it alone also carries PanelName, and Skip(1) gives the
            // five child tables. Each child table gets an autoincrement ID and a PanelID.
            var tables = new[] { "tblPanels", "tblLBC_PanelConfig", "tblLBC_LoopConfig", "tblLBC_Peripherals", "tblLBC_Auxiliaries", "tblLBC_Equipments" };
            // Every table holds one row for panel 1 and one for panel 2, so removing 'Site 1' must
            // leave exactly the panel 2 row in each of the six.
            var dao = Catalogue.OpenDatabase("CREATE TABLE tblPanels (PanelID byte, PanelName TEXT);" +
                string.Concat(tables.Skip(1).Select(t => "CREATE TABLE " + t + " (ID AUTOINCREMENT, PanelID byte);")) +
                "INSERT INTO tblPanels VALUES (1, 'Site 1'), (2, 'Site 2');" +
                string.Concat(tables.Skip(1).Select(t => "INSERT INTO " + t + " (PanelID) VALUES (1), (2);")));
            var service = new FileRemoveService(dao);

            Assert.That(service.Remove("Site 1", DBVersion.New), Is.True);
            foreach (var table in tables)
            {
                // The table name is the failure message, so a failing assertion shows which table
                // kept or lost the wrong row.
                Assert.That(Count(dao, table, 1), Is.EqualTo(0), table);
                Assert.That(Count(dao, table, 2), Is.EqualTo(1), table);
            }
            // A second removal of the same name finds nothing and returns false. Asking for Site 2
            // with DBVersion.Old on this new-layout database also returns false, and the next
            // assertion shows Site 2's row survived it.
            Assert.That(service.Remove("Site 1", DBVersion.New), Is.False);
            Assert.That(service.Remove("Site 2", DBVersion.Old), Is.False);
            Assert.That(Count(dao, "tblPanels", 2), Is.EqualTo(1));
        }

        /// <summary>
        /// Builds an old-layout project in which every table is keyed by PanelName, holding one
        /// configuration named Bay's. The doubled quote escapes the apostrophe in the SQL. Device
        /// id 105 is loop 2, address 5, by the hundreds rule in RulesTests. 'NO-SUCH' is an item
        /// code the loader cannot find.
        /// </summary>
        private static IItsDao LegacyProject(string panelCode)
        {
            var dao = Catalogue.OpenDatabase(
                "CREATE TABLE tblPanelHeader (PanelName TEXT, PanelItemCode TEXT);" +
                "CREATE TABLE tblAdditionalPanelAndLoopSettings (PanelName TEXT, KACToneSetting SMALLINT, NumberOfLoops SMALLINT, MaxNumberOfLoopLEDsInAlarm SMALLINT," +
                " BackupPeriodRequiredA DOUBLE, BackupPeriodRequiredQ DOUBLE, BatteryDeratingCoefficient DOUBLE, CableSizeLoop1 DOUBLE, CableTempLoop1 SMALLINT," +
                " CableSizeLoop2 DOUBLE, CableTempLoop2 SMALLINT, BlinkingLEDsMode BIT, LEDBlinkColour TINYINT);" +
                "CREATE TABLE tblSounderCircuits (PanelName TEXT, OnBoardSoundOneCurrent DOUBLE, OnBoardSoundTwoCurrent DOUBLE, OnBoardSoundThreeCurrent DOUBLE, OnBoardSoundFourCurrent DOUBLE);" +
                "CREATE TABLE tblLoopSettings (PanelName TEXT, PollLoop1AsCLIP BIT, PollLoop2AsCLIP BIT, LIBCardType3_4 BIT, LIBCardType5_6 BIT, LIBCardType7_8 BIT);" +
                "CREATE TABLE tblDevices (PanelName TEXT, DeviceID SMALLINT, DeviceItemCode TEXT, InternalZoneNum SMALLINT, ConsumptionLevel SMALLINT);" +
                "INSERT INTO tblDevices VALUES ('Bay''s', 105, '002-629', 3, 0), ('Bay''s', 7, 'NO-SUCH', 1, 0);" +
                "INSERT INTO tblAdditionalPanelAndLoopSettings VALUES ('Bay''s', 5, 2, 4, 1.0, 26, 1.4, 1.0e-6, 25, 2.5e-6, 30, 1, 1);" +
                "INSERT INTO tblSounderCircuits VALUES ('Bay''s', 100, 200, 0, 0);" +
                "INSERT INTO tblLoopSettings VALUES ('Bay''s', 0, 1, 0, 0, 0);");
            // The panel item code is bound as a parameter, so each test picks a panel code the
            // catalogue knows (P-50) or does not (X-1).
            dao.ExecuteNonQuery(Command(dao, "INSERT INTO tblPanelHeader VALUES ('Bay''s', @PanelItemCode)", "@PanelItemCode", panelCode));
            return dao;
        }

        [Test]
        public void LegacyLoad_PanelLoopsBatteryAndSounders()
        {
            // The program's own configuration, with a panel chosen; its battery items are built on it.
            var shared = Catalogue.NewConfiguration("P-50");
            var loader = Catalogue.Loader(LegacyProject("P-50"));
            var config = loader.Load("Bay's", DBVersion.Old);
            var panel = config.SelectedPanel;
            // The device with the unknown code is left out of the design and listed here instead
            // of failing the load.
            Assert.That(loader.UnLoadedDevices, Is.EqualTo(new[] { "NO-SUCH" }));
            Assert.That(panel.ItemCode, Is.EqualTo("P-50"));
            Assert.That(config.Tone, Is.EqualTo(5));
            Assert.That(panel.NumberOfLoops, Is.EqualTo(2));
            Assert.That(panel.NumberOfLoopLEDs, Is.EqualTo(4));
            // Blinking on (1) with colour code 1 gives Yellow, the same mapping RulesTests checks
            // in ConvertLegacyBlinkColour.
            Assert.That(panel.BlinkColour, Is.EqualTo(LEDBlinkColour.Yellow));
            // The old layout stores cable size as an area: 1.0e-6 maps to Area10mm2 and 2.5e-6 to
            // Area25mm2.
            Assert.That(panel.LoopOne.Cable.CableType, Is.EqualTo(CableType.Area10mm2));
            Assert.That(panel.LoopTwo.Cable.CableType, Is.EqualTo(CableType.Area25mm2));
            Assert.That(panel.LoopTwo.Temperature, Is.EqualTo(30));
            // PollLoop1AsCLIP 0 and PollLoop2AsCLIP 1 give false for loop one and true for loop
            // two.
            Assert.That(new[] { panel.LoopOne.PolledAsCLIP, panel.LoopTwo.PolledAsCLIP }, Is.EqualTo(new[] { false, true }));
            // The stored sounder currents 100 and 200 add to 300, which the panel reports as 0.3.
            // The tolerance absorbs floating-point rounding.
            Assert.That(panel.TotalSounderCurrent, Is.EqualTo(0.3).Within(1e-9));
            // BackupPeriodRequiredQ (26) and BatteryDeratingCoefficient (1.4) are carried over to
            // the battery settings.
            Assert.That(config.Battery.BatteryBackUpQuies, Is.EqualTo(26));
            Assert.That(config.Battery.BatteryDeRate, Is.EqualTo(1.4));
            Assert.That(config.SelectedPsu.ItemCode, Is.EqualTo("PSU-1"));
            Assert.That(panel.LibOne.ItemCode, Is.EqualTo(panel.LibItemCode));

            // Open copies the loaded design into the program's configuration, which already needs the same battery.
            shared.Initialise(config);
            // Initialise copies the loaded values into the separate shared configuration, so the
            // checks below read from shared, not from config.
            Assert.That(shared.Tone, Is.EqualTo(5));
            Assert.That(shared.Battery.SelectedBattery.ItemCode, Is.EqualTo("BAT-7"));
            Assert.That(shared.SelectedPanel.LoopTwo.Cable.CableType, Is.EqualTo(CableType.Area25mm2));
            // Device 105 lands as the single booster of loop two, because its hundreds digit picks
            // the loop; loop one gets none.
            Assert.That(shared.SelectedPanel.LoopTwo.Boosters.Single().ItemCode, Is.EqualTo("002-629"));
            Assert.That(shared.SelectedPanel.LoopOne.Boosters, Is.Empty);
        }

        [Test]
        public void LegacyLoad_UnknownPanel_NullWithMessage()
        {
            // X-1 is a panel code the catalogue lacks, so Load returns null and FailMessage names
            // the code.
            var loader = Catalogue.Loader(LegacyProject("X-1"));
            Assert.That(loader.Load("Bay's", DBVersion.Old), Is.Null);
            Assert.That(loader.FailMessage, Is.EqualTo("Panel Item 'X-1' not recognised"));
        }

        [Test]
        public void RtfReport_SummaryLoopsAndBatteryCalculation()
        {
            // The generator is handed the .docx name but writes beside it with the .rtf extension,
            // which is the file read back and deleted below.
            var path = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + " report.docx");
            // The generator type is looked up in the assembly that holds FileLoaderService.
            // Activator is asked to allow a non-public constructor.
            var generator = typeof(FileLoaderService).Assembly.GetType("Designer.Services.CalculationRTFReportGenerator");
            try
            {
                // Invoke wraps whatever Generate throws in a TargetInvocationException, which is
                // why the filter tests the inner exception.
                generator.GetMethod("Generate").Invoke(System.Activator.CreateInstance(generator, true),
                    new object[] { path, "Site 1", Catalogue.NewConfiguration("P-50"), true });
            }
            catch (TargetInvocationException e) when (e.InnerException is Win32Exception)
            {
                // The file is written and closed; no program here opens .rtf files.
            }
            var text = File.ReadAllText(Path.ChangeExtension(path, ".rtf"));
            File.Delete(Path.ChangeExtension(path, ".rtf"));
            StringAssert.StartsWith("{\\rtf1", text);
            StringAssert.Contains("Calculation report : Site 1", text);
            StringAssert.Contains("Selected battery: BAT-7", text);
            StringAssert.Contains("Selected power supply: PSU-1", text);
            StringAssert.Contains("LoopOne: Loop 1", text);
            StringAssert.Contains("Minimum required battery size = 4.29 Ah", text);
        }

        [Test]
        public void WordReport_SummaryLoopsAndBatteryCalculation()
        {
            var path = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + " report.docx");
            var config = Catalogue.NewConfiguration("P-50");
            // Setting 350 on sounder one makes it show in the summary line. It also raises the
            // minimum battery from the 4.29 Ah of the unchanged configuration in the RTF test to
            // 4.88 Ah.
            config.SelectedPanel.OnBoardSounderOneCurrent = 350;
            try
            {
                new CalculationReportGenerator().Generate(path, "Site 1", config, true);
            }
            catch (Win32Exception)
            {
                // The file is saved before it is opened; no program here opens it.
            }
            var text = File.ReadAllText(path);
            File.Delete(path);
            StringAssert.Contains("Selected battery\tBAT-7", text);
            StringAssert.Contains("On-board sounders (mA)\t350" + System.Environment.NewLine, text);
            StringAssert.Contains("Loop 1\tFalse\t0\t20\t1.5 mm2", text);
            StringAssert.Contains("Minimum required battery size = 4.88 Ah", text);

            // A save that fails is reported, not taken for a success.
            Assert.That(new CalculationReportGenerator().Generate(Path.Combine(path, "report.docx"), "Site 1", config, true), Is.Not.Empty);
        }

        [Test]
        public void DocxReport_SummaryLoopsAndBatteryCalculation()
        {
            var path = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + " report.docx");
            var config = Catalogue.NewConfiguration("P-50");
            config.SelectedPanel.OnBoardSounderOneCurrent = 350;
            // This generator's result is asserted directly: an empty message means success, and no
            // exception is caught around the call.
            Assert.That(new CalculationDocXReportGenerator().Generate(path, "Site 1", config, true), Is.Empty);
            string text;
            // The file is opened read-only, and the using block closes it before the delete below.
            using (var doc = WordprocessingDocument.Open(path, false))
            {
                text = doc.MainDocumentPart.Document.Body.InnerText;
            }
            File.Delete(path);
            StringAssert.Contains("BAT-7", text);
            StringAssert.Contains("PSU-1", text);
            StringAssert.Contains("Loop 1", text);
            StringAssert.Contains("4.88", text);
            // InnerText joins the text of all runs with no separator, so the label, its value and
            // the next label run together.
            StringAssert.Contains("On-board sounders (mA)350Blink", text);
        }
    }
}
