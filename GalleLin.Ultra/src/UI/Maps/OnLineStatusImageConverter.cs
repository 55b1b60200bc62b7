/*
 * Turns a device's ConnectionState into a coloured circle image for WPF bindings, loading the
 * image through the IResourceHelper taken from the application's service provider.
 */
using System.Globalization;
using System.Windows.Data;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ClientCommon.WebServiceModels.Maps;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.UI.Maps;
public class OnLineStatusImageConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var helper = ((App)System.Windows.Application.Current).serviceProvider.GetService<IResourceHelper>();
        // Any value that is not a ConnectionState, and any state missing from the switch, falls
        // through to the empty circle.
        if (value is DeviceMapItem.ConnectionState)
        {
            switch ((DeviceMapItem.ConnectionState)value)
            {
                case DeviceMapItem.ConnectionState.Online:
                    return helper.GetImageFromResource("Circles/green.png");
                case DeviceMapItem.ConnectionState.Offline:
                    return helper.GetImageFromResource("Circles/red.png");
                case DeviceMapItem.ConnectionState.Local:
                    return helper.GetImageFromResource("Circles/gray.png");
                case DeviceMapItem.ConnectionState.Unknown:
                    return helper.GetImageFromResource("Circles/black.png");
            }
        }
        return helper.GetImageFromResource("Circles/empty.png");
    }
    /// <summary>
    /// The converter only works one way, so two-way bindings to it fail when writing back.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
