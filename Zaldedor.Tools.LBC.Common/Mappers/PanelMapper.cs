/*
 * Loads fire panel rows for one brand and market into a dictionary keyed by item code and turns
 * each into a FirePanel with part number, model, texts, image, limits and polling duty factors.
 * The public methods store market and language in fields that LoadData, GenerateQuery and
 * ConvertToPanel read. They reload only when the cache is empty or was filled for another market.
 * Unlike the LIB and peripheral mappers, the panel query has no panel-model filter, and database
 * errors in LoadData reach the caller. Conversion failures, such as an unknown model name, are
 * caught per panel and give null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.LBC.Common.ExtensionMethods;
using Zaldedor.Tools.LBC.Common.Interfaces;
using Zaldedor.Tools.Services.DAO;
using Zaldedor.Tools.LBC.Common.Enums;
using Zaldedor.Tools.Services.DAO.DTOs;
using Zaldedor.Tools.LBC.Calculations;

namespace Zaldedor.Tools.LBC.Common.Mappers
{
	public class PanelMapper : BaseMapper, IPanelMapper
    {
        #region fields
        /// <summary>
        /// The cache holds the rows filtered by the market of the latest load. A call with a
        /// different market reloads it.
        /// </summary>
        private readonly Dictionary<string, PanelData> _cachedData = new Dictionary<string, PanelData>();
        private Market _market;
        /// <summary>
        /// Market of the latest load, compared with _market so that a call for another market
        /// replaces the cached rows.
        /// </summary>
        private Market _loadedMarket;
        /// <summary>
        /// Read only during conversion, so a change of language alone never reloads data.
        /// </summary>
        private Language _language;
        private readonly IItsDao _dao; 
        private readonly Brand _brand;
        #endregion fields

        #region constructor
        public PanelMapper(IItsDao dao, Brand brand, IPictureLoader picLoader)
        {
            _dao = dao;
            _brand = brand;
            // Stored in the base-class Picloader member rather than in a field of this class.
            Picloader = picLoader;
        }
        #endregion constructor

        /// <summary>
        /// Returns null when the item code is not among the loaded panels or when its conversion
        /// fails.
        /// </summary>
        public FirePanel GetPanelBasic(String itemCode, Market market, Language language)
        {
            _market = market;
            _language = language;
            // Loads when the cache is empty or was loaded for another market.
            if (_cachedData == null || _cachedData.Count == 0 || _loadedMarket != _market)
            {
                LoadData();
            }

            PanelData panelData = TryToFind(itemCode);
            return panelData == null ? null : ConvertToPanel(panelData);
        }
        
        public List<FirePanel> GetPanels(Market market, Language language)
        {
            _market = market;
            _language = language;
            // Same reload rule as GetPanelBasic: a change of language alone reuses the cache and
            // only converts again.
            if (_cachedData.Count == 0 || _loadedMarket != _market)
            {
                LoadData();
            }
            // Each call builds new FirePanel objects, and a panel whose conversion failed is
            // returned as null.
            return _cachedData.ToList().Select(ConvertToPanel).ToList();
        }

        private void LoadData()
        {
            // The cache is cleared and _loadedMarket set before the query, so if the DAO throws,
            // the exception propagates with an empty cache. The next call then sees that empty
            // cache and tries again.
            _cachedData.Clear();
            _loadedMarket = _market;
            String query = GenerateQuery();
            var propertiesToIgnore = GetPropertiesToIgnore();

            var command = _dao.GetDbCommand(query);
            var data = _dao.GetList<PanelData>(command, propertiesToIgnore);

            foreach (var panelData in data)
            {
                Store(panelData);
            }
       }

		private String GenerateQuery()
		{
			int brandToFilterOn = GetBrandCodeToFilterOn(_brand);
			// T2 must match the alias of the market availability table in the FROM clause.
			var marketConstraint = GenerateMarketConstraint(_market, "T2");

			// With five inner joins, a panel appears only if it has brand, market, description,
			// part number and duty factor rows. The image join is a left join, so ImagePath may be
			// null.
			const string baseQuery = "SELECT T1.ItemCode,T1.PanelModel,T1.PanelProtocol,T1.LIB1ItemCode,T1.LIB2ItemCode,T1.LIB3ItemCode,T1.LIB4ItemCode,T1.PSUItemCode,T1.IntrinsicQuiescentCurrent," +
									   "T1.IntrinsicAlarmCurrent,T1.MinSystemSupplyVoltage,T1.MaxSounderOutput,T1.MaxAuxOutCurrent,T1.MaxNumberOfLoops,T1.MaxNumberLoopAddresses,T1.MaxNumberCLIPAddresses," +
									   "T1.MaxNumberBoosters,T1.MaxNumberLoopLEDsInAlarm,T1.MaxOnBoardSounders,T2.Enabled_UK, T2.Enabled_BE, T2.Enabled_DE, T2.Enabled_ESP, T2.Enabled_IT, T2.Enabled_NOR, " +
									   "T4.Description_UK, T4.Description_FR, T4.Description_NL, T4.Description_DE, T4.Description_ESP, T4.Description_SWE, T4.Description_IT, T4.Details_UK, T4.Details_FR, T4.Details_NL, T4.Details_DE, T4.Details_ESP, T4.Details_SWE, T4.Details_IT, " +
									   "T5.PartNumber_UK, T5.PartNumber_BE, T5.PartNumber_DE, T5.PartNumber_IT, T5.PartNumber_ESP, T5.PartNumber_NOR, T7.CLIPAlarmPollingDutyFactor,T7.CLIPQuiescentPollingDutyFactor,T7.OpalAquiescentPollingDutyFactor," +
									   "T7.OpalAalarmPollingDutyFactor,T7.OpalAMaxCLIP,T7.OpalBquiescentPollingDutyFactor,T7.OpalBalarmPollingDutyFactor,T7.OpalBMaxCLIP,T7.OpalCquiescentPollingDutyFactor,T7.OpalCalarmPollingDutyFactor,T7.OpalCMaxCLIP," +
						                   "T6.ImagePath " +
									   "FROM (((((tblPanels AS T1 " +
									   "INNER JOIN tblBrandToItemCode AS B ON T1.ItemCode = B.ItemCode) " +
									   "INNER JOIN tblMarketAvailability AS T2 ON T1.ItemCode = T2.ItemCode) " +
									   "INNER JOIN tblDescriptions AS T4 ON T1.ItemCode = T4.ItemCode) " +
									   "INNER JOIN tblPartNumbers AS T5 ON T1.ItemCode = T5.ItemCode) " +
									   "INNER JOIN tblDutyFactors AS T7 ON T1.ItemCode = T7.ItemCode) " +
						                "LEFT JOIN  tblImageLocations AS T6 ON T1.ItemCode = T6.ItemCode ";


			// Only brand and market filter the panels, so every panel model available for them is
			// loaded.
			var query = baseQuery + String.Format("WHERE B.Brand = {0} AND {1} ", brandToFilterOn, marketConstraint);
			Console.WriteLine(query);

			return query;
		}

		private PanelData TryToFind(String itemCode)
        {
            if (_cachedData.ContainsKey(itemCode))
            {
                return _cachedData[itemCode];
            }
            return null;
        }

        /// <summary>
        /// Keeps the first row per item code and drops later rows with the same code.
        /// </summary>
        private void Store(PanelData entity)
        {
            if (!_cachedData.ContainsKey(entity.ItemCode))
            {
                _cachedData.Add(entity.ItemCode, entity);
            }
        }

        /// <summary>
        /// Duty factors are picked from the raw PanelModel string. A string that matches no case
        /// falls to the default branch here, and only LookUpPanelModel below rejects unknown names.
        /// </summary>
        private FirePanel ConvertToPanel(PanelData panelData)
        {
            List<DutyFactor> dutyFactors = new List<DutyFactor>();
            
            switch ( panelData.PanelModel   )
            {
                // ID60_Opal, ID50_Opal and Pearl build the same two entries: CLIP from the Opal A
                // alarm column with 30, then Opal from the Opal B alarm column with 99.
                case "ID60_Opal":
                case "ID50_Opal":
                    dutyFactors.Add(new DutyFactor(Protocol.CLIP, panelData.OpalAalarmPollingDutyFactor, 30));
                    dutyFactors.Add(new DutyFactor(Protocol.Opal, panelData.OpalBalarmPollingDutyFactor, 99));
                    break;
                // ID3000_Opal builds two CLIP entries, from the Opal A and Opal B alarm columns
                // with 20 and 40, then an Opal entry from the Opal C alarm column with 99.
                case "ID3000_Opal":
                    dutyFactors.Add(new DutyFactor(Protocol.CLIP, panelData.OpalAalarmPollingDutyFactor, 20));
                    dutyFactors.Add(new DutyFactor(Protocol.CLIP, panelData.OpalBalarmPollingDutyFactor, 40));
                    dutyFactors.Add(new DutyFactor(Protocol.Opal, panelData.OpalCalarmPollingDutyFactor, 99));
                    break;
                case "Pearl":
                    dutyFactors.Add(new DutyFactor(Protocol.CLIP, panelData.OpalAalarmPollingDutyFactor, 30));
                    dutyFactors.Add(new DutyFactor(Protocol.Opal, panelData.OpalBalarmPollingDutyFactor, 99));
                    break;
                // XLS80e_AP builds the same two CLIP entries as ID3000_Opal, with 20 and 40.
                case "XLS80e_AP":
                    dutyFactors.Add(new DutyFactor(Protocol.CLIP, panelData.OpalAalarmPollingDutyFactor, 20));
                    dutyFactors.Add(new DutyFactor(Protocol.CLIP, panelData.OpalBalarmPollingDutyFactor, 40));
                    // For this model the Opal entry takes the CLIP alarm column, not an Opal
                    // column.
                    dutyFactors.Add(new DutyFactor(Protocol.Opal, panelData.CLIPAlarmPollingDutyFactor, 99));
                    break;
                default:
                    // Any model not listed above gets one Opal entry built from the CLIP alarm
                    // column.
                    dutyFactors.Add(new DutyFactor(Protocol.Opal, panelData.CLIPAlarmPollingDutyFactor, 99));
                    break;
            }
			// The try covers the model lookup as well as the part number, text and image lookups,
			// so any of them failing returns null for this panel instead of stopping the whole
			// list.
			try
			{


				// The intrinsic quiescent and alarm currents are scaled by 1000, so a stored 0.05
				// reaches FirePanel as 50; the other limits are passed unchanged.
				return new FirePanel(   
											panelData.ItemCode,
											LookUpPartNumber(panelData, _market), 
											LookUpPanelModel(panelData.PanelModel),
											LookUpDescription(panelData, _language),
											LookUpDetails(panelData, _language),
											panelData.PanelProtocol,
											GetImage(panelData.ImagePath),
											panelData.MaxNumberOfLoops,
											panelData.MaxNumberLoopAddresses,
											panelData.MaxNumberCLIPAddresses,
											panelData.MaxNumberLoopLEDsInAlarm,
											panelData.MaxNumberBoosters,
											panelData.MaxAuxOutCurrent,
											panelData.MaxSounderOutput,
											panelData.MaxOnBoardSounders,
											panelData.PSUItemCode,
											panelData.LIB1ItemCode,
											dutyFactors,
											panelData.MinSystemSupplyVoltage,
											panelData.IntrinsicQuiescentCurrent * 1000,
											panelData.IntrinsicAlarmCurrent * 1000);
			}
			catch (Exception e)
			{
				// Only the message is printed; for an unknown model it is the "Invalid model" text
				// from LookUpPanelModel.
				Console.WriteLine(e.Message);
				return null;
			}
        }

        /// <summary>
        /// Maps the stored string to the enum by exact, case-sensitive comparison with each enum
        /// name. "ID60_Opal" gives PanelModel.ID60_Opal, while "id60_opal" or any name outside
        /// these eleven throws ArgumentException.
        /// </summary>
        private Zaldedor.Tools.LBC.Common.Enums.PanelModel LookUpPanelModel(String model)
        {
            if (model == Zaldedor.Tools.LBC.Common.Enums.PanelModel.ID2000.ToString())
            {
                return Zaldedor.Tools.LBC.Common.Enums.PanelModel.ID2000;
            }
            if (model == Zaldedor.Tools.LBC.Common.Enums.PanelModel.ID3000.ToString())
            {
                return Zaldedor.Tools.LBC.Common.Enums.PanelModel.ID3000;
            }
            if (model == Zaldedor.Tools.LBC.Common.Enums.PanelModel.ID50.ToString())
            {
                return Zaldedor.Tools.LBC.Common.Enums.PanelModel.ID50;
            }
            if (model == Zaldedor.Tools.LBC.Common.Enums.PanelModel.ID60.ToString())
            {
                return Zaldedor.Tools.LBC.Common.Enums.PanelModel.ID60;
            }
            if (model == Zaldedor.Tools.LBC.Common.Enums.PanelModel.ID60_Opal.ToString())
            {
                return Zaldedor.Tools.LBC.Common.Enums.PanelModel.ID60_Opal;
            }
            if (model == Zaldedor.Tools.LBC.Common.Enums.PanelModel.ID3000_Opal.ToString())
            {
                return Zaldedor.Tools.LBC.Common.Enums.PanelModel.ID3000_Opal;
            }
            if (model == Zaldedor.Tools.LBC.Common.Enums.PanelModel.ID50_Opal.ToString())
            {
                return Zaldedor.Tools.LBC.Common.Enums.PanelModel.ID50_Opal;
            }
            if (model == Zaldedor.Tools.LBC.Common.Enums.PanelModel.Pearl.ToString())
            {
                return Zaldedor.Tools.LBC.Common.Enums.PanelModel.Pearl;
            }
            if (model == Zaldedor.Tools.LBC.Common.Enums.PanelModel.FB2L.ToString())
            {
                return Zaldedor.Tools.LBC.Common.Enums.PanelModel.FB2L;
            }
            if (model == Zaldedor.Tools.LBC.Common.Enums.PanelModel.XLS80e.ToString())
            {
                return Zaldedor.Tools.LBC.Common.Enums.PanelModel.XLS80e;
            }
            if (model == Zaldedor.Tools.LBC.Common.Enums.PanelModel.XLS80e_AP.ToString())
            {
                return Zaldedor.Tools.LBC.Common.Enums.PanelModel.XLS80e_AP;
            }
            throw new ArgumentException(String.Format("Invalid model {0}", model));
        }

        /// <summary>
        /// ValidQuantity is not selected by this query, so it is the only name handed to GetList as
        /// a property to ignore.
        /// </summary>
        private List<String> GetPropertiesToIgnore()
        {
            return new List<string>
            {
                "ValidQuantity"
            };
        }
    }
}
