/*
 * A WPF value converter that returns true only when the bound value converts to one of four
 * workstation wall or undercounter reader types, and false for every other type.
 */
using System;
using System.Globalization;
using System.IO.Packaging;
using System.Windows.Data;

namespace GalleLin.Ultra.UI.HardwareConfiguration.AssaAbloy
{
    public class CardFormatListIsEnabled : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The incoming value is first converted to a ReaderType, so the check compares enum
            // values rather than the raw bound value.
            var enm = Common.Converter.ToEnum<Common.AssaAbloy.ReaderType>(value);
            if ((enm == Common.AssaAbloy.ReaderType.workstation_readerWallCr125) ||
                (enm == Common.AssaAbloy.ReaderType.workstation_readerWallCr80) ||
                (enm == Common.AssaAbloy.ReaderType.workstation_readerUndercounterCr125) ||
                (enm == Common.AssaAbloy.ReaderType.workstation_readerUndercounterCr80))
                return true;
            else
                return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion back throws, so this converter only works in a binding that never writes
            // back to its source.
            throw new NotSupportedException();
        }
    }
}
