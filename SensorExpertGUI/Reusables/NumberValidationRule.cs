/*
 * Checks that typed text is a number within the bounds of an attached RangeDependencyClass.
 * Validate parses the text, then compares it against Min and Max and returns a pass or fail result
 * with a message.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Globalization;

namespace SensorExpertGUI.Reusables
{
    public class NumberValidationRule : ValidationRule
    {
        public RangeDependencyClass Range { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            double doubleValue = -1;
            NumberStyles styles;
            // Only a sign, a decimal point and group separators are allowed. Surrounding spaces or
            // an exponent such as 1e3 make parsing fail.
            styles = NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands;
            // The culture WPF passes in is replaced by the thread's current culture, so separators
            // follow the user's system settings.
            cultureInfo = CultureInfo.CurrentCulture;
            bool result = Double.TryParse(value as string, styles, cultureInfo, out doubleValue);
            if (result)
            {
                try
                {
                    // Both bounds are inclusive. With Min 0 and Max 10, the text 10 passes and
                    // 10.5 fails. If Range is null, the catch below reports Invalid Input.
                    if (doubleValue < Range.Min || doubleValue > Range.Max)
                        return new ValidationResult(false, "Please enter value in the range: " + Range.Min + " - " + Range.Max + ".");
                    else
                        return new ValidationResult(true, "Valid number");
                }
                catch (Exception)
                {
                    return new ValidationResult(false, "Invalid Input");
                }
            }
            else
            {
                // Reached for unparsable text and for any value that is not a string.
                return new ValidationResult(result, "Not a valid double");
            }
        }
    }
}
