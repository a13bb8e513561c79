/*
 * Carries one device's display values, with category and volume already held as text, set once
 * through the constructor and read-only from outside. Equals checks the properties in turn and
 * stops at the first difference.
 */
using System.Drawing;

namespace Zaldedor.Tools.LBC.Common.DTOs
{
    /// <summary>
    /// Display-oriented device data. Category and Volume are held as text.
    /// </summary>
    public class DeviceInfo
    {
        public string ItemCode { get; private set; }
        public string Description { get; private set; }
        public string Details { get; private set; }
        public string Category { get; private set; }
        public Image Image { get; private set; }
        public bool IsCLIP { get; private set; }
        public bool IsolatorSwitchable { get; private set; }
        public bool RemoteLEDSupported { get; private set; }
        public bool IsolatorOn { get; private set; }
        public bool RemoteLEDUsed { get; private set; }
        public string Volume { get; private set; }


        /// <summary>
        /// The parameter order differs from the property order: isClip comes before
        /// isolatorSwitchable.
        /// </summary>
        public DeviceInfo(string itemCode, string description, string details, string category, Image image, bool isClip, bool isolatorSwitchable,
            bool remoteLedSupported, bool isolatorOn, bool remoteLedUsed, string volume)
        {
            // Each argument is stored as given, with no null or format checks, so a null image or
            // volume is kept.
            ItemCode = itemCode;
            Description = description;
            Details = details;
            Category = category;
            Image = image;
            IsCLIP = isClip;
            IsolatorSwitchable = isolatorSwitchable;
            RemoteLEDSupported = remoteLedSupported;
            IsolatorOn = isolatorOn;
            RemoteLEDUsed = remoteLedUsed;
            Volume = volume;
        }

        /// <summary>
        /// Category is left out of the comparison. Image is compared by reference.
        /// </summary>
        public override bool Equals(object obj)
        {
            // The as cast yields null both for a null argument and for an object of another type,
            // so either case returns false. An instance of a derived class passes the cast.
            var info = obj as DeviceInfo;
            if (info == null) return false;
            if (ItemCode != info.ItemCode) return false;
            if (Description != info.Description) return false;
            if (Details != info.Details) return false;
            if (Image != info.Image) return false;
            if (IsCLIP != info.IsCLIP) return false;
            if (IsolatorSwitchable != info.IsolatorSwitchable) return false;
            if (RemoteLEDSupported != info.RemoteLEDSupported) return false;
            if (IsolatorOn != info.IsolatorOn) return false;
            if (RemoteLEDUsed != info.RemoteLEDUsed) return false;
            // Volume is text, so == does an ordinal, case-sensitive comparison, and "Low" and
            // "low" are unequal.
            if (Volume != info.Volume) return false;

            // Reaching here means all ten compared properties matched, so two objects that differ
            // only in Category count as equal.
            return true;
        }
    }
}
