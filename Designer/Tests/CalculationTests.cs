/*
 * Tests the loop, power-supply and battery calculations on configurations that Catalogue builds
 * from the test catalogue. The loop tests swap in RecordingCalculator, which runs the real length
 * calculation but records each call's arguments and result, so a test can check which runs a loop
 * asks for, in what order, and which lengths it keeps. The power-supply and battery tests compare
 * against figures worked out by hand from the catalogue's coefficients. They also show the battery
 * item recomputing its recommendation and checks when the backup hours, the supply or a manual
 * choice change.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Designer.Common;
using Designer.Model;
using NUnit.Framework;
using Zaldedor.Tools.LBC.Calculations;
using Zaldedor.Tools.LBC.Calculations.Estimator_Calculations;
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.LBC.Common.Enums;

namespace Designer.Tests
{
    /// <summary>
    /// Loop lengths, power supply losses and battery sizing on a P-50 panel (PSU-1, LIB-1,
    /// batteries of 7 and 38 Ah) from the test catalogue.
    /// </summary>
    [TestFixture]
    public class CalculationTests
    {
        /// <summary>The real calculation, keeping what the loop calculator asked and got.</summary>
        private class RecordingCalculator : LBCCalculations, ILBCalculatorService
        {
            /// <summary>
            /// One entry per call, in call order, so a test can match each loop length to the run
            /// that produced it.
            /// </summary>
            public readonly List<(LoopLengthEstimationArgs Args, int Length)> Runs = new List<(LoopLengthEstimationArgs, int)>();
            /// <summary>
            /// When set, every run reports a dual-detection limit whatever the real calculation
            /// found.
            /// </summary>
            public bool DDLimited;

            /// <summary>
            /// The class lists ILBCalculatorService again, so calls made through that interface
            /// reach this method and not the hidden base one.
            /// </summary>
            public new int CalculateMaxLoopLength(LoopLengthEstimationArgs args, out bool lengthLimited, out bool dfLimited, out bool ddLimited)
            {
                var length = base.CalculateMaxLoopLength(args, out lengthLimited, out dfLimited, out ddLimited);
                // OR-ing keeps a real limit found by the base calculation and only adds the forced
                // one.
                ddLimited |= DDLimited;
                Runs.Add((args, length));
                return length;
            }
        }

        [Test]
        public void AlarmLengths_FromDdSftAndNsftRuns_WithCardAndBoosterFigures()
        {
            var calc = new RecordingCalculator();
            // Passing the recorder makes the configuration's loop calculator use it for every loop
            // length.
            var config = Catalogue.NewConfiguration("P-50", calc);
            var loop = config.SelectedPanel.LoopOne;
            var booster = Catalogue.Boosters.GetBooster("002-629", PanelModel.All, Market.UK, 0);
            // Building the configuration already ran the calculation; clearing leaves only the
            // runs caused by adding the booster.
            calc.Runs.Clear();
            loop.InitialiseBoosters(new List<BoosterUIData> { new BoosterUIData(booster.ItemCode, booster.BoostCurrent, booster.SupplyVoltage, booster.Ri_Ohms,
                booster.QuiescentCurrent, booster.DutyFactor, booster.LoopCardResistance, booster.LoopCardVoltageDrop, 1) });

            // Three runs, in the order dual detection, then SFT, then a third with neither flag.
            Assert.That(calc.Runs.Select(r => r.Args.DDDRequired), Is.EqualTo(new[] { true, false, false }));
            Assert.That(calc.Runs.Select(r => r.Args.SFTRequired), Is.EqualTo(new[] { false, true, false }));
            var args = calc.Runs[2].Args;
            Assert.That(args.BoosterCardVoltageDrop, Is.EqualTo(booster.LoopCardVoltageDrop));
            Assert.That(args.BoosterCardResitance, Is.EqualTo(booster.LoopCardResistance));
            Assert.That(args.NumberOfBoosters, Is.EqualTo(1));
            Assert.That(args.AverageLoopCurrent, Is.EqualTo(loop.AlarmTotalAverageLoopCurrent).And.GreaterThan(0));
            // The loop is given half of the loop card's comms resistance figure.
            Assert.That(args.MaxResistanceForComms, Is.EqualTo(config.SelectedPanel.LibOne.MaxRc_ForComms / 2));
            // The loop keeps the three run lengths as LengthDD, LengthSFT and LengthNSFT, in the
            // same order.
            Assert.That(new[] { loop.LengthDD, loop.LengthSFT, loop.LengthNSFT }, Is.EqualTo(calc.Runs.Select(r => (double)r.Length)));
            Assert.That(loop.LengthNSFT, Is.GreaterThan(0));
            Assert.That(loop.ExceedsSFTLimit, Is.EqualTo(loop.LengthNSFT > loop.LengthSFT));
        }

        [Test]
        public void DualDetectionLimit_OnOpalPanelOnlyWhenPolledAsClip()
        {
            // Every run reports the limit, so only the loop's own rule decides whether it shows.
            var calc = new RecordingCalculator { DDLimited = true };
            var loop = Catalogue.NewConfiguration("P-50", calc).SelectedPanel.LoopOne;
            Assert.That(loop.ExceedsDDLimit, Is.False);
            loop.PolledAsCLIP = true;
            Assert.That(loop.ExceedsDDLimit, Is.True);
        }

        [Test]
        public void PsuLosses_InterpolatedCoefficient_AlarmLimit()
        {
            // P-50's default supply is PSU-1, whose figures the comment below gives.
            var psu = Catalogue.NewConfiguration("P-50").SelectedPsu;
            // Klce 1.1; conversion points (0.5, 1.2), (1.0, 1.3), (2.0, 1.4); 3 A alarm limit; 38 Ah.
            Assert.That(psu.ApplyPowerSupplyLosses(0.2), Is.EqualTo(0.2 * 1.1 * 1.2).Within(1e-12));
            // 0.75 lies halfway between the 0.5 and 1.0 points, so the coefficient is interpolated
            // to 1.25.
            Assert.That(psu.ApplyPowerSupplyLosses(0.75), Is.EqualTo(0.75 * 1.1 * 1.25).Within(1e-12));
            // The flag follows the last call: 0.75 A is under the 3 A alarm limit, and 3.5 A below
            // is over it.
            Assert.That(psu.CurrentExceedsPSULimit, Is.False);
            Assert.That(psu.ApplyPowerSupplyLosses(3.5), Is.EqualTo(3.5 * 1.1 * 1.4).Within(1e-12));
            Assert.That(psu.CurrentExceedsPSULimit, Is.True);
            // A battery equal to the 38 Ah the supply accepts is allowed; anything above it is
            // not.
            Assert.That(psu.IsBatteryToLargeForPSU(38), Is.False);
            Assert.That(psu.IsBatteryToLargeForPSU(38.5), Is.True);
        }

        [Test]
        public void Battery_SizedFromPsuDraws_SmallestFittingRecommendedAndSelected()
        {
            var battery = Catalogue.NewConfiguration("P-50").Battery;
            // Panel 0.1 A standby, 0.2 A alarm, through the supply at coefficient 1.2 and Klce 1.1.
            Assert.That(battery.TotalQuiescentCurrentBatteryDraw, Is.EqualTo(0.132).Within(1e-9));
            Assert.That(battery.TotalAlarmCurrentBatteryDraw, Is.EqualTo(0.264).Within(1e-9));
            // 1.25 * (3.168 + 0.264) = 4.29 Ah, which the 7 Ah battery covers, so it is
            // recommended and, with auto-select on, also selected.
            Assert.That(battery.MinBatterySize, Is.EqualTo(1.25 * (0.132 * 24 + 2 * 0.264 * 0.5)).Within(1e-9));
            Assert.That(battery.SelectedBattery.ItemCode, Is.EqualTo("BAT-7"));
            Assert.That(battery.ReccomendedBatteryText, Is.EqualTo("Recommended : BAT-7 min. size 4.29(Ah)"));
        }

        [Test]
        public void Battery_LongerBackup_MovesChoice_SmallerManualChoiceIsTooSmall()
        {
            var battery = Catalogue.NewConfiguration("P-50").Battery;
            var raised = new List<string>();
            battery.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            // At 72 h the standby term alone, 0.132 * 72 = 9.5 Ah, is already more than 7 Ah, so
            // the choice moves to the 38 Ah battery.
            battery.BatteryDeRate = 1.5;
            battery.BatteryBackUpQuies = 72;
            Assert.That(raised, Does.Contain("BatteryDeRate"));
            Assert.That(battery.SelectedBattery.ItemCode, Is.EqualTo("BAT-38"));

            // With auto-select off, the model string picks the battery, and the item checks it
            // against the recommendation instead of replacing it.
            battery.AutoSelectBattery = false;
            battery.SelectedBatteryModel = "UK-BAT-7\t[Battery 7 Ah]";
            Assert.That(battery.SelectedBattery.ItemCode, Is.EqualTo("BAT-7"));
            Assert.That(battery.BatterySelectedTooSmall, Is.True);
            Assert.That(battery.BatteryChoiceStatus, Is.EqualTo("BatteryError"));

            // Back to 24 h the recommendation is the 7 Ah again, which the manual choice meets.
            battery.BatteryBackUpQuies = 24;
            Assert.That(battery.BatterySelectedTooSmall, Is.False);
            Assert.That(battery.BatteryChoiceStatus, Is.EqualTo("BatteryOK"));
        }

        [Test]
        public void Battery_PsuWithASmallerBay_RecommendationAndManualChoiceRechecked()
        {
            // The same losses as PSU-1 (Klce 1.1, 1.2 / 1.3 / 1.4), but a 17 Ah bay.
            var smallBay = new PsuBasic("PSU-S", "UK-PSU-S", "Small bay", 3, 17, 1, 1.1, 0.5, 1.2, 1.0, 1.3, 2.0, 1.4, 0.5);
            var config = Catalogue.NewConfiguration("P-50");
            // 72 h needs the 38 Ah battery on PSU-1, as in the test above.
            config.Battery.BatteryBackUpQuies = 72;
            Assert.That(config.Battery.RecommendedBattery.ItemCode, Is.EqualTo("BAT-38"));
            // Changing the supply makes the battery item recompute with the new bay size.
            config.SelectedPsu = new PSUItem(smallBay);
            Assert.That(config.Battery.MinBatterySize, Is.LessThan(17));
            // The size needed is above 7 Ah but the 38 Ah battery exceeds the 17 Ah bay, so no
            // catalogue battery is recommended.
            Assert.That(config.Battery.RecommendedBattery, Is.Null);

            var manual = Catalogue.NewConfiguration("P-50");
            manual.Battery.AutoSelectBattery = false;
            manual.Battery.SelectedBatteryModel = "UK-BAT-38\t[Battery 38 Ah]";
            Assert.That(manual.Battery.BatterySelectedTooLarge, Is.False);
            // A manual choice that fitted PSU-1 is checked again against the new bay and is now
            // too large.
            manual.SelectedPsu = new PSUItem(smallBay);
            Assert.That(manual.Battery.BatterySelectedTooLarge, Is.True);
            Assert.That(manual.Battery.BatteryChoiceStatus, Is.EqualTo("BatteryError"));
        }

        [Test]
        public void Battery_ManualChoice_KeptWhenALoadedConfigurationIsTakenOver()
        {
            var loaded = Catalogue.NewConfiguration("P-50");
            loaded.Battery.AutoSelectBattery = false;
            loaded.Battery.SelectedBatteryModel = "UK-BAT-38\t[Battery 38 Ah]";
            loaded.Battery.BatteryBackUpQuies = 48;
            // Built with the same arguments as Catalogue.NewConfiguration, so only Initialise
            // brings over the loaded design.
            var main = new Configuration(0.5, 24, new Cable(Zaldedor.Tools.LBC.Common.CableType.Area15mm2), 20, 1);
            main.Initialise(loaded);
            Assert.That(main.Battery.SelectedBattery.ItemCode, Is.EqualTo("BAT-38"));
            // The selected model string has to be one of the list's entries, or a bound list would
            // show no selection.
            Assert.That(main.Battery.Batteries, Does.Contain(main.Battery.SelectedBatteryModel));
            Assert.That(main.Battery.BatteryBackUpQuies, Is.EqualTo(48));
            // The copied loop reaches the same NSFT length, so the loop calculation runs on the
            // copied design.
            Assert.That(main.SelectedPanel.LoopOne.LengthNSFT, Is.EqualTo(loaded.SelectedPanel.LoopOne.LengthNSFT).And.GreaterThan(0));

            // A design that cannot be copied is told to the caller.
            loaded.SelectedPsu = null;
            Assert.Throws<System.NullReferenceException>(() => main.Initialise(loaded));
        }

        [Test]
        public void Battery_AbovePsuCapacity_NoRecommendation_LargerPsuRequired()
        {
            var battery = Catalogue.NewConfiguration("P-50").Battery;
            // At 300 h the size needed is beyond the 38 Ah that PSU-1 accepts, so a larger supply
            // is asked for and nothing is recommended.
            battery.BatteryBackUpQuies = 300;
            Assert.That(battery.LargerPSURequired, Is.True);
            Assert.That(battery.RecommendedBattery, Is.Null);
            Assert.That(battery.ReccomendedBatteryText, Is.EqualTo("Recommended size : 50(Ah) too large for the power supply"));
            // 300 h is a valid entry even though no battery fits it, while 1001 h is out of range
            // and gets an error message.
            Assert.That(((IDataErrorInfo)battery)["BatteryBackUpQuies"], Is.Empty);
            battery.BatteryBackUpQuies = 1001;
            Assert.That(((IDataErrorInfo)battery)["BatteryBackUpQuies"], Is.Not.Empty);
        }
    }
}
