/*
 * Moves the selected output into a borderless, topmost window that covers a chosen monitor.
 * `CanExecute` allows this only when the selected output is not already full screen and has
 * non-empty render panels not in grid-of-grids layout. With one monitor, `OnExecute` uses the
 * primary screen's bounds directly. With several monitors, it opens a context menu whose items
 * carry the target bounds to `GoFullScreen`. `GoFullScreen` floats docked content first, then
 * reshapes its window and records on the `OutputContentControl` the state that
 * `LeaveFullScreenTask` later reads and clears.
 */
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

// References
using FormScreen = System.Windows.Forms.Screen;
using Syraro.Properties;

namespace Syraro.Tasks
{
    internal class FullScreenTask : ApplicationTaskBase
    {
        #region Private Variables
        /// <summary>
        /// Loaded once per task instance and merged into each context menu, so `_menuItemTemplate`
        /// and other keys resolve inside the menu.
        /// </summary>
        private ResourceDictionary _resources;
        private readonly Style _fullScreenStyle;
        private readonly ControlTemplate _menuItemTemplate;
        #endregion

        #region Constructors
        public FullScreenTask()
        {
            Name = Resources.FullSreen_Name;
            Category = Resources.Category_Tab;
            Description = Resources.FullScreen_Description;
            Image = App.CreateImageSource("FullScreen_Image.png");

            _resources = new ResourceDictionary();
            _resources.Source = App.GenerateResourceUri("AppResources.xaml");

            // A missing key leaves the style or template null; later code then keeps the panel's
            // or menu item's default.
            if (_resources.Contains("FullScreenRenderPanel_ItemContainerStyle"))
            {
                _fullScreenStyle = _resources["FullScreenRenderPanel_ItemContainerStyle"] as Style;
            }

            if (_resources.Contains("FullScreenTask_MenuItemTemplate"))
            {
                _menuItemTemplate = _resources["FullScreenTask_MenuItemTemplate"] as ControlTemplate;
            }
        }
        #endregion

        #region Overridden Methods
        /// <summary>
        /// Returns true only when the output context exists, the selected output sits in an
        /// `OutputContentControl` that is not full screen, and the first non-empty selected panel
        /// is not in grid-of-grids layout. For example, one selected panel with streams in a single
        /// layout returns true. No non-empty panels returns false.
        /// </summary>
        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            IContextManager contextMgr = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);
            if (contextMgr == null)
            {
                return false;
            }

            IOutputManager outputMgr = ApplicationTaskHelpers.GetOutputManager(application, specificContext);
            if (outputMgr != null)
            {
                OutputContentControl ctrl = GetHostControl(outputMgr.SelectedOutput as DependencyObject);
                if (ctrl != null && !ctrl.IsFullScreen)
                {
                    IRenderPanel[] panels = ApplicationTaskHelpers.GetNonEmptySelectedRenderPanels(application, specificContext);

                    if (panels.Length > 0
                        && panels[0].LayoutFormat == LayoutFormat.GridofGrids)
                    {
                        return false;
                    }

                    return panels.Length > 0;
                }
            }

            return false;
        }

        /// <summary>
        /// Picks between a direct full-screen call and the monitor menu; the output-manager checks
        /// happen inside `GoFullScreen`.
        /// </summary>
        protected override void OnExecute(IntegralApplication application)
        {
            IContextManager contextMgr = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, null);
            if (contextMgr == null)
            {
                return;
            }

            int monitorCount = System.Windows.Forms.SystemInformation.MonitorCount;
            if (monitorCount > 1) // multi
            {
                ShowContextMenu(application);
            }
            else // single, full screen it
            {
                var screenBounds = FormScreen.PrimaryScreen.Bounds;
                GoFullScreen(application, screenBounds);
            }
        }

        /// <summary>
        /// Does nothing for an empty rectangle or when no `OutputContentControl` hosts the selected
        /// output.
        /// </summary>
        public void GoFullScreen(IntegralApplication application, Rectangle r)
        {
            IOutputManager outputMgr = ApplicationTaskHelpers.GetOutputManager(application, null);
            if (outputMgr == null || r == Rectangle.Empty)
            {
                return;
            }

            OutputContentControl ctrl = GetHostControl(outputMgr.SelectedOutput as DependencyObject);
            if (ctrl == null)
            {
                return;
            }

            // previously docked?
            if (!(ctrl.DockingHost is Window))
            {
                // The docking host is not a window, so the content must be floated into one first.
                // `WasPreviouslyDocked` tells `LeaveFullScreenTask` to dock it back afterwards.
                ctrl.WasPreviouslyDocked = true;

                // Make sure the contents to be moved is of type IOutputContent
                if (ctrl.MainContent is RenderPanelOutputContent)
                {
                    // The float happens inside a `SearchResumer` built from the content's seekable
                    // source, and the resumer is disposed right after `SetOutput` returns.
                    using (SearchResumer resumer = new SearchResumer(
                        (ctrl.MainContent as RenderPanelOutputContent).RenderGroup.GetSeekableSource()))
                    {
                        outputMgr.SetOutput(ctrl.MainContent, SetOutputType.Float);
                    }
                }
                else if (ctrl.MainContent is AlarmOutputContent)
                {
                    using (SearchResumer resumer = new SearchResumer(
                        (ctrl.MainContent as AlarmOutputContent).SearchPanel.RenderGroup.GetSeekableSource()))
                    {
                        outputMgr.SetOutput(ctrl.MainContent, SetOutputType.Float);
                    }
                }
            }
            else
            {
                ctrl.WasPreviouslyDocked = false;
            }

            // Checked again after floating. Content of any other type stays docked, is not a
            // `Window`, and no full-screen change is made.
            if (ctrl.DockingHost is Window)
            {
                var window = ctrl.DockingHost as Window;

                window.Hide();

                // If the target monitor is the one holding the main page, a temporary tab is
                // opened there via `CreateTempTab`.
                var formScreen = FormScreen.FromHandle(application.MainPage.Handle);
                var newScreen = FormScreen.FromRectangle(r);
                if (formScreen.Equals(newScreen))
                {
                    CreateTempTab(application);
                }

                ctrl.IsFullScreen = true;
                ctrl.TaskToolbar = null;
                // Saved so that leaving full screen can restore a floating window to its old
                // position and size.
                ctrl.PreviousBounds = new Rect(window.Left, window.Top, window.ActualWidth, window.ActualHeight);

                // maximized state is defeating the point of a full screen display
                window.WindowState = WindowState.Normal;

                // we don't want a navigation or title bar
                window.WindowStyle = WindowStyle.None;

                // the title bar is the only way the user can resize the window
                window.ResizeMode = ResizeMode.NoResize;

                // don't want any other window getting in our way
                window.Topmost = true;

                // move the window into place
                window.Left = r.Left;
                window.Top = r.Top;
                window.Width = r.Width;
                window.Height = r.Height;

                // establish the Esc key to return to the previous mode
                window.PreviewKeyDown += ctrl.Window_PreviewKeyDown;

                // Merges the main window's resources so resource lookups inside the floating
                // window succeed. The `Contains` check stops the same dictionary being merged
                // again on each repeated full-screen entry.
                ResourceDictionary mergedDictionary = Application.Current.MainWindow.Resources;
                if (!window.Resources.MergedDictionaries.Contains(mergedDictionary))
                {
                    window.Resources.MergedDictionaries.Add(mergedDictionary);
                }

                // show it again
                window.Show();


                // If playback, containers have to be filled to fit the screen for 
                // correct statistic placements and display
                if (!(outputMgr.SelectedOutput is AlarmOutputContent))
                {
                    // Applies only to non-alarm output. Panels stretch to the screen and take the
                    // full-screen container style, which `LeaveFullScreenTask` reverses.
                    IRenderPanel[] panels = ApplicationTaskHelpers.GetNonEmptySelectedRenderPanels(application, null);
                    foreach (IRenderPanel panel in panels)
                    {
                        panel.IgnoreAspectRatio = true;
                        if (panel is RenderPanel)
                        {
                            if (_fullScreenStyle != null)
                            {
                                (panel as RenderPanel).ItemContainerStyle = _fullScreenStyle;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a temporary output only when the primary context has at least one selected item.
        /// </summary>
        protected void CreateTempTab(IntegralApplication application)
        {
            IContextManager contextMgr = ApplicationTaskHelpers.GetContextManager("CONTEXT_PRIMARY", application, null);

            if (contextMgr != null)
            {
                if (contextMgr.SelectedItems.Count > 0)
                {
                    var outputContent = new TempRenderPanelOutputContent() { Text = "Temporary", Type = "Temp" };
                    application.OutputManager.SetOutput(outputContent);
                }
            }
        }

        /// <summary>
        /// Returns the mouse position in screen pixels, truncated to integers. The floating host
        /// window is preferred, with the main page as fallback. `Point.Empty` (0,0) marks "not
        /// found", so a real position of exactly (0,0) also triggers the fallback.
        /// </summary>
        private System.Drawing.Point GetRelativeMouseCoords(IntegralApplication application)
        {
            System.Drawing.Point p = System.Drawing.Point.Empty;
            IOutputManager outputMgr = ApplicationTaskHelpers.GetOutputManager(application, null);
            if (outputMgr != null)
            {
                OutputContentControl ctrl = GetHostControl(outputMgr.SelectedOutput as DependencyObject);
                if (ctrl != null)
                {
                    Window window = ctrl.DockingHost as Window;
                    if (window != null)
                    {
                        System.Windows.Point mousePoint = Mouse.GetPosition(window);
                        // from application coordinates --> screen coordinates
                        mousePoint = window.PointToScreen(mousePoint);
                        p = new System.Drawing.Point((int)mousePoint.X, (int)mousePoint.Y);
                    }
                }
            }

            if (p.IsEmpty)
            {
                Window window = application.MainPage;
                if (window != null)
                {
                    System.Windows.Point mousePoint = Mouse.GetPosition(window);
                    // from application coordinates --> screen coordinates
                    mousePoint = window.PointToScreen(mousePoint);
                    p = new System.Drawing.Point((int)mousePoint.X, (int)mousePoint.Y);
                }
            }

            return p;
        }

        /// <summary>
        /// Returns the index into `AllScreens` of the screen under the mouse, or -1 when no screen
        /// bounds contain the point.
        /// </summary>
        private int GetMainWindowDisplayIndex(IntegralApplication application)
        {
            System.Drawing.Point p = GetRelativeMouseCoords(application);

            for (int i = 0; i < FormScreen.AllScreens.Length; i++)
            {
                FormScreen screen = FormScreen.AllScreens[i];
                if (screen.Bounds.Contains(p))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Builds one item per screen, numbered from 1 in `AllScreens` order. The screen containing
        /// the mouse gets the extra this-monitor suffix, so with two screens and the mouse on the
        /// second, item 2 is marked.
        /// </summary>
        private void ShowContextMenu(IntegralApplication application)
        {
            // context menu on mouse screen
            System.Drawing.Point p = GetRelativeMouseCoords(application);

            ContextMenu menu = new ContextMenu();
            menu.Resources.MergedDictionaries.Add(_resources);

            MenuItem mi = null;
            for (int i = 0; i < FormScreen.AllScreens.Length; i++)
            {
                FormScreen screen = FormScreen.AllScreens[i];
                mi = new MenuItem();
                if (_menuItemTemplate != null)
                {
                    mi.Template = _menuItemTemplate;
                }

                mi.Click += new RoutedEventHandler(ScreenButton_Click);

                string text = string.Format(Resources.FullScreen_Monitor, i + 1);
                if (screen.Bounds.Contains(p))
                {
                    text += string.Format(" {0}", Resources.FullScreen_ThisMonitor);
                }

                mi.Header = new Pair<int, string>(i + 1, text);
                // `ScreenButton_Click` reads this array by position: application at 0, target
                // bounds at 1, menu at 2.
                mi.Tag = new object[] { application, screen.Bounds, menu };

                menu.Items.Add(mi);
            }

            // With `StaysOpen` set, the menu does not dismiss itself, so the click handler closes
            // it explicitly.
            menu.StaysOpen = true;
            menu.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
            menu.IsOpen = true;
        }

        /// <summary>
        /// Closes the menu first, then enters full screen. Any exception from the casts or from
        /// `GoFullScreen` is swallowed, leaving the display unchanged.
        /// </summary>
        private void ScreenButton_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            if (mi != null)
            {
                object[] pair = mi.Tag as object[];
                if (pair != null)
                {
                    if (pair.Length >= 3)
                    {
                        ContextMenu menu = pair[2] as ContextMenu;
                        if (menu != null)
                        {
                            menu.IsOpen = false;
                        }                        
                    }

                    if (pair.Length >= 2)
                    {
                        try
                        {
                            IntegralApplication application = (IntegralApplication)pair[0];
                            Rectangle screenBounds = (Rectangle)pair[1];
                            GoFullScreen(application, screenBounds);
                        }
                        catch (Exception)
                        {
                            // ignored
                        }
                    }
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Walks up the logical tree from the given element until an `OutputContentControl` is
        /// found; null input or reaching the root returns null.
        /// </summary>
        private OutputContentControl GetHostControl(DependencyObject o)
        {
            while (o != null)
            {
                if (o is OutputContentControl)
                {
                    return o as OutputContentControl;
                }

                o = LogicalTreeHelper.GetParent(o);
            }

            return null;
        }

        /// <summary>
        /// Keeps only selected items that have at least one stream, in selection order.
        /// </summary>
        private RenderPanelItem[] GetNonEmptySelectedRenderPanelItems(IContextManager mgr)
        {
            List<RenderPanelItem> items = new List<RenderPanelItem>();
            foreach (RenderPanelItem item in ApplicationTaskHelpers.GetSelectedItems<RenderPanelItem>(mgr))
            {
                if (item.Streams.Count > 0)
                {
                    items.Add(item);
                }
            }

            return items.ToArray();
        }
        #endregion
    }
}
