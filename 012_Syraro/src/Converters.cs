using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;

namespace Syraro
{
    /// <summary>
    /// Turns an alarm flag into a red radial-gradient fill for the alarm indicator.
    /// </summary>
    class AlarmBooleanToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                try
                {
                    // A non-bool value throws here and is swallowed by the catch below, so the
                    // bound property simply stays unchanged.
                    bool isAlarming = (bool)value;
                    if (isAlarming)
                    {
                        // A white highlight offset towards the upper left fades to red by 60% of
                        // the radius and pads red to the edge; a new brush is created on every
                        // call.
                        return new RadialGradientBrush()
                        {
                            MappingMode = BrushMappingMode.RelativeToBoundingBox,
                            SpreadMethod = GradientSpreadMethod.Pad,
                            GradientOrigin = new System.Windows.Point(0.25, 0.25),
                            GradientStops = 
                            {
                                new GradientStop( Color.FromRgb(255, 255, 255), 0.0 ),
                                new GradientStop( Color.FromRgb(210, 0, 0), 0.6 )
                            }
                        };
                    }

                }
                catch (Exception)
                {
                }
            }

            // Null, false and non-bool input all leave the target as it is rather than clearing
            // it.
            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

    }



    /// <summary>
    /// Converts a RenderAction to an appropriate icon.
    /// </summary>
    public class RenderActionToImageConverter : IValueConverter
    {
        /// <summary>
        /// Converts a <see cref="RenderAction"/> to an appropriate icon.
        /// </summary>
        /// <param name="value">The <see cref="RenderAction"/> to convert.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">A converter parameter.</param>
        /// <param name="culture">The culture to use during conversion.</param>
        /// <returns>A path to an image that represents the provided value.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Preset so the variable has a value even when the cast below fails.
            RenderAction mode = RenderAction.AddView;
            try
            {
                // A boxed value of another type throws InvalidCastException, which is caught
                // below; null throws a NullReferenceException, which is not caught.
                mode = (RenderAction)value;
                Uri image = null;
                switch (mode)
                {
                    case RenderAction.AddView:
                    // Adding a data result uses the same icon as adding a view.
                    case RenderAction.AddDataResult:
                        image = App.GenerateResourceUri("RenderAdd_Image.png");
                        break;
                    case RenderAction.ReplaceView:
                        image = App.GenerateResourceUri("RenderReplace_Image.png");
                        break;
                }

                // Any RenderAction without a case leaves image null and falls through to
                // DoNothing.
                if (image != null)
                {
                    return image.ToString();
                }
            }
            catch (InvalidCastException)
            {
                /// Don't care, just return DoNothing.
            }

            return Binding.DoNothing;
        }

        /// <summary>
        /// Conversion back is not supported.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">A converter parameter.</param>
        /// <param name="culture">The culture to use during conversion.</param>
        /// <returns>Always <see cref="Binding.DoNothing"/>.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
