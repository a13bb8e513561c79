/*
 * Holds compile-time names of database columns and a default value for most of them, plus one
 * length limit. Names and defaults pair up by prefix, for example CHANNEL_COLUMN with
 * CHANNEL_DEFAULTVALUE. Because these are const, each value is copied into the code that uses it
 * at compile time. Changing one therefore means rebuilding every assembly that references it.
 */
using Zaldedor.Tools.LBC.Common;
using Zaldedor.Tools.LBC.Common.Enums;

namespace Designer.Common
{
    public static class Constants
    {
        // Column Names in Database
        public const string INTERNALZONENUM_COLUMN = "InternalZoneNum";
        public const string NETWORKTYPE_COLUMN = "NetworkType";
        public const string PHYSICALDEVTYPE_COLUMN = "PhysicalDevType";
        public const string PRIORITYSCAN_COLUMN = "PriorityScan";
        public const string ZONEREFNUM_COLUMN = "ZoneRefNum";
        public const string PARAMETERINDEX_COLUMN = "ParameterIndex";
        public const string NETWORKZONENUM_COLUMN = "NetworkZoneNum";
        public const string CELLNUMBER_COLUMN = "CellNumber";
        /// <summary>
        /// DEVICEHANDLE_COLUMN is the only column name here without a matching _DEFAULTVALUE
        /// constant.
        /// </summary>
        public const string DEVICEHANDLE_COLUMN = "DeviceHandle";
        public const string DESCRIPTION2_COLUMN = "Description2";
        public const string LEDOPERATION_COLUMN = "LEDOperation";
        public const string CHANNEL_COLUMN = "Channel";
        public const string REMOTEOPMODE_COLUMN = "RemoteOpMode";
        public const string ZONEADDRESS_COLUMN = "ZoneAddress";
        /// <summary>
        /// DESCRIPTION_COLUMN_MAX_LENGTH, declared at the end of the class as 32, is the only
        /// length limit given here, and by its name it applies to this column.
        /// </summary>
        public const string DESCRIPTION_COLUMN = "Description";

        // Column Default Values
        public const int INTERNALZONENUM_DEFAULTVALUE = 1;
        /// <summary>
        /// The defaults do not share one type: most are int, PHYSICALDEVTYPE, DESCRIPTION2 and
        /// DESCRIPTION are string, and PRIORITYSCAN is bool, so callers must use the type that
        /// matches the column.
        /// </summary>
        public const int NETWORKTYPE_DEFAULTVALUE = 0; 
        public const string PHYSICALDEVTYPE_DEFAULTVALUE = "dummy";
        public const bool PRIORITYSCAN_DEFAULTVALUE = false;
        public const int ZONEREFNUM_DEFAULTVALUE = 0;
        public const int PARAMETERINDEX_DEFAULTVALUE = 0;
        public const int NETWORKZONENUM_DEFAULTVALUE = 0;
        public const int CELLNUMBER_DEFAULTVALUE = 0;
        public const string DESCRIPTION2_DEFAULTVALUE = "dummy";
        public const int LEDOPERATION_DEFAULTVALUE = 0;
        /// <summary>
        /// Channel and InternalZoneNum default to 1, and every other integer default is 0.
        /// </summary>
        public const int CHANNEL_DEFAULTVALUE = 1;
        public const int REMOTEOPMODE_DEFAULTVALUE = 0;
        public const int ZONEADDRESS_DEFAULTVALUE = 0;
        public const string DESCRIPTION_DEFAULTVALUE = "";
        
        // Column Max Table Lengths
        public const int DESCRIPTION_COLUMN_MAX_LENGTH = 32;
    }
}
