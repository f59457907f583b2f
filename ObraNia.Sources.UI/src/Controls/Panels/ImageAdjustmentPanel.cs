using System.Windows;
using System.Windows.Controls;

namespace ObraNia.Sources.UI
{
    /// <summary>
    /// Brightness and contrast sliders (-100 to 100, 0 unchanged) and an inverse switch; setting
    /// VideoOverlay shows its values. A change by the user is raised as an event.
    /// </summary>
    public class ImageAdjustmentPanel : UserControl
    {
        public delegate void SliderValueChangedEvent(double value);

        public delegate void CheckboxCheckedEvent(bool isChecked);

        private readonly Slider _brightness = NewSlider();
        private readonly Slider _contrast = NewSlider();
        private readonly CheckBox _inverse = new CheckBox { Content = Properties.Resources.Inverse, Margin = new Thickness(0, 8, 0, 0) };
        private IVideoOverlay _videoOverlay;
        /// <summary>
        /// Set while an overlay's values are loaded, so those slider changes are not raised as the
        /// user's.
        /// </summary>
        private bool _loading;

        public event SliderValueChangedEvent BrightnessValueChanged;

        public event SliderValueChangedEvent ContrastValueChanged;

        public event CheckboxCheckedEvent InverseChanged;

        public ImageAdjustmentPanel()
        {
            StackPanel panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(new TextBlock { Text = Properties.Resources.Brightness });
            panel.Children.Add(_brightness);
            panel.Children.Add(new TextBlock { Text = Properties.Resources.Contrast });
            panel.Children.Add(_contrast);
            panel.Children.Add(_inverse);
            Content = panel;

            // Snapping is off, so the value raised can be fractional.
            _brightness.ValueChanged += (sender, e) => Raise(BrightnessValueChanged, e.NewValue);
            _contrast.ValueChanged += (sender, e) => Raise(ContrastValueChanged, e.NewValue);
            // Click comes only from the user, not from setting IsChecked in code, so loading the
            // overlay raises nothing here.
            _inverse.Click += (sender, e) =>
            {
                CheckboxCheckedEvent handler = InverseChanged;
                if (handler != null)
                    handler(_inverse.IsChecked == true);
            };
        }

        private static Slider NewSlider()
        {
            return new Slider { Minimum = -100, Maximum = 100, SmallChange = 1, LargeChange = 10, TickFrequency = 10, Width = 240 };
        }

        private void Raise(SliderValueChangedEvent handler, double value)
        {
            if (!_loading && handler != null)
                handler(value);
        }

        public IVideoOverlay VideoOverlay
        {
            get { return _videoOverlay; }
            set
            {
                _videoOverlay = value;
                // Without an overlay the controls keep their last values.
                if (value == null)
                    return;
                _loading = true;
                // The slider coerces a value outside -100 to 100 into that range.
                _brightness.Value = value.Brightness;
                _contrast.Value = value.Contrast;
                _inverse.IsChecked = value.Inverse;
                _loading = false;
            }
        }
    }
}
