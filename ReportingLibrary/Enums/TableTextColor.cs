/*
 * Cell text colors for AddTable, looked up in ReportStyles.TableTextColors.
 */
namespace ReportingLibrary.Enums
{
    public enum TableTextColor
    {
        NormalColor,
        WarningColor,
        ErrorColor
    }
}
