/*
 * Maps a DeviceCategory enum value to its localized group heading from the DisplayText resources,
 * for one-way bindings; ConvertBack throws NotSupportedException, so a two-way binding on it
 * fails.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Designer.Properties;
using Zaldedor.Tools.LBC.Common;

namespace Designer.Converters
{
	public class DeviceCategoryToGroupNameConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Stays empty for any category not listed below, so unmapped categories show a blank
			// heading.
			var groupName = string.Empty;

			// The cast throws if the bound value is not a DeviceCategory, including null.
			switch ((DeviceCategory)value)
			{
				case DeviceCategory.Detectors:
					groupName = DisplayText.Detectors;
					break;
				case DeviceCategory.Modules:
					groupName = DisplayText.Modules;
					break;
				case DeviceCategory.Isolator:
					groupName = DisplayText.Isolator;
					break;
				case DeviceCategory.CallPoints:
					groupName = DisplayText.CallPoints;
					break;
				case DeviceCategory.Sounders:
					groupName = DisplayText.Sounders;
					break;
				case DeviceCategory.Strobes:
					groupName = DisplayText.Strobes;
					break;
				case DeviceCategory.SounderStrobes:
					groupName = DisplayText.SounderStrobes;
					break;
			}

			return groupName;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
