/*
 * Computes the voltage left to drive the loop cable. It subtracts libVoltage, the libResistance
 * drop at peak current and minEOLV from the supply. A negative result is returned unchanged.
 */
namespace Zaldedor.Tools.LBC.Calculations
{
	class DriveVoltage : AbstractCalculation
	{
		#region Constructors

		public DriveVoltage() { }

		public DriveVoltage(string name)
		{
			_nameForResult = name + " = ";
		}

		#endregion

		#region Public Methods

		public double Calculate(
				double supplyVoltage,
				double libVoltage,
				double libResistance,
				double peakCurrent,
				double minEOLV)
		{
			// Supply 24, libVoltage 1, libResistance 2, peak 0.5 and minEOLV 15 give 24 − 1 − 1 −
			// 15 = 7.
			double driveVoltage = supplyVoltage - libVoltage - (peakCurrent * libResistance) - minEOLV;

			Trace(_nameForResult, "DriveVoltage[ " + supplyVoltage.ToString() + " -  " + libVoltage.ToString() +
					" - ( " + peakCurrent.ToString() + " * " + libResistance.ToString() + " ) - " +
					minEOLV.ToString() + " ] = " + driveVoltage.ToString());

			return (driveVoltage);
		}

		#endregion
	}
}
