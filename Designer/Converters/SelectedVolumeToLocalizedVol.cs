using System;
using System.Globalization;
using System.Windows.Data;
using Designer.Properties;
using Zaldedor.Tools.LBC.Common;

namespace Designer.Converters
{
	public class SelectedVolumeToLocalizedVol : IValueConverter
	{
		/// <summary>
		/// Converts volume type to localized volume type for combobox binding
		/// </summary>
		/// <param name="value">Value from xml</param>
		/// <returns>Localized value that is bound to the volume combobox</returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var volume = string.Empty;

			// The value must not be null, because ToString is called on it. Any text other than
			// these three gives an empty string.
			switch (value.ToString())
			{
				case "Low":
					volume = DisplayText.LOW;
					break;
				case "Med":
					volume = DisplayText.MED;
					break;
				case "High":
					volume = DisplayText.HI;
					break;
			}

			return volume;
		}

		/// <summary>
		/// Converts localized volume back to xml readable volume for volume comobo box bindings.
		/// </summary>
		/// <param name="value">localized selected value in the combo box</param>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var volume = string.Empty;
			var low = DisplayText.LOW;
			var med = DisplayText.MED;
			var hi = DisplayText.HI;
			var selectedVolume = (string)value;

			// The comparison ignores case and uses the current culture. The result is the Volume
			// member name, not the localized text. Unmatched text gives an empty string.
			if (string.Compare(selectedVolume, low, true) == 0)
				volume = Volume.Low.ToString();
			else if (string.Compare(selectedVolume, med, true) == 0)
				volume = Volume.Med.ToString();
			else if (string.Compare(selectedVolume, hi, true) == 0)
				volume = Volume.High.ToString();


			return volume;
		}
	}
}
