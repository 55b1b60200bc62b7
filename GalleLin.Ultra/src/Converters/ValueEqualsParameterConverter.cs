using System.Globalization;
using System.Windows.Data;

namespace GalleLin.Ultra.Converters
{
    /// <summary>
    /// A radio button (or a flag) for one value of an enum or bool: true when the value's text is
    /// the parameter ("OnceAt", "False"); checking it writes that value back, unchecking writes
    /// nothing.
    /// </summary>
    public class ValueEqualsParameterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Equals(value?.ToString(), parameter?.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not true || parameter == null)
                return Binding.DoNothing;
            var type = Nullable.GetUnderlyingType(targetType) ?? targetType;
            return type.IsEnum ? Enum.Parse(type, parameter.ToString(), true) : System.Convert.ChangeType(parameter, type, CultureInfo.InvariantCulture);
        }
    }
}
