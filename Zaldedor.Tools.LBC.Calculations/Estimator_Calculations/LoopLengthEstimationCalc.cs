/*
 * Estimates the longest loop cable, as a whole number, for a loop with zero, one or two boosters.
 * Calculate dispatches on the booster count. Each branch runs the same chain: choose the comms
 * length limit from the protocol, get the duty factor, and turn average current into peak current
 * per segment. From these come drive voltages, a distribution value and a drive factor, then a
 * permitted cable resistance, a temperature-based resistivity, and finally a length capped by the
 * comms limit. Each step is a fresh single-use calculator object, and the three out flags come
 * straight from the duty factor, cable resistance and length steps.
 */
using System;
using System.Diagnostics;
using Zaldedor.Tools.LBC.Calculations.Core_Calculations;

namespace Zaldedor.Tools.LBC.Calculations.Estimator_Calculations
{
    internal class LoopLengthEstimationCalc
    {
        private LBCCalculations _LBCalculator = new LBCCalculations();

        /// <summary>
        /// Dispatch only: the out flags are assigned inside whichever branch runs, and a booster
        /// count outside 0 to 2 throws before any of them is set.
        /// </summary>
        public int Calculate(LoopLengthEstimationArgs args, out bool lengthLimited, out bool DFLimited, out bool DDLimited)
        {
            switch (args.NumberOfBoosters)
            {
                case 0:
                    return CalculateNoBoosterLength(args, out lengthLimited, out DFLimited, out DDLimited);
                case 1:
                    return CalculateOneBoosterLength(args, out lengthLimited, out DFLimited, out DDLimited);
                case 2:
                    return CalculateTwoBoosterLength(args, out lengthLimited, out DFLimited, out DDLimited);
                default:
                    throw new ArgumentException("Number of boosters invalid: " + args.NumberOfBoosters.ToString());
            }
        }

        private int CalculateNoBoosterLength(LoopLengthEstimationArgs args, out bool lengthLimited, out bool DFLimited, out bool DDLimited)
        {
            // The protocol is decided from the same duty factor list, CLIP setting and count as
            // the duty factor step, so both steps see identical inputs.
            int maxLengthForComms = GetMaxLengthForComms(args);
            double dutyFactor = new DutyFactorCalc("DF").Calculate(args.DutyFactors, args.PollLoopAsCLIP, args.NumClip, out DFLimited);
            // With no booster the whole average current flows in one segment; for example, 0.3
            // average at duty factor 0.6 gives a peak of 0.5.
            double peakCurrent = new Core_Calculations.PeakLoopCurrent("Ipk ").Calculate(args.AverageLoopCurrent, dutyFactor);
            double driveVoltage = new DriveVoltage("Vd").Calculate(args.PanelSupplyVoltage, args.LiBCardVoltageDrop, args.LiBCardResitance, peakCurrent, args.MinEOLV);
            double distribution = new DistributionCalc("Dist").Calculate(args.RiskFactor);
            double driveFactor = new DriveFactor("K").Calculate(distribution, args.SFTRequired);
            // Combines drive voltage, drive factor and peak current with the isolator impedance
            // and the DDD and comms resistance limits; DDLimited is set by this step.
            double cableResistance = new CableResistanceNoBooster().Calculate(driveVoltage, driveFactor, peakCurrent, args.IsolatorImpedance, args.MaxResistanceForDDD, args.MaxResistanceForComms, args.DDDRequired, out DDLimited);
            double resistivity = new Resistivity("resistivity").Calculate(args.CableTemp);
            // Receives the comms length limit chosen at the start, and lengthLimited is set by
            // this step.
            double length = new CableLength("length").Calculate(resistivity, args.CableCSA, cableResistance, maxLengthForComms, out lengthLimited);
            Trace.WriteLine("**************************************************************************************************" + Environment.NewLine);
            // Floor and then the cast round down, so 812.9 becomes 812 and the length is never
            // rounded up.
            return (int)Math.Floor(length);
        }

        private int CalculateOneBoosterLength(LoopLengthEstimationArgs args, out bool lengthLimited, out bool DFLimited, out bool DDLimited)
        {
            int maxLengthForComms = GetMaxLengthForComms(args);
            double dutyFactor = new DutyFactorCalc("DF").Calculate(args.DutyFactors, args.PollLoopAsCLIP, args.NumClip, out DFLimited);
            // With one booster each segment carries half the average current; for example, 0.4
            // average at duty factor 0.8 gives a segment peak of 0.25.
            double peakSeg1Panel = new Core_Calculations.PeakLoopCurrent("IpkSeg1Panel").Calculate(args.AverageLoopCurrent / 2, dutyFactor);
            double peakSeg2Panel = new Core_Calculations.PeakLoopCurrent("IpkSeg2Panel").Calculate(args.AverageLoopCurrent / 2, dutyFactor);
            // Booster segments divide by BoosterDutyFactor instead of the duty factor derived from
            // the list.
            double peakSeg1Booster = new Core_Calculations.PeakLoopCurrent("IpkSeg1Booster").Calculate(args.AverageLoopCurrent / 2, args.BoosterDutyFactor);
            double peakSeg2Booster = new Core_Calculations.PeakLoopCurrent("IpkSeg2Booster").Calculate(args.AverageLoopCurrent / 2, args.BoosterDutyFactor);
            // Drive voltages use only the segment 1 peaks; the segment 2 peaks equal them here
            // because they are built from identical inputs.
            double panelDriveVoltage = new DriveVoltage("Vd").Calculate(args.PanelSupplyVoltage, args.LiBCardVoltageDrop, args.LiBCardResitance, peakSeg1Panel, args.MinEOLV);
            double boosterDriveVoltage = new DriveVoltage("Vbd").Calculate(args.BoosterSupplyVoltage, args.BoosterCardVoltageDrop, args.BoosterCardResitance, peakSeg1Booster, args.MinEOLV);
            double distribution = new DistributionCalc("Dist").Calculate(args.RiskFactor);
            double driveFactor = new DriveFactor("k").Calculate(distribution, args.SFTRequired);
            // All four segment peaks and both drive voltages go into the one-booster resistance
            // calculation.
            double cableResistance = new CableResistanceOneBooster("rCable").Calculate(panelDriveVoltage, boosterDriveVoltage, driveFactor,
                                                                                      peakSeg1Panel, peakSeg2Panel, peakSeg1Booster, peakSeg2Booster,
                                                                                      args.IsolatorImpedance, args.MaxResistanceForDDD, args.MaxResistanceForComms,
                                                                                      args.DDDRequired, out DDLimited);
            double resistivity = new Resistivity("resistivity").Calculate(args.CableTemp);
            return (int)Math.Floor(new CableLength("length").Calculate(resistivity, args.CableCSA, cableResistance, maxLengthForComms, out lengthLimited));
        }

        private int CalculateTwoBoosterLength(LoopLengthEstimationArgs args, out bool lengthLimited, out bool DFLimited, out bool DDLimited)
        {
            int maxLengthForComms = GetMaxLengthForComms(args);
            // This branch builds its calculators without a result name and writes each
            // intermediate value through msg instead.
            double dutyFactor = new DutyFactorCalc().Calculate(args.DutyFactors, args.PollLoopAsCLIP, args.NumClip, out DFLimited);
            msg("DF: " + dutyFactor.ToString());

            // Current is split in thirds: 0.3 average at duty factor 0.5 gives 0.2 for each panel
            // segment peak.
            double peakSeg1Panel = new Core_Calculations.PeakLoopCurrent().Calculate(args.AverageLoopCurrent / 3, dutyFactor);
            double peakSeg3Panel = new Core_Calculations.PeakLoopCurrent().Calculate(args.AverageLoopCurrent / 3, dutyFactor);
            double peakSeg1Booster = new Core_Calculations.PeakLoopCurrent().Calculate(args.AverageLoopCurrent / 3, args.BoosterDutyFactor);
            double peakSeg2Booster = new Core_Calculations.PeakLoopCurrent().Calculate(args.AverageLoopCurrent / 3, args.BoosterDutyFactor);
            double peakSeg3Booster = new Core_Calculations.PeakLoopCurrent().Calculate(args.AverageLoopCurrent / 3, args.BoosterDutyFactor);
            msg("IpkSeg1Panel: " + peakSeg1Panel.ToString());
            msg("IpkSeg3Panel: " + peakSeg3Panel.ToString());
            msg("IpkSeg1Booster: " + peakSeg1Booster.ToString());
            msg("IpkSeg2Booster: " + peakSeg2Booster.ToString());
            msg("IpkSeg3Booster: " + peakSeg3Booster.ToString());

            double panelDriveVoltage = new DriveVoltage().Calculate(args.PanelSupplyVoltage, args.LiBCardVoltageDrop, args.LiBCardResitance, peakSeg1Panel, args.MinEOLV);
            double boosterDriveVoltage = new DriveVoltage().Calculate(args.BoosterSupplyVoltage, args.BoosterCardVoltageDrop, args.BoosterCardResitance, peakSeg1Booster, args.MinEOLV);
            msg("Vd: " + panelDriveVoltage.ToString());
            msg("Vbd: " + boosterDriveVoltage.ToString());

            double distribution = new DistributionCalc().Calculate(args.RiskFactor);
            msg("Dist: " + distribution.ToString());

            double driveFactor = new DriveFactor().Calculate(distribution, args.SFTRequired);
            msg("K: " + driveFactor.ToString());

            // Receives panel segments 1 and 3 and booster segments 1 to 3; no panel segment 2
            // value is computed.
            double cableResistance = new CableResistanceTwoBoosters().Calculate(panelDriveVoltage, boosterDriveVoltage, driveFactor,
                                                                               peakSeg1Panel, peakSeg3Panel, peakSeg1Booster, peakSeg2Booster, peakSeg3Booster,
                                                                               args.IsolatorImpedance, args.MaxResistanceForDDD, args.MaxResistanceForComms,
                                                                               args.DDDRequired, out DDLimited);
            msg("rCable: " + cableResistance.ToString());

            double resistivity = new Resistivity().Calculate(args.CableTemp);
            msg("resistivity: " + resistivity.ToString());

            return (int)Math.Floor(new CableLength().Calculate(resistivity, args.CableCSA, cableResistance, maxLengthForComms, out lengthLimited));
        }

        /// <summary>
        /// Returns MaxLengthForCommsCLIP when the loop is judged CLIP and MaxLengthForCommsOpal
        /// otherwise, so a forced CLIP poll always gets the CLIP limit.
        /// </summary>
        private int GetMaxLengthForComms(LoopLengthEstimationArgs args)
        {
            Core_Calculations.DetermineLoopProtocolCalc protocolCalc = new Core_Calculations.DetermineLoopProtocolCalc();
            if (protocolCalc.Calculate(args.DutyFactors, args.PollLoopAsCLIP, args.NumClip) == Protocol.CLIP)
                return args.MaxLengthForCommsCLIP;

            return args.MaxLengthForCommsOpal;
        }

        /// <summary>
        /// Writes one line to the System.Diagnostics trace listeners.
        /// </summary>
        private void msg(string message)
        {
            Trace.WriteLine(message);
        }
    }
}
