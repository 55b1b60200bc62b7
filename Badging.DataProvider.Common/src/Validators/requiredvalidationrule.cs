/*
 * A WPF validation rule that fails when the value is null, empty or only whitespace, and can be
 * switched off with IsEnabled. When WPF passes a BindingExpression, which it does for rules run
 * after the source update, the source value is read through it first.
 */
namespace Badging.DataProvider.Common.Validators
{
	using System;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Markup;

  using Extensions;
	
  public class RequiredValidationRule
	  : ValidationRule
	{
	  public String ErrorMessage { get; set; }
	  public Boolean IsEnabled { get; set; }

	  public String FormatMessage { get; set; }

	  public RequiredValidationRule() : base()
	  {
	    IsEnabled = true;
	  }

	  public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
	  {
	    if (IsEnabled == false)
	    {
	      return ValidationResult.ValidResult;
	    }

	    String strValue = null;

	    if (value is BindingExpression)
	    {
	      strValue = Extensions.BindingExpressionExtension.GetValue<String>((BindingExpression)value);
	    }
	    else if (value != null)
	    {
	      strValue = value.ToString();
	    }

	    if (string.IsNullOrWhiteSpace(strValue))
	    {
	      if (string.IsNullOrWhiteSpace(ErrorMessage))
	        return new ValidationResult(false, "Required field.");
	      else
	      {
	        // With both set, FormatMessage is a format string that takes ErrorMessage as {0}: "{0}
	        // is required" with "Name" gives "Name is required".
	        if (string.IsNullOrWhiteSpace(FormatMessage))
	          return new ValidationResult(false, ErrorMessage);
	        else
	          return new ValidationResult(false, string.Format(FormatMessage, ErrorMessage));
	      }
	    }

	    return ValidationResult.ValidResult;
	  }

	}

}
