/*
 * Checks DriveFactor.Calculate. The expected values fit 0.5 + 0.5×d when the bool is true and 2 +
 * 2×d when it is false, so 0.75 gives 0.875 and 3.5.
 */
using NUnit.Framework;

namespace Zaldedor.Tools.LBC.Calculations.Tests
{
    [TestFixture]
    internal class Test_DriveFactor
    {
        [Test]
        public void Test_Calc()
        {
            var sut = new DriveFactor();
            // Exact equality is asserted, so the arithmetic must not introduce rounding.
            Assert.AreEqual(0.875, sut.Calculate(0.75, true));
            Assert.AreEqual(3.5, sut.Calculate(0.75, false));
            Assert.AreEqual(0.5, sut.Calculate(0.0, true));
            Assert.AreEqual(1.0, sut.Calculate(1.0, true));
            Assert.AreEqual(2, sut.Calculate(0.0, false));
            Assert.AreEqual(4.0, sut.Calculate(1, false));
        }
    }
}
