/*
 * Holds one catalogue device's data for the designer UI: electrical values (the Ia list, Iq, Ri
 * and the three LED values), SEN and MOD address counts, zone, network and channel settings, and
 * the item code, text, image and quantities kept in BaseDisplayData. Every value enters through
 * the single constructor. Copy and Clone rebuild an instance by passing all current values back
 * into it, so a new field must be added in all three places. Equals compares five identifying
 * fields, and GetHashCode uses only the item code.
 */
using System.Collections.Generic;
using System.Drawing;
using Zaldedor.Tools.LBC.Common;
using Zaldedor.Tools.WPF.Controls;


namespace Designer.Common
{
    public class DeviceUIData : BaseDisplayData
    {
        /// <summary>
        /// Arguments are positional and neighbours often share a type, such as the four bools or
        /// the long run of ints, so a swapped pair still compiles. Note that qty comes before
        /// maxQty, and they land in Quantity and ValidQuantity respectively.
        /// </summary>
        public DeviceUIData(byte deviceID, string itemCode, string partNumber, string desc, string details, string protocol,
            Image image, List<double> ia, double iq, double ri, double rLed,
            double gLed, double yLed, Volume volume, DeviceCategory cat, bool isIsolated, bool hasSwitchableIsolator, bool isRemoteLed, bool hasRemoteLed, int numberSEN, int numberMOD,
            uint qty, int maxQty, int internalZoneNum, int networkType, string physicalDevType, bool priorityScan, int zoneRefNum,
            int parameterIndex, int networkZoneNum, int cellNumber, System.Guid deviceHandle, string description2, int ledOperation, int channel, int remoteOpMode, int zoneAddress)
        {

            if (itemCode == "SDX-751E")
            {
                System.Console.WriteLine("ddddd");
            }

            DeviceID = deviceID;
            ItemCode = itemCode;
            PartNumber = partNumber;
            Description = desc;
            Details = details;
            Protocol = protocol;
            Image = image;
            // Stores the caller's list reference, not a copy, so later changes to that list show
            // through Ia.
            Ia = ia;
            Iq = iq;
            Ri = ri;
            RLed = rLed;
            GLed = gLed;
            YLed = yLed;
            Volume = volume;
            Category = cat;
            HasSwitchableIsolator = hasSwitchableIsolator;
            HasRemoteLed = hasRemoteLed;
            IsIsolated = isIsolated;
            IsRemoteLed = isRemoteLed;
            this.NumberSENAddresses = numberSEN;
            this.NumberMODAddresses = numberMOD;
            ValidQuantity = maxQty;
            Quantity = qty;
            InternalZoneNum = internalZoneNum;
            NetworkType = networkType;
            PhysicalDevType = physicalDevType;
            PriorityScan = priorityScan;
            ZoneRefNum = zoneRefNum;
            ParameterIndex = parameterIndex;
            NetworkZoneNum = networkZoneNum;
            CellNumber = cellNumber;
            DeviceHandle = deviceHandle;
            Description2 = description2;
            LEDOperation = ledOperation;
            Channel = channel;
            RemoteOpMode = remoteOpMode;
            ZoneAddress = zoneAddress;
        }

        /// <summary>
        /// Ia, Iq, Ri and the LED values have private setters, so they change only by building a
        /// new instance.
        /// </summary>
        public List<double> Ia { get; private set; }

        public double Iq { get; private set; }

        public double Ri { get; private set; }

        public double RLed { get; private set; }

        public double GLed { get; private set; }

        public double YLed { get; private set; }

        public int NumberSENAddresses
        {
            get;
            set;
        }

        public int NumberMODAddresses
        {
            get;
            set;
        }

        public bool HasSwitchableIsolator { get; private set; }

        public bool HasRemoteLed { get; private set; }


        public byte DeviceID { get; set; }

        /// <summary>
        /// This is settable and is part of Equals, so changing it can change equality with other
        /// devices but never the hash code.
        /// </summary>
        public bool IsIsolated { get; set; }

        public bool IsRemoteLed { get; set; }

        public Volume Volume { get; set; }

        public DeviceCategory Category { get; set; }

        public int InternalZoneNum { get; set; }

        public int ZoneRefNum { get; set; }

        public int CellNumber { get; set; }

        public int LEDOperation { get; set; }

        public int RemoteOpMode { get; set; }

        public int ParameterIndex { get; set; }

        public int NetworkType { get; set; }

        public int NetworkZoneNum { get; set; }

        public System.Guid DeviceHandle { get; set; }

        public int Channel { get; set; }

        public int ZoneAddress { get; set; }

        public bool PriorityScan { get; set; }
        public string Description2 { get; set; }

        public string PhysicalDevType { get; set; }

        /// <summary>
        /// This is a static form of Clone that passes every property of input to the constructor in
        /// the same order. A null input throws NullReferenceException.
        /// </summary>
        public static DeviceUIData Copy(DeviceUIData input)
        {
            return new DeviceUIData(input.DeviceID, input.ItemCode, input.PartNumber, input.Description, input.Details,
                                    input.Protocol, input.Image, input.Ia, input.Iq, input.Ri, input.RLed,
                                    input.GLed, input.YLed, input.Volume, input.Category, input.IsIsolated, input.HasSwitchableIsolator, input.IsRemoteLed, input.HasRemoteLed, input.NumberSENAddresses, input.NumberMODAddresses,
                                    input.Quantity, input.ValidQuantity, input.InternalZoneNum, input.NetworkType, input.PhysicalDevType, input.PriorityScan, input.ZoneRefNum, input.ParameterIndex, input.NetworkZoneNum, input.CellNumber,
                                    input.DeviceHandle, input.Description2, input.LEDOperation, input.Channel, input.RemoteOpMode, input.ZoneAddress);
        }

        /// <summary>
        /// Gives the same result as Copy(this). The Ia list instance is shared between the two
        /// objects, so editing one's list affects the other.
        /// </summary>
        public DeviceUIData Clone()
        {
            return new DeviceUIData(DeviceID, ItemCode, PartNumber, Description, Details, Protocol, Image, Ia, Iq, Ri, RLed, GLed, YLed,
                Volume, Category, IsIsolated, HasSwitchableIsolator, IsRemoteLed, HasRemoteLed, NumberSENAddresses, NumberMODAddresses, Quantity,
                ValidQuantity, InternalZoneNum, NetworkType, PhysicalDevType, PriorityScan, ZoneRefNum, ParameterIndex, NetworkZoneNum, CellNumber,
                DeviceHandle,Description2, LEDOperation, Channel, RemoteOpMode,ZoneAddress);
        }

        public override bool Equals(object obj)
        {
            // Null and objects whose type name is MS.Internal.NamedObject, a WPF-internal type
            // that can't be referenced directly, are unequal without attempting the cast.
            if (obj == null || obj.GetType().ToString() == "MS.Internal.NamedObject")
                return false;
            try
            {
                // A direct cast makes any non-DeviceUIData object throw InvalidCastException,
                // which is caught below and returns false. Subclasses pass the cast.
                DeviceUIData otherDevice = (DeviceUIData)obj;

                // The first mismatch returns false. Quantity, zone, address and electrical values
                // are ignored, so two placements of the same device type compare equal.
                if (this.ItemCode != otherDevice.ItemCode)
                {
                    return false;
                }
                else if (this.IsRemoteLed != otherDevice.IsRemoteLed)
                {
                    return false;
                }
                else if (this.IsIsolated != otherDevice.IsIsolated)
                {
                    return false;
                }
                else if (this.Protocol != otherDevice.Protocol)
                {
                    return false;
                }
                else if (this.Volume != otherDevice.Volume)
                {
                    return false;
                }

                return true; ;
            }
            catch (System.InvalidCastException)
            {
                return false;
            }         
        }

        /// <summary>
        /// Built from the item code alone, which equal devices always share.
        /// </summary>
        public override int GetHashCode()
        {
            // A null ItemCode hashes to 0. Two devices with null item codes can still be equal,
            // because string != treats two nulls as equal.
            return ItemCode == null ? 0 : ItemCode.GetHashCode();
        }
    }
}
