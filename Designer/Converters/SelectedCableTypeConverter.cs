/*
 * Converts one cable description between invariant form, as stored, and UI-culture form, as shown;
 * the number is re-rendered with one decimal and the second space-separated token is carried over.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Data;

namespace Designer.Converters
{
	class SelectedCableTypeConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var cableType = (string)value;
			var split = cableType.Split(' ');
			double cableValue;
			var provider = CultureInfo.InvariantCulture;
			// A failed parse leaves 0, so text with an unreadable number comes out as "0.0" plus
			// the unit.
			double.TryParse(split[0], NumberStyles.Any, provider, out cableValue);     
			var localizedValue = cableValue.ToString("0.0", Thread.CurrentThread.CurrentUICulture.NumberFormat);
			return string.Format("{0} {1}", localizedValue, split[1]);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var localizedCableType = (string)value;
			var split = localizedCableType.Split(' ');
			double cableValue;
			// Parsing with the UI culture reverses Convert, so "1,5 mm" under a comma-decimal
			// culture returns "1.5 mm".
			var provider = Thread.CurrentThread.CurrentUICulture;
			double.TryParse(split[0], NumberStyles.Any, provider, out cableValue);
			var unlocalizedValue = cableValue.ToString("0.0", CultureInfo.InvariantCulture);
			return string.Format("{0} {1}", unlocalizedValue, split[1]);
		}
	}
}
