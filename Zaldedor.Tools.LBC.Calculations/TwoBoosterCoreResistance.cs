/*
 * Three segment resistances are built the same way: each segment's peak current goes through a
 * fresh SingleCoreResistance with each of its two feeding drive voltages, all using one drive
 * factor, and the lower result of each pair is summed. Segment one pairs the panel with booster
 * one. Unlike the one-booster sum, booster one and booster two each have their own drive voltage.
 */
namespace Zaldedor.Tools.LBC.Calculations
{
	/// <summary>
	/// Three segments, each taking the lower resistance of its two feeds. Segment two is fed by
	/// booster one and booster two, and segment three by the panel and booster two.
	/// </summary>
	class TwoBoosterCoreResistance
	{
		#region Public Methods

		public double Calculate(double panelDriveVoltage,
				double boosterOneDriveVoltage,
				double boosterTwoDriveVoltage,
				double driveFactor,
				double segmentOnePeakCurrent,
				double segmentTwoPeakCurrent,
				double segmentThreePeakCurrent)
		{
			double singleCoreResistanceOne =
					new SingleCoreResistance().Calculate(
					panelDriveVoltage,
					driveFactor,
					segmentOnePeakCurrent);

			double singleCoreResistanceTwo =
					new SingleCoreResistance().Calculate(
					boosterOneDriveVoltage,
					driveFactor,
					segmentOnePeakCurrent);

			// Booster one appears in both segment one and segment two, once with each segment's
			// current.
			double singleCoreResistanceThree =
					new SingleCoreResistance().Calculate(
					boosterOneDriveVoltage,
					driveFactor,
					segmentTwoPeakCurrent);

			double singleCoreResistanceFour =
					new SingleCoreResistance().Calculate(
					boosterTwoDriveVoltage,
					driveFactor,
					segmentTwoPeakCurrent);

			double singleCoreResistanceFive =
					new SingleCoreResistance().Calculate(
					panelDriveVoltage,
					driveFactor,
					segmentThreePeakCurrent);

			double singleCoreResistanceSix =
					new SingleCoreResistance().Calculate(
					boosterTwoDriveVoltage,
					driveFactor,
					segmentThreePeakCurrent);

			double Rseg1 =
					singleCoreResistanceOne < singleCoreResistanceTwo ?
							singleCoreResistanceOne : singleCoreResistanceTwo;

			double Rseg2 =
					singleCoreResistanceThree < singleCoreResistanceFour ?
							singleCoreResistanceThree : singleCoreResistanceFour;

			double Rseg3 =
					singleCoreResistanceFive < singleCoreResistanceSix ?
							singleCoreResistanceFive : singleCoreResistanceSix;

			// No DDD cap, comms cap or isolator adjustment is applied here; for example 12.94,
			// 12.9 and 13 sum to 38.84.
			return Rseg1 + Rseg2 + Rseg3;
		}

		#endregion
	}
}
