/*
 * Four tests of CableResistanceTwoBoosters.Calculate on one fully loaded input set, varying only
 * the isolator impedance (0 or 10) and the DDD-required flag, and checking the final resistance
 * returned.
 */
using NUnit.Framework;
using Zaldedor.Tools.LBC.Calculations.Estimator_Calculations;

namespace Zaldedor.Tools.LBC.Calculations.Tests
{
	[TestFixture]
	class Test_CableResistanceTwoBoosters
	{
		/// <summary>
		/// Shared out target for limitResistance; no test asserts its value.
		/// </summary>
		bool limitResistance;
		[Test]
		public void Test_FullyLoaded_NoImpedance_DDDNotRequired_EvenDistribution_SFT()
		{
			CableResistanceTwoBoosters testObj =
					new CableResistanceTwoBoosters();

			// 38.81 stays under the 40 comms cap, so that cap changes nothing; the DDD cases below
			// give no tolerance and expect their results exactly.
			Assert.AreEqual(38.81, testObj.Calculate(
					7.5,
					8.5,
					1.0,
					0.5,
					0.5,
					0.657,
					0.657,
					0.657,
					0.0,
					18.50,
					40.0,
					false,
					out limitResistance), 0.01);
		}

		[Test]
		public void Test_FullyLoaded_Impedance_DDDNotRequired_EvenDistribution_SFT()
		{
			CableResistanceTwoBoosters testObj =
					new CableResistanceTwoBoosters();
			
			// The 10 Ω isolator impedance takes 5 off the per-core value: 38.81 - 5.
			Assert.AreEqual(33.81, testObj.Calculate(
					7.5,
					8.5,
					1.0,
					0.5,
					0.5,
					0.657,
					0.657,
					0.657,
					10.0,
					18.50,
					40.0,
					false,
					out limitResistance),0.01);
		}

		[Test]
		public void Test_FullyLoaded_NoImpedance_DDDRequired_EvenDistribution_SFT()
		{
			CableResistanceTwoBoosters testObj =
					new CableResistanceTwoBoosters();

			// DDD on: the 38.81 total is clamped to the 18.5 DDD limit.
			Assert.AreEqual(18.5, testObj.Calculate(
					7.5,
					8.5,
					1.0,
					0.5,
					0.5,
					0.657,
					0.657,
					0.657,
					0.0,
					18.50,
					40.0,
					true,
					out limitResistance));
		}

		[Test]
		public void Test_FullyLoaded_Impedance_DDDRequired_EvenDistribution_SFT()
		{
			CableResistanceTwoBoosters testObj =
					new CableResistanceTwoBoosters();

			// 18.5 clamped, then less 10 / 2, gives 13.5.
			Assert.AreEqual(13.5, testObj.Calculate(
					7.5,
					8.5,
					1.0,
					0.5,
					0.5,
					0.657,
					0.657,
					0.657,
					10.0,
					18.50,
					40.0,
					true,
					out limitResistance));
		}
	}
}
