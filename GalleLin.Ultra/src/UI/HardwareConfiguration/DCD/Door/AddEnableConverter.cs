/*
 * Converts a bound value into an enabled flag for adding door alarms. Anything that is not an
 * ObservableCollection of DCDDoorAlarm gives true. A collection gives true only while it holds
 * fewer than seven items.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;
using GalleLin.ClientCommon.WebServiceModels.DCD;

namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD.Door;

public class AddEnableConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not ObservableCollection<DCDDoorAlarm> observableCollection)
        {
            return true;
        }

        return observableCollection.Count < 7;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The conversion is one-way, so bindings must not write back.
        throw new NotSupportedException();
    }
}
