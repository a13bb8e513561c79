/*
 * Runs the same pipeline as the one-booster case over three segments. The first runs between the
 * panel and a booster, the middle one is fed only by booster voltage, and the last runs between a
 * booster and the panel. Their summed resistance then passes through the DDD clamp, the comms
 * clamp and the isolator deduction. Only the DDD clamp sets limitResistance.
 */
namespace Zaldedor.Tools.LBC.Calculations
{
	class CableResistanceTwoBoosters
	{
		#region Public Methods

		public double Calculate(
				double panelDriveVoltage,
				double boosterDriveVoltage,
				double driveFactor,

				double peakCurrentSegmentOnePanel,
				double peakCurrentSegmentThreePanel,

				double peakCurrentSegmentOneBooster,
				double peakCurrentSegmentTwoBooster,
				double peakCurrentSegmentThreeBooster,

				double isolatorImpedance,
				double maxRForDDD,
				double maxRForComms,
				bool DDDRequired,
				out bool limitResistance)
		{
			SegmentResistance segmentResistance1 =
					new SegmentResistance("Rseg1");

			double Rseg1 = segmentResistance1.Calculate(
					panelDriveVoltage,
					boosterDriveVoltage,
					driveFactor,
					peakCurrentSegmentOnePanel,
					peakCurrentSegmentOneBooster);

			SegmentResistance segmentResistance2 =
					new SegmentResistance("Rseg2");

			double Rseg2 = segmentResistance2.Calculate(
					boosterDriveVoltage,
					boosterDriveVoltage,
					driveFactor,
					peakCurrentSegmentTwoBooster,
					peakCurrentSegmentTwoBooster);

			SegmentResistance segmentResistance3 =
					new SegmentResistance("Rseg3");

			double Rseg3 = segmentResistance3.Calculate(
					boosterDriveVoltage,
					panelDriveVoltage,
					driveFactor,
					peakCurrentSegmentThreeBooster,
					peakCurrentSegmentThreePanel);

			// The sum is taken before clamping, so the DDD and comms limits apply to the whole
			// core rather than to each segment.
			double RCore = Rseg1 + Rseg2 + Rseg3;

			LimitResistanceForDDD limitResistanceDD =
					new LimitResistanceForDDD("Rseg(DDD)");

			double RLimitedForDD =
					limitResistanceDD.Calculate(RCore, maxRForDDD, DDDRequired,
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
