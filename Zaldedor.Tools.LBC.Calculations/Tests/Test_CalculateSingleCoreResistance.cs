/*
 * Builds LoopResistanceArguments with fixed loop values and a booster count of zero or one, then
 * constructs a SingleCoreResistance for each count.
 */
using NUnit.Framework;

namespace Zaldedor.Tools.LBC.Calculations.Tests
{
    [TestFixture]
    class Test_CalculateSingleCoreResistance
    {
        private LoopResistanceArguments _args;

        [SetUp]
        public void SetUp()
        {
           
        }

        /// <summary>
        /// Only the last constructor argument changes between the two tests, so the booster count
        /// is the single difference between the cases.
        /// </summary>
        private void SetUpArgs(int numBoosters)
        {
            _args = new LoopResistanceArguments(9.5, 1.0, 0.5, 0.0, 37.0, 80, false, numBoosters);
        }

        [Test]
        public void Test_NoBoosterFitted()
        {
            SetUpArgs(0);
            var sut = new SingleCoreResistance();
        }

        [Test]
        public void Test_OneBoosterFitted()
        {
            SetUpArgs(1);
            var sut = new SingleCoreResistance();
        }
    }
}
