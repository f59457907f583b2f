/*
 * WPF binding converter: Convert turns the value into a Boolean with System.Convert.ToBoolean and
 * returns its inverse; ConvertBack returns the value unchanged.
 */
using System;
using System.Windows.Data;

namespace Syraro
{
    public class NegatingConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool booleanValue = System.Convert.ToBoolean(value);
            return !booleanValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
