/*
 * Body text colors for AddParagraph, looked up in ReportStyles.TextColors.
 */
namespace ReportingLibrary.Enums
{
    public enum TextColor
    {
        NormalColor,
        WarningColor,
        ErrorColor,
        HeaderColor,
        SubHeaderColor,
        BlueHighLight,
        RedHighLight
    }
}
