namespace Zaldedor.Tools.LBC.Calculations
{
	/// <summary>
	/// Class to calculate the loop wiring length based the loop resistance arguments
	/// </summary>
	class CableLength : AbstractCalculation
	{
		#region Constructors

		public CableLength() { }

		public CableLength(string name)
		{
			_nameForResult = name + " = ";
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Public method to calculate the loop wiring length based the loop resistance arguments
		/// </summary>
		/// <returns>returns the calculated loop length</returns>
		public double Calculate(
				double resistivity,
				double CSA,
				double rCable,
				int LmaxForComms,
				out bool limited)
		{
			// Length = R × A / ρ. The units have to match: ρ in Ω·m with A in m² gives metres.
			double cableLength = (rCable * CSA) / resistivity;

			limited = cableLength > LmaxForComms;

			Trace(_nameForResult, "CableLength[ (" +
					rCable.ToString() + " * " + CSA.ToString() + ") / " +
					resistivity.ToString() + " = " + cableLength.ToString());

			// The result is clamped to the comms maximum, and limited is set by the same
			// comparison.
			return cableLength > LmaxForComms ? LmaxForComms : cableLength;
		}

		#endregion
	}
}
