using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ObraNia.UI.Windows
{
    /// <summary>
    /// A number box with up and down buttons. Value stays within Minimum and Maximum (unbounded
    /// unless set); the buttons and the arrow keys step it by Increment; typed text is taken on
    /// Enter or when the box loses focus, and text that is no number is put back.
    /// </summary>
    public class NumericUpDown : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(decimal),
            typeof(NumericUpDown), new FrameworkPropertyMetadata(0m, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                OnValueChanged, CoerceValue));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(decimal),
            typeof(NumericUpDown), new FrameworkPropertyMetadata(decimal.MinValue, OnBoundChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(decimal),
            typeof(NumericUpDown), new FrameworkPropertyMetadata(decimal.MaxValue, OnBoundChanged));

        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register("Increment", typeof(decimal),
            typeof(NumericUpDown), new FrameworkPropertyMetadata(1m));

        private readonly TextBox _text;

        public NumericUpDown()
        {
            _text = new TextBox { VerticalContentAlignment = VerticalAlignment.Center, TextAlignment = TextAlignment.Right };
            _text.LostFocus += (s, e) => CommitText();
            _text.PreviewKeyDown += Text_PreviewKeyDown;

            var up = new RepeatButton { Content = "\u25B2", FontSize = 6, Padding = new Thickness(2, 0, 2, 0), Focusable = false };
            up.Click += (s, e) => StepValue(true);
            var down = new RepeatButton { Content = "\u25BC", FontSize = 6, Padding = new Thickness(2, 0, 2, 0), Focusable = false };
            down.Click += (s, e) => StepValue(false);

            var buttons = new UniformGrid { Rows = 2, Columns = 1 };
            buttons.Children.Add(up);
            buttons.Children.Add(down);

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Grid.SetColumn(buttons, 1);
            grid.Children.Add(_text);
            grid.Children.Add(buttons);
            Content = grid;

            ShowValue();
        }

        public decimal Value
        {
            get { return (decimal)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public decimal Minimum
        {
            get { return (decimal)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public decimal Maximum
        {
            get { return (decimal)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public decimal Increment
        {
            get { return (decimal)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        private static object CoerceValue(DependencyObject d, object baseValue)
        {
            var control = (NumericUpDown)d;
            return PickerValues.Coerce((decimal)baseValue, control.Minimum, control.Maximum);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NumericUpDown)d).ShowValue();
        }

        private static void OnBoundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }

        private void Text_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                CommitText();
                StepValue(e.Key == Key.Up);
                e.Handled = true;
            }
            else if (e.Key == Key.Enter)
            {
                CommitText();
            }
        }

        private void StepValue(bool up)
        {
            Value = PickerValues.Step(Value, Increment, Minimum, Maximum, up);
        }

        private void CommitText()
        {
            decimal value = Value;
            if (PickerValues.TryParseNumber(_text.Text, CultureInfo.CurrentCulture, ref value))
                Value = value;
            ShowValue();
        }

        private void ShowValue()
        {
            if (_text != null)
                _text.Text = Value.ToString(CultureInfo.CurrentCulture);
        }
    }
}
