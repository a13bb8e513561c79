/*
 * Loads loop-device rows for the configured brand from one joined query, keeps only those enabled
 * for the current market and panel, and caches them by item code. It then turns the rows into
 * DeviceInfo or DeviceBasic values. Each public call first stores market and panel in fields that
 * GenerateQuery and the lookup helpers read; all but the GetDeviceBasic overloads also store
 * language. _loadedFor records which market and panel the cached rows belong to. The
 * GetDeviceBasic overloads and the cached GetDevices overload reload only when that pair differs
 * or the cache is empty, while GetDevices(market, panel, language) and GetNewDevices always
 * reload. Currents and impedances are reduced to single values by the risk calculator.
 * Sounder-type rows can instead take their currents from the sounder mapper for a given tone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Zaldedor.Tools.LBC.Common.Interfaces;
using Zaldedor.Tools.LBC.Calculations;
using Zaldedor.Tools.LBC.Common.Enums;
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.Services.DAO;
using Zaldedor.Tools.Services.DAO.DTOs;
using Zaldedor.Tools.LBC.Common.ExtensionMethods;
using System.Diagnostics;
using System.Windows.Forms;

namespace Zaldedor.Tools.LBC.Common.Mappers
{
    public class DeviceMapper : BaseMapper, IDeviceMapper
    {
        /// <summary>
        /// Converted results of the last list-building call. Every reload empties it, and the
        /// cached GetDevices overload treats an empty list as having no cache.
        /// </summary>
        private List<DeviceBasic> _cachedDevices = new List<DeviceBasic>();
        /// <summary>
        /// Rows of the current load, keyed by item code. It is readonly, so it is cleared in place
        /// rather than replaced. A Count of zero is read by the callers as "not loaded".
        /// </summary>
        private readonly Dictionary<string, DeviceData> _cachedDeviceData = new Dictionary<string, DeviceData>();

        #region IDeviceMapper members

        private Market _market;
        private Language _language;
        private PanelModel _panelModel;
        /// <summary>
        /// Market and panel that the cached rows were loaded for. The tuple is compared with the
        /// current fields to decide on a reload, and it holds the default pair until the first
        /// load.
        /// </summary>
        private (Market, PanelModel) _loadedFor;
        private readonly IItsDao _dao;
        private readonly Brand _brand;
        private readonly ISounderMapper _sndMapper;
        private readonly IPictureLoader _imageLoader;
        private readonly ILBCalculatorService _riskCalculator;

        /// <summary>
        /// Gets a list of <c>DeviceInfo</c> objects for a specific market, language that are compatible with a panel model.
        /// </summary>
        public List<DeviceInfo> GetDevices(Market market, PanelModel panel, Language language)
        {
            _market = market;
            _panelModel = panel;
            _language = language;
            // Reloads on every call, so each call costs a query. It also empties _cachedDevices,
            // which makes the next cached GetDevices call rebuild its list.
            LoadDeviceData();
            // Every cached row is returned; LoadDeviceData keeps only the rows of this market and
            // panel.
            return _cachedDeviceData.ToList().Select(ConvertToDeviceInfo).ToList();
        }

        /// <summary>
        /// Gets device information for a specific market, language and panel model.
        /// It also includes the gathering of voltage consumption data for a pair of tolerance values.
        /// </summary>
        /// <param name="market">Market</param>
        /// <param name="panel">Panel Model</param>
        /// <param name="language">Language</param>
        /// <param name="refreshData">Indicates if data should be refreshed based on changes on database table.</param>
        /// <returns>A list of <c>DeviceBasic</c> objects for all compatible devices.</returns>
        public List<DeviceBasic> GetDevices(Market market, PanelModel panel, Language language, int risk, int tone, bool refreshData)
        {
            _market = market;
            _panelModel = panel;
            _language = language;
            // The cached list is returned as is, even if risk or tone differ from the call that
            // built it, but not for another market or panel. Pass refreshData to rebuild it.
            if (_cachedDevices != null && _cachedDevices.Count != 0 && !refreshData && _loadedFor == (_market, _panelModel))
            {
                return _cachedDevices;
            }

            // LoadDeviceData throws SystemException when the query returns no rows, so an empty
            // device list is never returned from here.
            LoadDeviceData();

            // ToList here is the LBCExtensionMethods extension that yields the DeviceData values; it
            // is not the LINQ ToList over key/value pairs.
            List<DeviceData> devList = _cachedDeviceData.ToList();

            _cachedDevices = new List<DeviceBasic>();
            foreach (var deviceData in devList)
            {
                _cachedDevices.Add(ConvertToDeviceBasic(deviceData, risk, tone));
            }
            return _cachedDevices;
        }

        /// <param name="market">Market to filter on.</param>
        /// <param name="panel">Panel Model to filter on.</param>
        /// <param name="language">Language to filter on.</param>
        public List<DeviceBasic> GetNewDevices(Market market, PanelModel panel, Language language, int risk, int tone)
        {
            // Does the same as the cached GetDevices overload with refreshData set to true. It
            // always reloads and rebuilds _cachedDevices for the given risk and tone.
            _market = market;
            _panelModel = panel;
            _language = language;

            LoadDeviceData();

            List<DeviceData> devList = _cachedDeviceData.ToList();

            _cachedDevices = new List<DeviceBasic>();
            foreach (var deviceData in devList)
            {
                _cachedDevices.Add(ConvertToDeviceBasic(deviceData, risk, tone));
            }
            return _cachedDevices;
        }

        /// <summary>
        /// Returns null when there is no DAO. The command text is the fixed literal given here, not
        /// the output of GenerateQuery.
        /// </summary>
        public System.Data.IDbCommand Command { get { return _dao?.GetDbCommand("query"); } }
        /// <summary>
        /// Returns an empty string rather than null when no DAO is set.
        /// </summary>
        public string Connection { get { return _dao == null ? string.Empty : _dao.ConnectionString; } }


        /// <summary>
        /// No language is passed here, so descriptions and details use the _language left by the
        /// last call that set it. Risk is the fourth argument; the five-argument overload takes
        /// tone before risk.
        /// </summary>
        public DeviceBasic GetDeviceBasic(string itemCode, Market market, PanelModel panel, int risk)
        {
            _market = market;
            _panelModel = panel;

            #region second guarded attempt

            try
            {
                // Try again to load data (desparate measure), or load for another market or panel
                if (_cachedDeviceData == null || _cachedDeviceData.Count == 0 || _loadedFor != (_market, _panelModel))
                    LoadDeviceData();

                if (_cachedDeviceData.Count == 0) return null;

                // See if result is in cache
                DeviceData deviceData = TryToFind(itemCode);

                // convert and return
                if (deviceData != null) return ConvertToDeviceBasic(deviceData, risk);
            }
            catch (Exception e)
            {
                // A failure is shown in two message boxes, one naming this overload and one with
                // the exception text. It is then rethrown, so the caller still receives it.
                MessageBox.Show("Error @ GetDeviceBasic(itemCode, market, panel, risk)");
                MessageBox.Show(e.Message);
                throw;
            }

            #endregion

            // Reached when the item code is not among the loaded rows. No reload is tried for the
            // same market and panel, so an item added to the database after the load stays unseen
            // until another reload.
            return null;
        }

        /// <summary>
        /// Gets a device information providing both current and voltage drop results.
        /// </summary>
        public DeviceBasic GetDeviceBasic(string itemCode, Market market, PanelModel panel, int tone, int risk)
        {
            // Follows the same flow as the four-argument overload, but uses the tone-aware
            // conversion, so sounder rows can get per-volume currents. Here tone comes before
            // risk.
            _market = market;
            _panelModel = panel;

            #region second guarded attempt

            try
            {
                // Try again to load data (desparate measure), or load for another market or panel
                if (_cachedDeviceData == null || _cachedDeviceData.Count == 0 || _loadedFor != (_market, _panelModel))
                    LoadDeviceData();

                if (_cachedDeviceData.Count == 0) return null;

                // See if result is in cache
                DeviceData deviceData = TryToFind(itemCode);

                // convert and return
                if (deviceData != null) return ConvertToDeviceBasic(deviceData, risk, tone);
            }
            catch (System.Exception e)
            {
                MessageBox.Show("Error @ GetDeviceBasic(itemCode, market, panel, tone, risk)");
                MessageBox.Show(e.Message);
                throw;
            }

            #endregion

            return null;
        }

        #endregion

        #region class plumbing

        /// <summary>
        /// The sounder mapper is used only for SND, SRB and SSB rows. The picture loader is called
        /// for each converted row's image.
        /// </summary>
        public DeviceMapper(IItsDao dao, Brand brand, ISounderMapper sndMapper, IPictureLoader picLoader, ILBCalculatorService riskCalculator)
        {
            this._dao = dao;
            this._brand = brand;
            this._sndMapper = sndMapper;
            this._imageLoader = picLoader;
            this._riskCalculator = riskCalculator;
        }

        private void LoadDeviceData()
        {
            // The converted list and the rows are dropped before loading, so a reload drops any
            // DeviceBasic values built for an earlier risk or tone, and rows of an earlier market or
            // panel. A list already returned to a caller is left as it is.
            _cachedDevices = new List<DeviceBasic>();
            _cachedDeviceData.Clear();
            // _loadedFor is set before the query runs. If the query throws, the cache stays empty,
            // and the empty-cache checks make the next call query again.
            _loadedFor = (_market, _panelModel);
            string query = GenerateQuery();
            IDbCommand command = _dao.GetDbCommand(query);
            // As in BoosterMapper, a query failure here propagates. An empty result throws.
            List<DeviceData> devList = _dao.GetList<DeviceData>(command);
            // An empty result throws after the cache was already cleared, which leaves both caches
            // empty.
            if (devList.Count == 0)
                throw new SystemException("No Loop Device information found in database");

            foreach (DeviceData item in devList)
            {
                // If the joins return several rows for one item code, for example through the
                // image join, only the first row is kept.
                Store(item.ItemCode, item);

            }
        }
        #endregion

        #region helpers

        /// <summary>
        /// Builds SQL from the brand code and the market and panel constraints of BaseMapper,
        /// applied to aliases T2 and T3. An item missing from any inner-joined table is left out.
        /// The image join is a LEFT JOIN, so ImagePath may be null.
        /// </summary>
        private string GenerateQuery()
        {
            int brand = GetBrandCodeToFilterOn(_brand);
            string marketConstraint = GenerateMarketConstraint(_market, "T2");
            string panelConstraint = GeneratePanelModelConstraint(_panelModel, "T3");
            string query = "SELECT T1.ItemCode,T1.Protocol,T1.Category,T1.IsolatorSwitchable,T1.SupportsRemoteLED,T1.NumberOfAddressesMOD," +
                "T1.NumberOfAddressesSEN,T1.QuiescentCurrentTypical,T1.QuiescentCurrentWorst,T1.AlarmCurrentTypical,T1.AlarmCurrentWorst," +
                "T1.InternalRedLEDCurrentTypical,T1.InternalRedLEDCurrentWorst,T1.InternalGreenLEDCurrentTypical,T1.InternalGreenLEDCurrentWorst," +
                "T1.InternalYellowLEDCurrentTypical,T1.InternalYellowLEDCurrentWorst,T1.IsolatorImpedanceTypical,T1.IsolatorImpedanceWorst,T1.ValidQuantity, " +
                "T2.Enabled_UK, T2.Enabled_BE, T2.Enabled_DE, T2.Enabled_ESP, T2.Enabled_IT, T2.Enabled_NOR, " +
                "T3.IsID50Compatible, T3.IsID60Compatible, T3.IsID2000Compatible, T3.IsID3000Compatible, T3.IsPearlCompatible, " +
                "T4.Description_UK, T4.Description_FR, T4.Description_NL, T4.Description_DE, T4.Description_ESP, T4.Description_SWE, T4.Description_IT, " +
                "T4.Details_UK, T4.Details_FR, T4.Details_NL, T4.Details_DE, T4.Details_ESP, T4.Details_SWE, T4.Details_IT, " +
                "T5.PartNumber_UK, T5.PartNumber_BE, T5.PartNumber_DE, T5.PartNumber_IT, T5.PartNumber_ESP, T5.PartNumber_NOR, " +
                "T6.ImagePath " +
                "FROM ((((( tblEquipment AS T1 " +
                "INNER JOIN tblBrandToItemCode AS B ON T1.ItemCode = B.itemCode) " +
                "INNER JOIN tblMarketAvailability AS T2 ON T1.ItemCode = T2.ItemCode) " +
                "INNER JOIN tblPanelCompatability AS T3 ON T1.ItemCode = T3.ItemCode) " +
                "INNER JOIN tblDescriptions AS T4 ON T1.ItemCode = T4.ItemCode) " +
                "INNER JOIN tblPartNumbers AS T5 ON T1.ItemCode = T5.ItemCode) " +
                "LEFT JOIN  tblImageLocations AS T6 ON T1.ItemCode = T6.ItemCode " +
                $"WHERE B.Brand = {brand} AND {marketConstraint} AND {panelConstraint}";
            Console.WriteLine(query);
            return query;
        }

        private DeviceData TryToFind(string itemCode)
        {
            if (!_cachedDeviceData.ContainsKey(itemCode))
                return null;

            return _cachedDeviceData[itemCode];
        }

        private void Store(string itemCode, DeviceData entity)
        {
            if (!_cachedDeviceData.ContainsKey(itemCode))
                _cachedDeviceData.Add(itemCode, entity);
        }

        /// <summary>
        /// Gives every category a one-entry current list holding the alarm-current tolerance, with
        /// no sounder lookup. The last two flags are true only for protocol "CLIP" and category
        /// "MOD".
        /// </summary>
        private DeviceBasic ConvertToDeviceBasic(DeviceData data, int risk)
        {

            var currs = new List<double>() {
                _riskCalculator.GetTolerance(risk, data.AlarmCurrentTypical, data.AlarmCurrentWorst),
            };

            return new DeviceBasic(data.ItemCode, LookUpPartNumber(data, _market), LookUpDescription(data, _language),
                LookUpDetails(data, _language), data.ValidQuantity, LookUpCategory(data.Category), Volume.Na, data.Protocol,
                _imageLoader.GetImage(data.ImagePath), data.IsolatorSwitchable, data.SupportsRemoteLED, data.NumberOfAddressesMOD,
                data.NumberOfAddressesSEN, false, false, data.Protocol == "CLIP", data.Category == "MOD",
                currs,
                _riskCalculator.GetTolerance(risk, data.QuiescentCurrentTypical, data.QuiescentCurrentWorst),
                _riskCalculator.GetTolerance(risk, data.IsolatorImpedanceTypical, data.IsolatorImpedanceWorst),
                _riskCalculator.GetTolerance(risk, data.InternalRedLEDCurrentTypical, data.InternalRedLEDCurrentWorst),
                _riskCalculator.GetTolerance(risk, data.InternalGreenLEDCurrentTypical, data.InternalGreenLEDCurrentWorst),
                _riskCalculator.GetTolerance(risk, data.InternalYellowLEDCurrentTypical, data.InternalYellowLEDCurrentWorst));
        }

        private DeviceBasic ConvertToDeviceBasic(DeviceData data, int risk, int tone)
        {
            var currs = new List<double>();

            // Only these three category codes consult the sounder mapper. For example, an "SRB"
            // row with tone 3 gets three currents (low, medium, high) if GetAV returns a match,
            // and otherwise only the alarm current.
            if (data.Category == "SND" || data.Category == "SRB" || data.Category == "SSB")
            {
                SounderBasic snd = _sndMapper.GetAV(data.ItemCode, tone);
                if (snd != null)
                {
                    currs = new List<double>
                    {
                        _riskCalculator.GetTolerance(risk,snd.LowVolTypical,snd.LowVolWorst),
                        _riskCalculator.GetTolerance(risk,snd.MedVolTypical,snd.MedVolWorst),
                        _riskCalculator.GetTolerance(risk,snd.HighVolTypical,snd.HighVolWorst)
                    };
                }
                else
                {
                    // A sounder code with no sounder data for this tone falls back to the same
                    // single alarm current as other categories.
                    currs.Add(_riskCalculator.GetTolerance(risk, data.AlarmCurrentTypical, data.AlarmCurrentWorst));
                }
            }
            else
            {
                currs.Add(_riskCalculator.GetTolerance(risk, data.AlarmCurrentTypical, data.AlarmCurrentWorst));
            }

            return new DeviceBasic(data.ItemCode, LookUpPartNumber(data, _market), LookUpDescription(data, _language),
                LookUpDetails(data, _language), data.ValidQuantity, LookUpCategory(data.Category), Volume.Na, data.Protocol,
                _imageLoader.GetImage(data.ImagePath), data.IsolatorSwitchable, data.SupportsRemoteLED, data.NumberOfAddressesMOD,
                data.NumberOfAddressesSEN, false, false, data.Protocol == "CLIP", data.Category == "MOD",
                currs,
                _riskCalculator.GetTolerance(risk, data.QuiescentCurrentTypical, data.QuiescentCurrentWorst),
                _riskCalculator.GetTolerance(risk, data.IsolatorImpedanceTypical, data.IsolatorImpedanceWorst),
                _riskCalculator.GetTolerance(risk, data.InternalRedLEDCurrentTypical, data.InternalRedLEDCurrentWorst),
                _riskCalculator.GetTolerance(risk, data.InternalGreenLEDCurrentTypical, data.InternalGreenLEDCurrentWorst),
                _riskCalculator.GetTolerance(risk, data.InternalYellowLEDCurrentTypical, data.InternalYellowLEDCurrentWorst));
        }


        /// <summary>
        /// The category is passed on as the raw code and not through LookUpCategory, so an unknown
        /// category does not throw on this path.
        /// </summary>
        private DeviceInfo ConvertToDeviceInfo(DeviceData data)
        {
            // Always traces the UK text, whatever _language is.
            Trace.WriteLine("Convert to info: " + data.ItemCode + ", " + data.Description_UK + ", " + data.Details_UK);
            return new DeviceInfo(
                data.ItemCode,
                LookUpDescription(data, _language),
                LookUpDetails(data, _language),
                data.Category,
                _imageLoader.GetImage(data.ImagePath),
                data.Protocol == "CLIP",
                data.IsolatorSwitchable,
                data.SupportsRemoteLED,
                false, // MB specific only
                false, //2D
                "NA");
        }

        /// <summary>
        /// Maps the database category codes to DeviceCategory values. It is used only by the
        /// DeviceBasic conversions.
        /// </summary>
        private DeviceCategory LookUpCategory(string cat)
        {
            switch (cat)
            {
                case "SEN": return DeviceCategory.Detectors;
                case "MOD": return DeviceCategory.Modules;
                case "SND": return DeviceCategory.Sounders;
                case "SRB": return DeviceCategory.Strobes;
                case "SSB": return DeviceCategory.SounderStrobes;
                case "CAL": return DeviceCategory.CallPoints;
                case "ISO": return DeviceCategory.Isolator;
                case "FET": return DeviceCategory.FET;
                // A single row with an unknown code makes the whole GetDevices or GetNewDevices
                // call throw. In GetDeviceBasic it is shown in message boxes and then rethrown.
                default: throw new ArgumentException("Invalid device category " + cat);
            }
        }

        #endregion
    }
}
