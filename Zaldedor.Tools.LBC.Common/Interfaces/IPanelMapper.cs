/*
 * Declares fire panel lookups for a market and language, either one panel by item code or a list.
 */
using System.Collections.Generic;
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.LBC.Common.Enums;

namespace Zaldedor.Tools.LBC.Common.Interfaces
{
    public interface IPanelMapper
    {
        FirePanel GetPanelBasic(string itemCode, Market market, Language language);

        List<FirePanel> GetPanels(Market market, Language language);
    }
}
