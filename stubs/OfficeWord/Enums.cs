// Stands in for the Wd* enumerations of Microsoft.Office.Interop.Word that the Word report uses,
// with Word's own values.
namespace Microsoft.Office.Interop.Word
{
    public enum WdHeaderFooterIndex
    {
        wdHeaderFooterPrimary = 1
    }

    public enum WdBuiltinStyle
    {
        wdStyleStrong = -35
    }

    /// <summary>
    /// Colours are 0x00BBGGRR values; the report casts its own integers to this type.
    /// </summary>
    public enum WdColor
    {
        wdColorAutomatic = -16777216
    }

    public enum WdCollapseDirection
    {
        wdCollapseEnd = 0
    }

    public enum WdDefaultTableBehavior
    {
        wdWord9TableBehavior = 1
    }

    public enum WdAutoFitBehavior
    {
        wdAutoFitWindow = 2
    }

    public enum WdBreakType
    {
        wdPageBreak = 7
    }
}
