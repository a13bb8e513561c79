using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Zaldedor.Tools.LBC.Common;

namespace Designer.Converters
{
	/// <summary>
	/// Shows the volume selector only for devices that have a volume: Volume.Na collapses it.
	/// </summary>
	public class VolumeVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The value must be a Volume.
			return (Volume)value == Volume.Na ? Visibility.Collapsed : Visibility.Visible;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return null;
		}
	}
}
