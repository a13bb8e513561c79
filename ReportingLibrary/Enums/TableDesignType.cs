/*
 * Keys for ReportStyles.TableDesigns, each naming a DocX table design.
 */
namespace ReportingLibrary.Enums
{
    public enum TableDesignType
    {
        LightGrid,
        ColorfulListAccent1,
        ColorfulShading,
        LightShadingAccent1
    }
}
