/*
 * Checks SegmentResistance using both exact and tolerance comparisons. The four no-booster cases
 * pass 7.5 as the first two arguments and 0.5 as the last two. They expect the same 7.5, 15, 30
 * and 60 that SingleCoreResistance gives for the same third argument.
 */
using Zaldedor.Tools.LBC.Calculations.Core_Calculations;
using NUnit.Framework;

namespace Zaldedor.Tools.LBC.Calculations.Tests
{
    [TestFixture]
    internal class Test_SegmentResistance
    {
        [Test]
        public void Test_FullyLoaded_NoBooster_poorDistribution_SFT()
        {
            SegmentResistance calc = new SegmentResistance();
            Assert.AreEqual(7.5, calc.Calculate(7.5, 7.5, 0.5, 0.5, 0.5));
        }

        [Test]
        public void Test_FullyLoaded_NoBooster_evenDistribution_SFT()
        {
            SegmentResistance calc = new SegmentResistance();
            Assert.AreEqual(15, calc.Calculate(7.5, 7.5, 1, 0.5, 0.5));
        }

        [Test]
        public void Test_FullyLoaded_NoBooster_poorDistribution_NSFT()
        {
            SegmentResistance calc = new SegmentResistance();
            Assert.AreEqual(30, calc.Calculate(7.5, 7.5, 2, 0.5, 0.5));
        }

        [Test]
        public void Test_FullyLoaded_NoBooster_evenDistribution_NSFT()
        {
            SegmentResistance calc = new SegmentResistance();
            Assert.AreEqual(60, calc.Calculate(7.5, 7.5, 4, 0.5, 0.5));
        }


        [Test]
        public void Test_FullyLoaded_OneBooster_evenDistribution_NSFT()
        {
            SegmentResistance calc = new SegmentResistance();
            // The booster case passes two different leading values, 7.5 and 8.5, and 0.657 last,
            // and allows 0.01 either side of 6.468.
            Assert.AreEqual(6.468, calc.Calculate(7.5, 8.5, 0.5, 0.5, 0.657),0.01);
        }
    }
}
