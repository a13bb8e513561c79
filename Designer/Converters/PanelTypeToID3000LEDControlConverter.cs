/*
 * Shows the ID3000-style LED control for the ID3000, ID3000_Opal, Pearl and XLS80e_AP panel models
 * and collapses it for every other model, the inverse of PanelTypeToID50LEDControlConverter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Zaldedor.Tools.LBC.Common.Enums;

namespace Designer.Converters
{
	public class PanelTypeToID3000LEDControlConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			switch ((PanelModel)value)
			{
				case PanelModel.ID3000:
				case PanelModel.ID3000_Opal:
				case PanelModel.Pearl:
                case PanelModel.XLS80e_AP:
					return Visibility.Visible;
				default:
					return Visibility.Collapsed;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return null;
		}
	}
}
