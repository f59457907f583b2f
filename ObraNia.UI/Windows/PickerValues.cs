using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace ObraNia.UI.Windows
{
    /// <summary>
    /// The value rules of NumericUpDown, DateTimePicker and MaskedComboBox, kept apart from the
    /// controls: bounds, steps, and reading typed text.
    /// </summary>
    public static class PickerValues
    {
        /// <summary>
        /// Brings 'value' into [minimum, maximum]; a maximum below the minimum counts as the minimum.
        /// </summary>
        public static decimal Coerce(decimal value, decimal minimum, decimal maximum)
        {
            if (value > maximum)
                value = maximum;
            if (value < minimum)
                value = minimum;
            return value;
        }

        /// <summary>
        /// One step up or down from 'value' by 'increment', kept within the bounds.
        /// </summary>
        public static decimal Step(decimal value, decimal increment, decimal minimum, decimal maximum, bool up)
        {
            decimal next;
            try
            {
                next = up ? value + increment : value - increment;
            }
            catch (OverflowException)
            {
                next = up ? maximum : minimum;
            }
            return Coerce(next, minimum, maximum);
        }

        /// <summary>
        /// Reads a number typed in 'culture'; false leaves 'value' as it was.
        /// </summary>
        public static bool TryParseNumber(string text, CultureInfo culture, ref decimal value)
        {
            decimal parsed;
            if (text == null || !decimal.TryParse(text.Trim(), NumberStyles.Number, culture, out parsed))
                return false;
            value = parsed;
            return true;
        }

        /// <summary>
        /// Brings 'value' into [minDate, maxDate]; a maximum below the minimum counts as the minimum.
        /// </summary>
        public static DateTime Coerce(DateTime value, DateTime minDate, DateTime maxDate)
        {
            if (value > maxDate)
                value = maxDate;
            if (value < minDate)
                value = minDate;
            return value;
        }

        /// <summary>
        /// The text a DateTimePicker shows for 'value': the culture's short date and long time.
        /// </summary>
        public static string FormatDateTime(DateTime value, CultureInfo culture)
        {
            return value.ToString("G", culture);
        }

        /// <summary>
        /// Reads a date and time typed in 'culture'; false leaves 'value' as it was.
        /// </summary>
        public static bool TryParseDateTime(string text, CultureInfo culture, ref DateTime value)
        {
            DateTime parsed;
            if (text == null || !DateTime.TryParse(text.Trim(), culture, DateTimeStyles.AllowWhiteSpaces, out parsed))
                return false;
            value = parsed;
            return true;
        }

        /// <summary>
        /// A day picked from the calendar: its date with the time of day of 'value'.
        /// </summary>
        public static DateTime WithDate(DateTime value, DateTime date)
        {
            return date.Date + value.TimeOfDay;
        }

        /// <summary>
        /// Whether 'text' may stand in a MaskedComboBox whose mask is the regular expression
        /// 'mask'; the whole text must match. No mask accepts anything.
        /// </summary>
        public static bool MatchesMask(string mask, string text)
        {
            if (string.IsNullOrEmpty(mask))
                return true;
            return Regex.IsMatch(text ?? string.Empty, "^(?:" + mask + ")$");
        }
    }
}
