using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using AccessEngine;
using ReportingLibrary;
using ReportingLibrary.Enums;
using ReportingLibrary.HelperClasses;
using Zaldedor.Tools.Common.EventAggregator;
using Zaldedor.Tools.Common.Events;
using Zaldedor.Tools.Common.Interfaces;
using Zaldedor.Tools.LBC.Calculations;
using Zaldedor.Tools.LBC.Calculations.Estimator_Calculations;
using Zaldedor.Tools.LBC.Common;
using Zaldedor.Tools.LBC.Common.Enums;
using Zaldedor.Tools.LBC.Common.Interfaces;
using Zaldedor.Tools.LBC.Common.Mappers;
using Zaldedor.Tools.Services.DAO;
using Zaldedor.Tools.Services.DAO.DataAccess;

namespace Example
{
    /// <summary>
    /// Published once a loop length and a battery size have been worked out.
    /// </summary>
    public class ResultsCalculated : Event
    {
        public string PanelItemCode;
        public int LoopLength;
        public double MinBatterySize;
    }

    public class ResultsListener : IListener<ResultsCalculated>
    {
        public void HandleEvent(ResultsCalculated subject)
        {
            Console.WriteLine("Event received: panel {0}, loop length {1} m, minimum battery {2:0.00} Ah",
                              subject.PanelItemCode, subject.LoopLength, subject.MinBatterySize);
        }
    }

    /// <summary>
    /// The libraries at work without the program's windows: the device catalogue, a loop length and
    /// a battery size, one event and a short .docx report.
    /// </summary>
    public static class Program
    {
        // One market and language; risk, tone, temperature and cable (index 2: 1.5 mm2) as the
        // program's settings default them (Designer App.config), back-up times and derate as BatteryItem.
        private const Market SelectedMarket = Market.UK;
        private const Language SelectedLanguage = Language.English;
        private const int Risk = 0;
        private const int Tone = 1;
        private const double Temperature = 20;
        private const double CableCSA = 0.0000015;
        private const double BatteryDerate = 1.25;
        private const double BackUpQuiesHours = 24;
        private const double BackUpAlarmHours = 0.5;

        public static int Main()
        {
            // The device database: an empty file, filled from the script that stubs/AccessEngine ships.
            var databasePath = Path.Combine(Path.GetTempPath(), "DesignerExample.mdb");
            File.WriteAllBytes(databasePath, new byte[0]);
            AccessFactory.UseConfiguredProviders();

            // As App.OnStartup: the DAO on the device database, its connection tested, then the mappers.
            IItsDao dao = new ItsDao(DataProviderType.Microsoft);
            dao.SetDatabasePath(databasePath);
            string message;
            if (!dao.TestDatabaseConnection(out message))
            {
                Console.WriteLine(message);
                return 1;
            }
            var script = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DesignerDB.sql"));
            dao.ExecuteNonQuery(dao.GetDbCommand(script));
            Console.WriteLine("Device database built at {0}", databasePath);

            IPictureLoader pictureLoader = new PictureLoader();
            ILBCalculatorService calculator = new LBCCalculations();
            ISounderMapper soundMap = new SounderMapper(dao);
            IDeviceMapper deviceMapper = new DeviceMapper(dao, Brand.Zaldedor, soundMap, pictureLoader, calculator);
            IPanelMapper panelMapper = new PanelMapper(dao, Brand.Zaldedor, pictureLoader);
            ILibMapper libMapper = new LibMapper(dao, Brand.Zaldedor, calculator);
            IBatteryMapper batteryMapper = new BatteryMapper(dao, Brand.Zaldedor, pictureLoader);

            var panels = panelMapper.GetPanels(SelectedMarket, SelectedLanguage);
            Console.WriteLine("Panels ({0}, {1}):", SelectedMarket, SelectedLanguage);
            foreach (var p in panels)
            {
                Console.WriteLine("  {0,-8} {1,-12} {2,-12} {3}, {4} loop(s), {5}", p.ItemCode, p.PartNumber, p.Model, p.Description, p.MaxNumberOfLoops, p.Protocol);
            }

            var panel = panels.First();
            var devices = deviceMapper.GetDevices(SelectedMarket, panel.Model, SelectedLanguage, Risk, Tone, false);
            Console.WriteLine("Devices for {0}:", panel.ItemCode);
            foreach (var d in devices)
            {
                Console.WriteLine("  {0,-8} {1,-12} {2,-10} {3} ({4})", d.ItemCode, d.PartNumber, d.Category, d.Description, d.Protocol);
            }

            // One loop with one of each device, its currents summed as LoopItem sums them (alarm
            // current at the first volume); the loop card is the panel's.
            var lib = libMapper.GetLibBasic(panel.LibItemCode, SelectedMarket, panel.Model, SelectedLanguage, Risk);
            double quiescent = devices.Sum(d => d.Iq_mA);
            double alarm = devices.Sum(d => d.Ia_mA[0]);
            double impedance = devices.Where(d => d.IsolatorOn).Sum(d => d.Ri_Ohms);
            int clipAddresses = devices.Where(d => d.IsCLIP).Sum(d => d.NumberAddressesSEN + d.NumberAddressesMOD);

            // The arguments as LoopCalculator builds them for the non-SFT alarm length, with no booster.
            var args = new LoopLengthEstimationArgs(panel.DutyFactors, clipAddresses, Temperature, CableCSA,
                                                    panel.SupplyVoltage_Volts, lib.Vlc_volts, lib.Rlc_ohms, 0, 0, 0, 0,
                                                    alarm, impedance, lib.MaxRc_ForDDD / 2, lib.MaxRc_ForComms / 2,
                                                    3500, 2000, lib.Veol_volts, false, false, false, 0, Risk);
            bool limitedForComms, dutyFactorLimited, ddLimited;
            int loopLength = calculator.CalculateMaxLoopLength(args, out limitedForComms, out dutyFactorLimited, out ddLimited);
            Console.WriteLine("Loop of {0} devices on {1}: quiescent {2:0.000} A, alarm {3:0.000} A, 1.5 mm2 cable at {4} C: at most {5} m{6}",
                              devices.Count, lib.ItemCode, quiescent, alarm, Temperature, loopLength,
                              limitedForComms ? " (limited for communications)" : "");

            // The battery as BatteryItem sizes it, the panel's own currents (held in mA) added to the loop's.
            double quiesDraw = panel.IntrinisicPanelCurrentQuiescent_mA / 1000 + quiescent;
            double alarmDraw = panel.IntrinisicPanelCurrentAlarm_mA / 1000 + alarm;
            double minBattery = calculator.GetMinRequiredBatterySize(BatteryDerate, quiesDraw, BackUpQuiesHours, alarmDraw, BackUpAlarmHours);
            var battery = batteryMapper.GetBatteries(SelectedMarket, SelectedLanguage, panel.Model, false)
                                       .Where(b => b.SizeAH >= minBattery).OrderBy(b => b.SizeAH).FirstOrDefault();
            Console.WriteLine("Battery: {0:0.000} A quiescent for {1} h, {2:0.000} A in alarm for {3} h, derate {4}: at least {5:0.00} Ah, {6}",
                              quiesDraw, BackUpQuiesHours, alarmDraw, BackUpAlarmHours, BatteryDerate, minBattery,
                              battery != null ? battery.ItemCode + " (" + battery.SizeAH + " Ah)" : "no listed battery is large enough");

            // One event through the aggregator; the listener prints it.
            var aggregator = EventAggregatorFactory.CreateEventAggregator(new SynchronizationContext());
            aggregator.AddListener(new ResultsListener());
            aggregator.PublishEvent(new ResultsCalculated { PanelItemCode = panel.ItemCode, LoopLength = loopLength, MinBatterySize = minBattery });

            // The report: disposing saves it (and tries to open it in Word, which is not here).
            var reportPath = Path.Combine(Path.GetTempPath(), "DesignerExample.docx");
            using (var report = new DocXReporting(reportPath))
            {
                report.AddParagraph("Loop and battery example", TextStyles.HeadingOne);
                report.AddParagraph(string.Format("{0}: {1} on market {2}.", panel.ItemCode, panel.Description, SelectedMarket), TextStyles.StandardParagraph);
                report.AddTable(new List<List<TableCell>>
                    {
                        new List<TableCell> { new TableCell("Loop length (m)", true), new TableCell(loopLength.ToString()) },
                        new List<TableCell> { new TableCell("Minimum battery (Ah)", true), new TableCell(minBattery.ToString("0.00")) }
                    });
            }
            Console.WriteLine("Report written to {0}", reportPath);
            return 0;
        }
    }
}
