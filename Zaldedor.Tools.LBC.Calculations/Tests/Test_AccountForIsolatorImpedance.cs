/*
 * NUnit checks of AccountForIsolatorImpedance. With zero impedance the core resistance comes back
 * unchanged. An impedance of 2 removes 1 from a core of 10, because half the impedance is charged
 * to each core.
 */
using NUnit.Framework;

namespace Zaldedor.Tools.LBC.Calculations.Tests
{
	[TestFixture]
	class Test_AccountForIsolatorImpedance
	{
		[Test]
		public void Test_NoImpedance()
		{
			double calculatedResistance = 10.0;
			double isolatorImpedance = 0.0;

			AccountForIsolatorImpedance testObj =
					new AccountForIsolatorImpedance();

			Assert.AreEqual(10, testObj.Calculate(calculatedResistance, isolatorImpedance));
		}

		[Test]
		public void Test_Impedance()
		{
			double calculatedResistance = 10.0;
			double isolatorImpedance = 2.0;

			AccountForIsolatorImpedance testObj =
					new AccountForIsolatorImpedance();

			Assert.AreEqual(9, testObj.Calculate(calculatedResistance, isolatorImpedance));
		}
	}
}
