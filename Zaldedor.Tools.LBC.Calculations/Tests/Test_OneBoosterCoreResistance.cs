/*
 * Checks OneBoosterCoreResistance with the same other arguments in every case, varying only the
 * third argument. Values of 0.5, 1, 2 and 4 give 11.25, 22.5, 45 and 90, so the result is
 * proportional to it.
 */
using Zaldedor.Tools.LBC.Calculations.Core_Calculations;
using NUnit.Framework;

namespace Zaldedor.Tools.LBC.Calculations.Tests
{
    [TestFixture]
    internal class Test_OneBoosterCoreResistance
    {
        [Test]
        public void Test_FullyLoaded_Poor_Distribution_SFT()
        {
            OneBoosterCoreResistance calc = new OneBoosterCoreResistance();
            // Exact equality with no tolerance, so each expected value must come out exactly in
            // double arithmetic.
            Assert.AreEqual(11.25, calc.Calculate(7.5, 8.5, 0.5, 0.5, 1));
        }

        [Test]
        public void Test_FullyLoaded_Even_Distribution_SFT()
        {
            OneBoosterCoreResistance calc = new OneBoosterCoreResistance();
            Assert.AreEqual(22.5, calc.Calculate(7.5, 8.5, 1, 0.5, 1));
        }

        [Test]
        public void Test_FullyLoaded_Poor_Distribution_NSFT()
        {
            OneBoosterCoreResistance calc = new OneBoosterCoreResistance();
            Assert.AreEqual(45, calc.Calculate(7.5, 8.5, 2, 0.5, 1));
        }

        [Test]
        public void Test_FullyLoaded_Even_Distribution_NSFT()
        {
            OneBoosterCoreResistance calc = new OneBoosterCoreResistance();
            Assert.AreEqual(90, calc.Calculate(7.5, 8.5, 4, 0.5, 1));
        }
    }
}
