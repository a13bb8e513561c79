/*
 * Checks Resistivity at temperatures of 25 and 35 within 1E-10. The two expected values differ by
 * 6E-10, so over this range resistivity rises by 6E-11 per unit of temperature.
 */
using Zaldedor.Tools.LBC.Calculations;
using NUnit.Framework;

namespace Zaldedor.Tools.LBC.Calculations.Tests
{
    [TestFixture]
    class Test_ResistivityCalc
    {
        [Test]
        public void Test_Calc()
        {
            Resistivity resistivityCalculator = new Resistivity();

            double resistivity = resistivityCalculator.Calculate(35);

            Assert.AreEqual(1.779036E-08,resistivity,0.0000000001);
        }


        [Test]
        public void Test_Calc_at25()
        {
            Resistivity resistivityCalculator = new Resistivity();

            double resistivity = resistivityCalculator.Calculate(25);

            Assert.AreEqual(1.719036E-08, resistivity, 0.0000000001);
        }
    }
}
