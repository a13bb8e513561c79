/*
 * Loads peripheral rows for one brand, market and panel model into a dictionary keyed by item code
 * and converts them to PeriphBasic objects. Each typical and worst pair of quiescent and alarm
 * currents becomes one value for the requested risk. The public methods store market, language and
 * panel model in fields before any lookup, because TryToFind, GenerateQuery and the conversion
 * read them. A single lookup reuses the cache only when it was loaded for the same market and
 * panel model, and the list method also reloads on request. Query errors propagate, while
 * conversion errors are traced and yield null.
 */
using System;
using System.Linq;
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.LBC.Common.ExtensionMethods;
using Zaldedor.Tools.LBC.Common.Interfaces;
using Zaldedor.Tools.Services.DAO;
using System.Collections.Generic;
using Zaldedor.Tools.LBC.Common.Enums;
using Zaldedor.Tools.LBC.Calculations;
using Zaldedor.Tools.Services.DAO.DTOs;
using System.Diagnostics;

namespace Zaldedor.Tools.LBC.Common.Mappers
{
    public class PeriphMapper : BaseMapper, IPeriphMapper
    {
        #region fields
        private readonly Dictionary<string, PeriphData> _cachedData = new Dictionary<string, PeriphData>();
        private Market _market;
        private Language _language;
        private PanelModel _panelModel;
        /// <summary>
        /// Market and panel model of the latest load; TryToFind and GetPeriph compare it with the
        /// current settings.
        /// </summary>
        private (Market, PanelModel) _loadedFor;
        private readonly IItsDao _dao; 
        private readonly Brand _brand;
        private readonly ILBCalculatorService _riskCalculator;
        #endregion fields

        #region constructor
        public PeriphMapper(IItsDao dao, Brand brand, IPictureLoader picLoader, ILBCalculatorService riskCalculator)
        {
            _dao = dao;
            _brand = brand;
            Picloader = picLoader;
            _riskCalculator = riskCalculator;
            Trace.WriteLine("PeriphMapper called");
        }
        #endregion constructor

        public PeriphBasic GetPeriphBasic(String itemCode, Market market, Language language, PanelModel model, int risk)
        {
            _market = market;
            _language = language;
            _panelModel = model;
            // A cache hit counts only when the cache was loaded for this market and panel model.
            // The part number, description and details are resolved again with the new settings.
            PeriphData periph = TryToFind(itemCode);
            if (periph != null)
            {
                return ConvertToPeriphBasic(periph, risk);
            }
            // After a miss the cache is reloaded for the current settings, even when it already
            // matched them and the item is simply absent.
            LoadData();
            // If the item is still missing, null reaches ConvertToPeriphBasic, whose try catches
            // the resulting NullReferenceException, traces it and returns null.
            return ConvertToPeriphBasic(TryToFind(itemCode), risk);
        }

		/// <summary>
		/// Get a list of <see cref="PeriphBasic"/> objects
		/// </summary>
		/// <param name="market">an enumerated value</param>
		/// <param name="language"></param>
		/// <param name="model"></param>
		/// <param name="risk"></param>
		/// <param name="refreshData">set to true to refresh cached data</param>
		/// <returns></returns>
		public List<PeriphBasic> GetPeriph(Market market, Language language, PanelModel model, int risk, bool refreshData)
        {
            _market = market;
            _language = language;
            _panelModel = model;
            // Data loads on first use, when refreshData is set or when the cache was loaded for
            // another market or panel model.
            if (_cachedData.Count == 0 |refreshData | _loadedFor != (_market, _panelModel))
            {
                LoadData();
            }
            // Risk is applied per row at conversion, so different risk values reuse the same
            // cached rows when no reload is needed.
            return _cachedData.ToList().Select(periphData => ConvertToPeriphBasic(periphData, risk)).ToList();
        }

        private void LoadData()
        {
            // There is no try here, so a failing query or mapping reaches the caller after the
            // cache was cleared and _loadedFor set. The next call finds an empty cache and loads
            // again.
            _cachedData.Clear();
            _loadedFor = (_market, _panelModel);
            String query = GenerateQuery();
            var command = _dao.GetDbCommand(query);
            // Called without an ignore list, because this query does select ValidQuantity.
            var data = _dao.GetList<PeriphData>(command);
            foreach (var periphData in data)
            { 
                Store(periphData);
            }
        }

		private String GenerateQuery()
	    {
			int brandToFilterOn = GetBrandCodeToFilterOn(_brand);
			var marketConstraint = GenerateMarketConstraint(_market, "T2");
			// T2 and T3 must match the aliases of the market availability and panel compatibility
			// tables in the FROM clause.
			var panelConstraint = GeneratePanelModelConstraint(_panelModel, "T3");

		    // An item missing from any inner-joined table is not loaded; only ImagePath may be
		    // null, through the left join.
		    const string baseQuery =
				 " SELECT T1.ItemCode,T1.ValidQuantity,T1.QuiescentCurrentTypical,T1.QuiescentCurrentWorst,T1.AlarmCurrentTypical,T1.AlarmCurrentWorst, " +
				 "T2.Enabled_UK, T2.Enabled_BE, T2.Enabled_DE, T2.Enabled_ESP, T2.Enabled_IT, T2.Enabled_NOR, " +
				 "T3.IsID50Compatible, T3.IsID60Compatible, T3.IsID2000Compatible, T3.IsID3000Compatible, T3.IsPearlCompatible, " +
				 "T4.Description_UK, T4.Description_FR, T4.Description_NL, T4.Description_DE, T4.Description_ESP, T4.Description_SWE, T4.Description_IT, " +
				 "T4.Details_UK, T4.Details_FR, T4.Details_NL, T4.Details_DE, T4.Details_ESP, T4.Details_SWE, T4.Details_IT, " +
					"T5.PartNumber_UK, T5.PartNumber_BE, T5.PartNumber_DE, T5.PartNumber_IT, T5.PartNumber_ESP, T5.PartNumber_NOR, " +
					"T6.ImagePath " +
				"FROM ((((( tblPeripherals AS T1 " +
				"INNER JOIN tblBrandToItemCode AS B ON T1.ItemCode = B.itemCode) " +
				"INNER JOIN tblMarketAvailability AS T2 ON T1.ItemCode = T2.ItemCode) " +
				"INNER JOIN tblPanelCompatability AS T3 ON T1.ItemCode = T3.ItemCode) " +
				"INNER JOIN tblDescriptions AS T4 ON T1.ItemCode = T4.ItemCode) " +
				"INNER JOIN tblPartNumbers AS T5 ON T1.ItemCode = T5.ItemCode) " +
				"LEFT JOIN  tblImageLocations AS T6 ON T1.ItemCode = T6.ItemCode ";

				var query = baseQuery + String.Format("WHERE B.Brand = {0} AND {1} AND {2}", brandToFilterOn, marketConstraint, panelConstraint);
			Console.WriteLine(query);
			return query;
		}

		private PeriphData TryToFind(String itemCode)
        {
            // The _loadedFor check keeps a row that was loaded under another market or panel
            // model's filters from being returned.
            if (_loadedFor == (_market, _panelModel) && _cachedData.ContainsKey(itemCode))
            {
                return _cachedData[itemCode];
            }
            return null;
        }

        private void Store(PeriphData entity)
        {
            // Keeps the first row per item code and drops later rows with the same code.
            if (!_cachedData.ContainsKey(entity.ItemCode))
            {
                _cachedData.Add(entity.ItemCode, entity);
            }
        }

	    /// <summary>
	    /// The calculator combines risk with each typical and worst pair to give the quiescent and
	    /// alarm currents, and ValidQuantity is passed through unchanged.
	    /// </summary>
	    private PeriphBasic ConvertToPeriphBasic(PeriphData periphData, int risk)
	    {
		    try
		    {
			    return new PeriphBasic(
					periphData.ItemCode,
					LookUpPartNumber(periphData, _market),
					LookUpDescription(periphData, _language),
					LookUpDetails(periphData, _language),
					GetImage(periphData.ImagePath),
					_riskCalculator.GetTolerance(risk, periphData.QuiescentCurrentTypical,
												periphData.QuiescentCurrentWorst),
					_riskCalculator.GetTolerance(risk, periphData.AlarmCurrentTypical,
												periphData.AlarmCurrentWorst),
					periphData.ValidQuantity);
		    }
		    catch (Exception e)
		    {
			    Trace.WriteLine(String.Format ("e: {0}", e.Message));
			    return null;
		    }
	    }
    }
}
