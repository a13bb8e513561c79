/*
 * Stores the user's device group order as a comma-separated string through the settings reader and
 * exposes it as a list; IsMatch relates those group names to device category names.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Designer.Services.Interfaces;

namespace Designer.Model
{
	public class Preferences
	{
		private readonly ISettingsReader _settingsReader;

		public Preferences(ISettingsReader reader)
		{
			_settingsReader = reader;
		}

		public List<string> DeviceOrder
		{
			get
			{
				// Each read decodes the stored string into a new list, so edits to it persist only
				// when DeviceOrder is set again.
				return DecodeOrder(_settingsReader.DeviceOrder);
			}
			set
			{
				_settingsReader.DeviceOrder = EncodeOrder(value);
			}
		}

		public static bool IsMatch(string category, string group)
		{
			if (group == "Detectors")
				return category == "Detectors";
			else if (group == "Modules")
				return category == "Modules";
			else if (group == "AV")
				return (category == "Sounders" || category == "Strobes" || category == "SounderStrobes");
			else if (group == "Isolators")
				return (category == "Isolator" || category == "FET");
			else
				return (group == "Call Points" && category == "CallPoints"); // Fallback to default
		}

		/// <summary>
		/// An empty or comma-only string yields the default order of five groups.
		/// </summary>
		private List<string> DecodeOrder(string deviceOrder)
		{
			var list = new List<string>();
			string[] items = deviceOrder.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

			if (items.Length > 0)
			{
				list.AddRange(items);
			}
			else // Default
			{
				list.Add("Detectors");
				list.Add("Call Points");
				list.Add("AV");
				list.Add("Modules");
				list.Add("Isolators");
			}

			return list;
		}

		/// <summary>
		/// Every item gets a trailing comma, e.g. ["AV","Modules"] becomes "AV,Modules,", which
		/// DecodeOrder reads back as the same two items because empty entries are removed.
		/// </summary>
		private string EncodeOrder(IEnumerable<string> order)
		{
			var builder = new StringBuilder();
			foreach(var item in order)
			{
				builder.Append(item + ",");
			}

			return builder.ToString();
		}
	}
}
