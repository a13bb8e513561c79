/*
 * Power-supply display data: the constructor copies desc into both Description and Details and
 * takes desc before partNumber. The two currents are fixed, while Capacity stays publicly
 * settable.
 */
namespace Designer.Common
{
    public class PsuUIData : BaseDisplayData
    {
        public PsuUIData(string itemCode, string desc, string partNumber, double capacity, double alarmCurrent, double quiesCurrent)
        {
            ItemCode = itemCode;
            Description = desc;
            Details = desc;
            PartNumber = partNumber;
            Capacity = capacity;
            AlarmCurrent = alarmCurrent;
            QuiesCurrent = quiesCurrent;
        }

        public double AlarmCurrent { get; private set; }
        public double QuiesCurrent { get; private set; }
        public double Capacity { get; set; }
    }
}
