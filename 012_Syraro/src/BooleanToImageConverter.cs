/*
 * Turns a boolean binding value into an image loaded from the application pack resource named by
 * the converter parameter, or into null for false.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Diagnostics;

namespace Syraro
{
    public class BooleanToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Parses the value's text, so "True" and "false" both work, while any other text
            // throws.
            if (bool.Parse(value.ToString()))
            {
                string path = "pack://application:,,,/" + parameter.ToString();

                try
                {
                    return new BitmapImage(new Uri(path));
                }
                catch (Exception)
                {
                    Trace.WriteLine("Warning: was unable to location resource: " + path);
                }
            }
            else
                return null;

            // If the image fails to load, the warning is traced and Binding.DoNothing leaves the
            // target's value unchanged.
            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
