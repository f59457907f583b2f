using System.Windows;
using System.Windows.Controls;

namespace ObraNia.Sources.UI.Controls
{
    /// <summary>
    /// The smart search page's mask buttons (clear, invert) and sensitivity slider (1 to 100),
    /// each raised as an event.
    /// </summary>
    public class SmartSearchSetupPanel : UserControl
    {
        public delegate void ButtonClickedEvent();

        public delegate void SliderValueChangedEvent(int sensitivity);

        /// <summary>
        /// Snapping to ticks of 1 keeps a dragged value whole, so the int cast in Sensitivity loses
        /// nothing.
        /// </summary>
        private readonly Slider _sensitivity = new Slider { Minimum = 1, Maximum = 100, SmallChange = 1, LargeChange = 10, IsSnapToTickEnabled = true, TickFrequency = 1, Width = 240 };
        private bool _loading;

        public event ButtonClickedEvent ClearMaskClicked;

        public event ButtonClickedEvent InvertMaskClicked;

        public event SliderValueChangedEvent SensitivityValueChangeEvent;

        public SmartSearchSetupPanel()
        {
            Button clear = new Button { Content = Properties.Resources.ClearMask, MinWidth = 80, Margin = new Thickness(0, 0, 8, 0) };
            Button invert = new Button { Content = Properties.Resources.InvertMask, MinWidth = 80 };
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 8) };
            buttons.Children.Add(clear);
            buttons.Children.Add(invert);
            StackPanel panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(buttons);
            panel.Children.Add(new TextBlock { Text = Properties.Resources.Sensitivity });
            panel.Children.Add(_sensitivity);
            Content = panel;

            clear.Click += (sender, e) => Raise(ClearMaskClicked);
            invert.Click += (sender, e) => Raise(InvertMaskClicked);
            _sensitivity.ValueChanged += (sender, e) =>
            {
                SliderValueChangedEvent handler = SensitivityValueChangeEvent;
                // The Sensitivity setter sets the flag, so a value set in code is not raised as a
                // change.
                if (!_loading && handler != null)
                    handler(Sensitivity);
            };
        }

        public int Sensitivity
        {
            get { return (int)_sensitivity.Value; }
            set
            {
                _loading = true;
                // The slider coerces a value outside 1 to 100 into range, and raises ValueChanged
                // only when the value differs.
                _sensitivity.Value = value;
                _loading = false;
            }
        }

        private static void Raise(ButtonClickedEvent handler)
        {
            if (handler != null)
                handler();
        }
    }
}
