namespace Zaldedor.Tools.LBC.Calculations
{
	/// <summary>
	/// Class to hold the arguments required to calculate the loop length for the 
	/// resistance, additionally takes into account
	///		- maximum length allowed for communications
	/// </summary>
	public class LengthForResistanceArguments
	{
		#region Constructors

		/// <summary>
		/// MaxLForComms is an int, so the length cap is in whole units.
		/// </summary>
		public LengthForResistanceArguments(double csa, double resistivity, double loopResistance, int maxLForComms)
		{
			CSA = csa;
			Resistivity = resistivity;
			LoopResistance = loopResistance;
			MaxLForComms = maxLForComms;
		}

		public LengthForResistanceArguments() { }

		#endregion

		#region Public Methods

		public override string ToString()
		{
			return " CSA: " + CSA.ToString() + " Resistivity: " + Resistivity.ToString() + " LoopResistance: " + LoopResistance.ToString();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Cable cross sectional area - typically 1.5mm or 2.5mm
		/// </summary>
		public double CSA { get; private set; }

		/// <summary>
		/// Resistivity - temperature dependent metal specific property
		/// </summary>
		public double Resistivity { get; private set; }

		/// <summary>
		/// Foop resistance in Ohms - calculated from the drive voltage and other loop
		/// components
		/// </summary>
		public double LoopResistance { get; private set; }

		/// <summary>
		/// Mmaximum length allowable for communications on the loop
		/// </summary>
		public int MaxLForComms { get; private set; }

		#endregion
	}
}
