/*
 * Turns a single-core resistance into one that leaves room for isolator impedance, and traces the
 * formula when built with a name.
 */
namespace Zaldedor.Tools.LBC.Calculations
{
	class AccountForIsolatorImpedance : AbstractCalculation
	{
		#region Constructors

		public AccountForIsolatorImpedance() { }

		public AccountForIsolatorImpedance(string name)
		{
			_nameForResult = name + " = ";
		}

		#endregion

		#region Public Methods

		public double Calculate(double coreResistance, double isolatorImpedance)
		{
			// Core 10, impedance 2: (20 − 2) / 2 = 9.
			double coreResistanceLessIsolators =
					(2.0 * coreResistance - isolatorImpedance) / 2.0;

			Trace(_nameForResult, "AccountForIsolatorImpedance[ ((2 * " +
					coreResistance.ToString() + ") -" + isolatorImpedance.ToString() +
					") / 2");

			return coreResistanceLessIsolators;
		}

		#endregion
	}
}
