/*
 * Caps a core resistance at RMaxForComms and traces the result. Unlike LimitResistanceForDDD, this
 * cap always applies and reports no flag.
 */
namespace Zaldedor.Tools.LBC.Calculations
{
	class LimitResistanceForComms : AbstractCalculation
	{
		public LimitResistanceForComms() { }

		public LimitResistanceForComms(string name)
		{
			_nameForResult = name + " = ";
		}

		public double Calculate(
				double coreResistance,
				double RMaxForComms)
		{
			double resistance;

			if (coreResistance > RMaxForComms)
			{
				resistance = RMaxForComms;
			}
			else
			{
				resistance = coreResistance;
			}

			Trace(_nameForResult, "LimitResistanceForComms[] = " + resistance.ToString());

			return resistance;
		}
	}
}
