/*
 * Names the eight device categories, from Detectors through FET.
 */
namespace Zaldedor.Tools.LBC.Common
{
    public enum DeviceCategory
    {
        Detectors,
        CallPoints,
        Sounders,
        SounderStrobes,
        Strobes,
        Modules,
        Isolator,
        FET
    }
}
