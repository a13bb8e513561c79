using System.Drawing;
using System.Globalization;
using System.Windows;
using Designer.Properties;
using Image = System.Drawing.Image;

namespace Designer.Common
{
    /// <summary>
    /// This is the base class for all items that will be displayed on the UI.
    /// This class is used to ensure that all of the items meet the criteria
    /// of being validated.
    /// </summary>
    public abstract class BaseDisplayData
    {
        /// <summary>
        /// The _quantity
        /// </summary>
        private uint _quantity;

        /// <summary>
        /// Gets the item code.
        /// </summary>
        /// <value>
        /// The item code.
        /// </value>
        public string ItemCode { get; protected set; }

        /// <summary>
        /// Gets the part number.
        /// </summary>
        /// <value>
        /// The part number.
        /// </value>
        public string PartNumber { get; protected set; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description { get; protected set; }

        /// <summary>
        /// Gets the details.
        /// </summary>
        /// <value>
        /// The details.
        /// </value>
        public string Details { get; protected set; }

        /// <summary>
        /// Gets the valid quantity.
        /// </summary>
        /// <value>
        /// The valid quantity.
        /// </value>
        public int ValidQuantity { get; protected set; }

        /// <summary>
        /// Gets the type of the protocol.
        /// </summary>
        /// <value>
        /// The type of the protocol.
        /// </value>
        public string Protocol { get; protected set; }

        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <value>
        /// The image.
        /// </value>
        public Image Image { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether [validation error].
        /// </summary>
        /// <value>
        /// <c>true</c> if [validation error]; otherwise, <c>false</c>.
        /// </value>
        public bool ValidationError { get; protected set; }

        /// <summary>
        /// Gets or sets the quantity.
        /// </summary>
        /// <value>
        /// The quantity.
        /// </value>
        public uint Quantity
        {
            get { return _quantity; }
            set
            {
                // The value is stored before it is checked, so an out-of-range value is briefly
                // held until it is clamped below. In the comparison, uint and int are both widened
                // to long.
                _quantity = value;

                // For example, with ValidQuantity 4, setting 6 shows the message and then stores
                // 4.
                if (_quantity > ValidQuantity || value > ValidQuantity)
                {
                    ValidationError = true;
                    MessageBox.Show(string.Format("{0} {1}", DisplayText.QuantityMustBeLessThanOrEqualTo,
                        ValidQuantity.ToString(CultureInfo.CurrentCulture)));

                    // This recursive set passes the check and runs the else branch.
                    // ValidationError therefore reads false once clamping is done.
                    Quantity = (uint)ValidQuantity;
                }
                else
                {
                    ValidationError = false;
                }
                
            }
        }

    }
}
