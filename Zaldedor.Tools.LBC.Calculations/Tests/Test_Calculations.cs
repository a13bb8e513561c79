/*
 * Exercises LBCCalculations, which gathers resistivity, drive voltage and factor, loop length and
 * resistance, temperature conversion, duty factor, EN54 isolator cover, tolerance and distribution
 * in one class. SetUp gives each test its own instance, so no state carries from one case to the
 * next. Several cases repeat the inputs and expectations used against DriveFactor, DriveVoltage,
 * En54IsolatorCoverCalc and CableLength, so this class and those calculators must keep giving the
 * same results.
 */
using NUnit.Framework;
using System.Collections.Generic;

namespace Zaldedor.Tools.LBC.Calculations.Tests
{
    [TestFixture]
    internal class Test_Calculations
    {
        private LBCCalculations _LBCalculator;

        [SetUp]
        public void SetUp()
        {
            // Recreated before every test and released in TearDown, so a test cannot see values
            // left by another.
            _LBCalculator = new LBCCalculations();
        }
        [TearDown]
        public void TearDown()
        {
            _LBCalculator = null;
        }

        [Test]
        public void Test_ResistivityCalc()
        {
            double resistivity = _LBCalculator.Resistivity(35);
            Assert.AreEqual(0.00000001779036, resistivity, 0.0000000001);

        }


        [Test]
        public void Test_DriveVoltage()
        {
            // Same five inputs and the same expected 9.3506 (within 0.01) as the DriveVoltage
            // test.
            double driveVoltage = _LBCalculator.DriveVoltage(26, 1.6, 3.8, 0.0130, 15);
            Assert.AreEqual(9.3506, driveVoltage, 0.01);
        }

        [Test]
        public void Test_DriveFactor()
        {
            // Each asserted pair fits a straight line in the first argument. With true it is 0.5 +
            // 0.5×d, so 0.75 gives 0.875. With false it is 2 + 2×d, so 0.75 gives 3.5. These
            // asserts use exact equality, so any rounding in the result breaks them.
            Assert.AreEqual(0.875, _LBCalculator.DriveFactor(0.75, true));
            Assert.AreEqual(3.5, _LBCalculator.DriveFactor(0.75, false));
            Assert.AreEqual(0.5, _LBCalculator.DriveFactor(0.0, true));
            Assert.AreEqual(1.0, _LBCalculator.DriveFactor(1.0, true));
            Assert.AreEqual(2, _LBCalculator.DriveFactor(0.0, false));
            Assert.AreEqual(4.0, _LBCalculator.DriveFactor(1, false));
        }

        [Test]
        public void Test_MaxLoopLength()
        {
            // Length follows resistance × 0.0000015 / 0.0000000185136: 7.370460358 × 81.02 ≈
            // 597.165, which is under the 2000 cap, so the flag stays false.
            LengthForResistanceArguments args = new LengthForResistanceArguments(0.0000015, 0.00000001851360, 7.370460358, 2000);
            bool maxLCheckForComms;

            Assert.AreEqual(597.165, _LBCalculator.LengthForResistance(
                args, out maxLCheckForComms), 0.001);

            Assert.IsFalse(maxLCheckForComms);

            // With 80 the same ratio gives about 6482, above 2000, so the result is held at 2000
            // and the flag is set.
            args = new LengthForResistanceArguments(0.0000015, 0.00000001851360, 80, 2000);

            Assert.AreEqual(2000, _LBCalculator.LengthForResistance(
                args, out maxLCheckForComms), 0.001);

            Assert.IsTrue(maxLCheckForComms);
        }


        [Test]
        public void Test_MaxLoopResistance()
        {
            // The two cases change the third argument from 0.391 to 0.01 and the 37/80 pair to
            // 18.5/40, with the bool false and no boosters, and expect 7.37046 and 37.25.
            LoopResistanceArguments args = new LoopResistanceArguments(7.9142, 0.5, 0.391, 5.5, 37, 80, false, 0);
            Assert.AreEqual(7.37046, _LBCalculator.LoopResistance(args), 0.0001);

            args = new LoopResistanceArguments(7.9142, 0.5, 0.01, 5.5, 18.5, 40, false, 0);
            Assert.AreEqual(37.25, _LBCalculator.LoopResistance(args), 0.0001);
        }

        [Test]
        public void Test_MaxLoopResistance_DDD_Required2()
        {
            // With the bool set and the fourth argument 1, the expected resistance is 18.0.
            LoopResistanceArguments args = new LoopResistanceArguments(7.9142, 0.5, 0.191, 1, 37, 80, true, 0);
            var res = _LBCalculator.LoopResistance(args);
            Assert.AreEqual(18.0, res, 0.0001);
        }

        [Test]
        public void Test_CelsiusToFarenheit()
        {
            // 25 °C maps to 77 °F, and the reverse test maps 77 back to 25, so the two conversions
            // must stay inverses.
            var f = _LBCalculator.CelsiusToFarenheit(25.0);
            Assert.AreEqual(77.0, f, 0.0001);
        }

        [Test]
        public void Test_FarenheitCelsius()
        {
            var c = _LBCalculator.FarenheitToCelsius(77);
            Assert.AreEqual(25.0, c, 0.0001);
        }

        [Test]
        public void Test_OpalDutyFactor()
        {
            // Each entry pairs a protocol with two numbers: the Opal entry carries 71 and 30, and
            // the CLIP entry carries 59 and 999.
            var dfs = new List<DutyFactor>();
            dfs.Add(new DutyFactor(Protocol.Opal, 71, 30));
            dfs.Add(new DutyFactor(Protocol.CLIP, 59, 999));

            bool exceedsDF;
            // For a third argument from 0 to 30, the Opal value 71 comes back with the flag clear.
            // From 31 upward (31, 99, 100), the CLIP value 59 comes back with the flag set, so 30
            // is an inclusive boundary.
            Assert.AreEqual(71.0, _LBCalculator.CalculateOpalDF(dfs, false, 0, out exceedsDF));
            Assert.IsFalse(exceedsDF);

            Assert.AreEqual(71.0, _LBCalculator.CalculateOpalDF(dfs, false, 30, out exceedsDF));
            Assert.IsFalse(exceedsDF);

            Assert.AreEqual(59.0, _LBCalculator.CalculateOpalDF(dfs, false, 31, out exceedsDF));
            Assert.IsTrue(exceedsDF);

            Assert.AreEqual(59.0, _LBCalculator.CalculateOpalDF(dfs, false, 99, out exceedsDF));
            Assert.IsTrue(exceedsDF);

            Assert.AreEqual(59.0, _LBCalculator.CalculateOpalDF(dfs, false, 100, out exceedsDF));
            Assert.IsTrue(exceedsDF);
        }

        [Test]
        public void Test_EN54IsolatorLimits()
        {
            // With both counts zero, 25 passes and 26 fails. With the second argument 1, 50 passes
            // and 51 fails. With the third argument 1, 39 and 40 pass.
            Assert.AreEqual(true, _LBCalculator.CheckEn54IsolatorCover(25, 0, 0));
            Assert.AreEqual(false, _LBCalculator.CheckEn54IsolatorCover(26, 0, 0));
            Assert.AreEqual(true, _LBCalculator.CheckEn54IsolatorCover(49, 1, 0));
            Assert.AreEqual(true, _LBCalculator.CheckEn54IsolatorCover(50, 1, 0));
            Assert.AreEqual(false, _LBCalculator.CheckEn54IsolatorCover(51, 1, 0));
            Assert.AreEqual(true, _LBCalculator.CheckEn54IsolatorCover(39, 0, 1));
            Assert.AreEqual(true, _LBCalculator.CheckEn54IsolatorCover(40, 0, 1));
        }


        /// <summary>
        /// The tolerance tests describe a linear move from the worst case (third argument) at risk
        /// 0 to the typical case (second argument) at risk 100: 5 − risk/100 × (5 − 1). So 25 gives
        /// 4, 50 gives 3 and 75 gives 2.
        /// </summary>
        [Test]
        public void Test_GetTolerance_ForRisk0_Returns_WorstCase()
        {
            var result = _LBCalculator.GetTolerance(0, 1, 5);
            Assert.AreEqual(5, result);
        }

        [Test]
        public void Test_GetTolerance_ForRisk100_Returns_TypicalCase()
        {
            var result = _LBCalculator.GetTolerance(100, 1, 5);
            Assert.AreEqual(1, result);
        }

        [Test]
        public void Test_GetTolerance_ForRisk50_Returns_ScaledValue()
        {
            var result = _LBCalculator.GetTolerance(50, 1, 5);
            Assert.AreEqual(3, result);
        }

        [Test]
        public void Test_GetTolerance_ForRisk25_Returns_ScaledValue()
        {
            var result = _LBCalculator.GetTolerance(25, 1, 5);
            Assert.AreEqual(4, result);
        }

        [Test]
        public void Test_GetTolerance_ForRisk75_Returns_ScaledValue()
        {
            var result = _LBCalculator.GetTolerance(75, 1, 5);
            Assert.AreEqual(2, result);
        }

        [Test]
        public void Test_GetDistribution_ForRisk0_Returns_WorstCaseDistribution()
        {
            // Distribution follows risk / 100: 0 gives 0, 75 gives 0.75 and 100 gives 1.
            var result = _LBCalculator.GetDistribution(0);
            Assert.AreEqual(0, result);
        }

        [Test]
        public void Test_GetDistribution_ForRisk100_Returns_EvenDistribution()
        {
            var result = _LBCalculator.GetDistribution(100);
            Assert.AreEqual(1, result);
        }

        [Test]
        public void Test_GetDistribution_ForRisk75_Returns_ScaledDistribution()
        {
            var result = _LBCalculator.GetDistribution(75);
            Assert.AreEqual(0.75, result);
        }
    }
}
