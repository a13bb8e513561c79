/*
 * Collapses the ID50-style LED control for the same four panel models that
 * PanelTypeToID3000LEDControlConverter shows, and shows it for any other model, so one of the two
 * controls is visible per model.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Zaldedor.Tools.LBC.Common.Enums;

namespace Designer.Converters
{
	public class PanelTypeToID50LEDControlConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			switch ((PanelModel)value)
			{
				case PanelModel.ID3000:
				case PanelModel.ID3000_Opal:
				case PanelModel.Pearl:
                case PanelModel.XLS80e_AP:
					return Visibility.Collapsed;
				default:
					return Visibility.Visible;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return null;
		}
	}
}
