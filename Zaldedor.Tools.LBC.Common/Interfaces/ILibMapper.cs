/*
 * Declares library item lookups, one item by code or a list with a refreshData flag.
 */
using System.Collections.Generic;
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.LBC.Common.Enums;

namespace Zaldedor.Tools.LBC.Common.Interfaces
{
    public interface ILibMapper
    {
        /// <summary>
        /// Panel precedes language here but follows it in GetLibs, so watch the argument order.
        /// </summary>
        LibBasic GetLibBasic(string itemCode, Market market, PanelModel panel, Language language, int risk);

        List<LibBasic> GetLibs(Market market, Language language, PanelModel panel, int risk, bool refreshData);
    }
}
