/*
 * Reformats a list of cable descriptions, each a number, a space and a unit, so the number shows
 * one decimal place in the current UI culture's format; only the second space-separated token is
 * kept after it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Data;

namespace Designer.Converters
{
    class LocalizedCableTypeConverter : IValueConverter
    {
        /// <summary>
        /// Converts numbers in cable list from Invariant to Regional format.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var cableList = (List<string>)value;
            var LocalizedCableList = new List<string>();

            // Each entry must contain a space, since splitVal[1] is read; for example "1.5 mm"
            // becomes "1,5 mm" under a comma-decimal culture.
            foreach (var splitVal in cableList.Select(val => val.Split(' ')))
            {
                double cableValue;
                var provider = CultureInfo.InvariantCulture;
                // The TryParse result is ignored, so an unparsable number becomes 0 and shows as
                // 0.0.
                double.TryParse(splitVal[0], NumberStyles.Any, provider, out cableValue);
                var localizedValue = cableValue.ToString("0.0", Thread.CurrentThread.CurrentUICulture.NumberFormat);
                var localizedText = string.Format("{0} {1}", localizedValue, splitVal[1]);
                LocalizedCableList.Add(localizedText);
            }

            return LocalizedCableList;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
