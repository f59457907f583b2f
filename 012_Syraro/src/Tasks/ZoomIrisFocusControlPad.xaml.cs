/*
 * Turns presses and releases of six zoom, focus and iris buttons into start and stop values of
 * ZoomIrisFocusCommand. Each value is sent as the parameter of the static routed command
 * SendZoomIrisFocusCommand, with this control as target. The constructor attaches mouse-down and
 * mouse-up handlers to every button. Pressing captures the mouse so the release comes back to the
 * same button and sends the matching stop. Three write-only properties show and enable, or
 * collapse and disable, each group of label and buttons.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using ObraNia.Sources.UI;
using ObraNia.Sources;
using ObraNia.Context;
using ObraNia.UI.Windows;

namespace Syraro.Tasks
{
    /// <summary>
    /// Interaction logic for ZoomIrisFocusControlPad.xaml
    /// </summary>
    public partial class ZoomIrisFocusControlPad : UserControl
    {
        public static System.Windows.Input.RoutedCommand SendZoomIrisFocusCommand = new System.Windows.Input.RoutedCommand("SendZoomIrisFocusCommand", typeof(ZoomIrisFocusControlPad));

        public ZoomIrisFocusControlPad()
        {
            InitializeComponent();
            // Passing true for handledEventsToo is needed because Button marks MouseLeftButtonDown
            // as handled for its own click handling, so a normal subscription would not run.
            btnZoomIn.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseLeftButtonDown), true);
            btnZoomIn.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnMouseLeftButtonUp), true);
            btnZoomOut.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseLeftButtonDown), true);
            btnZoomOut.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnMouseLeftButtonUp), true);
            btnFocusNear.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseLeftButtonDown), true);
            btnFocusNear.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnMouseLeftButtonUp), true);
            btnFocusFar.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseLeftButtonDown), true);
            btnFocusFar.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnMouseLeftButtonUp), true);
            btnIrisOpen.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseLeftButtonDown), true);
            btnIrisOpen.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnMouseLeftButtonUp), true);
            btnIrisClose.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseLeftButtonDown), true);
            btnIrisClose.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnMouseLeftButtonUp), true);
        }

        /// <summary>
        /// This property is write-only. False collapses and disables the zoom label and both
        /// buttons, and true shows and enables them.
        /// </summary>
        public bool ZoomControlsIsVisible
        {
            set
            {
                Visibility vis = Visibility.Visible;
                if (!value) vis = Visibility.Collapsed;
                lblZoom.Visibility = vis;
                btnZoomIn.Visibility = vis;
                btnZoomOut.Visibility = vis;

                lblZoom.IsEnabled = value;
                btnZoomIn.IsEnabled = value;
                btnZoomOut.IsEnabled = value;
            }
        }

        /// <summary>
        /// Works like ZoomControlsIsVisible, but for the focus label and the near and far buttons.
        /// </summary>
        public bool FocusControlsIsVisible
        {
            set
            {
                Visibility vis = Visibility.Visible;
                if (!value) vis = Visibility.Collapsed;
                lblFocus.Visibility = vis;
                btnFocusNear.Visibility = vis;
                btnFocusFar.Visibility = vis;

                lblFocus.IsEnabled = value;
                btnFocusNear.IsEnabled = value;
                btnFocusFar.IsEnabled = value;
            }
        }

        /// <summary>
        /// Works like ZoomControlsIsVisible, but for the iris label and the open and close buttons.
        /// </summary>
        public bool IrisControlsIsVisible
        {
            set
            {
                Visibility vis = Visibility.Visible;
                if (!value) vis = Visibility.Collapsed;
                lblIris.Visibility = vis;
                btnIrisOpen.Visibility = vis;
                btnIrisClose.Visibility = vis;

                lblIris.IsEnabled = value;
                btnIrisOpen.IsEnabled = value;
                btnIrisClose.IsEnabled = value;
            }
        }

        public void OnMouseLeftButtonDown(object sender, RoutedEventArgs rea)
        {
            if (sender is Button)
            {
                // AllOff stands for no match here, so a sender that is none of the six buttons
                // sends nothing on press.
                ZoomIrisFocusCommand cmd = ZoomIrisFocusCommand.AllOff;
                Button btn = sender as Button;
                if (btn == btnZoomIn) cmd = ZoomIrisFocusCommand.ZoomIn;
                else if (btn == btnZoomOut) cmd = ZoomIrisFocusCommand.ZoomOut;
                else if (btn == btnFocusNear) cmd = ZoomIrisFocusCommand.FocusNear;
                else if (btn == btnFocusFar) cmd = ZoomIrisFocusCommand.FocusFar;
                else if (btn == btnIrisOpen) cmd = ZoomIrisFocusCommand.IrisOpen;
                else if (btn == btnIrisClose) cmd = ZoomIrisFocusCommand.IrisClose;

                if (cmd != ZoomIrisFocusCommand.AllOff)
                {
                    rea.Handled = true;
                    // Capturing the mouse sends the release to this button even if the pointer has
                    // moved off it, so the matching stop command still goes out.
                    btn.CaptureMouse();
                    // For example, pressing btnZoomIn sends ZoomIn, and nothing else is sent until
                    // the button is released.
                    SendZoomIrisFocusCommand.Execute(cmd, this);
                }
            }
        }

        public void OnMouseLeftButtonUp(object sender, RoutedEventArgs rea)
        {
            if (sender is Button)
            {
                ZoomIrisFocusCommand cmd = ZoomIrisFocusCommand.AllOff;
                Button btn = sender as Button;
                // Each start value has a matching stop value. For example, btnZoomIn sends ZoomIn
                // on press and ZoomInStop on release.
                if (btn == btnZoomIn) cmd = ZoomIrisFocusCommand.ZoomInStop;
                else if (btn == btnZoomOut) cmd = ZoomIrisFocusCommand.ZoomOutStop;
                else if (btn == btnFocusNear) cmd = ZoomIrisFocusCommand.FocusNearStop;
                else if (btn == btnFocusFar) cmd = ZoomIrisFocusCommand.FocusFarStop;
                else if (btn == btnIrisOpen) cmd = ZoomIrisFocusCommand.IrisOpenStop;
                else if (btn == btnIrisClose) cmd = ZoomIrisFocusCommand.IrisCloseStop;

                // Capture is released for every button before any command is sent, including for a
                // sender that matched none of the buttons.
                btn.ReleaseMouseCapture();
                if (cmd != ZoomIrisFocusCommand.AllOff)
                {
                    rea.Handled = true;
                    SendZoomIrisFocusCommand.Execute(cmd, this);
                }
                else
                {
                    // A sender that matched no button sends AllOff on release, whereas on press it
                    // sent nothing.
                    SendZoomIrisFocusCommand.Execute(ZoomIrisFocusCommand.AllOff, this);
                }
            }
        }
    }
}
