/*
 * Per-cell weight in AddTable; Bold makes that cell's paragraph bold.
 */
namespace ReportingLibrary.Enums
{
    public enum TableTextCellFormatting
    {
        Normal,
        Bold
    }
}
