/*
 * Checks LimitResistanceForDDD.Calculate across the four combinations of resistance above or below
 * the 18.5 limit and the bool set or clear. Only a resistance above the limit with the bool set is
 * cut to 18.5 and raises the out flag. The other three cases return the resistance unchanged with
 * the flag clear.
 */
using NUnit.Framework;

namespace Zaldedor.Tools.LBC.Calculations.Tests
{
    [TestFixture]
    internal class Test_LimitResistanceForDDD
    {
        /// <summary>
        /// Shared out target, overwritten by each call before it is asserted.
        /// </summary>
        private bool limitResistance;

        [Test]
        public void Test_ResistanceAboveLimit_DDDNotRequired()
        {
            Assert.AreEqual(30, new LimitResistanceForDDD().Calculate(30, 18.5, false, out limitResistance));
            Assert.AreEqual(false, limitResistance);
        }

        [Test]
        public void Test_ResistanceAboveLimit_DDDRequired()
        {
            Assert.AreEqual(18.5, new LimitResistanceForDDD().Calculate(30, 18.5, true, out limitResistance));
            Assert.AreEqual(true, limitResistance);
        }

        [Test]
        public void Test_ResistanceBelowLimit_DDDNotRequired()
        {
            Assert.AreEqual(12, new LimitResistanceForDDD().Calculate(12, 18.5, false, out limitResistance));
            Assert.AreEqual(false, limitResistance);
        }

        [Test]
        public void Test_ResistanceBelowLimit_DDDRequired()
        {
            // A resistance already under the limit leaves the flag clear even with the bool set.
            Assert.AreEqual(12, new LimitResistanceForDDD().Calculate(12, 18.5, true, out limitResistance));
            Assert.AreEqual(false, limitResistance);
        }
    }
}
