/*
 * Declares battery lookups. One returns a single battery by item code. The other returns a list
 * for a market, language and panel model, with a refreshData flag.
 */
using System.Collections.Generic;
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.LBC.Common.Enums;

namespace Zaldedor.Tools.LBC.Common.Interfaces
{
    public interface IBatteryMapper
    {
        BatteryBasic GetBattery(string itemCode, Market market, Language language, PanelModel model);

        List<BatteryBasic> GetBatteries(Market market, Language language, PanelModel model, bool refreshData);
    }
}
