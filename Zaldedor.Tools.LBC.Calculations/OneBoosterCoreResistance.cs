/*
 * Each segment's peak current goes through SingleCoreResistance twice, once with the panel drive
 * voltage and once with the booster drive voltage, both with the same drive factor. The smaller
 * result of each pair becomes that segment's resistance, and the two segment values are added.
 * Each call uses a fresh instance, so nothing is kept between calls.
 */
namespace Zaldedor.Tools.LBC.Calculations
{
	/// <summary>
	/// Sums, per segment, the lower of the panel-fed and booster-fed single-core resistances.
	/// Nothing is clamped and nothing is traced.
	/// </summary>
	class OneBoosterCoreResistance
	{
		#region Public Methods

		public double Calculate(double panelDriveVoltage,
				double boosterDriveVoltage,
				double driveFactor,
				double segmentOnePeakCurrent,
				double segmentTwoPeakCurrent)
		{

			double singleCoreResistanceOne =
					new SingleCoreResistance().Calculate(
					panelDriveVoltage,
					driveFactor,
					segmentOnePeakCurrent);

			double singleCoreResistanceTwo =
					new SingleCoreResistance().Calculate(
					boosterDriveVoltage,
					driveFactor,
					segmentOnePeakCurrent);

			double singleCoreResistanceThree =
					new SingleCoreResistance().Calculate(
					panelDriveVoltage,
					driveFactor,
					segmentTwoPeakCurrent);

			double singleCoreResistanceFour =
					new SingleCoreResistance().Calculate(
					boosterDriveVoltage,
					driveFactor,
					segmentTwoPeakCurrent);

			// On a tie the second value is taken, which is the same number anyway; for example
			// 12.9 and 15 give 12.9.
			double Rseg1 =
					singleCoreResistanceOne < singleCoreResistanceTwo ?
							singleCoreResistanceOne : singleCoreResistanceTwo;

			double Rseg2 =
					singleCoreResistanceThree < singleCoreResistanceFour ?
							singleCoreResistanceThree : singleCoreResistanceFour;

			return Rseg1 + Rseg2;
		}

		#endregion
	}
}
