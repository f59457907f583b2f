using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ObraNia.UI.Windows
{
    /// <summary>
    /// The buttons of a DirectionalControlPad; Stop is the absence of a direction.
    /// </summary>
    public enum DirectionalCommand
    {
        /// <summary>
        /// Stop is 0 and marks "no button pressed" in _pressed.
        /// </summary>
        Stop = 0,
        UpLeft,
        Up,
        UpRight,
        Left,
        CenterDrag,
        Right,
        DownLeft,
        Down,
        DownRight
    }

    /// <summary>
    /// A pan/tilt pad: eight direction buttons around a centre joystick, and a speed slider.
    /// Pressing and releasing a button raise DirectionalCommandButtonDown and
    /// DirectionalCommandButtonUp with the button's DirectionalCommand as parameter; dragging the
    /// centre raises DirectionalCommandCenterDrag with the MouseEventArgs of each move. The
    /// commands bubble up to the bindings of the page holding the pad.
    /// </summary>
    public class DirectionalControlPad : UserControl
    {
        public static readonly RoutedCommand DirectionalCommandButtonDown =
            new RoutedCommand("DirectionalCommandButtonDown", typeof(DirectionalControlPad));

        public static readonly RoutedCommand DirectionalCommandButtonUp =
            new RoutedCommand("DirectionalCommandButtonUp", typeof(DirectionalControlPad));

        public static readonly RoutedCommand DirectionalCommandCenterDrag =
            new RoutedCommand("DirectionalCommandCenterDrag", typeof(DirectionalControlPad));

        public static readonly DependencyProperty DirectionalSpeedPercentProperty = DependencyProperty.Register(
            "DirectionalSpeedPercent", typeof(int), typeof(DirectionalControlPad),
            new FrameworkPropertyMetadata(50, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null, CoerceSpeed));

        /// <summary>
        /// This is indexed by (int)DirectionalCommand, so it must follow the enum's order; index 0
        /// (Stop) gets no button.
        /// </summary>
        private static readonly string[] Arrows = { "", "\u2196", "\u2191", "\u2197", "\u2190", "\u25CF", "\u2192", "\u2199", "\u2193", "\u2198" };

        private DirectionalCommand _pressed = DirectionalCommand.Stop;

        public DirectionalControlPad()
        {
            var pad = new UniformGrid { Rows = 3, Columns = 3 };
            // The buttons fill the 3x3 grid row by row in enum order, so CenterDrag lands in the
            // middle cell.
            for (var command = DirectionalCommand.UpLeft; command <= DirectionalCommand.DownRight; command++)
            {
                var button = new Button
                {
                    Content = Arrows[(int)command],
                    Tag = command,
                    Width = 32,
                    Height = 32,
                    Margin = new Thickness(1),
                    Focusable = false
                };
                // Preview handlers run before the button's own mouse handling; Button_MouseDown
                // marks the press handled.
                button.PreviewMouseLeftButtonDown += Button_MouseDown;
                button.PreviewMouseLeftButtonUp += Button_MouseUp;
                button.PreviewMouseMove += Button_MouseMove;
                // Capture can also be lost without a mouse-up, so the press is ended here to pair
                // every ButtonDown with a ButtonUp.
                button.LostMouseCapture += Button_LostMouseCapture;
                pad.Children.Add(button);
            }

            var speed = new Slider
            {
                Orientation = Orientation.Vertical,
                Minimum = 0,
                Maximum = 100,
                SmallChange = 10,
                LargeChange = 10,
                TickFrequency = 10,
                IsSnapToTickEnabled = true,
                Margin = new Thickness(4, 0, 0, 0)
            };
            // The slider snaps to steps of 10, and its value is written back to the int property
            // through the two-way binding.
            speed.SetBinding(RangeBase.ValueProperty, new System.Windows.Data.Binding("DirectionalSpeedPercent") { Source = this, Mode = System.Windows.Data.BindingMode.TwoWay });

            var panel = new DockPanel();
            DockPanel.SetDock(speed, Dock.Right);
            panel.Children.Add(speed);
            panel.Children.Add(pad);
            Content = panel;
        }

        /// <summary>
        /// The speed the pad's buttons ask for, 0 to 100.
        /// </summary>
        public int DirectionalSpeedPercent
        {
            get { return (int)GetValue(DirectionalSpeedPercentProperty); }
            set { SetValue(DirectionalSpeedPercentProperty, value); }
        }

        private static object CoerceSpeed(DependencyObject d, object baseValue)
        {
            int value = (int)baseValue;
            // Clamps to 0..100, e.g. 150 becomes 100 and -5 becomes 0.
            return value < 0 ? 0 : (value > 100 ? 100 : value);
        }

        private void Button_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var button = (Button)sender;
            _pressed = (DirectionalCommand)button.Tag;
            // Capture keeps moves and the release coming to this button after the pointer leaves
            // it, which the centre drag needs.
            button.CaptureMouse();
            e.Handled = true;
            DirectionalCommandButtonDown.Execute(_pressed, this);
        }

        private void Button_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var button = (Button)sender;
            e.Handled = true;
            // Releasing the capture ends the press (see Button_LostMouseCapture).
            if (button.IsMouseCaptured)
                button.ReleaseMouseCapture();
        }

        private void Button_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves are passed on only for the centre button and only while the left button is
            // held.
            if (_pressed == DirectionalCommand.CenterDrag && e.LeftButton == MouseButtonState.Pressed)
                DirectionalCommandCenterDrag.Execute(e, this);
        }

        private void Button_LostMouseCapture(object sender, MouseEventArgs e)
        {
            if (_pressed == DirectionalCommand.Stop)
                return;

            DirectionalCommand released = _pressed;
            // _pressed is reset before the command runs, so a second loss of capture raises no
            // second ButtonUp.
            _pressed = DirectionalCommand.Stop;
            DirectionalCommandButtonUp.Execute(released, this);
        }
    }
}
