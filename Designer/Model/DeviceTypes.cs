/*
 * Describes one device type: an item code, a description, two integer type codes and an advanced
 * flag.
 */
namespace Designer.Model
{
    public class DeviceTypes
    {
        //device types

        public string ItemCode { get; set; }

        public string Description { get; set; }

        public int Fb2LType { get; set; }

        public int Id3KType { get; set; }
        
        //true if advanced item
        public bool Advanced { get; set; }
    }
}
