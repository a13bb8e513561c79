/*
 * Calculates the per-core cable resistance for a loop fed from both the panel and one booster. The
 * loop is split into two segments. Each segment is limited by whichever of its two supply sources
 * allows less resistance. The segment values are summed, clamped for dual device detection and
 * then for communications, and finally reduced by the isolator impedance. limitResistance reports
 * only the DDD clamp.
 */
namespace Zaldedor.Tools.LBC.Calculations
{
	class CableResistanceOneBooster : AbstractCalculation
	{
		#region Constructors

		public CableResistanceOneBooster() { }

		public CableResistanceOneBooster(string name)
		{
			_nameForResult = name + " = ";
		}

		#endregion

		#region Public Methods

		public double Calculate(
				double panelDriveVoltage,
				double boosterDriveVoltage,
				double driveFactor,

				double peakCurrentSegmentOnePanel,
				double peakCurrentSegmentTwoPanel,

				double peakCurrentSegmentOneBooster,
				double peakCurrentSegmentTwoBooster,

				double isolatorImpedance,
				double maxRForDDD,
				double maxRForComms,
				bool DDDRequired,
				out bool limitResistance)
		{
			SegmentResistance segmentResistance1 =
					new SegmentResistance("Rseg1");

			// Segment one pairs the panel's voltage with the panel current and the booster's
			// voltage with the booster current for that segment.
			double Rseg1 = segmentResistance1.Calculate(
					panelDriveVoltage,
					boosterDriveVoltage,
					driveFactor,
					peakCurrentSegmentOnePanel,
					peakCurrentSegmentOneBooster);

			SegmentResistance segmentResistance2 =
					new SegmentResistance("Rseg2");

			// Segment two swaps the ends: the booster's voltage comes first and the panel's
			// second, each with its own segment-two current.
			double Rseg2 = segmentResistance2.Calculate(
					boosterDriveVoltage,
					panelDriveVoltage,
					driveFactor,
					peakCurrentSegmentTwoBooster,
					peakCurrentSegmentTwoPanel);

			// The segments lie in series along the core, so their resistances add before any clamp
			// is applied.
			double RCore = Rseg1 + Rseg2;

			LimitResistanceForDDD limitResistanceDD =
					new LimitResistanceForDDD("Rcore(DDD)");

			double RLimitedForDD =
					limitResistanceDD.Calculate(RCore, maxRForDDD, DDDRequired,
					out limitResistance);

			LimitResistanceForComms limitResistanceComms =
					new LimitResistanceForComms("Rcore(Comms)");

			double RLimitedForComms =
					limitResistanceComms.Calculate(RLimitedForDD, maxRForComms);

			AccountForIsolatorImpedance accountForIsolatorImpedance =
					new AccountForIsolatorImpedance("Rcore");

			return accountForIsolatorImpedance.Calculate(RLimitedForComms, isolatorImpedance);
		}

		#endregion
	}
}
