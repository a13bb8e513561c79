namespace Zaldedor.Tools.LBC.Calculations
{
	/// <summary>
	/// Class to calculate the drive factor (K) based on the distribution and 
	/// the protocol requirements
	/// </summary>
	class DriveFactor : AbstractCalculation
	{
		#region Constructors

		public DriveFactor() { }

		public DriveFactor(string name)
		{
			_nameForResult = name + " = ";
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Method to calculate the drive factor
		/// </summary>
		/// <param name="distribution"></param>
		/// <param name="sft"></param>
		/// <returns></returns>
		public double Calculate(double distribution, bool sft)
		{
			double driveFactor;

			// SFT: 0.5 plus 0.5 per unit of distribution. Example: 0.5 gives 0.75, and 1.0 gives
			// 1.0.
			if (sft)
			{
				driveFactor = 0.5 + ((distribution * 100) * 0.005);

				Trace(_nameForResult, "DriveFactor[ 0.5 + ( " + distribution.ToString() +
					"* 100 * 0.005 )] = " + driveFactor.ToString());

				return driveFactor;
			}

			// Without SFT: 2.0 plus 2.0 per unit of distribution. Example: 0.5 gives 3.0, and 1.0
			// gives 4.0.
			driveFactor = 2.0 + ((distribution * 100) * 0.02);

			 Trace(_nameForResult, "DriveFactor[ 2 + ( " + distribution.ToString() +
				"* 100 * 0.02 )] = " + driveFactor.ToString());

			return driveFactor;
		}

		#endregion
	}
}
