/*
 * Checks CableLength.Calculate with values read from LengthForResistanceArguments. The length
 * comes from resistance × 0.0000015 / 0.0000000185136, so 7.370460358 gives about 597.165. At 80
 * the result would pass 2000, so it is held at 2000 and the out flag is set.
 */
using NUnit.Framework;

namespace Zaldedor.Tools.LBC.Calculations.Tests
{
    [TestFixture]
    internal class Test_LoopLengthCalc
    {
        [Test]
        public void Test_MaxLoopLength()
        {
            bool maxLCheckForComms;
            LengthForResistanceArguments args = new LengthForResistanceArguments(0.0000015, 0.00000001851360, 7.370460358, 2000);

            var calc = new CableLength();

            Assert.AreEqual(597.165, calc.Calculate(
                args.Resistivity, args.CSA, args.LoopResistance, args.MaxLForComms, out maxLCheckForComms), 0.001);

            Assert.IsFalse(maxLCheckForComms);

            args = new LengthForResistanceArguments(0.0000015, 0.00000001851360, 80, 2000);

            Assert.AreEqual(2000, calc.Calculate(
                args.Resistivity, args.CSA, args.LoopResistance, args.MaxLForComms, out maxLCheckForComms), 0.001);

            Assert.IsTrue(maxLCheckForComms);
        }
    }
}
