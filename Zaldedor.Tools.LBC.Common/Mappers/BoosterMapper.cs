using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.LBC.Common.Enums;
using Zaldedor.Tools.LBC.Common.Interfaces;
using Zaldedor.Tools.LBC.Calculations;
using Zaldedor.Tools.Services.DAO;
using Zaldedor.Tools.Services.DAO.DTOs;

namespace Zaldedor.Tools.LBC.Common.Mappers
{
	/// <summary>
	/// Maps booster rows from tblBoosters to BoosterDevice objects. Rows are cached by item code,
	/// and the cache is tied to the last risk value, market and panel that were used.
	/// </summary>
	public class BoosterMapper:BaseMapper,IBoosterMapper
	{
		 #region IBoosterMapper

		private Market _market;
		private PanelModel _panelModel;
        private readonly IItsDao _dao;
		private readonly Brand _brand;
        private readonly ILBCalculatorService _riskCalculator;
		
		public BoosterDevice GetBooster(string itemCode, PanelModel panel,Market market, int risk)
		{
            _market = market;
            _panelModel = panel;

            // Checking for changes in risk factor in order to reload tolerances, and in market or
            // panel in order to reload the rows they filter
            if (risk != _lastTimeRisk || _lastTimeFilter != (market, panel)) {
                _cachedData = new Dictionary<string, BoosterData>();
                _lastTimeRisk = risk;
                _lastTimeFilter = (market, panel);
            }
            
            BoosterData data = TryToFind(itemCode);
            // The tolerance is applied on every conversion, never stored, so a cached row gives
            // correct values for the current risk.
            if (data != null) return ConvertToBoosterDevice(data, risk);
            
            LoadBoosterData();
            // If the item is still not found after a reload, the result is null.
            data = TryToFind(itemCode);
            return data == null ? null : ConvertToBoosterDevice(data, risk);
        }
		#endregion

        #region Class Plumbing
		/// <summary>
		/// dao, brand and riskCalculator are stored unchecked. The brand stays fixed for the
		/// mapper's lifetime, while market and panel come from each call.
		/// </summary>
		public BoosterMapper(IItsDao dao, Brand brand, ILBCalculatorService riskCalculator)
        {
			_dao = dao;
            this._riskCalculator = riskCalculator;
            this._brand = brand;
        }
		#endregion

		#region boosterData helpers
        private void LoadBoosterData()
        {
            Trace.WriteLine("Loading Loop Device Information from Database");
            string query = GenerateQuery();
            Trace.WriteLine(query);
            IDbCommand command = _dao.GetDbCommand(query);
            List<BoosterData> devList=null;
            // A failed query is written to the console and passed on to the caller; nothing is
            // cached.
            try
            {
                devList = _dao.GetList<BoosterData>(command);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
            if (devList == null)
                return;

            // An empty result counts as a configuration error and throws. A null result, by
            // contrast, returns without an error.
            if (devList.Count == 0)
                throw new SystemException("No Booster Device information found in database");

            Trace.WriteLine($"Booster Devices Found {devList.Count}");
            // Rows are added to the existing cache without clearing it; GetBooster starts a new
            // cache when the risk, market or panel change.
            foreach (BoosterData item in devList)
            {
                Store(item.ItemCode, item);
            }
        }

        private string GenerateQuery()
        {
            int brand = GetBrandCodeToFilterOn(_brand);
            // The market and panel constraints use the aliases T2 and T3, so they must match the
            // aliases of the joined tables in the FROM clause.
            string marketConstraint=GenerateMarketConstraint(_market, "T2");
            string panelConstraint=GeneratePanelModelConstraint(_panelModel, "T3");
            // The nested parentheses around each join follow the Access/Jet syntax for more than
            // one join. The image join is a LEFT JOIN, so boosters without an image are still
            // returned, with a null ImagePath.
            string query = "SELECT T1.ItemCode,T1.SupplyVoltage,T1.MaxOutputCurrent,T1.DutyFactor,T1.LoopCardVoltageDrop,T1.LoopCardResistance," +
                "T1.QuiescentCurrentTypical,T1.QuiescentCurrentWorst,T1.IsolatorImpedanceTypical,T1.IsolatorImpedanceWorst, " +
                "T6.ImagePath " +
                "FROM (((tblBoosters AS T1 " +
                "INNER JOIN tblBrandToItemCode AS B ON T1.ItemCode = B.itemCode) " +
                "INNER JOIN tblMarketAvailability AS T2 ON T1.ItemCode = T2.ItemCode) " +
                "INNER JOIN tblPanelCompatability AS T3 ON T1.ItemCode = T3.ItemCode) " +
                "LEFT JOIN  tblImageLocations AS T6 ON T1.ItemCode = T6.ItemCode " +
                $"WHERE B.Brand = {brand} AND {marketConstraint} AND {panelConstraint}";
            Console.WriteLine(query);
            return query;
        }

        private BoosterData TryToFind(string itemCode)
        {
            if (_cachedData.ContainsKey(itemCode))
            {
                return _cachedData[itemCode];
            }
            return null;
        }

        private void Store(string itemCode, BoosterData entity)
        {
            // Duplicate item codes, for example from several brand rows, keep the first row only;
            // a later row never overwrites an entry.
            if (!_cachedData.ContainsKey(itemCode))
                _cachedData.Add(itemCode, entity);
        }
		#endregion

		#region mapper helpers
        private BoosterDevice ConvertToBoosterDevice(BoosterData data, int risk)
        {
            return new BoosterDevice(
                data.ItemCode,
				data.MaxOutputCurrent,
				data.SupplyVoltage,
                _riskCalculator.GetTolerance(risk, data.IsolatorImpedanceTypical, data.IsolatorImpedanceWorst),
                _riskCalculator.GetTolerance(risk, data.QuiescentCurrentTypical, data.QuiescentCurrentWorst),
				data.DutyFactor,
				data.LoopCardResistance,
				data.LoopCardVoltageDrop);
        }
		#endregion

        #region class fields

        private int _lastTimeRisk = -1;
        private (Market, PanelModel) _lastTimeFilter;
        
        /// <summary>
        /// Cached data entries in order to optimize database access and minimize memory footprint.
        /// </summary>
        private Dictionary<string, BoosterData> _cachedData = new Dictionary<string, BoosterData>();
		#endregion
	}
}
