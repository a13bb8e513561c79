/*
 * Checks TwoBoosterCoreResistance with every argument fixed except the fourth. Values of 0.5, 1, 2
 * and 4 give 15.5, 31, 62 and 124, so the result is 31 times that argument. Comparisons are exact,
 * with no tolerance.
 */
using Zaldedor.Tools.LBC.Calculations.Core_Calculations;
using NUnit.Framework;

namespace Zaldedor.Tools.LBC.Calculations.Tests
{
    [TestFixture]
    internal class Test_TwoBoosterCoreResistance
    {
        [Test]
        public void Test_FullyLoaded_Poor_Distribution_SFT()
        {
            TwoBoosterCoreResistance calc = new TwoBoosterCoreResistance();
            // Uses the same fourth-argument steps as the one-booster tests, which expect 11.25 to
            // 90 for the same values.
            Assert.AreEqual(15.5, calc.Calculate(7.5, 8.5, 8.5, 0.5, 0.5, 1, 1));
        }

        [Test]
        public void Test_FullyLoaded_Even_Distribution_SFT()
        {
            TwoBoosterCoreResistance calc = new TwoBoosterCoreResistance();
            Assert.AreEqual(31, calc.Calculate(7.5, 8.5, 8.5, 1, 0.5, 1, 1));
        }

        [Test]
        public void Test_FullyLoaded_Poor_Distribution_NSFT()
        {
            TwoBoosterCoreResistance calc = new TwoBoosterCoreResistance();
            Assert.AreEqual(62, calc.Calculate(7.5, 8.5, 8.5, 2, 0.5, 1, 1));
        }

        [Test]
        public void Test_FullyLoaded_Even_Distribution_NSFT()
        {
            TwoBoosterCoreResistance calc = new TwoBoosterCoreResistance();
            Assert.AreEqual(124, calc.Calculate(7.5, 8.5, 8.5, 4, 0.5, 1, 1));
        }
    }
}
