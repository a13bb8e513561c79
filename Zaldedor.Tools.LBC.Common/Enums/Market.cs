/*
 * Names six markets, each pinned to an explicit value from 0 to 5.
 */
namespace Zaldedor.Tools.LBC.Common.Enums
{
    public enum Market
    {
        UK = 0,
        Benelux = 1,
        Germany = 2,
        Italy = 3,
        Spain = 4,
        Nordic = 5,
    }
}
