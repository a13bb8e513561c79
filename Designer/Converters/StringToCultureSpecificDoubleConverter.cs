/*
 * Two-way bridge between a double property and text edited in the UI culture's number format.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Data;

namespace Designer.Converters
{
    /// <summary>
    /// Converts a double to the current culture sensitive decimal.
    /// </summary>
    public class StringToCultureSpecificDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws if the bound value is not a boxed double.
            return ((double)value).ToString(Thread.CurrentThread.CurrentUICulture.NumberFormat);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var val = (string)value;
            double result;
            var provider = Thread.CurrentThread.CurrentUICulture;
            // Unparsable text is not rejected: TryParse leaves result at 0, which is then written
            // back to the source.
            double.TryParse(val, NumberStyles.Any, provider, out result);

            return result;
        }
    }
}
