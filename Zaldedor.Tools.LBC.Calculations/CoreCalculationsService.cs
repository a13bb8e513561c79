/*
 * Declares the calculator service contract for duty factor, loop length, isolator cover,
 * tolerance, distribution, battery size, drive voltage and power supply efficiency figures. It
 * also declares the Protocol enum that the loop calculations branch on. CalculateOpalDF and
 * CalculateMaxLoopLength return their number and also report limits through out flags.
 */
using System.Collections.Generic;
using Zaldedor.Tools.LBC.Calculations.Core_Calculations;
using Zaldedor.Tools.LBC.Calculations.Estimator_Calculations;

namespace Zaldedor.Tools.LBC.Calculations
{
    public interface ILBCalculatorService
    {
        double CalculateOpalDF(List<DutyFactor> dutyFactors, bool pollLoopAsCLIP, int numberCLIPAddresses, out bool DFLimited);
        /// <summary>
        /// Takes the same argument bundle and three out flags as
        /// LoopLengthEstimationCalc.Calculate, including the booster count that class switches on.
        /// </summary>
        int CalculateMaxLoopLength(LoopLengthEstimationArgs args, out bool LengthLimited, out bool DFLimited, out bool DDLimited);

        bool CheckEn54IsolatorCover(int numDevices, int numRelayIsol, int numFETIsol);

        double GetTolerance(int risk, double typical, double worst);

        double GetDistribution(int risk);

        double GetMinRequiredBatterySize(double derate, double quiesDraw, double quiesHours, double alarmDraw,
                                                  double alarmHours);
        double DriveVoltage(double supplyVoltage, double libVoltage, double libResistance, double peakCurrent, double minEOLV);

        double CalculateRequiredBatteryCapacity(
            double totalAlarmCurrentDrawFromBattery,
            double totalQuiesCurrentDrawFromBattery,
            double battery20DeratingCoefficient,
            double batteryAgeDeratingCoefficient,
            double quiesBackUpHours,
            double alarmBackUpHours);

        double CalculatePSUCurrentConversionEfficiency(
            double totalCurrent,
            double I1,
            double kpce1,
            double I2,
           double kpce2,
            double I3,
            double kpce3);
    }

    /// <summary>
    /// DetermineLoopProtocolCalc returns one of these two values, and LoopLengthEstimationCalc uses
    /// it to choose between the CLIP and Opal comms length limits.
    /// </summary>
    public enum Protocol{Opal, CLIP}
}
