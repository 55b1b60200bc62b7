/*
 * A WPF validation rule that accepts only numbers from 1 to 99 inclusive. Text that does not parse
 * fails with a format message, and values that are not strings always pass.
 */
namespace Badging.DataProvider.Common.Validators
{
	using System;
	using System.Windows.Controls;

	public class RangeValidationRule
		: ValidationRule
	{
		public String ErrorMessage { get; set; }

		public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
		{
			if (value is String)
			{
				double result;
				if (!double.TryParse(value as string, out result))
				{
					this.ErrorMessage = "Invalid format";
					return new ValidationResult(false, ErrorMessage);
				}
				else
				{
					// Example: "0.5" and "100" fail, while "1" and "99" pass.
					if (result < 1 || result > 99)
					{
						this.ErrorMessage = "Custom card size height and width values are required and must range from 1 inch (2.54 cm) to 99 inches (241.64 cm)";
						return new ValidationResult(false, ErrorMessage);
					}
					return ValidationResult.ValidResult;
				}
			}
			return ValidationResult.ValidResult;
		}
	}
}
