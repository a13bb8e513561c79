/*
 * Display data for a panel: the constructor only fills inherited BaseDisplayData fields, including
 * protocol, and adds nothing else.
 */
using System.Drawing;

namespace Designer.Common
{
    public class PanelUIData : BaseDisplayData
    {

        public PanelUIData(string itemCode, string partNumber, string desc, string details, string protocol,
                            Image image)
        {
            ItemCode = itemCode;
            PartNumber = partNumber;
            Description = desc;
            Details = details;
            Protocol = protocol;
            Image = image;
        }

    }
}
