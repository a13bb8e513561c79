/*
 * NUnit cases for CableResistanceNoBooster with drive voltage 7.5, factor 4 and peak current 0.5,
 * giving 60 per segment. They use a DDD limit of 18.5 and a comms limit of 40. Varying the DDD
 * flag and the isolator impedance (0 or 10) shows which clamp wins, and that the impedance removes
 * half its value.
 */
using NUnit.Framework;

namespace Zaldedor.Tools.LBC.Calculations.Tests
{
	[TestFixture]
	class Test_CableResistanceNoBooster
	{
		bool limitResistance;

		[Test]
		public void Test_FullyLoaded_NoImpedance_DDDNotRequired_EvenDistribution_NSFT()
		{
			CableResistanceNoBooster testObj =
					new CableResistanceNoBooster();

			Assert.AreEqual(40, testObj.Calculate(
					7.5,
					4.0,
					0.5,
					0.0,
					18.50,
					40.0,
					false,
					out limitResistance));
		}

		[Test]
		public void Test_FullyLoaded_Impedance_DDDNotRequired_EvenDistribution_NSFT()
		{
			CableResistanceNoBooster testObj =
					new CableResistanceNoBooster();

			// 60 is capped to 40, then (80 − 10) / 2 = 35.
			Assert.AreEqual(35, testObj.Calculate(
					7.5,
					4.0,
					0.5,
					10.0,
					18.50,
					40.0,
					false,
					out limitResistance));
		}

		[Test]
		public void Test_FullyLoaded_NoImpedance_DDDRequired_EvenDistribution_NSFT()
		{
			CableResistanceNoBooster testObj =
					new CableResistanceNoBooster();

			// The DDD cap wins: 60 becomes 18.5, which is already below 40.
			Assert.AreEqual(18.5, testObj.Calculate(
					7.5,
					4.0,
					0.5,
					0.0,
					18.50,
					40.0,
					true,
					out limitResistance));
		}

		[Test]
		public void Test_FullyLoaded_Impedance_DDDRequired_EvenDistribution_NSFT()
		{
			CableResistanceNoBooster testObj =
					new CableResistanceNoBooster();
			
			// The DDD cap gives 18.5, below 40, then (37 − 10) / 2 = 13.5.
			Assert.AreEqual(13.5, testObj.Calculate(
					7.5,
					4.0,
					0.5,
					10.0,
					18.50,
					40.0,
					true,
					out limitResistance));
		}
	}
}
