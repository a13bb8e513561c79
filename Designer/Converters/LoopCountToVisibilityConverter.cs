using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Designer.Converters
{
    /// <summary>
    /// Shows a loop's column while the number of loops shown reaches the loop number given as the
    /// parameter: with 3 loops, loops 1 to 3 are visible and 4 to 8 collapsed.
    /// </summary>
    public class LoopCountToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (int)value >= int.Parse((string)parameter) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
