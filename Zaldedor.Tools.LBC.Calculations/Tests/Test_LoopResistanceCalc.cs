/*
 * Checks CableResistance against fixed LoopResistanceArguments cases with a 0.0001 tolerance.
 * Lowering the third argument raises the result, and setting the seventh argument to true pulls it
 * down to 6.5.
 */
using Zaldedor.Tools.LBC.Calculations;
using Zaldedor.Tools.LBC.Calculations.Core_Calculations;
using NUnit.Framework;

namespace Zaldedor.Tools.LBC.Calculations.Tests
{
    [TestFixture]
    internal class Test_LoopResistanceCalc
    {
        [Test]
        public void Test_MaxLoopResistance()
        {
            LoopResistanceArguments args = new LoopResistanceArguments(7.9142, 0.5,
                                                                       0.391, 5.5,
                                                                       18.5, 40,
                                                                       false, 0);

            CableResistance loopResistance = new CableResistance();
            Assert.AreEqual(7.37046, loopResistance.Calculate(args), .0001);

            // Only the third argument changes, from 0.391 to 0.01. 37.25 equals (2 × 40 − 5.5) /
            // 2, the same shape as the dual-device figure below with 40 in place of 9.25.
            args = new LoopResistanceArguments(7.9142, 0.5,
                                               0.01, 5.5,
                                               18.5, 40,
                                               false, 0);
            Assert.AreEqual(37.25, loopResistance.Calculate(args), .0001);
        }


        [Test]
        public void Test_MaxLoopResistance_Affect_of_DualDevice()
        {
            LoopResistanceArguments args = new LoopResistanceArguments(7.9142, 0.5,
                                                           0.391, 5.5,
                                                           18.5, 40,
                                                           false, 0);

            // Repeats the first case of the test above as a baseline before the dual device flag
            // is switched on.
            CableResistance maxLoopR = new CableResistance();
            Assert.AreEqual(7.37046, maxLoopR.Calculate(args), .0001);

            // The same loop with dual device detection required is held to half the DDD limit,
            // 18.5 / 2 = 9.25 per core: (2 * 9.25 - 5.5) / 2.
            args = new LoopResistanceArguments(7.9142, 0.5,
                                               0.391, 5.5,
                                               18.5, 40,
                                               true, 0);
            Assert.AreEqual(6.5, maxLoopR.Calculate(args), .0001);

        }
    }
}
