/*
 * Checks a threat level menu item when its bound value equals the level held in the injected
 * GlobalData.
 */
using System.Globalization;
using System.Windows.Data;
using GalleLin.Common;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Converters
{
    /// <summary>
    /// Checks the threat level menu item of the current threat level.
    /// </summary>
    public class ThreatLevelEnumConverter : IValueConverter
    {
        private readonly GlobalData globalData;

        public ThreatLevelEnumConverter(GlobalData globalData)
        {
            this.globalData = globalData;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a ThreatLevel gives false. The current level is read at the
            // moment the binding converts.
            return value is ThreatLevel level && level == globalData.CurrentThreatLevel;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
