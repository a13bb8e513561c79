/*
 * Blends worst and typical values by risk percent: 0 gives worst, 100 gives typical, and risk 25
 * with typical 10 and worst 20 gives 17.5.
 */
namespace Zaldedor.Tools.LBC.Calculations
{
	class DeviceToleranceCalc
	{
		#region Public Methods

		public double Calculate(int risk, double typical, double worst)
		{
			if (risk == 0)
				return worst;
			if (risk == 100)
				return typical;

			risk = (100 - risk);

			double difference = (worst - typical);

			return (typical + ((difference / 100) * risk));
		}

		#endregion
	}
}
