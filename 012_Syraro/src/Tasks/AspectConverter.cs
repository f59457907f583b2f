/*
 * WPF value converter that multiplies a double by 1920/1280 (1.5) toward the target and divides by
 * the same factor back. Any value that cannot be unboxed as a double, including null, is caught
 * and makes the binding do nothing.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Syraro.Tasks
{
    class AspectConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                double r = (double)value;
                // Example: 400.0 becomes 600.0, and ConvertBack turns 600.0 back into 400.0.
                return r * (1920.0 / 1280.0);
            }
            catch (Exception)
            {
                return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                double r = (double)value;
                return r / (1920.0 / 1280.0);
            }
            catch (Exception)
            {
                return Binding.DoNothing;
            }
        }
    }

}
