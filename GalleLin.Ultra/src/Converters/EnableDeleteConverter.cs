using System.Globalization;
using System.Windows.Data;

namespace GalleLin.Ultra.Converters
{
    /// <summary>
    /// Enables the Delete button for a stored object: an ID other than 0 (a new object has 0).
    /// </summary>
    public class EnableDeleteConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is int id && id != 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
