/*
 * Holds one loop device's catalogue and configuration values, set once through the constructor and
 * read-only from outside the class. Equals walks the properties in turn and returns false at the
 * first mismatch. It compares doubles exactly, and compares the alarm-current list first by
 * presence, then by count, then element by element. ToString builds a short label from the item
 * code, the first three alarm currents and the quiescent current.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Zaldedor.Tools.LBC.Common.DTOs
{
    /// <summary>
    /// Loop device catalogue data together with its configuration: isolator and remote LED state,
    /// volume, address counts, and currents in milliamps.
    /// </summary>
    public class DeviceBasic
    {
        public string ItemCode { get; private set; }
        public string PartNumber { get; private set; }
        public string Description { get; private set; }
        public string Details { get; private set; }
        public int ValidQuantity { get; private set; }
        public DeviceCategory Category { get; private set; }
        public string Protocol { get; private set; }
        public Image Image { get; private set; }
        public bool IsolatorSwitchable { get; private set; }
        public bool RemoteLEDSupported { get; private set; }
        public int NumberAddressesMOD { get; private set; }
        public int NumberAddressesSEN { get; private set; }
        public bool IsolatorOn { get; private set; }
        public bool RemoteLEDUsed { get; private set; }
        public Volume Volume { get; private set; }
        public bool IsCLIP { get; private set; }
        public bool IsModule { get; private set; }
        /// <summary>
        /// Alarm current values held in milliamps. ToString reads indexes 0 to 2.
        /// </summary>
        public List<double> Ia_mA { get; private set; }
        public double Iq_mA { get; private set; }
        public double Ri_Ohms { get; private set; }
        public double RLed_mA { get; private set; }
        public double GLed_mA { get; private set; }
        public double YLed_mA { get; private set; }


        /// <summary>
        /// Arguments are not checked, so nulls and out-of-range values are stored as given. The
        /// ia_MA list is kept by reference, so later changes made by the caller show through Ia_mA
        /// and change what Equals and ToString see. The LED arguments carry no unit suffix but fill
        /// the _mA properties.
        /// </summary>
        public DeviceBasic(string itemCode, string partNumber, string description, string details, int validQuantity, DeviceCategory category, Volume volume, string protocol, Image image, bool isolatorSwitchable,
            bool remoteLedSupported, int numberAddressesMod, int numberAddressesSen, bool isolatorOn, bool remoteLedUsed, bool isClip, bool isModule, List<double> ia_MA, double iq_MA, double riOhms, double rLed, double gLed, double yLed)
        {
            ItemCode = itemCode;
            PartNumber = partNumber;
            Description = description;
            Details = details;
            ValidQuantity = validQuantity;
            Category = category;
            Protocol = protocol;
            Image = image;
            IsCLIP = isClip;
            IsolatorSwitchable = isolatorSwitchable;
            RemoteLEDSupported = remoteLedSupported;
            NumberAddressesMOD = numberAddressesMod;
            NumberAddressesSEN = numberAddressesSen;
            IsolatorOn = isolatorOn;
            RemoteLEDUsed = remoteLedUsed;
            Volume = volume;
            IsModule = isModule;
            Ia_mA = ia_MA;
            Iq_mA = iq_MA;
            Ri_Ohms = riOhms;
            RLed_mA = rLed;
            GLed_mA = gLed;
            YLed_mA = yLed;
        }

        /// <summary>
        /// Compares the fields by value. Image is compared by reference, and PartNumber takes no
        /// part in the comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            var info = obj as DeviceBasic;
            if (info == null) return false;
            if (ItemCode != info.ItemCode) return false;
            if (Description != info.Description) return false;
            if (Details != info.Details) return false;
            if (ValidQuantity != info.ValidQuantity) return false;
            if (Category != info.Category) return false;
            if (Volume != info.Volume) return false;
            if (Protocol != info.Protocol) return false;
            if (Image != info.Image) return false;
            if (IsCLIP != info.IsCLIP) return false;
            if (IsolatorSwitchable != info.IsolatorSwitchable) return false;
            if (RemoteLEDSupported != info.RemoteLEDSupported) return false;
            if (NumberAddressesMOD != info.NumberAddressesMOD) return false;
            if (NumberAddressesSEN != info.NumberAddressesSEN) return false;
            if (IsolatorOn != info.IsolatorOn) return false;
            if (RemoteLEDUsed != info.RemoteLEDUsed) return false;
            if (Volume != info.Volume) return false;
            if (IsModule != info.IsModule) return false;
            // The objects are unequal if only one of them has alarm currents.
            if ((Ia_mA == null) != (info.Ia_mA == null)) return false;
            // The scalar currents and the resistance use exact double equality, so a stored value
            // of 0.1 + 0.2 does not equal 0.3 and the devices compare unequal.
            if (Iq_mA != info.Iq_mA) return false;
            if (Ri_Ohms != info.Ri_Ohms) return false;
            if (RLed_mA != info.RLed_mA) return false;
            if (GLed_mA != info.GLed_mA) return false;
            if (YLed_mA != info.YLed_mA) return false;
            // This is reached only when both lists are null or both are present. When both are
            // null the element check is skipped, and the devices can still be equal.
            if (Ia_mA != null && info.Ia_mA != null)
            {
                // This count check must stay before the element comparison. The lambda indexes
                // info.Ia_mA with this list's positions and would throw if the other list were
                // shorter.
                if (Ia_mA.Count != info.Ia_mA.Count) return false;
                // Compares the alarm currents position by position. The counts have already been
                // checked as equal.
                if (Ia_mA.Where((t, i) => t != info.Ia_mA[i]).Any()) return false;
            }
            return true;
        }

        /// <summary>
        /// Formats the first three alarm currents, so it needs at least three entries in Ia_mA.
        /// </summary>
        public override string ToString()
        {
            // With ItemCode "A1", Ia_mA [1.5, 2, 3] and Iq_mA 0.2 this gives "A1, Ia: 1.5, 2, 3,
            // Iq: 0.2". Entries past index 2 are not shown, and numbers follow the current
            // culture's format. A null list throws NullReferenceException, and a list shorter than
            // three throws ArgumentOutOfRangeException.
            return string.Format("{0}, Ia: {1}, {2}, {3}, Iq: {4}", ItemCode, Ia_mA[0], Ia_mA[1], Ia_mA[2], Iq_mA);
        }
    }
}
