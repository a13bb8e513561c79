/*
 * Names four volume levels valued 0 to 3, with Na as the default.
 */
namespace Zaldedor.Tools.LBC.Common
{
    public enum Volume
    {
        Na,
        Low,
        Med,
        High
    }
}
