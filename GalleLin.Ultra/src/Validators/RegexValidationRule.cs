/*
 * WPF validation rule that checks a value's text against ValidationExpression. The value arrives
 * either as raw input or as a BindingExpression; in the second case the bound property is read
 * from the data item. Blank text or an unset pattern passes, and a failed match returns
 * ErrorMessage or a default message.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Data;

namespace GalleLin.Ultra.Validators
{
    internal class RegexValidationRule : ValidationRule
    {
        public string ValidationExpression { get; set; }
        public string ErrorMessage { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (string.IsNullOrWhiteSpace(ValidationExpression))
                return ValidationResult.ValidResult;

            // Get value
            string textValue = null;

            if ( value is BindingExpression )
            {
                BindingExpression exp = ( BindingExpression ) value;
                string propertyName = exp.ParentBinding.Path.Path;

                // Reflection looks up the whole path as one property name. A dotted path such as
                // A.B, or a missing data item, yields null, which leaves the text null so the
                // value passes.
                var propertyValue = exp.DataItem?.GetType().GetProperty( propertyName )?.GetValue( exp.DataItem, null );
                if ( propertyValue != null )
                    textValue = propertyValue.ToString();
            }
            else
            {
                if ( value != null )
                    textValue = value.ToString();
            }

            if ( string.IsNullOrWhiteSpace( textValue ) )
                return ValidationResult.ValidResult;

            // Validate
            Regex re = new Regex( ValidationExpression );

            // IsMatch is unanchored: the pattern \d+ accepts "ab1" unless it uses ^ and $. The
            // Regex is rebuilt on every call.
            bool result = re.IsMatch( textValue );

            if ( result )
            {
                return ValidationResult.ValidResult;
            }
            else
            {
                if ( string.IsNullOrWhiteSpace( ErrorMessage ) )
                    return new ValidationResult( false, "Wrong value." );
                else
                    return new ValidationResult( false, ErrorMessage );
            }
        }
    }
}
