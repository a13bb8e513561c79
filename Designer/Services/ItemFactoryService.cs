/*
 * Builds panel and battery items, taking their calculators, configuration and settings reader from
 * the injected container. CreatePanelItem passes the factory itself into each new PanelItem.
 * CreateBatteryItem fills a battery item with the batteries that match the given panel's model.
 */
using Designer.Model;
using Designer.Model.Interfaces;
using Designer.Services.Interfaces;
using Zaldedor.Tools.LBC.Common.DTOs;

namespace Designer.Services
{
    public class ItemFactoryService : IItemFactoryService
    {
        private readonly IUnityReplacement _container;

        public ItemFactoryService(IUnityReplacement container)
        {
            _container = container;
        }
        public BatteryItem CreateBatteryItem(PanelItem panel)
        {
            var batteryMapper = _container.ItemBatteryMapper;
            var config = _container.ItemConfiguration;
            var calcService = _container.ItemLbCalculatorService;
            var settings = _container.ItemSettingsReader;
            // The battery choices depend on the market and language from the settings and on the
            // panel's model.
            var batteryList = batteryMapper.GetBatteries(settings.Market, settings.Language, panel.Model, true);
            return new BatteryItem(config, calcService, batteryList);
        }

        public PanelItem CreatePanelItem(IConfiguration config, FirePanel panel)
        {
            var calcService = _container.ItemLbCalculatorService;
            var loopCalculator = _container.ItemLoopCalculator;
            var settingsReader = _container.ItemSettingsReader;
            // The configuration is assigned before the calculator is handed to the new panel item.
            loopCalculator.AssignNewConfig(config);
            return new PanelItem(panel, settingsReader, loopCalculator, calcService, this);
        }
    }
}
