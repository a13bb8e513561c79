/*
 * Checks En54IsolatorCoverCalc.Calculate at its boundaries. With both counts zero, 25 passes and
 * 26 fails. A second argument of 1 moves the limit to 50, and a third argument of 1 admits 40.
 */
using NUnit.Framework;

namespace Zaldedor.Tools.LBC.Calculations.Tests
{
    [TestFixture]
    class Test_En54Cover
    {
        [Test]
        public void Test_EN54IsolatorLimits()
        {
            var en54Calc = new En54IsolatorCoverCalc();

            Assert.AreEqual(true, en54Calc.Calculate(25, 0, 0));
            Assert.AreEqual(false, en54Calc.Calculate(26, 0, 0));
            Assert.AreEqual(true, en54Calc.Calculate(49, 1, 0));
            Assert.AreEqual(true, en54Calc.Calculate(50, 1, 0));
            Assert.AreEqual(false, en54Calc.Calculate(51, 1, 0));
            Assert.AreEqual(true, en54Calc.Calculate(39, 0, 1));
            Assert.AreEqual(true, en54Calc.Calculate(40, 0, 1));
        }

    }
}
