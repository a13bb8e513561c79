/*
 * Catalogue row for a panel: its model and protocol, the item codes of its LIB1 and PSU, its own
 * quiescent and alarm currents, supply and output limits, maximum counts of loops, addresses,
 * boosters, LEDs and sounders, and polling duty factors in alarm.
 */
namespace Zaldedor.Tools.Services.DAO.DTOs
{
    public class PanelData : DTO
    {
        public string PanelModel { get; set; }
        public string PanelProtocol { get; set; }
        /// <summary>
        /// Both hold item codes, the key that every DTO row carries in ItemCode.
        /// </summary>
        public string LIB1ItemCode { get; set; }
        public string PSUItemCode { get; set; }
        public double IntrinsicQuiescentCurrent { get; set; }
        public double IntrinsicAlarmCurrent { get; set; }
        public double MinSystemSupplyVoltage { get; set; }
        public double MaxSounderOutput { get; set; }
        public double MaxAuxOutCurrent { get; set; }
        public int MaxNumberOfLoops { get; set; }
        public int MaxNumberLoopAddresses { get; set; }
        public int MaxNumberCLIPAddresses { get; set; }
        public int MaxNumberBoosters { get; set; }
        public int MaxNumberLoopLEDsInAlarm { get; set; }
        public int MaxOnBoardSounders { get; set; }
        public double CLIPAlarmPollingDutyFactor { get; set; }
        public double OpalAalarmPollingDutyFactor { get; set; }
        public double OpalBalarmPollingDutyFactor { get; set; }
        public double OpalCalarmPollingDutyFactor { get; set; }
    }
}
