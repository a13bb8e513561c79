/*
 * Carries one PSU's item code, part number, description, maximum alarm and quiescent currents,
 * battery capacity, charge current, and the Klce, I1 to I3 and Kpce1 to Kpce3 values, all set once
 * by the constructor.
 */
namespace Zaldedor.Tools.LBC.Common.DTOs
{
    public class PsuBasic
    {
        public string ItemCode { get; private set; }
        public string PartNumber { get; private set; }
        public string Description { get; private set; }
        public double MaxAlarmCurrent { get; private set; }
        public double MaxBateryCapacity { get; private set; }
        public double MaxQuiescentCurrent { get; private set; }
        public double Klce { get; private set; }
        public double I1 { get; private set; }
        public double Kpce1 { get; private set; }
        public double I2 { get; private set; }
        public double Kpce2 { get; private set; }
        public double I3 { get; private set; }
        public double Kpce3 { get; private set; }
        public double ChargeCurrent { get; private set; }

        public PsuBasic(string itemCode, string partNumber, string desc, double maxAlarmCurrent, double maxBatteryCapacity, double maxQuiescentCurrent, double klce, double i1, double kpce1, double i2, double kpce2, double i3, double kpce3, double chargeCurrent)
        {
            ItemCode = itemCode;
            PartNumber = partNumber;
            Description = desc;
            MaxAlarmCurrent = maxAlarmCurrent;
            // The parameter maxBatteryCapacity fills the property spelled MaxBateryCapacity.
            MaxBateryCapacity = maxBatteryCapacity;
            MaxQuiescentCurrent = maxQuiescentCurrent;
            Klce = klce;
            I1 = i1;
            Kpce1 = kpce1;
            I2 = i2;
            Kpce2 = kpce2;
            I3 = i3;
            Kpce3 = kpce3;
            ChargeCurrent = chargeCurrent;
        }
    }
}
