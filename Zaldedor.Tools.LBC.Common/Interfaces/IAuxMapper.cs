/*
 * Declares aux item lookups. One returns a single item by code. The other returns a list for a
 * market, language, panel model and risk, with a refreshData flag.
 */
using System.Collections.Generic;
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.LBC.Common.Enums;

namespace Zaldedor.Tools.LBC.Common.Interfaces
{
    public interface IAuxMapper
    {
        AuxBasic GetAuxBasic(string itemCode, Market market, Language language, PanelModel model, int risk);

        List<AuxBasic> GetAux(Market market, Language language, PanelModel model, int risk, bool refreshData);
    }
}
