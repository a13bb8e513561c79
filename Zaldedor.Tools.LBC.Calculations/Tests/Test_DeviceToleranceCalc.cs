/*
 * Checks DeviceToleranceCalc.Calculate, whose expected values move linearly from the third
 * argument at risk 0 to the second at risk 100. For example, 50 gives 5 − 0.5 × 2.5 = 3.75.
 */
using NUnit.Framework;

namespace Zaldedor.Tools.LBC.Calculations.Tests
{
    [TestFixture]
    internal class Test_DeviceToleranceCalc
    {
        [Test]
        public void Test_Calc()
        {
            var sut = new DeviceToleranceCalc();
            Assert.AreEqual(5, sut.Calculate(0, 2.5, 5));
            Assert.AreEqual(2.5, sut.Calculate(100, 2.5, 5));
            Assert.AreEqual(3.75, sut.Calculate(50, 2.5, 5));
            Assert.AreEqual(4.375, sut.Calculate(25, 2.5, 5));
            Assert.AreEqual(3.125, sut.Calculate(75, 2.5, 5));
            // 9.36 − 0.79 × (9.36 − 8.29) ≈ 8.5147, checked to within 0.0001.
            Assert.AreEqual(8.51469, sut.Calculate(79, 8.29, 9.36), 0.0001);

        }
    }
}
