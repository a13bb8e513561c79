/*
 * Caches sounder current figures by item code and tone, loading the whole sounder currents table
 * on the first miss. The cache is never cleared, and every miss, including one for a pair absent
 * from the table, queries the full table again.
 */
using System;
using System.Collections.Generic;
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.LBC.Common.ExtensionMethods;
using Zaldedor.Tools.LBC.Common.Interfaces;
using Zaldedor.Tools.Services.DAO;

namespace Zaldedor.Tools.LBC.Common.Mappers
{
    public class SounderMapper : ISounderMapper
    {
        /// <summary>
        /// The outer key is the item code and the inner key the tone, so each item holds one entry
        /// per tone.
        /// </summary>
        private readonly Dictionary<String, Dictionary<int, SounderBasic>> _cachedData =
            new Dictionary<string, Dictionary<int, SounderBasic>>();
        private readonly IItsDao _dao;

        public SounderMapper(IItsDao dao)
        {
            _dao = dao;
        }

        public IItsDao DAO
        {
            get { return _dao; }
        }

        public SounderBasic GetAV(String itemCode, int tone)
        {
            var retval = TryToFind(itemCode, tone);
            if (retval != null)
            {
                return retval;
            }
			// All rows are read, not just the requested item, so one query fills the cache for
			// every item in the table.
			var command = _dao.GetDbCommand("SELECT ItemCode,Tone,LowVolTypical,LowVolWorst,MedVolTypical,MedVolWorst,HighVolTypical,HighVolWorst FROM tblSounderCurrents");
		    var data = _dao.GetList<SounderBasic>(command);
            foreach (var soundBasic in data)
            {
                Store(soundBasic.ItemCode, soundBasic);
            }
            // Returns null when the item and tone pair is still absent after the load.
            return TryToFind(itemCode, tone);
        }

        private void Store(String itemCode, SounderBasic entity)
        {
            if (!_cachedData.ContainsKey(itemCode))
            {
                _cachedData.Add(itemCode, new Dictionary<int, SounderBasic>());
            }
            // Indexer assignment rather than Add, so a later row with the same item and tone
            // replaces the earlier one, unlike the first-row-wins Store of the other mappers.
            _cachedData[itemCode][entity.Tone] = entity;
        }

        private SounderBasic TryToFind(String itemCode, int tone)
        {
            if (!_cachedData.ContainsKey(itemCode))
            {
                return null;
            }
            return _cachedData[itemCode].ContainsKey(tone) ? _cachedData[itemCode][tone] : null;
        }
    }
}
