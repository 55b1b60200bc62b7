/*
 * Checks a binding group whose first item is a TimePeriodItem, failing with "Days not selected."
 * when no holiday list, no days and no all-holidays flag are set.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;

namespace GalleLin.Ultra.UI.SystemAdministration.Validations
{
	public class TimeValidator : ValidationRule
	{
		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			if (value is not BindingGroup bindingGroup)
			{
				return ValidationResult.ValidResult;
			}

			if (bindingGroup.Items[0] is not TimePeriodItem timePeriodItem)
			{
				return ValidationResult.ValidResult;
			}

			// Any one of InHolidayList, InDays or AllHolidays is enough to pass.
			if (string.IsNullOrEmpty(timePeriodItem.InHolidayList) && string.IsNullOrEmpty(timePeriodItem.InDays) && !timePeriodItem.AllHolidays)
			{
				return new ValidationResult(false, "Days not selected.");
			}

			return ValidationResult.ValidResult;
		}
	}
}
