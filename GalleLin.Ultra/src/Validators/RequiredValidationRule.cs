using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace GalleLin.Ultra.Validators
{
    /// <summary>
    /// Fails when the value is null, empty or only whitespace; otherwise passes.
    /// </summary>
    public class RequiredValidationRule : ValidationRule
    {
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Set false to turn the check off without removing the rule from the binding.
        /// </summary>
        public bool IsEnabled { get; set; } // Property that determines whether validation is enabled

        // Optional: You can set a format string for the error message
        public string FormatMessage { get; set; }

        public RequiredValidationRule()
        {
            IsEnabled = true; // Default value for IsEnabled
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // If validation is disabled, return a valid result
            if (!IsEnabled)
            {
                return ValidationResult.ValidResult;
            }

            string textValue = null;

            if ( value is BindingExpression )
            {
                BindingExpression exp = ( BindingExpression ) value;
                string propertyName = exp.ParentBinding.Path.Path;

                // DataItem can be null while a binding is still being set up; the value then
                // counts as missing and fails.
                if ( exp.DataItem != null )
                {
                    // A property name that does not resolve gives null, which is reported as a
                    // missing value.
                    var propertyValue = exp.DataItem.GetType().GetProperty( propertyName )?.GetValue( exp.DataItem, null );
                    if ( propertyValue != null )
                        textValue = propertyValue.ToString() ?? string.Empty;
                }
            }
            else
            {
                if ( value != null )
                    textValue = value.ToString() ?? string.Empty;
            }

            // Message choice: a blank ErrorMessage gives the default text. Otherwise
            // FormatMessage, if set, wraps it as {0}, e.g. "{0} is required" with "Name" gives
            // "Name is required".
            if ( string.IsNullOrWhiteSpace( textValue ) )
            {
                if ( string.IsNullOrWhiteSpace( ErrorMessage ) )
                    return new ValidationResult( false, "Required field." );
                else
                {
                    // formatMessage arg is optional
                    // if it is empty we ignore the format message
                    if ( string.IsNullOrWhiteSpace(FormatMessage) )
                        return new ValidationResult( false, ErrorMessage );
                    else
                        return new ValidationResult( false, string.Format( FormatMessage, ErrorMessage ) );
                }
            }
            else
            {
                return ValidationResult.ValidResult;
            }
        }
    }
}
