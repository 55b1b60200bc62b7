using System;
using System.Globalization;
using System.Windows.Data;

namespace Badging.DataProvider.Common.Converters
{
    public class DoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null shows as "0" rather than an empty box.
            if (value == null) return "0"; // The initial value is zero and is put in when value is NULL.
            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Parses with the current culture. Non-string or unparseable input returns the int 0,
            // not a double.
            if (double.TryParse(value as string, out double v)) return v;
            return 0;
        }
    }
}
