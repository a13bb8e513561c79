/*
 * Finds the resistance a segment between two supply points can tolerate. Each end's drive voltage,
 * the shared drive factor and that end's peak current give a single-core resistance. The smaller,
 * more restrictive value is returned. Both sub-results are always traced under the fixed labels
 * Rvd1 and Rvd2.
 */
namespace Zaldedor.Tools.LBC.Calculations
{
	class SegmentResistance : AbstractCalculation
	{
		#region Constructors

		public SegmentResistance() { }

		public SegmentResistance(string name)
		{
			_nameForResult = name + " = ";
		}

		#endregion

		#region Public Methods

		public double Calculate(double driveVoltage1,
			 double driveVoltage2,
			 double driveFactor,
			 double peakCurrent1,
			 double peakCurrent2)
		{
			double Rvd1 =
					new SingleCoreResistance("Rvd1").Calculate(
					driveVoltage1,
					driveFactor,
					peakCurrent1);

			double Rvd2 =
					new SingleCoreResistance("Rvd2").Calculate(
					driveVoltage2,
					driveFactor,
					peakCurrent2);

			double resistance = Rvd1 < Rvd2 ? Rvd1 : Rvd2;

			Trace(_nameForResult, "SegmentResistance[ " + Rvd1.ToString() + " < " +
					Rvd2.ToString() + " ? " + Rvd1.ToString() + " : " + Rvd2.ToString() + " ] = " + resistance.ToString());

			return resistance;
		}

		#endregion
	}
}
