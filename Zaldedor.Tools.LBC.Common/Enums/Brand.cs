/*
 * Names three brands; with no explicit values they run 0 to 2 in declaration order.
 */
namespace Zaldedor.Tools.LBC.Common.Enums
{
    public enum Brand
    {
        Zaldedor,
        Honeywell,
        BPS
    }
}
