/*
 * Loads external-equipment rows for the configured brand, filtered by market and panel, and caches
 * them by item code for one market and panel at a time. It converts them to EquipmentBasic using
 * the risk calculator for the quiescent and alarm currents. Each public call stores market,
 * language and panel first, because GenerateQuery and the lookups read those fields. A cached row
 * counts only while _loadedFor matches the current market and panel.
 */
using System;
using System.Data;
using Zaldedor.Tools.LBC.Common.Interfaces;
using Zaldedor.Tools.LBC.Calculations;
using Zaldedor.Tools.LBC.Common.Enums;
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.Services.DAO;
using Zaldedor.Tools.Services.DAO.DTOs;
using System.Collections.Generic;
using Zaldedor.Tools.LBC.Common.ExtensionMethods;
using System.Linq;
using System.Diagnostics;
namespace Zaldedor.Tools.LBC.Common.Mappers
{
    public class EquipmentMapper : BaseMapper, IEquipmentMapper
    {
		#region IEquipmentMapper

		private Market _market;
		private Language _language;
		private PanelModel _panelModel;
		private (Market, PanelModel) _loadedFor;
		private readonly IItsDao _dao;
		private readonly Brand _brand;
        private readonly ILBCalculatorService _riskCalculator;
		
		public EquipmentBasic GetEquipmentBasic(string itemCode, Market market, Language language, PanelModel model, int risk)
		{
			_market = market;
			_language = language;
			_panelModel = model;

			// Is the data cached?
			EquipmentData data  = TryToFind(itemCode);
			// A cache hit also requires the same market and panel as the last load. Any miss
			// reloads, so asking repeatedly for an unknown item code queries the database each
			// time.
			if (data != null) return ConvertToEquipmentBasic(data, risk);

			// if not we load it
			LoadData();

			// and find it, it has to be there
			return ConvertToEquipmentBasic(TryToFind(itemCode), risk);

		}

        /// <summary>
        /// Holds the rows of the last load only; LoadData clears it before every query.
        /// </summary>
        private readonly Dictionary<string, EquipmentData> _cachedData = new Dictionary<string, EquipmentData>();

		public List<EquipmentBasic> GetEquipment(Market market, Language language, PanelModel model, int risk, bool refreshData)
		{
			_market = market;
			_language = language;
			_panelModel = model;

			// load data (it checks for null and/or refreshing, or another market or panel)
			if(_cachedData.Count == 0 | refreshData | _loadedFor != (_market, _panelModel)) LoadData();

			// convert it to basic data for user viewing
			return _cachedData.ToList().Select(equipmentData => ConvertToEquipmentBasic(equipmentData, risk)).ToList();
		}

		#endregion

		#region Class plumbing

		public EquipmentMapper(IItsDao dao, Brand brand, IPictureLoader picLoader, ILBCalculatorService riskCalculator)
        {
			_dao = dao;
            this._brand = brand;
			this.Picloader = picLoader;
            this._riskCalculator = riskCalculator;
            Trace.WriteLine("AuxMapper called");
        }

		#endregion

		#region helpers

		private void LoadData()
		{
            // Unlike DeviceMapper, an empty result does not throw. It simply leaves the cache
            // empty.
            _cachedData.Clear();
			_loadedFor = (_market, _panelModel);
			string query = GenerateQuery();
			IDbCommand command = _dao.GetDbCommand(query);
			List<EquipmentData> dataList = _dao.GetList<EquipmentData>(command);
			foreach(EquipmentData data in dataList )
			{
                Store(data);
			}
		}

		private string GenerateQuery()
		{
            int brand = GetBrandCodeToFilterOn(_brand);
            string marketConstraint = GenerateMarketConstraint(_market, "T2");
            string panelConstraint = GeneratePanelModelConstraint(_panelModel, "T3");
            string query = "SELECT T1.ItemCode,T1.ValidQuantity,T1.QuiescentCurrentTypical,T1.QuiescentCurrentWorst,T1.AlarmCurrentTypical,T1.AlarmCurrentWorst,T1.RequiredAddition, " +
                "T2.Enabled_UK, T2.Enabled_BE, T2.Enabled_DE, T2.Enabled_ESP, T2.Enabled_IT, T2.Enabled_NOR, " +
                "T3.IsID50Compatible, T3.IsID60Compatible, T3.IsID2000Compatible, T3.IsID3000Compatible, T3.IsPearlCompatible, " +
                "T4.Description_UK, T4.Description_FR, T4.Description_NL, T4.Description_DE, T4.Description_ESP, T4.Description_SWE, T4.Description_IT, " +
                "T4.Details_UK, T4.Details_FR, T4.Details_NL, T4.Details_DE, T4.Details_ESP, T4.Details_SWE, T4.Details_IT, " +
                "T5.PartNumber_UK, T5.PartNumber_BE, T5.PartNumber_DE, T5.PartNumber_IT, T5.PartNumber_ESP, T5.PartNumber_NOR, " +
                "T6.ImagePath " +
                "FROM ((((( tblExternalEquipment AS T1 " +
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
        private EquipmentData TryToFind(string itemCode)
        {
            // Returns null for rows loaded under another market or panel, even when the item code
            // is present.
            if(_loadedFor == (_market, _panelModel) && _cachedData.ContainsKey(itemCode)) return _cachedData[itemCode];

            return null;
        }

		private void Store(EquipmentData entity)
        {
            // The first row for an item code wins, and later duplicates are ignored.
            if (!_cachedData.ContainsKey(entity.ItemCode))
                _cachedData.Add(entity.ItemCode, entity);
        }

		/// <summary>
		/// Both tolerances use the same risk value. For an item that was not found, the return is
		/// null rather than an exception, so a list from GetEquipment may contain null entries.
		/// </summary>
		private EquipmentBasic ConvertToEquipmentBasic(EquipmentData equipmentData, int risk)
		{
			// Any conversion failure, including a null equipmentData when an item is not found after a
			// reload, is traced and turned into a null return.
			try
			{
                return new EquipmentBasic(
                    equipmentData.ItemCode,
                    LookUpPartNumber(equipmentData, _market),
                    LookUpDescription(equipmentData, _language),
                    LookUpDetails(equipmentData, _language),
                    GetImage(equipmentData.ImagePath),
                    _riskCalculator.GetTolerance(risk, equipmentData.QuiescentCurrentTypical, equipmentData.QuiescentCurrentWorst),
                    _riskCalculator.GetTolerance(risk, equipmentData.AlarmCurrentTypical, equipmentData.AlarmCurrentWorst),
					equipmentData.ValidQuantity);
			}
			catch (Exception e)
			{
				Trace.WriteLine("e: "+e.Message);
				return null;
			}
		}
		#endregion
	}
}
