/*
 * Implements a tab that can be dragged to reorder it within its TabControl or torn off into a
 * floating window. A left press inside the tab stores the tab's bounds in _tearRect and captures
 * the mouse. OnMouseMove then does one of two things. If another tab is under the pointer, it
 * moves this tab into that tab's slot. Once the pointer is outside both the rect and every tab, it
 * hands the content to the enclosing OutputManager as a floating output and starts a window drag.
 * OnMouseUp resets the capture and drag state. The tab's Header stays bound two-way to the Header
 * of the OutputContentControl it hosts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Syraro
{
    public partial class OutputTab : TabItem
    {
        /// <summary>
        /// Area, in this tab's own coordinates, where the pointer may move without causing a
        /// reorder or tear-off; Rect.Empty means no drag is in progress.
        /// </summary>
        private Rect _tearRect = Rect.Empty;
        /// <summary>
        /// Set only when a press inside the tab captured the mouse; cleared again on mouse up.
        /// </summary>
        private bool _tearing;

        /// <summary>
        /// Defaults to true, so tabs can be torn off unless this is set to false.
        /// </summary>
        public static DependencyProperty AllowTearOffProperty = DependencyProperty.Register("AllowTearOff", typeof(bool), typeof(OutputTab), new FrameworkPropertyMetadata(true));

        public OutputTab()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns null when there is no content or the content is not an OutputContentControl.
        /// </summary>
        public OutputContentControl OutputContent
        {
            get
            {
                if (this.Content != null)
                    return this.Content as OutputContentControl;

                return null;
            }
            set
            {
                if (!ReferenceEquals(this.Content, value))
                {
                    // The old Header binding is removed before the content is swapped, so the
                    // header stops following the previous content object.
                    BindingOperations.ClearBinding(this, HeaderProperty);
                    this.Content = value;

                    if (value != null)
                    {
                        Binding binding = new Binding();
                        binding.Source = value;
                        binding.Path = new PropertyPath("Header");
                        binding.Mode = BindingMode.TwoWay;
                        // The binding is two-way, so a header set on either the tab or its content
                        // shows up on the other.
                        this.SetBinding(HeaderProperty, binding);
                    }
                }
            }
        }

        /// <summary>
        /// Walks up the logical Parent chain and returns the first OutputManager it finds, or null
        /// when the top is reached without one.
        /// </summary>
        protected OutputManager OutputManager
        {
            get
            {
                FrameworkElement element = this;
                while (element.Parent != null)
                {
                    element = element.Parent as FrameworkElement;
                    if (element is OutputManager)
                        return element as OutputManager;
                }

                return null;
            }
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left && e.ButtonState == MouseButtonState.Pressed && AllowTearOff)
            {
                // The tear rect starts as the whole tab, so small moves within the header do
                // nothing.
                _tearRect = new Rect(new Point(0, 0), new Size(ActualWidth, ActualHeight));
                Point p = e.GetPosition(this);

                if (_tearRect.Contains(p))
                {
                    CaptureMouse();
                    _tearing = true;
                }
                else
                {
                    _tearRect = Rect.Empty;
                }
            }

            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Acts only while a press inside the tab is active; the rect is Rect.Empty after mouse
            // up or a tear-off.
            if (!Rect.Equals(_tearRect, Rect.Empty))
            {
                bool drawTearRect = false;
                Point p = e.GetPosition(this);
                if (!_tearRect.Contains(p))
                {
                    // Tear-off is assumed until the pointer turns out to be over some tab of the
                    // same TabControl.
                    drawTearRect = true;
                    if (Parent is TabControl)
                    {
                        TabControl tabControl = Parent as TabControl;
                        Point pScreen = PointToScreen(p);

                        int index = 0;
                        // Stays true for tabs that come before this one in Items and becomes false
                        // once this tab is reached.
                        bool after = true;
                        foreach (TabItem ti in tabControl.Items)
                        {
                            if (ti == this)
                            {
                                after = false;
                            }

                            // Tab bounds are compared in screen coordinates because each tab has
                            // its own origin.
                            Point pTabScreen = ti.PointToScreen(new Point(0, 0));

                            Rect rTab = new Rect(pTabScreen, new Size(ti.ActualWidth, ti.ActualHeight));

                            if (rTab.Contains(pScreen))
                            {
                                drawTearRect = false;

                                if (ti != this)
                                {
                                    // Removing this tab and then inserting it at the target's
                                    // index puts it in the target's slot. With [A, this, B, C] and
                                    // target C at index 3, removal gives [A, B, C] and insertion
                                    // gives [A, B, C, this]. With target A at index 0 the result
                                    // is [this, A, B, C].
                                    tabControl.Items.Remove(this);
                                    tabControl.Items.Insert(index, this);
                                    tabControl.SelectedItem = this;

                                    // When the target tab is wider than this one, the rect is
                                    // widened to the target's width, so a pointer still over the
                                    // space the wider tab used is not treated as outside. For an
                                    // earlier target the rect extends right from 0. For a later
                                    // target it extends left: a tab 80 wide and a target 120 wide
                                    // give x = -40, width 120.
                                    if (ti.ActualWidth > this.ActualWidth)
                                    {
                                        if (after)
                                            _tearRect = new Rect(new Point(0, 0), new Size(ti.ActualWidth, this.ActualHeight));
                                        else
                                            _tearRect = new Rect(new Point(this.ActualWidth - ti.ActualWidth, 0), new Size(this.ActualWidth + (ti.ActualWidth - this.ActualWidth), this.ActualHeight));

                                    }
                                    else
                                        _tearRect = new Rect(new Point(0, 0), new Size(this.ActualWidth, this.ActualHeight));

                                    // Scanning stops once the tab has moved, because Items has
                                    // changed.
                                    break;
                                }
                            }

                            index++;
                        }
                    }
                }

                // The pointer has left the rect and is over no tab, so the tab tears off; capture
                // and rect are cleared first so later moves do nothing.
                if (_tearing && drawTearRect)
                {
                    this.ReleaseMouseCapture();
                    _tearRect = Rect.Empty;

                    var om = OutputManager;
                    if (om != null)
                    {
                        var oc = this.OutputContent;
                        // SetOutput with Float moves the hosted main content out; the new host
                        // window is dragged only if this succeeds.
                        if (om.SetOutput(oc.MainContent, SetOutputType.Float))
                        {
                            var win = oc.DockingHost as Window;
                            // DragMove starts only while the left button is still down, so the
                            // floating window follows the drag already in progress.
                            if (win != null && Mouse.PrimaryDevice.LeftButton == MouseButtonState.Pressed)
                            {
                                win.DragMove();
                            }
                        }
                    }
                }
            }

            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            // Ends any drag: capture, the tearing flag and the rect are always reset, whether or
            // not a tear-off happened.
            this.ReleaseMouseCapture();
            _tearing = false;
            _tearRect = Rect.Empty;

            base.OnMouseUp(e);
        }

        protected override void OnDragOver(System.Windows.DragEventArgs e)
        {
            // Selecting the tab while something is dragged over it brings its content forward so
            // it can take the drop.
            this.IsSelected = true;
            base.OnDragOver(e);
        }

        public bool AllowTearOff
        {
            get
            {
                return (bool)GetValue(AllowTearOffProperty);
            }
            set
            {
                SetValue(AllowTearOffProperty, value);
            }
        }
    }
}
