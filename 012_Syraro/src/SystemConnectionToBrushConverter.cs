/*
 * Turns three status flags into a radial-gradient brush for a connection indicator: a white
 * highlight near the top-left fades into one colour picked by the connecting, connected and manual
 * flags, checked in that order.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Data;
using System.Globalization;

namespace Syraro
{
    class SystemConnectionToBrushConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any count other than exactly three values skips to Binding.DoNothing, so the bound
            // property keeps its current value.
            if ((values != null) && (values.Length == 3))
            {
                // A value that is not a boxed bool makes a cast throw; the empty catch then also
                // ends in Binding.DoNothing.
                try
                {
                    bool isConnecting = (bool)values[0];
                    bool isConnected = (bool)values[1];
                    bool isManual = (bool)values[2];
                    RadialGradientBrush result = new RadialGradientBrush();
                    result.MappingMode = BrushMappingMode.RelativeToBoundingBox;
                    result.SpreadMethod = GradientSpreadMethod.Pad;
                    result.GradientOrigin = new Point(0.25, 0.25);
                    result.GradientStops.Add(new GradientStop(Color.FromRgb(255, 255, 255), 0.0));
                    // Connecting wins even when connected is also true; red appears only when all
                    // three flags are false.
                    if (isConnecting)
                    {
                        result.GradientStops.Add(new GradientStop(Color.FromRgb(255, 250, 0), 0.6));
                    }
                    else if (isConnected)
                    {
                        result.GradientStops.Add(new GradientStop(Color.FromRgb(0, 190, 0), 0.6));
                    }
                    else if (isManual)
                    {
                        result.GradientStops.Add(new GradientStop(Color.FromRgb(105, 105, 105), 0.6));
                    }
                    else
                    {
                        result.GradientStops.Add(new GradientStop(Color.FromRgb(210, 0, 0), 0.6));
                    }
                    return result;
                }
                catch
                {
                }
            }
            return Binding.DoNothing;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way use is supported; nothing is converted back.
            return null;
        }

        #endregion
    }
}
