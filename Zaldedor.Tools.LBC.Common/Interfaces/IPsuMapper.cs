/*
 * Declares power supply lookups. One returns a single unit by item code. The other returns a list
 * for a market, language and panel, with a refreshData flag.
 */
using System.Collections.Generic;
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.LBC.Common.Enums;

namespace Zaldedor.Tools.LBC.Common.Interfaces
{
    public interface IPsuMapper
    { 
        PsuBasic GetPsuBasic(string itemcode, Market market, Language language, PanelModel panel);

        List<PsuBasic> GetPsus(Market market, Language language, PanelModel panel, bool refreshData);
    }
}
