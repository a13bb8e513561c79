/*
 * Converts a risk percentage into a fraction, for example 40 becomes 0.4. Values outside 0–100 are
 * not clamped.
 */
namespace Zaldedor.Tools.LBC.Calculations
{
	class DistributionCalc : AbstractCalculation
	{
		#region Constructors

		public DistributionCalc() { }

		public DistributionCalc(string name)
		{
			_nameForResult = name + " = ";
		}

		#endregion

		#region Public Methods
		public double Calculate(int risk)
		{
			double distribution;

			if (risk == 0)
			{ distribution = 0; }
			else if (risk == 100)
			{ distribution = 1; }
			else
			{ distribution = (risk / 100.0) * 1.0; }

			// This line uses a fixed label, so it is traced even when no result name was set.
			Trace("RisK", risk.ToString());
			Trace(_nameForResult, "DistributionCalc[] = " + distribution.ToString());

			return distribution;
		}
		#endregion
	}
}
