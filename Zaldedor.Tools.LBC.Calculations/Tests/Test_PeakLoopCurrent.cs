/*
 * Checks that PeakLoopCurrent divides average current by duty factor. 0.15 / 0.85 is about
 * 0.17647, so that case uses a 0.001 tolerance while the first two compare exactly.
 */
using Zaldedor.Tools.LBC.Calculations;
using Zaldedor.Tools.LBC.Calculations.Core_Calculations;
using NUnit.Framework;

namespace Zaldedor.Tools.LBC.Calculations.Tests
{
    [TestFixture]
    internal class Test_PeakLoopCurrent
    {
        [Test]
        public void Test_CorrectCurrentCalculated()
        {
            PeakLoopCurrent peakLoopCurrent = new PeakLoopCurrent();
            Assert.AreEqual(0.5, peakLoopCurrent.Calculate(0.25, 0.5));
            Assert.AreEqual(0.5, peakLoopCurrent.Calculate(0.355, 0.71));
            Assert.AreEqual(0.1764, peakLoopCurrent.Calculate(0.15, 0.85),.001);
        }
    }
}
