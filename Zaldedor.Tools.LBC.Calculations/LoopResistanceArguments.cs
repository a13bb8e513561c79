namespace Zaldedor.Tools.LBC.Calculations
{
	/// <summary>
	/// class to hold the loop resistance arguments
	/// </summary>
	public class LoopResistanceArguments
	{
		#region Constructors

		/// <summary>
		/// The booster voltages and the currents for segments two and three are not set here; after
		/// construction they stay 0.
		/// </summary>
		public LoopResistanceArguments(
			double DriveVoltage,
			double driveFactor,
			double peakLoopCurrent,
			double loopIsolatorImpedance,
			double maxResistanceForDualDeviceDetection,
			double maxResistanceForComms,
			bool DDRequired,
			int numBoosters)
		{
			DriveFactor = driveFactor;
			this.DriveVoltage = DriveVoltage;
			LoopIsolatorImpedance = loopIsolatorImpedance;
			PeakLoopCurrent = peakLoopCurrent;
			MaxResistanceForDualDeviceDetection = maxResistanceForDualDeviceDetection;
			MaxResistanceForComms = maxResistanceForComms;
			this.DDRequired = DDRequired;
			NumBoosters = numBoosters;
		}

		public LoopResistanceArguments() { }

		#endregion

		#region public methods

		public override string ToString()
		{
			return " Vd : " + this.DriveVoltage.ToString() + " K: " + this.DriveFactor.ToString() +
					" Ipk: " + this.PeakLoopCurrent.ToString() + " Ri: " + this.LoopIsolatorImpedance.ToString() +
					" MaxRDD: " + this.MaxResistanceForDualDeviceDetection.ToString() +
					" DReqd: " + this.DDRequired.ToString() + " NumBoosters: " + this.NumBoosters.ToString();
		}
		#endregion

		#region Properties

		// To help calculate the drive voltage is the weakest link. A product with high drive voltage will have less 
		// wiring resistances accounted for than one with the low Vd as it has a lower margin to play with.
		// effectively same as the bucket depth
		public double DriveVoltage { get; private set; }

		// not applicable to loops without boosters
		public double BoosterOneDriveVoltage { get; private set; }

		// not applicable to loops without boosters
		public double BoosterTwoDriveVoltage { get; private set; }

		// Drive factor will be higher for the worst case segement (longest distance from PSU to the excursion, multiple 
		// booster scenario for instance would be the longest distance from PSU to booster 2 devices so that would
		// need to be specfied
		public double DriveFactor { get; private set; }

		// Will be equal to QA current for the segment if the loop has no boosters
		// if the loop has boosters, the calculations will be more sophisticated 
		// and will need to take into account contributions based on each segment.
		public double PeakLoopCurrent { get; private set; }

		// not applicable to loops without boosters
		public double PeakLoopCurrentSegmentTwo { get; private set; }

		// not applicable to loops without boosters
		public double PeakLoopCurrentSegmentThree { get; private set; }

		// Impedance of isolators in series (assumed to be the isolator with the lowest impedance)
		public double LoopIsolatorImpedance { get; private set; }

		// Maximum resistance allowed to ensure devices identify correctly after dual device detection was performed
		// where a shared base is detected
		public double MaxResistanceForDualDeviceDetection { get; private set; }

		// maximum wiring resistance to ensure good comms
		public double MaxResistanceForComms { get; private set; }

		// indicates whether the protocol requires dual device detection
		public bool DDRequired { get; private set; }

		// number of boosters in the loop, not applicable in ADG by default but is for specific applications
		// and the protocols that can support them 
		public int NumBoosters { get; private set; }

		#endregion
	}
}
