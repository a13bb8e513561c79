/*
 * Loads LIB rows for one brand, market and panel model from the database through the DAO into a
 * dictionary keyed by item code, and converts them into LibBasic objects. Both public methods
 * first store the market, panel and language in fields, which GenerateQuery and ConvertToLibBasic
 * then read, so those fields must be set before LoadData runs. GetLibBasic reloads on every call.
 * GetLibs reuses the cache unless it is empty, a refresh is asked for, or it was loaded for
 * another market or panel. The language is applied only at conversion, so it never forces a
 * reload.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Zaldedor.Tools.LBC.Calculations;
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.LBC.Common.ExtensionMethods;
using Zaldedor.Tools.LBC.Common.Interfaces;
using Zaldedor.Tools.Services.DAO;
using Zaldedor.Tools.LBC.Common.Enums;
using Zaldedor.Tools.Services.DAO.DTOs;

namespace Zaldedor.Tools.LBC.Common.Mappers
{
    public class LibMapper : BaseMapper, ILibMapper
    {
        #region fields
        /// <summary>
        /// Keyed by ItemCode and holds only the rows of the latest load, because LoadData clears it
        /// before querying.
        /// </summary>
        private readonly Dictionary<string, LibData> _cachedData = new Dictionary<string, LibData>();
        private Market _market;
        private Language _language;
        private PanelModel _panelModel;
        /// <summary>
        /// The market and panel model of the latest LoadData, which GetLibs compares with the
        /// current request to decide whether the cached rows still fit.
        /// </summary>
        private (Market, PanelModel) _loadedFor;
        private readonly IItsDao _dao; 
        private readonly Brand _brand;
        /// <summary>
        /// Turns a typical and a worst value into one value for the requested risk, used here for
        /// the normal communication resistance.
        /// </summary>
        private readonly ILBCalculatorService _riskCalculator;
        #endregion fields

        #region constructor
        public LibMapper(IItsDao dao, Brand brand, ILBCalculatorService riskCalculator)
        {
            _dao = dao;
            _brand = brand;
            _riskCalculator = riskCalculator;
        }
        #endregion constructor

        public LibBasic GetLibBasic(String itemCode, Market market, PanelModel panel, Language language, int risk)
        {
            _market = market;
            _panelModel = panel;
            _language = language;
            // LoadData runs on every call here, even when the cache already holds rows for the
            // same market and panel, so each single lookup queries the database again.
            LoadData();
            // LoadData swallows database errors and leaves the cache cleared, so a failed load
            // ends here with null rather than an exception.
            if (_cachedData.Count == 0)
            {
                return null;
            }
            // An item code that is absent from the rows of this load yields null.
            LibData libData = TryToFind(itemCode);
            return libData == null ? null : ConvertToLibBasic(libData, risk);
        }

		/// <summary>
		/// Get a list of <see cref="LibBasic"/> objects
		/// </summary>
		/// <param name="market">an enumerated value</param>
		/// <param name="language"></param>
		/// <param name="panel"></param>
		/// <param name="risk"></param>
		/// <param name="refreshData">set to true to refresh cached data</param>
		/// <returns></returns>
		public List<LibBasic> GetLibs(Market market, Language language, PanelModel panel, int risk, bool refreshData)
        {
            _market = market;
            _panelModel = panel;
            _language = language;
            // Data loads on first use, on refresh or when the cache was loaded for another market
            // or panel. Otherwise, the cached rows are converted with the current language.
            if (_cachedData.Count == 0 || refreshData || _loadedFor != (_market, _panelModel))
            {
                LoadData();
            }
   
            // Language and risk are applied per row at conversion, so changing only those returns
            // freshly converted rows from the same cache.
            return _cachedData.Values.ToList().Select(libData => ConvertToLibBasic(libData, risk)).ToList();
        }


        #region privatemethods
        private void LoadData()
        {
            try
            {
                // Clearing before the query means a failed query leaves an empty cache, not the
                // rows of an earlier market or panel.
                _cachedData.Clear();
                // Set before the query runs, so even after a failure the next GetLibs with the
                // same settings still reloads, because the cache is then empty.
                _loadedFor = (_market, _panelModel);
                String query = GenerateQuery();
                var propertiesToIgnore = GetPropertiesToIgnore();

                var command = _dao.GetDbCommand(query);
                var data = _dao.GetList<LibData>(command, propertiesToIgnore);
                foreach (var libData in data)
                {
                    Store(libData.ItemCode, libData);
                }
            }
            catch (Exception ex)
            {
                // Only the message is written to the trace and the exception does not reach the
                // caller, who sees null or an empty list instead.
                Trace.WriteLine(ex.Message);
            }
        }

		private String GenerateQuery()
	    {
		    int brandToFilterOn = GetBrandCodeToFilterOn(_brand);
			// The aliases passed in must match those in the FROM clause: T2 is the market
			// availability table and T3 the panel compatibility table.
			var marketConstraint = GenerateMarketConstraint(_market, "T2");
			var panelConstraint = GeneratePanelModelConstraint(_panelModel, "T3");

		    // The inner joins drop any item that lacks a brand, market, panel, description or part
		    // number row; only the image location is optional, so ImagePath can be null.
		    const string baseQuery =
				"SELECT T1.ItemCode,T1.IsAnExpansionBoard,T1.QuiesCurrentDraw,T1.AlarmCurrentDraw,T1.CurrentLimitQuies,T1.CurrentLimitAlarm," +
					"T1.MinAllowedEOLVoltageTypical,T1.MinAllowedEOLVoltageWorst,T1.MaxResistanceForNormCommunicationTypical,T1.MaxResistanceForNormCommunicationWorst," +
					"T1.MaxResistanceForDualDeviceDetectionTypical,T1.MaxResistanceForDualDeviceDetectionWorst,T1.LoopCardVoltageDropTypical,T1.LoopCardVoltageDropWorst,T1.LoopCardResistanceTypical,T1.LoopCardResistanceWorst, " +
				"T2.Enabled_UK, T2.Enabled_BE, T2.Enabled_DE, T2.Enabled_ESP, T2.Enabled_IT, T2.Enabled_NOR, " +
				"T3.IsID50Compatible, T3.IsID60Compatible, T3.IsID2000Compatible, T3.IsID3000Compatible, T3.IsPearlCompatible, " +
				"T4.Description_UK, T4.Description_FR, T4.Description_NL, T4.Description_DE, T4.Description_ESP, T4.Description_SWE, T4.Description_IT, " +
				"T4.Details_UK, T4.Details_FR, T4.Details_NL, T4.Details_DE, T4.Details_ESP, T4.Details_SWE, T4.Details_IT, " +
					"T5.PartNumber_UK, T5.PartNumber_BE, T5.PartNumber_DE, T5.PartNumber_IT, T5.PartNumber_ESP, T5.PartNumber_NOR, " +
					"T6.ImagePath " +
				"FROM ((((( tblLibs AS T1 " +
				"INNER JOIN tblBrandToItemCode AS B ON T1.ItemCode = B.itemCode) " +
				"INNER JOIN tblMarketAvailability AS T2 ON T1.ItemCode = T2.ItemCode) " +
				"INNER JOIN tblPanelCompatability AS T3 ON T1.ItemCode = T3.ItemCode) " +
				"INNER JOIN tblDescriptions AS T4 ON T1.ItemCode = T4.ItemCode) " +
				"INNER JOIN tblPartNumbers AS T5 ON T1.ItemCode = T5.ItemCode) " +
				"LEFT JOIN  tblImageLocations AS T6 ON T1.ItemCode = T6.ItemCode ";

			// The brand code is matched on the brand-to-item table B, and the market and panel
			// constraints narrow the rows further.
			var query = baseQuery + String.Format("WHERE B.Brand = {0} AND {1} AND {2}", brandToFilterOn, marketConstraint, panelConstraint);
			Console.WriteLine(query);
			return query;
	    }

	    /// <summary>
	    /// The query selects no ValidQuantity column, so this name is handed to GetList as the only
	    /// property to ignore.
	    /// </summary>
	    private List<String> GetPropertiesToIgnore()
        {
            return new List<string>
            {
                "ValidQuantity"
            };
        }

        private LibData TryToFind(String itemCode)
        {
            if (_cachedData.ContainsKey(itemCode))
            {
                return _cachedData[itemCode];
            }
            return null;
        }

        private void Store(String itemCode, LibData entity)
        {
            // The first row for an item code is kept and later rows with the same code are
            // dropped, so Add never meets a duplicate key.
            if (!_cachedData.ContainsKey(itemCode))
            {
               _cachedData.Add(itemCode, entity);
            }
        }

        /// <summary>
        /// The part number follows the current market, and the description and details follow the
        /// current language, so the same cached row converts differently once those fields change.
        /// </summary>
        private LibBasic ConvertToLibBasic(LibData lib, int risk)
        {
            // Only the normal communication resistance goes through the risk calculator; the other
            // electrical values are passed as their typical figures.
            return new LibBasic(  
                                lib.ItemCode,
                                LookUpPartNumber(lib, _market),
                                LookUpDescription(lib, _language),
                                LookUpDetails(lib, _language),
                                lib.CurrentLimitAlarm,
								lib.LoopCardVoltageDropTypical,
								lib.LoopCardResistanceTypical,
								lib.MinAllowedEOLVoltageTypical,
								_riskCalculator.GetTolerance(risk, lib.MaxResistanceForNormCommunicationTypical, lib.MaxResistanceForNormCommunicationWorst),
								lib.MaxResistanceForDualDeviceDetectionTypical,
								lib.IsAnExpansionBoard);
        }

        #endregion privatemethods
    }
}
