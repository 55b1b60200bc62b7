using System;
using System.Linq;
using System.Windows.Data;
using System.Collections.ObjectModel;
using static GalleLin.ClientCommon.WebServiceModels.SystemAdministration.ScheduledTask;
using System.Windows;

namespace GalleLin.Ultra.UI.Settings
{
    /// <summary>
    /// Converter that returns true when the schedule device collection is empty or missing.
    /// </summary>
    public class TenantListEnabled : IValueConverter
    {
        /// <summary>
        /// Converter from value to return for button.
        /// </summary>
        /// <param name="value">Valut to convert into another.</param>
        /// <param name="targetType">Target type of the value to convert.</param>
        /// <param name="parameter">Additional parameters.</param>
        /// <param name="culture">Culture info.</param>
        /// <returns>New converted value.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-collection value counts as empty, so the result is true with no
            // devices selected.
            return ((value as ObservableCollection<ScheduleDevice>)?.Count ?? 0) == 0;
        }

        /// <summary>
        /// Not used
        /// </summary>
        /// <param name="value">Not used</param>
        /// <param name="targetType">Not used</param>
        /// <param name="parameter">Not used</param>
        /// <param name="culture">Not used</param>
        /// <returns>Not used</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding is one-way; converting back is never supported.
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Splits the width left after a fixed 300 unit column evenly between two columns.
    /// </summary>
    public class StarWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Anything that is not a double yields NaN, which WPF treats as auto size.
            if (!(value is double width))
            {
                return double.NaN; 
            }
            // Example: a width of 900 gives (900 - 300) / 2 = 300 per column; widths under 300
            // give a negative result.
            return ((double)width - 300) / 2;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
