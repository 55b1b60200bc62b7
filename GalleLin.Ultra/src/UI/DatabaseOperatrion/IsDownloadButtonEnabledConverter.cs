/*
 * Enables the download button only when the bound value is a non-empty string; null, empty or
 * non-string values give false, and converting back throws.
 */
using System.Globalization;
using System.Windows.Data;

namespace GalleLin.Ultra.UI.DatabaseOperatrion;

public class IsDownloadButtonEnabledConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return !string.IsNullOrEmpty(value as string);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
