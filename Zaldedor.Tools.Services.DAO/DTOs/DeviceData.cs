/*
 * Catalogue row for a device: its protocol and category, whether its isolator can be switched and
 * a remote LED is supported, its address counts, and typical and worst-case currents and isolator
 * impedance. GetList fills properties by column name, so a property with no matching column keeps
 * its default.
 */
namespace Zaldedor.Tools.Services.DAO.DTOs
{
    public class DeviceData : DTO
    {
        public string Protocol { get; set; }
        public string Category { get; set; }
        public bool IsolatorSwitchable { get; set; }
        public bool SupportsRemoteLED { get; set; }
        /// <summary>
        /// Address counts are kept apart, one for MOD and one for SEN.
        /// </summary>
        public int NumberOfAddressesMOD { get; set; }
        public int NumberOfAddressesSEN { get; set; }
        public double QuiescentCurrentTypical { get; set; }
        public double QuiescentCurrentWorst { get; set; }
        public double AlarmCurrentTypical { get; set; }
        public double AlarmCurrentWorst { get; set; }
        public double InternalRedLEDCurrentTypical { get; set; }
        public double InternalRedLEDCurrentWorst { get; set; }
        public double InternalGreenLEDCurrentTypical { get; set; }
        public double InternalGreenLEDCurrentWorst { get; set; }
        public double InternalYellowLEDCurrentTypical { get; set; }
        public double InternalYellowLEDCurrentWorst { get; set; }
        public double IsolatorImpedanceTypical { get; set; }
        public double IsolatorImpedanceWorst { get; set; }
    }
}
