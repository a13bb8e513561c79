/*
 * Holds one table cell's text with its bold-or-normal formatting and text color; shorter
 * constructors chain down, defaulting to not bold and normal color.
 */
using System;

using ReportingLibrary.Enums;

namespace ReportingLibrary.HelperClasses
{
    public class TableCell
    {
        #region Properties
        public String CellContents { get; set; }
        public TableTextCellFormatting CellFormatting { get; set; }
        public TableTextColor CellForeground { get; set; }
        #endregion

        #region Constructor
        public TableCell(String value)
            : this(value, false)
        {
        }

        public TableCell(String value, Boolean isBold)
            : this(value, isBold, TableTextColor.NormalColor)
        {
        }

        public TableCell(String value, Boolean isBold, TableTextColor cellColor)
        {
            CellContents = value;
            // The flag maps only to Bold or Normal; other formatting values can be set only
            // through the property afterwards.
            CellFormatting = isBold ? TableTextCellFormatting.Bold : TableTextCellFormatting.Normal;
            CellForeground = cellColor;
        }
        #endregion
    }
}
