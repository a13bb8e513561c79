/*
 * Shows a double as text in one-way WPF bindings: null becomes an empty string, and converting
 * back throws NotImplementedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Zaldedor.Tools.WPF.Controls
{
    public class DoubleToStringConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;
            else
            {
                // Parameterless ToString uses the current thread culture, and unboxing a value
                // that is not a double throws InvalidCastException.
                return ((double)value).ToString();
            }
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
