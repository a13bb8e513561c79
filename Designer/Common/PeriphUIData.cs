/*
 * Display data for a peripheral, built like EquipmentUIData: the constructor sets the inherited
 * fields, plus Ia and Iq, whose private setters fix them afterwards.
 */
using System.Drawing;

namespace Designer.Common
{
    public class PeriphUIData : BaseDisplayData
    {

        public PeriphUIData(string itemCode, string partNumber, string desc, string details, Image image, double ia, double iq, int validQuantity, uint quantity)
        {
            ItemCode = itemCode;
            PartNumber = partNumber;
            Description = desc;
            Details = details;
            Image = image;
            ValidQuantity = validQuantity;
            Quantity = quantity;
            Ia = ia;
            Iq = iq;
        }

        public double Ia { get; private set; }

        public double Iq { get; private set; }

    }
}
