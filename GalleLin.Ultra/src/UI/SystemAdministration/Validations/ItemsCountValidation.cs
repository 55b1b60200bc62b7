/*
 * Passes only when the bound value is an IList with at least one item; null values, values that
 * are not lists, and empty lists fail with ErrorMessage.
 */
using System.Collections;
using System.Windows.Controls;

namespace GalleLin.Ultra.UI.SystemAdministration.Validations
{
	public class ItemsCountValidation : ValidationRule
	{
		public string ErrorMessage { get; set; }
		public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
		{
			if (value is IList list && list.Count > 0)
			{
				return ValidationResult.ValidResult;
			}

			return new ValidationResult(false, ErrorMessage);
		}
	}
}
