/*
 * SelectedReader holds two optional reader numbers, and ItemsCountConverter is a validation rule
 * that accepts only non-empty lists.
 */
using System.Windows.Controls;
using GalleLin.ClientCommon.WebServiceModels.Mercury;

namespace GalleLin.Ultra.UI.HardwareConfiguration.Mercury;

public class SelectedReader
{
    public int? EnterReader { get; set; }
    public int? ExitReader { get; set; }
}

public class ItemsCountConverter : ValidationRule
{
    public override ValidationResult Validate(object? value, System.Globalization.CultureInfo cultureInfo)
    {
        // A null value or one that is not an IList fails, as does an empty list.
        if (value is System.Collections.IList list && list.Count > 0)
        {
            return ValidationResult.ValidResult;
        }
        else
        {
            return new ValidationResult(false, ErrorMessage);
        }
    }

    public string ErrorMessage { get; set; } = String.Empty;
}
