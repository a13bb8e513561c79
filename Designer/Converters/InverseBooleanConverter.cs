using System;
using System.Globalization;
using System.Windows.Data;

namespace Designer.Converters
{
    /// <summary>
    /// Turns true into false and back, for a control that is on while a flag is off.
    /// </summary>
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
