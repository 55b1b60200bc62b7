using System;
using System.Globalization;
using System.Windows.Controls;

namespace GalleLin.Ultra.Validators
{
    /// <summary>
    /// Validator object for validating a text box. It validates if
    /// the text inserted in the textbox is a valid Url
    /// </summary>
	public class UrlValidator : ValidationRule
	{
        /// <summary>
        /// Used in place of the default message when not blank.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Validate the associated textbox looking for an Url format
        /// </summary>
        /// <param name="value">Holds the text to be validated</param>
        /// <param name="cultureInfo"> Allows to know the culture</param>
        /// <returns>Result validation</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // The Uri constructor throws on text it cannot parse, and that exception becomes the
            // failure result.
            try
            {
                // Only string values are checked; null or other types become an empty string,
                // which fails, so an empty field is invalid here. The Uri constructor needs
                // absolute addresses, so relative paths also fail.
                Uri addr = new Uri( value as string ?? string.Empty );

                // valid url format
                return ValidationResult.ValidResult;
            }
            catch
            {
                // invalid url error message
                if ( string.IsNullOrWhiteSpace(ErrorMessage) )
                    return new ValidationResult( false, "The Url is not valid" );
                else
                    return new ValidationResult( false, ErrorMessage );
            }
        }
	}
}
