/*
 * Chooses which header or footer AddHeader and AddFooter write to; All writes the odd one.
 */
namespace ReportingLibrary.Enums
{
    public enum DocumentHeadingType
    {
        First,
        Odd,
        Even,
        All
    }
}
