using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace GalleLin.Ultra.Converters
{
    /// <summary>
    /// Shows the time periods screen's DCD warning when a time period holds more intervals than a
    /// DCD controller takes (the DCD communicator sends at most 4: MaxSendTimezoneIntervals).
    /// </summary>
    public class DCDWarningConverter : IValueConverter
    {
        private const int MaxDcdIntervals = 4;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is int count && count > MaxDcdIntervals ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
