/*
 * Converts model values into the integer or string forms used for stored data, and turns legacy
 * stored values back into model types. Every method is static and independent of the others.
 */
using System;
using System.Globalization;

using Designer.Common;
using Designer.Model;
using Zaldedor.Tools.LBC.Common;

namespace Designer.Services
{
    public static class DBConversion
    {
        /// <summary>
        /// Returns the digit strings "1" and "0", not the words yes and no.
        /// </summary>
        public static string ConvertBoolToYesNo(bool flag)
        {
            return flag ? "1" : "0";
        }

        /// <summary>
        /// Stores the enum's underlying integer, so renumbering CableType changes the stored
        /// values.
        /// </summary>
        public static int ConvertCableTypeToDBFormat(CableType cable)
        {
            return (int)cable;
        }

        public static int ConvertVolumeToDBFormat(Volume volume)
        {
            return (int)volume;
        }

        public static string ConvertLoopIDToDBFormat(LoopID id)
        {
            // The invariant culture keeps the digits independent of the user's locale.
            return ((int)id).ToString(CultureInfo.InvariantCulture);
        }

        public static string ConvertLegacyLoopIDToDBFormat(LoopID id)
        {
            // Legacy IDs are one less than the enum's numeric value, so an enum value of 3 is
            // stored as "2".
            int ret = (int)id;
            ret--;
            return ret.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The legacy area is in square metres and is compared exactly, so only these five doubles
        /// match. Anything else, including 0 or a value carrying rounding error, falls back to 1.5
        /// mm2.
        /// </summary>
        public static Cable ConvertLegacyCSAToCable(double csa)
        {
            if (csa == 0.5e-6)
            {
                return new Cable(CableType.Area05mm2);
            }
            else if (csa == 1.0e-6)
            {
                return new Cable(CableType.Area10mm2);
            }
            else if (csa == 1.5e-6)
            {
                return new Cable(CableType.Area15mm2);
            }
            else if (csa == 2.0e-6)
            {
                return new Cable(CableType.Area20mm2);
            }
            else if (csa == 2.5e-6)
            {
                return new Cable(CableType.Area25mm2);
            }
            else
            {
                return new Cable(CableType.Area15mm2);
            }
        }

        public static Zaldedor.Tools.LBC.Common.LEDBlinkColour ConvertLegacyBlinkColour(bool onOff, byte colour)
        {
            // When blinking is off the colour byte is ignored. Otherwise 0 gives red, 1 gives
            // yellow, and any other byte gives off.
            if(!onOff)
            {
                return Zaldedor.Tools.LBC.Common.LEDBlinkColour.Off;
            }

            switch(colour)
            {
                case 0:
                    return Zaldedor.Tools.LBC.Common.LEDBlinkColour.Red;
                case 1:
                    return Zaldedor.Tools.LBC.Common.LEDBlinkColour.Yellow;
                default:
                    return Zaldedor.Tools.LBC.Common.LEDBlinkColour.Off;
            }
        }

        /* The hundreds digit holds the loop, the remainder holds the deviceID. */
        public static int ConvertDeviceIDToDBFormat(LoopID loopId, int deviceId)
        {
            // For example, LoopThree with deviceId 17 gives 217. Loops stay distinct only while
            // deviceId is below 100. An unlisted LoopID throws with the invalid-loop message.
            switch (loopId)
            {
                case LoopID.LoopOne:
                    return 0 + deviceId;
                case LoopID.LoopTwo:
                    return 100 + deviceId;
                case LoopID.LoopThree:
                    return 200 + deviceId;
                case LoopID.LoopFour:
                    return 300 + deviceId;
                case LoopID.LoopFive:
                    return 400 + deviceId;
                case LoopID.LoopSix:
                    return 500 + deviceId;
                case LoopID.LoopSeven:
                    return 600 + deviceId;
                case LoopID.LoopEight:
                    return 700 + deviceId;
                default:
                    throw new System.ArgumentException(string.Format("{0} {1}", Properties.DisplayText.ErrorMessage_InvalidLoopId, loopId));
            }
        }
    }
}
