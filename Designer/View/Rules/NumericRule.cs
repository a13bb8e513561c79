/*
 * Validates bound text as a number: it passes when double.TryParse accepts the string and fails
 * with the DisplayText.EnterANumber message otherwise.
 */
using Designer.Properties;
using Zaldedor.Tools.LBC.Calculations;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Designer.View.Rules
{
    class NumericRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var tempStr = (string)value;
            double tempDouble;
            // Null or empty input fails TryParse, so it is reported as not a number.
            if (!double.TryParse(tempStr, out tempDouble))
            {
                return new ValidationResult(false, DisplayText.EnterANumber);
            }

            return new ValidationResult(true, "");

        }
    }
}
