namespace Zaldedor.Tools.LBC.Calculations
{
	/// <summary>
	/// Cable resistivity.
	/// </summary>
	/// <remarks>
	/// Calculate the resistivity based on the operating temperature as the 
	/// conductor will heat up when the alarm current is passed through the device
	/// and this has been taken into account
	/// </remarks>
	class Resistivity : AbstractCalculation
	{
		#region Constants

		private const double RESISTIVITY_OF_COPPER = 1.68e-08;
		private const double TEMPERATURE_COEFFICIENT_OF_COPPER_AT_20C = 0.00393; //20DegC
		private const double AMBIENT_TEMPERATURE = 20.0;

		#endregion

		#region Constructors

		public Resistivity() { }

		public Resistivity(string name)
		{
			_nameForResult = name + " = ";
		}


		#endregion

		#region Public Methods

		/// <summary>
		/// Method to calculate the resisitivity
		/// </summary>
		/// <param name="operatingTemperature"></param>
		/// <returns></returns>
		public double Calculate(double operatingTemperature)
		{
			// Linear temperature model: ρ20 × (1 + α × (T - 20)). Example: 70 °C gives 1.68e-8 ×
			// 1.1965 ≈ 2.01e-8 Ω·m.
			double resistivity = RESISTIVITY_OF_COPPER * (1 +
					TEMPERATURE_COEFFICIENT_OF_COPPER_AT_20C *
					(operatingTemperature - AMBIENT_TEMPERATURE));

			Trace(_nameForResult, "Resistivity[ " + RESISTIVITY_OF_COPPER.ToString() + " * (1 + " +
					TEMPERATURE_COEFFICIENT_OF_COPPER_AT_20C.ToString() + " * (" +
					operatingTemperature.ToString() + " - " + AMBIENT_TEMPERATURE.ToString() +
					")] = " + resistivity.ToString());

			return resistivity;
		}

		#endregion
	}
}
