/*
 * Enums for a three-way dialog answer and for a brand choice.
 */
namespace Zaldedor.Tools.Common.Enums
{
    public enum YesNoCancel
    {
        Yes,        
        No,
        Cancel
    }

    public enum Brand
    {
        Zaldedor,
        Honeywell,
        ELLERA
    };
}
