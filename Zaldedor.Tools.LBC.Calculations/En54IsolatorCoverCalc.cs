/*
 * Returns true when the isolators cover all devices. Each FET isolator counts 20 and each relay
 * isolator 25, plus one extra 20 if any FET is present, otherwise 25. Fifty devices with one of
 * each gives 65, so the result is true.
 */
namespace Zaldedor.Tools.LBC.Calculations
{
	class En54IsolatorCoverCalc
	{
		#region Public Methods
		public bool Calculate(int numDevices, int numRelayIsol, int numFETIsol)
		{
			var maxWithRelayIsol = 25;
			var maxWithFETIsol = 20;

			var devicesCoveredByIsolators = (numFETIsol * maxWithFETIsol) + (numRelayIsol * maxWithRelayIsol);
			if (numFETIsol == 0)
				devicesCoveredByIsolators = devicesCoveredByIsolators + maxWithRelayIsol;
			else
				devicesCoveredByIsolators = devicesCoveredByIsolators + maxWithFETIsol;

			var result = numDevices - devicesCoveredByIsolators;

			return (result <= 0);
		}
		#endregion
	}
}
