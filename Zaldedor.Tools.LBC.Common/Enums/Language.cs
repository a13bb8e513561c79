/*
 * Names seven languages, each pinned to an explicit value from 0 to 6.
 */
namespace Zaldedor.Tools.LBC.Common.Enums
{
    public enum Language
    {
        English = 0,
        Dutch = 1,
        French = 2,
        German = 3,
        Italian = 4,
        Spanish = 5,
        Swedish = 6
    }
}
