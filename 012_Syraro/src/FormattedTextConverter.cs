/*
 * Converts a bound value to display text, in one direction only.
 */
namespace Syraro {

    using System;
    using System.Windows.Data;
    using System.Globalization;

	/// <summary>Formats the bound value with the converter parameter as format string.</summary>
	public class FormattedTextConverter : IValueConverter {
		#region IValueConverter Members

        public object Convert(object value, Type typeTarget, object param, CultureInfo culture)
        {
            // A string parameter is used as a format with the value as {0}: "{0} items" with 3
            // gives "3 items". Any other parameter falls back to the value's ToString.
            if (param is string)
                return string.Format((param as string), value);
            else
                return value.ToString();
        }

        public object ConvertBack(object value, Type typeTarget, object param, CultureInfo culture)
        {
            return null;
        }

		#endregion
	}
}
