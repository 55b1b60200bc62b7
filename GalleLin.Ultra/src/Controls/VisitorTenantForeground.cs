/*
 * Maps a binding value to a text brush: true gives red, and anything else gives the active
 * DevExpress theme's palette foreground found from the main window, falling back to the system
 * window-text brush.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace GalleLin.Ultra.Controls
{
    public class VisitorTenantForeground : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or non-bool values take the theme path, the same as false.
            if (value is bool isVisitorTenant && isVisitorTenant)
                return new SolidColorBrush(Colors.Red);

            // try DevExpress Palette primary foreground or secondary foreground
            var window = Application.Current.MainWindow;
            var themeName = DevExpress.Xpf.Core.ApplicationThemeHelper.ApplicationThemeName;
            var active = new DevExpress.Xpf.Utils.Themes.PaletteBrushThemeKeyExtension
            {
                ThemeName = themeName,
                ResourceKey = "Foreground.Primary"
            };
            // The lookup key pairs the current theme name with the palette key; with no main
            // window, brush stays null.
            var brush = window?.TryFindResource(active);
            if (brush == null)
            {
                var secondary = new DevExpress.Xpf.Utils.Themes.PaletteBrushThemeKeyExtension
                {
                    ThemeName = themeName,
                    ResourceKey = "Foreground"
                };
                brush = window?.TryFindResource(secondary);
            }
            return brush ?? SystemColors.WindowTextBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back throws, so bindings using this converter must be one-way.
            throw new NotImplementedException();
        }
    }
}
