/*
 * Maps a panel model name to its localized display text from DisplayText, for one-way WPF binding.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Designer.Properties;

namespace Designer.Converters
{
	public class PanelTypeConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			string panelType = string.Empty;

			// Null shows as empty text rather than throwing.
			if (value == null)
				return panelType;

			// Matches on ToString, so an enum or a string works. Any other text gives an empty
			// string.
			switch (value.ToString())
			{
				// Matching is exact and case-sensitive, so "id50" gives an empty string.
				case "ID50":
					panelType = DisplayText.ID50;
					break;
				case "ID60":
					panelType = DisplayText.ID60;
					break;
				case "ID2000":
					panelType = DisplayText.ID2000;
					break;
				case "ID3000":
					panelType = DisplayText.ID3000;
					break;
				// Names with an underscore map to resource names without one, so "ID50_Opal" gives
				// DisplayText.ID50Opal, while XLS80e_AP keeps its underscore.
				case "ID50_Opal":
					panelType = DisplayText.ID50Opal;
					break;
				case "ID60_Opal":
					panelType = DisplayText.ID60Opal;
					break;
				case "ID3000_Opal":
					panelType = DisplayText.ID3000Opal;
					break;
				case "Pearl":
					panelType = DisplayText.Pearl;
					break;
				case "FB2L":
					panelType = DisplayText.FB2L;
					break;
				case "XLS80e":
					panelType = DisplayText.XLS80e;
					break;
                case "XLS80e_AP":
                    panelType = DisplayText.XLS80e_AP; 
                    break;
			}

			return panelType;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Returns null for any input, so the display text cannot be turned back into a panel
			// type.
			return null;
		}
	}
}
