/*
 * Loads PSU rows for one brand, market and panel model into a cache keyed by item code, and turns
 * them into PsuBasic objects. The brand and DAO are fixed per instance, while each public call
 * overwrites the market, language and panel fields that LoadData, TryToFind and ConvertToPsuBasic
 * read. _loadedFor records which market and panel the cache holds, so changing either forces a
 * reload; language is applied only during conversion and never causes one.
 */
using System.Collections.Generic;
using Zaldedor.Tools.Services.DAO;
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.LBC.Common.Enums;
using Zaldedor.Tools.LBC.Common.Interfaces;
using System.Linq;
using System;
using System.Diagnostics;
using Zaldedor.Tools.Services.DAO.DTOs;
using Zaldedor.Tools.LBC.Common;
using Zaldedor.Tools.LBC.Common.ExtensionMethods;

namespace Zaldedor.Tools.LBC.Common.Mappers
{
    public class PsuMapper : BaseMapper, IPsuMapper
    {
        private readonly Dictionary<string, PsuData> _cachedData = new Dictionary<string, PsuData>();
        private readonly IItsDao _dao;
        private readonly Brand _brand;
        private Market _market;
        private Language _language;
        private PanelModel _panelModel;
        /// <summary>
        /// Compared as a value tuple; before any load it holds the default Market and PanelModel,
        /// which still finds nothing because the cache is empty.
        /// </summary>
        private (Market, PanelModel) _loadedFor;

        public PsuBasic GetPsuBasic(string itemCode, Market market, Language language, PanelModel panel)
        {
            _market = market;
            _panelModel = panel;
            _language = language;

            // A cached hit is returned without querying again when the cache was filled under
            // this market and panel.
            var psuData = TryToFind(itemCode);

            if (psuData != null)
            {
                return ConvertToPsuBasic(psuData);
            }

            // A miss reloads everything for the current market and panel, even when the cache was
            // already current, then looks up once more and yields null if the code is still
            // absent.
            LoadData();
            psuData = TryToFind(itemCode);
            return psuData == null ? null : ConvertToPsuBasic(psuData);
        }

        public List<PsuBasic> GetPsus(Market market, Language language, PanelModel panel, bool refreshData)
        {
            _market = market;
            _panelModel = panel;
            _language = language;

            // Reloads when nothing is cached, when the caller asks for it or when the cache was
            // filled for another market or panel.
            if (_cachedData.Count == 0 | refreshData | _loadedFor != (_market, _panelModel))
            {
                LoadData();
            }

            // ToList resolves to the dictionary extension, which returns the cached PsuData
            // values, each converted with the current market and language.
            return _cachedData.ToList().Select(ConvertToPsuBasic).ToList();
        }

        public PsuMapper(IItsDao dao, Brand brand)
        {
            _dao = dao;
            _brand = brand;
        }

        private void LoadData()
        {
            // Clearing and setting _loadedFor before the query means a throwing DAO leaves an
            // empty cache marked as current, which the next call reloads.
            _cachedData.Clear();
            _loadedFor = (_market, _panelModel);

            var query = GenerateQuery();
            var ignorefields = GetPropertiesToIgnore();

            Trace.WriteLine(string.Format("Query; {0}", query));
            var command = _dao.GetDbCommand(query);
            foreach (var entity in _dao.GetList<PsuData>(command, ignorefields))
            {
                Store(entity);
            }
        }

        private string GenerateQuery()
        {
            // The aliases "T2" and "T3" handed to the constraint builders must match those given
            // to tblMarketAvailability and tblPanelCompatability in the FROM clause below.
            var brand = GetBrandCodeToFilterOn(_brand);
            var marketConstraint = GenerateMarketConstraint(_market, "T2");
            var panelConstraint = GeneratePanelModelConstraint(_panelModel, "T3");

            // The inner joins drop any PSU that lacks a brand, market, panel, description or
            // part-number row; only the image path is optional, through the LEFT JOIN.
            var query = "SELECT T1.ItemCode,T1.Klce,T1.I1,T1.Kpce1,T1.I2,T1.Kpce2,T1.I3,T1.Kpce3,T1.MaxBatterySize,T1.ChargeCurrent,T1.MaxAlarmCurrent,T1.MaxQuiescentCurrent,T1.BackBox, " +
                        "T2.Enabled_UK, T2.Enabled_BE, T2.Enabled_DE, T2.Enabled_ESP, T2.Enabled_IT, T2.Enabled_NOR, " +
                        "T3.IsID50Compatible, T3.IsID60Compatible, T3.IsID2000Compatible, T3.IsID3000Compatible, T3.IsPearlCompatible, " +
                        "T4.Description_UK, T4.Description_FR, T4.Description_NL, T4.Description_DE, T4.Description_ESP, T4.Description_SWE, T4.Description_IT, " +
                        "T4.Details_UK, T4.Details_FR, T4.Details_NL, T4.Details_DE, T4.Details_ESP, T4.Details_SWE, T4.Details_IT, " +
                        "T5.PartNumber_UK, T5.PartNumber_BE, T5.PartNumber_DE, T5.PartNumber_IT, T5.PartNumber_ESP, T5.PartNumber_NOR, " +
                        "T6.ImagePath " +
                        "FROM ((((( tblPSUs AS T1 " +
                        "INNER JOIN tblBrandToItemCode AS B ON T1.ItemCode = B.itemCode) " +
                        "INNER JOIN tblMarketAvailability AS T2 ON T1.ItemCode = T2.ItemCode) " +
                        "INNER JOIN tblPanelCompatability AS T3 ON T1.ItemCode = T3.ItemCode) " +
                        "INNER JOIN tblDescriptions AS T4 ON T1.ItemCode = T4.ItemCode) " +
                        "INNER JOIN tblPartNumbers AS T5 ON T1.ItemCode = T5.ItemCode) " +
                        "LEFT JOIN  tblImageLocations AS T6 ON T1.ItemCode = T6.ItemCode " +
                        string.Format("WHERE B.Brand = {0} AND {1} AND {2}", brand, marketConstraint, panelConstraint);

            Console.WriteLine(query);
            return query;
        }

        private List<string> GetPropertiesToIgnore()
        {
            // The single name is passed to GetList with the command; the query selects no
            // ValidQuantity column.
            return new List<string> { "ValidQuantity" };
        }

        /// <summary>
        /// Returns null when the item code is not cached for the current market and panel.
        /// </summary>
        private PsuData TryToFind(string itemCode)
        {
            if (_loadedFor != (_market, _panelModel) || !_cachedData.ContainsKey(itemCode)) return null;

            return _cachedData[itemCode];
        }

        private PsuBasic ConvertToPsuBasic(PsuData data)
        {
           
            {
                // Part number follows the current _market and description the current _language,
                // so the same cached row converts differently after another call changes them;
                // MaxBatterySize feeds the battery capacity argument.
                return new PsuBasic(data.ItemCode,
                    LookUpPartNumber(data, _market),
                    LookUpDescription(data, _language),
                    data.MaxAlarmCurrent,
                    data.MaxBatterySize,
                    data.MaxQuiescentCurrent,
                    data.Klce,
                    data.I1,
                    data.Kpce1,
                    data.I2,
                    data.Kpce2,
                    data.I3,
                    data.Kpce3,
                    data.ChargeCurrent);
            }
        }

        private void Store(PsuData entity)
        {
            // When two rows share an item code, the first one read is kept and later ones are
            // dropped.
            if (!_cachedData.ContainsKey(entity.ItemCode))
            {
                _cachedData.Add(entity.ItemCode, entity);
            }
        }
    }
}
