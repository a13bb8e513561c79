/*
 * Holds one PeriphBasic item's codes, texts, Image and quiescent and alarm currents, fixed by the
 * constructor because every setter is private.
 */
using System.Drawing;

namespace Zaldedor.Tools.LBC.Common.DTOs
{
    public class PeriphBasic
    {
        public string ItemCode { get; private set; }
        public string PartNumber { get; private set; }
        public string Description { get; private set; }
        public string Details { get; private set; }
        public Image Image { get; private set; }
        public double QuiescentCurrent { get; private set; }
        public double AlarmCurrent { get; private set; }
        public int ValidQuantity { get; private set; }

        /// <summary>
        /// Stores the arguments unchecked in declaration order; quiesCurrent fills
        /// QuiescentCurrent, and a null Image or text stays null.
        /// </summary>
        public PeriphBasic(string itemCode, string partNumber, string description, string details, Image image, double quiesCurrent, double alarmCurrent, int validQuantity)
        {
            ItemCode = itemCode;
            PartNumber = partNumber;
            Description = description;
            Details = details;
            Image = image;
            QuiescentCurrent = quiesCurrent;
            AlarmCurrent = alarmCurrent;
            ValidQuantity = validQuantity;
        }
    }
}
