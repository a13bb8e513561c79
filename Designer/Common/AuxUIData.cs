using System.Drawing;
using Zaldedor.Tools.LBC.Common.DTOs;

namespace Designer.Common
{
    /// <summary>
    /// This class holds the data used by the GUI and handles the validation
    /// associated with this data.
    /// </summary>
    public class AuxUIData : BaseDisplayData
    {
        /// <summary>
        /// Gets the Ia.
        /// </summary>
        /// <value>
        /// The Ia.
        /// </value>
        public double Ia { get; private set; }

        /// <summary>
        /// Gets the Iq.
        /// </summary>
        /// <value>
        /// The Iq.
        /// </value>
        public double Iq { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AuxUIData" /> class.
        /// </summary>
        /// <param name="itemCode">The item code.</param>
        /// <param name="partNumber">The part number.</param>
        /// <param name="desc">The desc.</param>
        /// <param name="details">The details.</param>
        /// <param name="image">The image.</param>
        /// <param name="ia">The current.</param>
        /// <param name="iq">The quiescent current.</param>
        /// <param name="validQuantity">The valid quantity.</param>
        /// <param name="quantity">The quantity.</param>
        public AuxUIData(string itemCode, string partNumber, string desc, string details, Image image, double ia, double iq, int validQuantity, uint quantity)
        {
            ItemCode = itemCode;
            PartNumber = partNumber;
            Description = desc;
            Details = details;
            Image = image;
            // ValidQuantity must be set before Quantity, because the Quantity setter checks
            // against it. Reversing the order would test the quantity against the default of 0.
            ValidQuantity = validQuantity;
            Quantity = quantity;
            // Ia and Iq do not take part in validation, so their order here does not matter.
            Ia = ia;
            Iq = iq;
        }

    }
}
