/*
 * Checks that LimitResistanceForComms.Calculate returns the smaller of its two arguments: 40
 * against a limit of 30 gives 30, while 20 comes back unchanged.
 */
using NUnit.Framework;

namespace Zaldedor.Tools.LBC.Calculations.Tests
{
    [TestFixture]
    internal class Test_LimitResistanceForComms
    {
        [Test]
        public void Test_ResistanceExceedsCommsLimit_LimitResistance()
        {
            Assert.AreEqual(30, new LimitResistanceForComms().Calculate(40, 30));
        }

        [Test]
        public void Test_ResistanceLessThanCommsLimit_ResistanceUnLimited()
        {
            Assert.AreEqual(20, new LimitResistanceForComms().Calculate(20, 30));
        }
    }
}
