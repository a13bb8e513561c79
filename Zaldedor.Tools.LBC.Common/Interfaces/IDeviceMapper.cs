/*
 * Declares device lookups alongside an exposed IDbCommand and connection string. Devices come back
 * as DeviceInfo lists, as DeviceBasic lists filtered by risk and tone, or as single DeviceBasic
 * items by code.
 */
using System.Collections.Generic;
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.LBC.Common.Enums;
using System.Data;

namespace Zaldedor.Tools.LBC.Common.Interfaces
{
    public interface IDeviceMapper
    {
        IDbCommand Command { get; }

        string Connection { get; }

        List<DeviceInfo> GetDevices(Market market, PanelModel panel, Language language);

        List<DeviceBasic> GetDevices(Market market, PanelModel panel, Language language, int risk, int tone, bool refreshData);

        List<DeviceBasic> GetNewDevices(Market market, PanelModel panel, Language language, int risk, int tone);

        DeviceBasic GetDeviceBasic(string itemCode, Market market, PanelModel panel, int risk);

        /// <summary>
        /// This overload takes tone before risk. Swapped int arguments still compile, so check the
        /// order at call sites.
        /// </summary>
        DeviceBasic GetDeviceBasic(string itemCode, Market market, PanelModel panel, int tone, int risk);
    }
}
