/*
 * Formats a TimeSpan as a readable duration of whole hours and minutes for one-way WPF binding;
 * ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Syraro.Tasks
{
    public class TimeSpanToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            TimeSpan span = (TimeSpan)value;
            string text = string.Empty;

            // Hours come from TotalHours, so days fold in: 1 day 2 hours 5 minutes gives "26", the
            // plural hours resource, a comma, then "5" and the plural minutes resource.
            if (span.TotalHours >= 1d)
            {
                text += ((int)span.TotalHours).ToString();

                if (span.TotalHours >= 2d)
                    text = text + " " + Syraro.Properties.Resources.SearchTimeEntry_Hours;
                else
                    text = text + " " + Syraro.Properties.Resources.SearchTimeEntry_Hour;

                if (span.Minutes > 0)
                    text += ", ";
            }

            if (span.Minutes > 0)
            {
                text += span.Minutes.ToString();

                if (span.Minutes >= 2)
                    text = text + " " + Syraro.Properties.Resources.SearchTimeEntry_Minutes;
                else
                    text = text + " " + Syraro.Properties.Resources.SearchTimeEntry_Minute;
            }

            // Spans under one minute, including zero and negative spans, end here with the
            // less-than-a-minute resource.
            if (string.IsNullOrEmpty(text))
            {
                text = Syraro.Properties.Resources.SearchTimeEntry_LessThanMinute;
            }

            return text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
