/*
 * Converts the available drive voltage into the largest single-core resistance the peak current
 * allows, Vd × K / I; for example 7.5 × 4 / 0.5 = 60. A zero peak current yields infinity or NaN
 * from double division rather than an exception.
 */
namespace Zaldedor.Tools.LBC.Calculations
{
	class SingleCoreResistance : AbstractCalculation
	{
		#region Constructors

		public SingleCoreResistance() { }

		public SingleCoreResistance(string name)
		{
			_nameForResult = name + " = ";
		}

		#endregion

		#region Public Methods

		public double Calculate(
				double driveVoltage,
						double driveFactor,
						double peakCurrent)
		{
			double singleCoreResistance = driveVoltage * driveFactor / peakCurrent;

			Trace(_nameForResult, "SingleCoreResistance[ ( " + driveVoltage.ToString() + " * " +
					driveFactor.ToString() + " ) / " + peakCurrent.ToString() + " ] = " +
					singleCoreResistance.ToString());

			return singleCoreResistance;
		}

		#endregion
	}
}
