/*
 * Checks CableResistanceOneBooster.Calculate in four cases. The first seven inputs and the 18.5
 * and 40 values stay fixed, and only the eighth argument (0 or 10) and the final bool change. The
 * expected results are held at 40, or at 18.5 when the bool is set. When the eighth argument is 10
 * they drop by a further 5: 40 becomes 35 and 18.5 becomes 13.5.
 */
using NUnit.Framework;

namespace Zaldedor.Tools.LBC.Calculations.Tests
{
    [TestFixture]
    internal class Test_CableResistanceOneBooster
    {
        /// <summary>
        /// Receives the out flag from every Calculate call; these tests assert only the returned
        /// value.
        /// </summary>
        private bool limitResistance;

        [Test]
        public void Test_FullyLoaded_NoImpedance_DDDNotRequired_EvenDistribution_SFT()
        {
            var calc = new CableResistanceOneBooster();
            Assert.AreEqual(40, calc.Calculate(7.5, 8.5, 1, 0.25, 0.25, 0.329, 0.329, 0, 18.5, 40, false, out limitResistance));
        }

        [Test]
        public void Test_FullyLoaded_Impedance_DDDNotRequired_EvenDistribution_SFT()
        {
            var calc = new CableResistanceOneBooster();
            Assert.AreEqual(35, calc.Calculate(7.5, 8.5, 1, 0.25, 0.25, 0.329, 0.329, 10, 18.5, 40, false, out limitResistance));
        }

        [Test]
        public void Test_FullyLoaded_NoImpedance_DDDRequired_EvenDistribution_SFT()
        {
            var calc = new CableResistanceOneBooster();
            Assert.AreEqual(18.5, calc.Calculate(7.5, 8.5, 1, 0.25, 0.25, 0.329, 0.329, 0, 18.5, 40, true, out limitResistance));
        }

        [Test]
        public void Test_FullyLoaded_Impedance_DDDRequired_EvenDistribution_SFT()
        {
            var calc = new CableResistanceOneBooster();
            Assert.AreEqual(13.5, calc.Calculate(7.5, 8.5, 1, 0.25, 0.25, 0.329, 0.329, 10, 18.5, 40, true, out limitResistance));
        }
    }
}
