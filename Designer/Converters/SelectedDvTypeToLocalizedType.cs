using System;
using System.Globalization;
using System.Windows.Data;
using Designer.Properties;

namespace Designer.Converters
{
	public class SelectedDvTypeToLocalizedType : IValueConverter
	{
		/// <summary>
		/// Converts xml language strings to localized values for combobox binding
		/// </summary>
		/// <param name="value">Value from xml</param>
		/// <returns>Localized value for main Dv window group name combo box</returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var localizedType = string.Empty;

			// Uses the same key-to-resource mapping as DvTypesToLocalizedDvTypes, so a round trip
			// "Isolators" → Isolator text → "Isolators" holds. Unknown keys give empty text.
			switch ((string)value)
			{
				case "Detectors":
					localizedType = DisplayText.Detectors;
					break;
				case "Call Points":
					localizedType = DisplayText.CallPoints;
					break;
				case "AV":
					localizedType = DisplayText.AV;
					break;
				case "Modules":
					localizedType = DisplayText.Modules;
					break;
				case "Isolators":
					localizedType = DisplayText.Isolator;
					break;
			}

			return localizedType;
		}

		/// <summary>
		/// Converts localized selected group name back to xml language string for main window Dv group name bindings
		/// </summary>
		/// <param name="value">Localized selected value in the combo box</param>
		/// <returns>xml readable value</returns>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var unlocalizedType = string.Empty;
			var detectors = DisplayText.Detectors;
			var callPoints = DisplayText.CallPoints;
			var av = DisplayText.AV;
			var modules = DisplayText.Modules;
            var isolators = DisplayText.Isolator;
			var selectedType = (string)value;

			// Matching ignores case and uses the current culture. Checks run in order, so if two
			// localized texts are equal ignoring case, the earlier one wins. Text that matches
			// nothing gives an empty string, not null.
			if (string.Compare(selectedType, detectors, true) == 0)
				unlocalizedType = "Detectors";
			else if (string.Compare(selectedType, callPoints, true) == 0)
				unlocalizedType = "Call Points";
			else if (string.Compare(selectedType, av, true) == 0)
				unlocalizedType = "AV";
			else if (string.Compare(selectedType, modules, true) == 0)
				unlocalizedType = "Modules";
			else if (string.Compare(selectedType, isolators, true) == 0)
				unlocalizedType = "Isolators";

			return unlocalizedType;
		}
	}
}
