/*
 * Declares a lookup of one booster device by item code, panel, market and risk.
 */
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.LBC.Common.Enums;

namespace Zaldedor.Tools.LBC.Common.Interfaces
{
    public interface IBoosterMapper
    {
        /// <summary>
        /// Panel comes before market here, so keep argument order in mind.
        /// </summary>
        BoosterDevice GetBooster(string itemCode, PanelModel panel, Market market, int risk);
    }
}
