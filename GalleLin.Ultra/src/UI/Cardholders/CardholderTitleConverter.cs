/*
 * Builds a cardholder view title from a bound name and a CardholderType passed as the converter
 * parameter. Used as a XAML markup extension, ProvideValue first loads GlobalData so that Convert
 * can prefix the operator's company name.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Cardholders
{
    public class CardholderTitleConverter : MarkupExtension, IValueConverter
    {
        private GlobalData globalData;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string result = string.Empty;

            // A parameter that is not a CardholderType leaves the title empty, though it may still
            // get the prefix. A non-string or empty value gives the plural label: Vehicle with
            // "AB1" gives "Car: AB1", with null gives "Cars".
            if (parameter is CardholderType cardholderType)
            {
                switch (cardholderType)
                {
                    case CardholderType.Visitor:
                        result = string.IsNullOrEmpty(value as string) ? "Visitors" : $"Visitor: {value}";
                        break;
                    case CardholderType.Vehicle:
                        result = string.IsNullOrEmpty(value as string) ? "Cars" : $"Car: {value}";
                        break;
                    default:
                        result = string.IsNullOrEmpty(value as string) ? "Cardholders" : $"Cardholder: {value}";
                        break;
                }
            }

            // If ProvideValue never ran, globalData is null and no prefix is added.
            if (globalData?.MultiCustomerMode ?? false)
            {
                result = globalData.Operator.CompanyName + " - " + result;
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returning this makes XAML use this instance, with its loaded GlobalData, as the
            // converter.
            globalData = App.Current.serviceProvider.GetService<GlobalData>();
            return this;
        }
    }
}
