/*
 * Factory contract: it builds a battery item from a panel item, and a panel item from a
 * configuration plus a FirePanel.
 */
using Designer.Model;
using Designer.Model.Interfaces;
using Zaldedor.Tools.LBC.Common.DTOs;

namespace Designer.Services.Interfaces
{
    public interface IItemFactoryService
    {
        BatteryItem CreateBatteryItem(PanelItem panel);

        PanelItem CreatePanelItem(IConfiguration config, FirePanel panel);
    }
}
