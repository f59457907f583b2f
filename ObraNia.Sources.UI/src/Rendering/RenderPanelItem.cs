using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms.Integration;
using System.Windows.Input;

namespace ObraNia.Sources.UI
{
    /// <summary>
    /// One slot of a render panel: the streams it holds, the destination its render extension
    /// draws them in (a Windows Forms control is hosted), their render infos, and a text (why a
    /// stream is not shown, or what the slot is for). WPF draws nothing over a hosted control, so a
    /// hosted destination is hidden while the slot has text. A press selects the slot; the right
    /// press goes on to the task menu of the window that shows the panel.
    /// </summary>
    public class RenderPanelItem : ListBoxItem
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(RenderPanelItem),
            new PropertyMetadata(string.Empty, (item, e) => ((RenderPanelItem)item).ShowText()));

        private readonly ContentControl _destination = new ContentControl();
        private readonly StreamRenderInfoCollection _streamRenderInfos = new StreamRenderInfoCollection();
        private StreamCollection _streams = new StreamCollection();
        private object _renderDestination;

        internal RenderPanelItem(IRenderPanel owner, int destinationIndex)
        {
            Owner = owner;
            DestinationIndex = destinationIndex;
            HorizontalContentAlignment = HorizontalAlignment.Stretch;
            VerticalContentAlignment = VerticalAlignment.Stretch;

            TextBlock caption = new TextBlock
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                TextWrapping = TextWrapping.Wrap,
                TextAlignment = TextAlignment.Center
            };
            caption.SetBinding(TextBlock.TextProperty, new Binding("Text") { Source = this });
            Grid content = new Grid();
            content.Children.Add(_destination);
            content.Children.Add(caption);
            Content = content;
            // ListBoxItem marks the right press handled once it has selected the slot: it is let
            // through, as 012's lists do, to the output manager's task menu.
            AddHandler(MouseRightButtonDownEvent, new MouseButtonEventHandler((sender, e) => e.Handled = false), true);
        }

        public IRenderPanel Owner { get; private set; }

        /// <summary>
        /// The slot of the layout; Owner.Items[DestinationIndex] is this item.
        /// </summary>
        public int DestinationIndex { get; internal set; }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// The streams of the slot.
        /// </summary>
        public StreamCollection Streams
        {
            get { return _streams; }
            internal set { _streams = value ?? new StreamCollection(); }
        }

        /// <summary>
        /// The renders of the streams, added by the render extension.
        /// </summary>
        public StreamRenderInfoCollection StreamRenderInfos
        {
            get { return _streamRenderInfos; }
        }

        /// <summary>
        /// What the streams are drawn in (null: nothing, the text shows).
        /// </summary>
        public object RenderDestination
        {
            get { return _renderDestination; }
            internal set
            {
                WindowsFormsHost host = _destination.Content as WindowsFormsHost;
                if (host != null)
                {
                    host.Child = null;
                    host.Dispose();
                }
                _renderDestination = value;
                System.Windows.Forms.Control control = value as System.Windows.Forms.Control;
                if (control != null)
                {
                    control.MouseDown += Destination_MouseDown;
                    _destination.Content = new WindowsFormsHost { Child = control };
                }
                else
                    _destination.Content = value as UIElement;
                ShowText();
            }
        }

        /// <summary>
        /// WPF sees no mouse over a hosted control: its left or right press is raised on the slot
        /// as WPF's own press is, which selects the slot and (right) opens the task menu.
        /// </summary>
        private void Destination_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left || e.Button == System.Windows.Forms.MouseButtons.Right)
                RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount,
                    e.Button == System.Windows.Forms.MouseButtons.Left ? MouseButton.Left : MouseButton.Right) { RoutedEvent = Mouse.MouseDownEvent });
        }

        private void ShowText()
        {
            bool hidden = _destination.Content is WindowsFormsHost && !string.IsNullOrEmpty(Text);
            _destination.Visibility = hidden ? Visibility.Hidden : Visibility.Visible;
        }

        /// <summary>
        /// Whether the slot's audio plays; only one slot of all panels plays it at a time.
        /// </summary>
        public bool EnableAudio { get; set; }

        internal IRenderExtension RenderExtension { get; set; }

        internal string RenderDestinationType { get; set; }
    }
}
