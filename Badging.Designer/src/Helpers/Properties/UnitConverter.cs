using System;
using System.ComponentModel;
using System.Globalization;

namespace Badging.Designer.Helpers.Properties
{
    /// <summary>
    /// Shows sizes, positions and angles in the property grid rounded to two decimals; typed text
    /// is read as a double.
    /// </summary>
    public class UnitConverter : DoubleConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is double d)
                return Math.Round(d, 2).ToString(culture);
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
