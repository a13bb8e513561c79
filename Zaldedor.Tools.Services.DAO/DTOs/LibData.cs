/*
 * Catalogue row adding an expansion-board flag, an alarm current limit, the minimum EOL voltage,
 * resistance limits for normal communication and dual device detection, and loop card voltage drop
 * and resistance.
 */
namespace Zaldedor.Tools.Services.DAO.DTOs
{
    public class LibData : DTO
    {
        public bool IsAnExpansionBoard { get; set; }
        public double CurrentLimitAlarm { get; set; }
        public double MinAllowedEOLVoltageTypical { get; set; }
        public double MaxResistanceForNormCommunicationTypical { get; set; }
        public double MaxResistanceForNormCommunicationWorst { get; set; }
        public double MaxResistanceForDualDeviceDetectionTypical { get; set; }
        public double LoopCardVoltageDropTypical { get; set; }
        public double LoopCardResistanceTypical { get; set; }
    }
}
