namespace Zaldedor.Tools.LBC.Calculations
{
	/// <summary>
	/// Class to calculate the resistance of wiring between the panel and farthest excursion from the panel
	/// (split into multiple segments if there are one or more boosters in the series)
	/// </summary>
	/// <remarks>
	/// Drive voltage and drive factor are constants within a product and K calculated in standalone (although 
	/// K likley needs recalculating in the future for booster applications due to SFT). 
	/// </remarks>
	class CableResistance : AbstractCalculation
	{
		#region Public Methods

		/// <summary>
		/// Public method to perform calculations
		/// </summary>
		/// <remarks>
		/// The quiescent current in some cases will be higher than the alarm current 
		/// for instance a flame detector is a fault biased device which is in alarm 
		/// during fault condition hence the peak loop current calculation.
		/// </remarks>
		/// <param name="args">Loop Resistance Arguments</param>
		/// <returns></returns>
		public double Calculate(LoopResistanceArguments args)
		{
			// The per-loop limits are halved here to give per-core values. Limits passed to the
			// booster classes are not halved in those classes.
			double RMaxForDualDeviceDetection = args.MaxResistanceForDualDeviceDetection / 2.0;
			double RMaxForComms = args.MaxResistanceForComms / 2.0;

			if (args.DDRequired)
			{
				double singleCoreResistance = (args.DriveVoltage * args.DriveFactor) / args.PeakLoopCurrent;
				
				Trace("singleCore", " = ("+args.DriveVoltage.ToString() + " * "+args.DriveFactor.ToString()+" ) / "+args.PeakLoopCurrent.ToString()+") = "+singleCoreResistance.ToString());
		
				// The DDD cap applies only in this branch.
				double limitedForDD = singleCoreResistance > RMaxForDualDeviceDetection ?
						RMaxForDualDeviceDetection : singleCoreResistance;

				Trace("limitedForDD", " = "+singleCoreResistance.ToString()+" > "+RMaxForDualDeviceDetection.ToString()+ " = " + limitedForDD.ToString());

				double limitedForComms = limitedForDD > RMaxForComms ?
					   RMaxForComms : limitedForDD;

				Trace("limitedForComms", " = " + limitedForDD.ToString() + " > " + RMaxForComms.ToString() + " = " + limitedForComms.ToString());

				// Same isolator adjustment as AccountForIsolatorImpedance: (2R - Ri) / 2.
				double loopResistanceLessIsolators = 2.0 * limitedForComms - args.LoopIsolatorImpedance;

				Trace("b", " = ( 2 * "+limitedForComms.ToString()+" - "+args.LoopIsolatorImpedance.ToString()+") = "+loopResistanceLessIsolators.ToString());

				Trace("R", " = ( " + loopResistanceLessIsolators.ToString() + " / 2.0 ) = "+(loopResistanceLessIsolators/2.0).ToString());

				return loopResistanceLessIsolators / 2.0;
			}
			else
			{
				double singleCoreResistance = (args.DriveVoltage * args.DriveFactor) / args.PeakLoopCurrent;

				Trace("singleCore", " = (" + args.DriveVoltage.ToString() + " * " + args.DriveFactor.ToString() + " ) / " + args.PeakLoopCurrent.ToString() + ") = " + singleCoreResistance.ToString());

				// This branch clamps to the full MaxResistanceForComms, not to the halved
				// RMaxForComms, although the trace prints the halved value.
				double limitedForComms = singleCoreResistance > args.MaxResistanceForComms ?
					   args.MaxResistanceForComms : singleCoreResistance;

				Trace("limitedForComms", " = " + singleCoreResistance.ToString() + " > " + RMaxForComms.ToString() + " = " + limitedForComms.ToString());
				
				double loopResistanceLessIsolators = 2.0 * limitedForComms - args.LoopIsolatorImpedance;

				Trace("b", " = ( 2 * " + limitedForComms.ToString() + " - " + args.LoopIsolatorImpedance.ToString() + ") = " + loopResistanceLessIsolators.ToString());

				Trace("R", " = ( " + loopResistanceLessIsolators.ToString() + " / 2.0 ) = " + (loopResistanceLessIsolators / 2.0).ToString());

				return loopResistanceLessIsolators / 2.0;
			}
		}

		/// <summary>
		/// Calculate the resistance of the cable IF it was one core 
		/// determined by the drive voltage, drive factor and peak current
		/// </summary>
		/// <param name="args">Loop Resistance Arguments</param>
		/// <returns></returns>
		double CalculateSingleCoreResistance(LoopResistanceArguments args)
		{
			return (args.DriveVoltage * args.DriveFactor) / args.PeakLoopCurrent;
		}

		#endregion
	}
}
