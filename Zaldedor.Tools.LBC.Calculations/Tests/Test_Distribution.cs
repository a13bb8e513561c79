/*
 * Checks DistributionCalc.Calculate at risk 0 and 100 and at the quarter points between them.
 */
using NUnit.Framework;

namespace Zaldedor.Tools.LBC.Calculations.Tests
{
    [TestFixture]
    class Test_Distribution
    {
        [Test]
        public void Test_GetDistribution_ForRisk0_Returns_WorstCaseDistribution()
        {
            // The result equals risk divided by 100. 0 is worst case and 100 is even distribution.
            var result = new DistributionCalc().Calculate(0);
            // The int 0 is compared numerically with the double result.
            Assert.AreEqual(0, result);
        }

        [Test]
        public void Test_GetDistribution_ForRisk100_Returns_EvenDistribution()
        {
            var result = new DistributionCalc().Calculate(100);
            Assert.AreEqual(1, result);
        }

        [Test]
        public void Test_GetDistribution_ForRisk75_Returns_ScaledDistribution()
        {
            var result = new DistributionCalc().Calculate(75);
            // No tolerance is given, so 0.75, 0.25 and 0.5 must come back exactly; all three are
            // exactly representable as doubles.
            Assert.AreEqual(0.75, result);
        }

        [Test]
        public void Test_GetDistribution_ForRisk25_Returns_ScaledDistribution()
        {
            var result = new DistributionCalc().Calculate(25);
            Assert.AreEqual(0.25, result);
        }

        [Test]
        public void Test_GetDistribution_ForRisk50_Returns_ScaledDistribution()
        {
            var result = new DistributionCalc().Calculate(50);
            Assert.AreEqual(0.5, result);

        }

    }
}
