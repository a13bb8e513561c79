using System;
using System.Globalization;
using System.Windows.Data;

namespace Designer.Converters
{
    /// <summary>
    /// Shows a current held in amps as whole milliamps, as the loop view does: 0.0125 A gives "12".
    /// </summary>
    public class AmpsToMilliAmpsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Math.Round((double)value * 1000, 0).ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
