/*
 * Works out the per-core cable resistance of a loop without boosters. One value passes in turn
 * through the segment step, the dual-device-detection limit, the communications limit and the
 * isolator deduction. Only the DDD step sets limitResistance.
 */
namespace Zaldedor.Tools.LBC.Calculations
{
	class CableResistanceNoBooster
	{
		#region Public Methods

		public double Calculate(double panelDriveVoltage,
				double driveFactor,
				double peakCurrent,
				double isolatorImpedance,
				double maxRForDDD,
				double maxRForComms,
				bool DDDRequired,
				out bool limitResistance)
		{
			SegmentResistance segmentResistance =
					new SegmentResistance("Rseg");

			// Panel voltage and current are passed for both ends, so the minimum is just drive
			// voltage × factor / peak current, e.g. 7.5 × 4 / 0.5 = 60.
			double Rseg = segmentResistance.Calculate(
					panelDriveVoltage,
					panelDriveVoltage,
					driveFactor,
					peakCurrent,
					peakCurrent);

			LimitResistanceForDDD limitResistanceDD =
					new LimitResistanceForDDD("Rseg(DDD");

			double RLimitedForDD =
					limitResistanceDD.Calculate(Rseg, maxRForDDD, DDDRequired,
					out limitResistance);

			LimitResistanceForComms limitResistanceComms =
					new LimitResistanceForComms("Rseg(Comms)");

			double RLimitedForComms =
				limitResistanceComms.Calculate(RLimitedForDD, maxRForComms);

			AccountForIsolatorImpedance accountForIsolatorImpedance =
					new AccountForIsolatorImpedance("Rseg(Isol)");

			return accountForIsolatorImpedance.Calculate(RLimitedForComms, isolatorImpedance);
		}

		#endregion
	}
}
