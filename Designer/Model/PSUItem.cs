using Designer.Common;
using Zaldedor.Tools.LBC.Common.DTOs;

namespace Designer.Model
{
    /// <summary>
    /// The power supply chosen for the panel. It turns the panel's load current into the current
    /// drawn from the battery and holds the battery and current limits of the supply. Currents are
    /// in A.
    /// </summary>
    public class PSUItem
    {
        private readonly PsuBasic _psuData;

        public PSUItem(PsuBasic psuData)
        {
            _psuData = psuData;
        }

        public string ItemCode
        {
            get { return _psuData.ItemCode; }
        }

        /// <summary>
        /// The largest battery, in Ah, the supply can charge and house.
        /// </summary>
        public double MaxBateryCapacity
        {
            get { return _psuData.MaxBateryCapacity; }
        }

        /// <summary>
        /// Set by ApplyPowerSupplyLosses: true when the last load given to it is above the supply's
        /// maximum alarm current. The battery item passes the quiescent load first and the alarm
        /// load last, so after each battery calculation this tells of the alarm load.
        /// </summary>
        public bool CurrentExceedsPSULimit { get; private set; }

        /// <summary>
        /// The current drawn from the battery for a load current: the load times the supply's
        /// line coefficient Klce and its conversion coefficient at that load. The conversion
        /// coefficient is read off the three points (I1, Kpce1), (I2, Kpce2), (I3, Kpce3), straight
        /// between them and flat beyond the first and the last. Example: Klce 1.1 and the points
        /// (0.5, 1.2), (1.0, 1.3) give 0.75 A × 1.1 × 1.25 = 1.03 A.
        /// </summary>
        public double ApplyPowerSupplyLosses(double current)
        {
            CurrentExceedsPSULimit = current > _psuData.MaxAlarmCurrent;
            return current * _psuData.Klce * ConversionCoefficient(current);
        }

        /// <summary>
        /// A battery larger than the supply's maximum capacity does not fit; one of exactly that
        /// size does.
        /// </summary>
        public bool IsBatteryToLargeForPSU(double sizeAh)
        {
            return sizeAh > MaxBateryCapacity;
        }

        /// <summary>
        /// Shares the catalogue data, which cannot change, and keeps the limit flag.
        /// </summary>
        public PSUItem Clone()
        {
            return new PSUItem(_psuData) { CurrentExceedsPSULimit = CurrentExceedsPSULimit };
        }

        /// <summary>
        /// Converts the PSU info to a PsuDisplay Data Structure, in the pattern of
        /// PanelItem.ConvertToPanelDisplay.
        /// </summary>
        public static PsuUIData ConvertToPsuDisplay(PsuBasic psuInfo)
        {
            return new PsuUIData(psuInfo.ItemCode, psuInfo.Description, psuInfo.PartNumber,
                psuInfo.MaxBateryCapacity, psuInfo.MaxAlarmCurrent, psuInfo.MaxQuiescentCurrent);
        }

        private double ConversionCoefficient(double current)
        {
            if (current <= _psuData.I1)
            {
                return _psuData.Kpce1;
            }
            if (current <= _psuData.I2)
            {
                return Interpolate(current, _psuData.I1, _psuData.Kpce1, _psuData.I2, _psuData.Kpce2);
            }
            if (current <= _psuData.I3)
            {
                return Interpolate(current, _psuData.I2, _psuData.Kpce2, _psuData.I3, _psuData.Kpce3);
            }
            return _psuData.Kpce3;
        }

        private static double Interpolate(double current, double i1, double k1, double i2, double k2)
        {
            // current lies above i1 here, so i2 is above i1 and the division is safe.
            return k1 + (k2 - k1) * (current - i1) / (i2 - i1);
        }
    }
}
