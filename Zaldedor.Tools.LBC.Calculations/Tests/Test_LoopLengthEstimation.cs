/*
 * Tests LoopLengthEstimationCalc.Calculate, which takes one LoopLengthEstimationArgs bundle of 23
 * values and returns a loop length in metres with three limit flags as out parameters. Each test
 * builds its own duty-factor list and arguments, so changing one case leaves the others alone.
 * Three cases use a loaded loop and vary the booster count; two use a low load and differ in the
 * duty-factor list. Only the returned length and the length-limited flag are checked.
 */
using NUnit.Framework;
using Zaldedor.Tools.LBC.Calculations.Estimator_Calculations;
using System.Collections.Generic;

namespace Zaldedor.Tools.LBC.Calculations.Tests
{
    [TestFixture]
    internal class Test_LoopLengthEstimation
    {
        [Test]
        public void Test_WorstCaseConfiguration_NoBoosters()
        {
            // A fresh calculator per test, so no instance is shared between cases.
            LoopLengthEstimationCalc sut = new LoopLengthEstimationCalc();

            // Duty factors are given CLIP first here. Test_DetermineLoopProtocol lists Opal first,
            // so these cases depend on the calculator not relying on entry order.
            List<DutyFactor> duty = new List<DutyFactor>() { new DutyFactor(Protocol.CLIP, 0.5, 99), new DutyFactor(Protocol.Opal, 0.71, 40) };

            // DFLimited and DDLimited are needed for the call but never asserted in these tests.
            bool lengthLimited;
            bool DFLimited;
            bool DDLimited;

            // All four configuration tests use the same arguments except the second-to-last, which
            // is the booster count, and the last, which is the risk. With no booster the loop is
            // resistance-limited to about 219 m. With one or two boosters it reaches the 2000
            // comms cap.
            LoopLengthEstimationArgs args = new LoopLengthEstimationArgs(
                duty,
                45,
                25,
                0.0000015,
                26,
                1.6,
                3.8,
                0.38, 
                28,
                0.3, 
                1.0,
                0.25,
                10,
                18.5,
                40,
                3500,
                2000,
                15.0,
                false,
                true,
                false,
                0,
                0);

            // The delta of 1 allows rounding of the length in metres.
            Assert.AreEqual(219, sut.Calculate(args, out lengthLimited, out DFLimited, out DDLimited), 1);
            // 219 lies below both the 2000 and 3500 caps, so no length cap applied and the flag
            // must be false.
            Assert.IsFalse(lengthLimited);

        }

        [Test]
        public void Test_WorstCaseConfiguration_OneBoosters()
        {
            LoopLengthEstimationCalc sut = new LoopLengthEstimationCalc();

            // Same two-entry duty list as the no-booster case, so only the booster count separates
            // the results.
            List<DutyFactor> duty = new List<DutyFactor>() { new DutyFactor(Protocol.CLIP, 0.5, 99), new DutyFactor(Protocol.Opal, 0.71, 40) };

            bool lengthLimited;
            bool DFLimited;
            bool DDLimited;

            LoopLengthEstimationArgs args = new LoopLengthEstimationArgs(
                duty,
                45,
                25,
                0.0000015,
                26,
                1.6,
                3.8,
                0.38,
                28,
                0.3,
                1.0,
                0.25,
                10,
                18.5,
                40,
                3500,
                2000,
                15.0,
                false,
                true,
                false,
                1,
                0);

            Assert.AreEqual(2000, sut.Calculate(args, out lengthLimited, out DFLimited, out DDLimited), 1);
            // Here the result is the 2000 cap itself, so the length-limited flag must be set.
            Assert.IsTrue(lengthLimited);
        }

        [Test]
        public void Test_WorstCaseConfiguration_TwoBoosters()
        {
            LoopLengthEstimationCalc sut = new LoopLengthEstimationCalc();

            List<DutyFactor> duty = new List<DutyFactor>() { new DutyFactor(Protocol.CLIP, 0.5, 99), new DutyFactor(Protocol.Opal, 0.71, 40) };

            bool lengthLimited;
            bool DFLimited;
            bool DDLimited;

            LoopLengthEstimationArgs args = new LoopLengthEstimationArgs(
                duty,
                45,
                25,
                0.0000015,
                26,
                1.6,
                3.8,
                0.38,
                28,
                0.3,
                1.0,
                0.25,
                10,
                18.5,
                40,
                3500,
                2000,
                15.0,
                false,
                true,
                false,
                2,
                0);

            // A second booster cannot go past the cap that one booster already reaches, so the
            // expected value is unchanged.
            Assert.AreEqual(2000, sut.Calculate(args, out lengthLimited, out DFLimited, out DDLimited), 1);
            Assert.IsTrue(lengthLimited);
        }

        [Test]
        public void Test_LowLoad_NoBooster_OpalLoop()
        {
            // Against the loaded tests, this case changes the second argument from 45 to 0, the
            // twelfth from 0.25 to 0.0, the thirteenth from 10 to 0.0, the twentieth from true to
            // false and the risk from 0 to 79.
            LoopLengthEstimationCalc sut = new LoopLengthEstimationCalc();

            List<DutyFactor> duty = new List<DutyFactor>() { new DutyFactor(Protocol.CLIP, 0.5, 99), new DutyFactor(Protocol.Opal, 0.71, 40) };

            bool lengthLimited;
            bool DFLimited;
            bool DDLimited;

            // Zero load and risk 79 let an Opal loop reach the 3500 upper bound instead of the
            // 2000 comms limit.
            LoopLengthEstimationArgs args = new LoopLengthEstimationArgs(
                duty,
                0,
                25,
                0.0000015,
                26,
                1.6,
                3.8,
                0.38,
                28,
                0.3,
                1.0,
                0.0,
                0.0,
                18.5,
                40,
                3500,
                2000,
                15.0,
                false,
                false,
                false,
                0, 
                79);

            // The result is the sixteenth argument within the delta, and the flag reports that
            // this bound, not resistance, set it.
            Assert.AreEqual(3500, sut.Calculate(args, out lengthLimited, out DFLimited, out DDLimited), 1);
            Assert.IsTrue(lengthLimited);
        }



        [Test]
        public void Test_LowLoad_NoBooster_CLIPLoop()
        {
            LoopLengthEstimationCalc sut = new LoopLengthEstimationCalc();

            // With only a CLIP duty factor the loop is CLIP, and the same low load is capped at
            // 2000, not 3500.
            List<DutyFactor> duty = new List<DutyFactor>() { new DutyFactor(Protocol.CLIP, 0.5, 99) };

            bool lengthLimited;
            bool DFLimited;
            bool DDLimited;

            // Apart from the duty list, this call differs from the Opal case only in the twelfth
            // argument, 0.001 instead of 0.0, so a change in either one can account for the drop
            // from 3500 to 2000.
            LoopLengthEstimationArgs args = new LoopLengthEstimationArgs(
                duty,
                0,
                25,
                0.0000015,
                26,
                1.6,
                3.8,
                0.38,
                28,
                0.3,
                1.0,
                0.001,
                0.0,
                18.5,
                40,
                3500,
                2000,
                15.0,
                false,
                false,
                false,
                0,
                79);

            Assert.AreEqual(2000, sut.Calculate(args, out lengthLimited, out DFLimited, out DDLimited), 1);
            Assert.IsTrue(lengthLimited);
        }
    }
}
