/*
 * Reads auxiliary items for one brand from a database, filtered by market and panel model. It
 * caches them by item code and turns them into AuxBasic objects. Part number, description, details
 * and image follow the market and language passed, and the two currents go through the calculator
 * service with a risk value. Each public call first stores market, language and panel in fields,
 * because LoadData, TryToFind and ConvertToAuxBasic read those fields rather than parameters. The
 * cache holds one market and panel pair at a time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Zaldedor.Tools.LBC.Calculations;
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.LBC.Common.Enums;
using Zaldedor.Tools.LBC.Common.ExtensionMethods;
using Zaldedor.Tools.LBC.Common.Interfaces;
using Zaldedor.Tools.Services.DAO;
using Zaldedor.Tools.Services.DAO.DTOs;

namespace Zaldedor.Tools.LBC.Common.Mappers
{
    public class AuxMapper : BaseMapper, IAuxMapper
    {
        private readonly Dictionary<string, AuxData> _cachedData = new Dictionary<string, AuxData>();
        private readonly IItsDao _dao;
        private readonly Brand _brand;
        private readonly ILBCalculatorService _riskCalculator;
        private Market _market;
        private Language _language;
        private PanelModel _panelModel;
        /// <summary>
        /// Market and panel pair the cache was last filled for; TryToFind and GetAux compare it
        /// with the current fields to decide whether cached rows still apply.
        /// </summary>
        private (Market, PanelModel) _loadedFor;

        #region Interface implementation

        /// <summary>
        /// The cache is keyed by item code. A hit counts only when the cache was loaded for the
        /// market and panel passed now, and is converted with the market and language passed now.
        /// </summary>
        public AuxBasic GetAuxBasic(string itemCode, Market market, Language language, PanelModel model,int risk)
        {
            _market = market;
            _language = language;
            _panelModel = model;

            var cachedAuxData = TryToFind(itemCode);

            if (cachedAuxData != null)
            {
                return ConvertToAuxBasic(cachedAuxData,risk);
            }

            // On a miss the whole item set for the current market and panel is reloaded, not just
            // this item. If the code is still absent, TryToFind gives null, the conversion throws
            // on it and catches that, so the method returns null.
            LoadData();

            cachedAuxData = TryToFind(itemCode);

            return ConvertToAuxBasic(cachedAuxData,risk);
        }

        public List<AuxBasic> GetAux(Market market, Language language, PanelModel model, int risk, bool refreshData)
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

            // Every cached entry is converted with the same risk value; an entry whose conversion
            // throws appears as null in the returned list.
            return _cachedData.ToList().Select(auxData=>ConvertToAuxBasic(auxData,risk)).ToList();
        }

        #endregion

        #region Private 

        public AuxMapper(IItsDao dao, Brand brand, IPictureLoader picLoader, ILBCalculatorService riskCalculator)
        {
            _dao = dao;
            _brand = brand;
            Picloader = picLoader;
            _riskCalculator = riskCalculator;
            Trace.WriteLine("AuxMapper called");
        }

        private void LoadData()
        {
            _cachedData.Clear();
            _loadedFor = (_market, _panelModel);

            var query = GenerateQuery();

            var cmd = _dao.GetDbCommand(query);
            var data = _dao.GetList<AuxData>(cmd);

            Trace.WriteLine(String.Format("Query; {0}", query));

            foreach (var entity in data)
            {
                Store(entity);
            }
        }

        private string GenerateQuery()
        {
            // Example: brand Honeywell, market Germany and panel ID60 give the clause WHERE
            // B.Brand = 2 AND T2.Enabled_DE=true AND T3.IsID60Compatible=true.
            var brandCode = GetBrandCodeToFilterOn(_brand); //1 zaldedor
            var marketConstraint = GenerateMarketConstraint(_market, "T2");
            var panelConstraint = GeneratePanelModelConstraint(_panelModel, "T3");

            // Inner joins keep only items that have brand, market, compatibility, description and
            // part-number rows, while the left join also keeps items with no image row.
            var query =
                "SELECT T1.ItemCode,T1.ValidQuantity,T1.QuiescentCurrentTypical,T1.QuiescentCurrentWorst,T1.AlarmCurrentTypical,T1.AlarmCurrentWorst,T1.RequiredAddition, " +
                "T2.Enabled_UK, T2.Enabled_BE, T2.Enabled_DE, T2.Enabled_ESP, T2.Enabled_IT, T2.Enabled_NOR, " +
                "T3.IsID50Compatible, T3.IsID60Compatible, T3.IsID2000Compatible, T3.IsID3000Compatible, T3.IsPearlCompatible, " +
                "T4.Description_UK, T4.Description_FR, T4.Description_NL, T4.Description_DE, T4.Description_ESP, T4.Description_SWE, T4.Description_IT, " +
                "T4.Details_UK, T4.Details_FR, T4.Details_NL, T4.Details_DE, T4.Details_ESP, T4.Details_SWE, T4.Details_IT, " +
                "T5.PartNumber_UK, T5.PartNumber_BE, T5.PartNumber_DE, T5.PartNumber_IT, T5.PartNumber_ESP, T5.PartNumber_NOR, " +
                "T6.ImagePath " +
                "FROM ((((( tblAuxiliaries AS T1 " +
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

        private AuxData TryToFind(string itemCode)
        {
            return _loadedFor == (_market, _panelModel) && _cachedData.ContainsKey(itemCode) ? _cachedData[itemCode] : null;
        }

        private void Store(AuxData entity)
        {
            // If the query returns several rows for one item code, the first is kept and later
            // ones are skipped, so Add never meets an existing key.
            if (!_cachedData.ContainsKey(entity.ItemCode))
            {
                _cachedData.Add(entity.ItemCode, entity);
            }
        }

        private AuxBasic ConvertToAuxBasic(AuxData auxData, int risk)
        {
            try
            {
                // Each current is passed to GetTolerance as a typical and worst pair. Any
                // exception here, from an unlisted language or market in the lookups or from a
                // null auxData, is written to the trace and becomes a null result.
                return new AuxBasic(auxData.ItemCode, LookUpPartNumber(auxData, _market),
                    LookUpDescription(auxData, _language),
                    LookUpDetails(auxData, _language), GetImage(auxData.ImagePath),_riskCalculator.GetTolerance(risk,auxData.QuiescentCurrentTypical,auxData.QuiescentCurrentWorst),_riskCalculator.GetTolerance(risk,auxData.AlarmCurrentTypical,auxData.AlarmCurrentWorst), auxData.ValidQuantity);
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
