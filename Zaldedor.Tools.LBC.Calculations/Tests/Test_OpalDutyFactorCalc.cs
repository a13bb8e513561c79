/*
 * Fixes how DutyFactorCalc picks a duty factor from a list of protocol entries and a CLIP address
 * count, and when it sets the limited flag. The tests expect the highest Opal value whose entry
 * still admits the address count. Once no Opal entry does, the CLIP entry's value is used instead.
 * The limited flag is true whenever the returned value is lower than the best Opal value in the
 * list.
 */
using NUnit.Framework;

namespace Zaldedor.Tools.LBC.Calculations.Tests
{
    [TestFixture]
    public class Test_OpalDutyFactorCalc
    {
        [Test]
        public void Test_CLIPProtocolPanel()
        {
            var dfs = new System.Collections.Generic.List<DutyFactor>();
            // A list holding only a CLIP entry returns that entry's value, unlimited, even with
            // zero CLIP addresses.
            dfs.Add(new DutyFactor(Zaldedor.Tools.LBC.Calculations.Protocol.CLIP,50,99));

            bool limited;
            DutyFactorCalc calc = new DutyFactorCalc();

            Assert.AreEqual(50, calc.Calculate(dfs, false, 0, out limited));
            Assert.IsFalse(limited);

        }


        [Test]
        public void Test_OpalProtocolPanel_OneOpalDutyFactor()
        {
            var dfs = new System.Collections.Generic.List<DutyFactor>();
            dfs.Add(new DutyFactor(Zaldedor.Tools.LBC.Calculations.Protocol.CLIP, 52, 99));
            dfs.Add(new DutyFactor(Zaldedor.Tools.LBC.Calculations.Protocol.Opal, 71, 40));

            bool limited;
            DutyFactorCalc calc = new DutyFactorCalc();

            Assert.AreEqual(71, calc.Calculate(dfs, false, 10, out limited));
            Assert.IsFalse(limited);

            // 40 addresses still fit the Opal entry built with 40, but 45 do not, so the CLIP
            // entry's 52 is returned and flagged as limited.
            Assert.AreEqual(71, calc.Calculate(dfs, false, 40, out limited));
            Assert.IsFalse(limited);

            Assert.AreEqual(52, calc.Calculate(dfs, false, 45, out limited));
            Assert.IsTrue(limited);

        }


        [Test]
        public void Test_OpalProtocolPanel_TwoOpalDutyFactor()
        {
            var dfs = new System.Collections.Generic.List<DutyFactor>();
            dfs.Add(new DutyFactor(Zaldedor.Tools.LBC.Calculations.Protocol.CLIP, 52, 99));
            dfs.Add(new DutyFactor(Zaldedor.Tools.LBC.Calculations.Protocol.Opal, 71, 40));
            dfs.Add(new DutyFactor(Zaldedor.Tools.LBC.Calculations.Protocol.Opal, 85, 20));

            bool limited;
            DutyFactorCalc calc = new DutyFactorCalc();

            Assert.AreEqual(85, calc.Calculate(dfs, false, 10, out limited));
            Assert.IsFalse(limited);

            // 25 exceeds the 20 of the 85 entry but fits the 40 of the 71 entry, so the next Opal
            // value is used and counts as limited.
            Assert.AreEqual(71, calc.Calculate(dfs, false, 25, out limited));
            Assert.IsTrue(limited);

            Assert.AreEqual(52, calc.Calculate(dfs, false, 45, out limited));
            Assert.IsTrue(limited);

        }


        [Test]
        public void Test_OpalProtocolPanel_TwoIdenticalFactors()
        {
            var dfs = new System.Collections.Generic.List<DutyFactor>();
            dfs.Add(new DutyFactor(Zaldedor.Tools.LBC.Calculations.Protocol.Opal, 0.85, 40));
            dfs.Add(new DutyFactor(Zaldedor.Tools.LBC.Calculations.Protocol.Opal, 0.85, 20));

            bool limited;
            DutyFactorCalc calc = new DutyFactorCalc();

            Assert.AreEqual(.85, calc.Calculate(dfs, false, 10, out limited));
            Assert.IsFalse(limited);

            // Both entries hold 0.85, so losing the 20 entry at 28 addresses still returns 0.85
            // and is not reported as limited.
            Assert.AreEqual(.85, calc.Calculate(dfs, false, 28, out limited));
            Assert.IsFalse(limited);
        }


        [Test]
        public void Test_OpalProtocolPanel_LoopPolledAsCLIP()
        {
            var dfs = new System.Collections.Generic.List<DutyFactor>();
            dfs.Add(new DutyFactor(Zaldedor.Tools.LBC.Calculations.Protocol.CLIP, 52, 99));
            dfs.Add(new DutyFactor(Zaldedor.Tools.LBC.Calculations.Protocol.Opal, 71, 40));

            bool limited;
            DutyFactorCalc calc = new DutyFactorCalc();

            // Forcing CLIP polling returns the CLIP value and sets the flag even when 10 addresses
            // would fit the Opal entry; the second call shows the same list without forcing.
            Assert.AreEqual(52, calc.Calculate(dfs, true, 10, out limited));
            Assert.IsTrue(limited);

            Assert.AreEqual(71, calc.Calculate(dfs, false, 40, out limited));
            Assert.IsFalse(limited);
        }
   }
}
