/*
 * Holds one battery entry's codes, texts, Image, Voltage and SizeAH, each set once by the
 * constructor and read-only afterwards.
 */
using System.Drawing;

namespace Zaldedor.Tools.LBC.Common.DTOs
{
    public class BatteryBasic
    {
        public string ItemCode { get; private set; }
        public string PartNumber { get; private set; }
        public string Description { get; private set; }
        public string Details { get; private set; }
        public Image Image { get; private set; }
        public double Voltage { get; private set; }
        public double SizeAH { get; private set; }

        /// <summary>
        /// Assigns the arguments unchecked and in the same order as the properties, so a zero or
        /// negative voltage or capacity is kept as given.
        /// </summary>
        public BatteryBasic(string itemCode, string partNumber, string description, string details, Image image, double voltage, double sizeAH)
        {
            ItemCode = itemCode;
            PartNumber = partNumber;
            Description = description;
            Details = details;
            Image = image;
            Voltage = voltage;
            SizeAH = sizeAH;
        }
    }
}
