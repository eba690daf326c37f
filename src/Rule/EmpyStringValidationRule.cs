/*
 * WPF validation rule that fails with the localized EmptyString message when the bound value
 * converts to null, empty or whitespace-only text, and passes otherwise.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace ZALRIREN.Plugins.PortfolioPanorama.Rule
{
    public class EmpyStringValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (string.IsNullOrWhiteSpace(Convert.ToString(value)))
            {
                return new ValidationResult(false, ZALRIREN.Plugins.PortfolioPanorama.Resources.Strings.zh_Hans.Resources.EmptyString);
            }

            return ValidationResult.ValidResult;
        }
    }
}
