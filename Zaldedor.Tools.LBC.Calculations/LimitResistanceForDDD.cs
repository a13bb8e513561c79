/*
 * Optionally caps core resistance for dual device detection. When DDDRequired is false the value
 * passes through unchanged. Otherwise it is capped at maxRforDDD, and the out flag records whether
 * the cap cut in.
 */
namespace Zaldedor.Tools.LBC.Calculations
{
	class LimitResistanceForDDD : AbstractCalculation
	{
		#region Constructors

		public LimitResistanceForDDD() { }

		public LimitResistanceForDDD(string name)
		{
			_nameForResult = name + " = ";
		}

		#endregion

		#region Public Methods

		public double Calculate(
				double coreResistance,
				double maxRforDDD,
				bool DDDRequired,
				out bool ResistanceLimitedForDDD)
		{
			// Assigned first so that every branch leaves the out parameter set, as C# requires.
			ResistanceLimitedForDDD = false;

			double resistance;

			if (DDDRequired)
			{
				if (coreResistance > maxRforDDD)
				{
					resistance = maxRforDDD;
					ResistanceLimitedForDDD = true;
				}
				else
				{
					resistance = coreResistance;
				}
			}
			else
			{
				resistance = coreResistance;
			}

			Trace(_nameForResult, "LimitResistanceForDDD[ " + DDDRequired.ToString() + "] = " + resistance.ToString());

			return resistance;
		}

		#endregion
	}
}
