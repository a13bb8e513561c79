/*
 * Checks SingleCoreResistance with 7.5 and 0.5 fixed and the middle argument set to 0.5, 1, 2 and
 * 4. Each expected value equals 7.5 × that argument ÷ 0.5, giving 7.5, 15, 30 and 60.
 */
using Zaldedor.Tools.LBC.Calculations.Core_Calculations;
using NUnit.Framework;

namespace Zaldedor.Tools.LBC.Calculations.Tests
{
    [TestFixture]
    internal class Test_SingleCoreResistance
    {
        [Test]
        public void Test_NoBooster_FullyLoaded_PoorDist_SFT()
        {
            SingleCoreResistance calc = new SingleCoreResistance();
            Assert.AreEqual(7.5, calc.Calculate(7.5, 0.5, 0.5));
        }

        [Test]
        public void Test_NoBooster_FullyLoaded_EvenDist_SFT()
        {
            SingleCoreResistance calc = new SingleCoreResistance();
            Assert.AreEqual(15, calc.Calculate(7.5, 1, 0.5));
        }

        [Test]
        public void Test_NoBooster_FullyLoaded_PoorDist_NSFT()
        {
            SingleCoreResistance calc = new SingleCoreResistance();
            // Test names pair the middle argument with distribution and SFT labels: 0.5 poor SFT,
            // 1 even SFT, 2 poor NSFT, 4 even NSFT.
            Assert.AreEqual(30, calc.Calculate(7.5, 2, 0.5));
        }

        [Test]
        public void Test_NoBooster_FullyLoaded_EvenDist_NSFT()
        {
            SingleCoreResistance calc = new SingleCoreResistance();
            Assert.AreEqual(60, calc.Calculate(7.5, 4, 0.5));
        }
    }
}
