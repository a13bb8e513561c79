using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;
using Designer.Properties;

namespace Designer.Converters
{
	public class DvTypesToLocalizedDvTypes : IValueConverter
	{
		/// <summary>
		/// Converts xml language strings to localized values for Device Validation Tree
		/// </summary>
		/// <param name="value">Unlocalized value from viewmodel</param>
		/// <returns>Localized value</returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A null value gives an empty collection rather than null.
			var localizedTypes = new ObservableCollection<string>();

			if (value != null)
			{
				foreach (string type in (ObservableCollection<string>)value)
				{
					// Keys must match the group names Preferences stores. Unknown entries are
					// skipped, so the result can be shorter, but order is kept.
					switch (type)
					{
						case "Detectors":
							localizedTypes.Add(DisplayText.Detectors);
							break;
						case "Call Points":
							localizedTypes.Add(DisplayText.CallPoints);
							break;
						case "AV":
							localizedTypes.Add(DisplayText.AV);
							break;
						case "Modules":
							localizedTypes.Add(DisplayText.Modules);
							break;
						case "Isolators":
							// The plural key maps to the singular Isolator resource.
							// SelectedDvTypeToLocalizedType does the same, so keep both in step.
							localizedTypes.Add(DisplayText.Isolator);
							break;
					}
				}
			}

			return localizedTypes;
		}

		/// <summary>
		/// Not used.
		/// </summary>
		/// <returns>Always null.</returns>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return null;
		}
	}
}
