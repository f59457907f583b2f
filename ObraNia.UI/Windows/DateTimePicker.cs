using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ObraNia.UI.Windows
{
    /// <summary>
    /// A date and time box with a calendar drop-down. Value stays within MinDate and MaxDate;
    /// typed text is taken on Enter or when the box loses focus, and text that is no date is put
    /// back. A day picked in the calendar keeps the time of day. ValueChanged is raised on each
    /// change of Value.
    /// </summary>
    public class DateTimePicker : UserControl
    {
        /// <summary>
        /// Every value written to Value is first clamped by CoerceValue to MinDate..MaxDate.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(DateTime),
            typeof(DateTimePicker), new FrameworkPropertyMetadata(DateTime.MinValue, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                OnValueChanged, CoerceValue));

        public static readonly DependencyProperty MinDateProperty = DependencyProperty.Register("MinDate", typeof(DateTime),
            typeof(DateTimePicker), new FrameworkPropertyMetadata(DateTime.MinValue, OnBoundChanged));

        public static readonly DependencyProperty MaxDateProperty = DependencyProperty.Register("MaxDate", typeof(DateTime),
            typeof(DateTimePicker), new FrameworkPropertyMetadata(DateTime.MaxValue, OnBoundChanged));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged",
            RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<DateTime>), typeof(DateTimePicker));

        private readonly TextBox _text;
        private readonly Popup _popup;
        private readonly System.Windows.Controls.Calendar _calendar;

        public DateTimePicker()
        {
            _text = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
            _text.LostFocus += (s, e) => CommitText();
            _text.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter)
                    CommitText();
            };

            _calendar = new System.Windows.Controls.Calendar();
            _calendar.SelectedDatesChanged += Calendar_SelectedDatesChanged;
            _popup = new Popup { Child = _calendar, StaysOpen = false, Placement = PlacementMode.Bottom };

            // The button takes no focus, so clicking it does not raise the box's LostFocus;
            // Drop_Click commits the typed text itself.
            var drop = new Button { Content = "\u25BC", FontSize = 8, Padding = new Thickness(3, 0, 3, 0), Focusable = false };
            drop.Click += Drop_Click;

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Grid.SetColumn(drop, 1);
            grid.Children.Add(_text);
            grid.Children.Add(drop);
            grid.Children.Add(_popup);
            // The popup is placed under the whole grid, so it opens beneath the box and the button
            // together.
            _popup.PlacementTarget = grid;
            Content = grid;

            // A new picker shows the present moment.
            SetCurrentValue(ValueProperty, DateTime.Now);
        }

        public event RoutedPropertyChangedEventHandler<DateTime> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        public DateTime Value
        {
            get { return (DateTime)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public DateTime MinDate
        {
            get { return (DateTime)GetValue(MinDateProperty); }
            set { SetValue(MinDateProperty, value); }
        }

        public DateTime MaxDate
        {
            get { return (DateTime)GetValue(MaxDateProperty); }
            set { SetValue(MaxDateProperty, value); }
        }

        private static object CoerceValue(DependencyObject d, object baseValue)
        {
            var picker = (DateTimePicker)d;
            return PickerValues.Coerce((DateTime)baseValue, picker.MinDate, picker.MaxDate);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (DateTimePicker)d;
            picker.ShowValue();
            // The text is updated before ValueChanged is raised, so handlers see the box already
            // showing the new value.
            picker.RaiseEvent(new RoutedPropertyChangedEventArgs<DateTime>((DateTime)e.OldValue, (DateTime)e.NewValue, ValueChangedEvent));
        }

        private static void OnBoundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A new bound clamps the current Value again; if it moves, OnValueChanged runs as for
            // any other change.
            d.CoerceValue(ValueProperty);
        }

        private void Drop_Click(object sender, RoutedEventArgs e)
        {
            CommitText();
            // Only the date parts of the bounds limit the calendar, so the limit days can be shown
            // even when Value is clamped to a time within them.
            _calendar.DisplayDateStart = MinDate.Date;
            _calendar.DisplayDateEnd = MaxDate.Date;
            // This can raise SelectedDatesChanged, which is ignored because the popup is opened
            // only after it.
            _calendar.SelectedDate = Value.Date;
            _calendar.DisplayDate = Value.Date;
            _popup.IsOpen = true;
        }

        private void Calendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changes made while the popup is closed come from Drop_Click filling in the calendar,
            // not from a pick.
            if (!_popup.IsOpen || !_calendar.SelectedDate.HasValue)
                return;

            _popup.IsOpen = false;
            // The picked day is combined with the current time of day, then clamped by
            // CoerceValue.
            Value = PickerValues.WithDate(Value, _calendar.SelectedDate.Value);
        }

        private void CommitText()
        {
            DateTime value = Value;
            // value starts as the current Value, so it is assigned only when the text parses.
            // ShowValue then always rewrites the box, which puts back text that was no date.
            if (PickerValues.TryParseDateTime(_text.Text, CultureInfo.CurrentCulture, ref value))
                Value = value;
            ShowValue();
        }

        private void ShowValue()
        {
            if (_text != null)
                _text.Text = PickerValues.FormatDateTime(Value, CultureInfo.CurrentCulture);
        }
    }
}
