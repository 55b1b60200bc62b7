/*
 * Two one-way WPF converters turn selection IDs into a bool, one for a single int and one for a
 * pair of ints; ConvertBack throws in both.
 */
using System;
using System.Windows.Data;

namespace GalleLin.Ultra.UI.Cardholders
{
    public class EnableReaderButtonsConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A hard cast: 3 gives true, 0 gives false, and a non-int value throws.
            return (int)value > 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class BioEntryScanButtonEnabledConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unlike the single converter, a wrong value count or a non-int value gives false
            // instead of throwing.
            if (values.Length == 2 && values[0] is int && values[1] is int)
            {
                var readerID = (int)values[0];
                var templateID = (int)values[1];

                // E.g. reader 2 with template 0 gives false; both must be positive.
                return readerID > 0 && templateID > 0;
            }
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
