/*
 * Display data for equipment: the constructor fills the inherited BaseDisplayData fields and adds
 * Ia and Iq, whose private setters fix them after construction.
 */
using System.Drawing;

namespace Designer.Common
{
    public class EquipmentUIData : BaseDisplayData
    {
        public EquipmentUIData(string itemCode, string partNumber, string desc, string details, Image image, double ia, double iq, int validQuantity, uint quantity)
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
