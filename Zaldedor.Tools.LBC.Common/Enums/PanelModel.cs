/*
 * Names eleven panel models valued 1 to 11. All takes 0, so an unset PanelModel field reads as
 * All.
 */
namespace Zaldedor.Tools.LBC.Common.Enums
{
    public enum PanelModel
    {
        All = 0,
        ID50 = 1,
        ID60 = 2,
        ID2000 = 3,
        ID3000 = 4,
        ID50_Opal = 5,
        ID60_Opal = 6,
        ID3000_Opal = 7,
        Pearl = 8,
        FB2L = 9,
        XLS80e = 10,
        XLS80e_AP = 11
    }
}
