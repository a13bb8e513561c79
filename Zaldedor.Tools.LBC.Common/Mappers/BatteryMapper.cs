/*
 * Reads battery items for one brand, filtered by market and panel model, caches them by item code
 * and turns them into BatteryBasic objects. Each carries part number, description, details, image,
 * Voltage and SizeAH. Public calls store market, language and panel in fields first, because
 * TryToFind, LoadData and ConvertToBatteryBasic read those fields rather than parameters. The
 * cache serves one market and panel pair, recorded in _loadedFor. Language is applied only at
 * conversion, so a change of language alone never reloads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.LBC.Common.Enums;
using Zaldedor.Tools.LBC.Common.ExtensionMethods;
using Zaldedor.Tools.LBC.Common.Interfaces;
using Zaldedor.Tools.Services.DAO;
using Zaldedor.Tools.Services.DAO.DTOs;

namespace Zaldedor.Tools.LBC.Common.Mappers
{
    public class BatteryMapper : BaseMapper, IBatteryMapper
    {
        private readonly Dictionary<string, BatteryData> _cachedData = new Dictionary<string, BatteryData>();
        private readonly IItsDao _dao;
        private readonly Brand _brand;
        private Market _market;
        private Language _language;
        private PanelModel _panelModel;
        /// <summary>
        /// Pair the cache was last filled for, compared by TryToFind and GetBatteries against the
        /// current fields.
        /// </summary>
        private (Market, PanelModel) _loadedFor;

        #region Interface implementation

        /// <summary>
        /// A cache hit is returned without reloading only when the cache was loaded for the market
        /// and panel passed now.
        /// </summary>
        public BatteryBasic GetBattery(string itemCode, Market market, Language language, PanelModel model)
        {

            _market = market;
            _language = language;
            _panelModel = model;

            var cachedBatteryData= TryToFind(itemCode);

            if (cachedBatteryData != null)
            {
                return ConvertToBatteryBasic(cachedBatteryData);
            }

                // A miss reloads the whole battery set for the current pair. If the code is still
                // absent, ConvertToBatteryBasic receives null, its exception is caught and null is
                // returned.
                LoadData();

                cachedBatteryData = TryToFind(itemCode);

            return ConvertToBatteryBasic(cachedBatteryData);
        }

        public List<BatteryBasic> GetBatteries(Market market, Language language, PanelModel model, bool refreshData)
        {
            _market = market;
            _language = language;
            _panelModel = model;

            // Reloads when the cache is empty, a refresh is requested or it was loaded for another
            // market or panel.
            if (_cachedData.Count == 0 | refreshData | _loadedFor != (_market, _panelModel))
            {
                LoadData();
            }


            // Entries whose conversion throws show up as null items in the list.
            return _cachedData.ToList().Select(ConvertToBatteryBasic).ToList();
        }

        #endregion

        #region Private 

        public BatteryMapper(IItsDao dao, Brand brand, IPictureLoader picLoader)
        {
            _dao = dao;
            _brand = brand;
            Picloader = picLoader;
            Trace.WriteLine("BatteryMapper called");
        }

        private void LoadData()
        {
            // Clearing first means a reload never mixes rows from an earlier market or panel.
            _cachedData.Clear();
            _loadedFor = (_market, _panelModel);

            var query = GenerateQuery();

            var propertiesToIgnore = GetPropertiesToIgnore();

            var cmd = _dao.GetDbCommand(query);
            // GetList receives the ignore list along with the command; the battery query selects
            // no ValidQuantity column.
            var data = _dao.GetList<BatteryData>(cmd, propertiesToIgnore);

            Trace.WriteLine(String.Format("Query; {0}", query));

            foreach (var entity in data)
            {
                Store(entity);
            }
        }

        private string GenerateQuery()
        {
            var brandCode = GetBrandCodeToFilterOn(_brand); //1 zaldedor
            var marketConstraint = GenerateMarketConstraint(_market,"T2");
            var panelConstraint = GeneratePanelModelConstraint(_panelModel,"T3");
           
            // Inner joins keep only items that have brand, market, compatibility, description and
            // part-number rows, while the left join also keeps batteries with no image row.
            var query =
                "SELECT T1.ItemCode,T1.Voltage,T1.SizeAH, " +
                "T2.Enabled_UK, T2.Enabled_BE, T2.Enabled_DE, T2.Enabled_ESP, T2.Enabled_IT, T2.Enabled_NOR, " +
                "T3.IsID50Compatible, T3.IsID60Compatible, T3.IsID2000Compatible, T3.IsID3000Compatible, T3.IsPearlCompatible, " +
                "T4.Description_UK, T4.Description_FR, T4.Description_NL, T4.Description_DE, T4.Description_ESP, T4.Description_SWE, T4.Description_IT, " +
                "T4.Details_UK, T4.Details_FR, T4.Details_NL, T4.Details_DE, T4.Details_ESP, T4.Details_SWE, T4.Details_IT, " +
                "T5.PartNumber_UK, T5.PartNumber_BE, T5.PartNumber_DE, T5.PartNumber_IT, T5.PartNumber_ESP, T5.PartNumber_NOR, " +
                "T6.ImagePath " +
                "FROM ((((( tblBatteries AS T1 " +
                "INNER JOIN tblBrandToItemCode AS B ON T1.ItemCode = B.itemCode) " +
                "INNER JOIN tblMarketAvailability AS T2 ON T1.ItemCode = T2.ItemCode) " +
                "INNER JOIN tblPanelCompatability AS T3 ON T1.ItemCode = T3.ItemCode) " +
                "INNER JOIN tblDescriptions AS T4 ON T1.ItemCode = T4.ItemCode) " +
                "INNER JOIN tblPartNumbers AS T5 ON T1.ItemCode = T5.ItemCode) " +
                "LEFT JOIN  tblImageLocations AS T6 ON T1.ItemCode = T6.ItemCode " +
                String.Format("WHERE B.Brand = {0} AND {1} AND {2}",brandCode,marketConstraint,panelConstraint);


            Console.WriteLine(query);

            return query;
        }

        private List<string> GetPropertiesToIgnore()
        {
            return new List<string>()
                       {
                           "ValidQuantity"
                       };
        }

        private BatteryData TryToFind(string itemCode)
        {
            return _loadedFor == (_market, _panelModel) && _cachedData.ContainsKey(itemCode) ? _cachedData[itemCode] : null;
        }

        private void Store(BatteryData entity)
        {
            // A repeated item code keeps its first row, so Add never meets an existing key.
            if (!_cachedData.ContainsKey(entity.ItemCode))
            {
                _cachedData.Add(entity.ItemCode, entity);
            }
        }

        private BatteryBasic ConvertToBatteryBasic(BatteryData data)
        {
            try
            {
                // Calls Picloader.GetImage directly, which does the same as the base GetImage. An
                // unlisted market or language, or a null data row, raises an exception that the
                // catch logs and turns into null.
                return new BatteryBasic(data.ItemCode, LookUpPartNumber(data, _market),
                LookUpDescription(data, _language),
                LookUpDetails(data, _language), Picloader.GetImage(data.ImagePath), data.Voltage, data.SizeAH);
            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("e: {0}",e.Message));                
                return null;
            }
        }

        #endregion
    }
}
