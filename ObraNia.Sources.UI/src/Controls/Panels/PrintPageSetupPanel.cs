using System.Windows;
using System.Windows.Controls;

namespace ObraNia.Sources.UI
{
    /// <summary>
    /// The print page's choices (print the overlay; fit the images to the page) and its print and
    /// preview buttons, each raised as an event.
    /// </summary>
    public class PrintPageSetupPanel : UserControl
    {
        public delegate void CheckBoxEventDelegate(bool isChecked);

        public delegate void ButtonEventDelegate();

        private readonly CheckBox _overlay = new CheckBox { Content = Properties.Resources.PrintVideoOverlay, Margin = new Thickness(0, 0, 0, 4) };
        private readonly CheckBox _bestFit = new CheckBox { Content = Properties.Resources.BestFit, Margin = new Thickness(0, 0, 0, 8) };

        public event CheckBoxEventDelegate OverlayCheckedEvent;

        public event CheckBoxEventDelegate BestFitCheckedEvent;

        public event ButtonEventDelegate PrintEvent;

        public event ButtonEventDelegate PrintPreviewEvent;

        public PrintPageSetupPanel()
        {
            // The buttons are local; their clicks reach listeners only through PrintEvent and
            // PrintPreviewEvent.
            Button print = new Button { Content = Properties.Resources.Print, MinWidth = 80, Margin = new Thickness(0, 0, 8, 0) };
            Button preview = new Button { Content = Properties.Resources.PrintPreview, MinWidth = 80 };
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(print);
            buttons.Children.Add(preview);
            StackPanel panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(_overlay);
            panel.Children.Add(_bestFit);
            panel.Children.Add(buttons);
            Content = panel;

            // Click comes from the user and not from setting IsChecked in code; the event carries
            // the state after the click.
            _overlay.Click += (sender, e) => Raise(OverlayCheckedEvent, IsOverlay);
            _bestFit.Click += (sender, e) => Raise(BestFitCheckedEvent, IsBestFit);
            print.Click += (sender, e) => Raise(PrintEvent);
            preview.Click += (sender, e) => Raise(PrintPreviewEvent);
        }

        public bool IsOverlay
        {
            // IsChecked is nullable; null counts as unchecked.
            get { return _overlay.IsChecked == true; }
        }

        public bool IsBestFit
        {
            get { return _bestFit.IsChecked == true; }
        }

        /// <summary>
        /// The event's delegate is read once when passed in, so the null test and the call use the
        /// same value.
        /// </summary>
        private static void Raise(CheckBoxEventDelegate handler, bool isChecked)
        {
            if (handler != null)
                handler(isChecked);
        }

        private static void Raise(ButtonEventDelegate handler)
        {
            if (handler != null)
                handler();
        }
    }
}
