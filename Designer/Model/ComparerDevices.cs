/*
 * Plain data holder for one device entry: an item code, a Volume, two flags, and quantity and
 * channel counts that start at zero.
 */
using Zaldedor.Tools.LBC.Common;

namespace Designer.Model
{
    public class ComparerDevices
    {
        public string ItemCode { get; set; }
        public Volume Volume { get; set; }
        public bool IsIsolated { get; set; }
        public bool IsRemoteLed { get; set; }
        public int Quantity { get; set; }
        public int Channel { get; set; }
        public ComparerDevices()
        {
            Quantity = 0;
            Channel = 0;
        }
    }
}
