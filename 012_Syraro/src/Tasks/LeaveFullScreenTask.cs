/*
 * Reverses what `FullScreenTask` does to the selected output. It is available only while the host
 * `OutputContentControl` reports `IsFullScreen`. On execute it closes the temporary output, hides
 * the floating window, clears the window properties set for full screen, and then either docks the
 * content back or restores the saved bounds. It also resets the control's saved state and returns
 * render panels to the windowed style. The `finally` block always makes the result visible again.
 */
using ObraNia.Context;
using ObraNia.Sources.UI;
using System.Windows;
using System.Windows.Controls;

using Syraro.Properties;

namespace Syraro.Tasks
{
    /// <summary>
    /// `_windowedStyle` stays null when the dictionary lacks the key, and panels then keep their
    /// current container style.
    /// </summary>
    internal class LeaveFullScreenTask : ApplicationTaskBase
    {
        private ResourceDictionary _resources;
        private Style _windowedStyle;

        public LeaveFullScreenTask()
        {
            Name = Resources.LeaveFullScreen_Name;
            Category = Resources.Category_Tab;
            Description = Resources.LeaveFullScreen_Description;
            Image = App.CreateImageSource("LeaveFullScreen_Image.png");

            _resources = new ResourceDictionary();
            _resources.Source = App.GenerateResourceUri("AppResources.xaml");

            if (_resources.Contains(@"DefaultRenderPanel_ItemContainerStyle"))
            {
                _windowedStyle = _resources[@"DefaultRenderPanel_ItemContainerStyle"] as Style;
            }
        }

        /// <summary>
        /// True only when the output context exists and the control hosting the selected output is
        /// in full screen.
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
                if (ctrl != null)
                {
                    return ctrl.IsFullScreen;
                }
            }

            return false;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            IContextManager contextMgr = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, null);
            if (contextMgr == null)
            {
                return;
            }

            IOutputManager outputMgr = ApplicationTaskHelpers.GetOutputManager(application, null);
            if (outputMgr == null)
            {
                return;
            }

            // Removes the temporary output that `FullScreenTask` may have opened on the main
            // page's monitor.
            outputMgr.CloseTempOutput();

            OutputContentControl ctrl = GetHostControl(outputMgr.SelectedOutput as DependencyObject);
            if (ctrl != null)
            {
                if (ctrl.DockingHost is Window)
                {
                    Window window = ctrl.DockingHost as Window;

                    // Copied before the `try` because `WasPreviouslyDocked` is reset to false
                    // inside it, while the `finally` block still needs the original value.
                    bool previouslyDocked = ctrl.WasPreviouslyDocked;
                    try
                    {
                        // window will not show if the containing window isn't hidden first
                        window.Hide();

                        ctrl.IsFullScreen = false;

                        window.PreviewKeyDown -= ctrl.Window_PreviewKeyDown;

                        // Clearing the local values puts these properties back to their defaults
                        // or styles, undoing the full-screen window settings.
                        window.ClearValue(Window.TopmostProperty);
                        window.ClearValue(Window.ResizeModeProperty);
                        window.ClearValue(Window.WindowStyleProperty);
                        window.ClearValue(Window.LeftProperty);
                        window.ClearValue(Window.TopProperty);
                        window.ClearValue(Window.WidthProperty);
                        window.ClearValue(Window.HeightProperty);

                        // Docked content is handed back to the output manager. A floating window
                        // gets its recorded bounds back, and an empty `PreviousBounds` leaves it
                        // at default size and position.
                        if (ctrl.WasPreviouslyDocked)
                        {
                            outputMgr.SetOutput(ctrl.MainContent);
                        }
                        else if (!ctrl.PreviousBounds.IsEmpty)
                        {
                            window.Left = ctrl.PreviousBounds.Left;
                            window.Top = ctrl.PreviousBounds.Top;
                            window.Width = ctrl.PreviousBounds.Width;
                            window.Height = ctrl.PreviousBounds.Height;
                        }

                        // Resetting both fields means a later full-screen entry starts fresh.
                        ctrl.PreviousBounds = Rect.Empty;
                        ctrl.WasPreviouslyDocked = false;

                        outputMgr.SelectOutput(ctrl.MainContent);

                        // Mirrors the full-screen pass: aspect ratio is honoured again and the
                        // default container style is restored.
                        IRenderPanel[] panels = ApplicationTaskHelpers.GetNonEmptySelectedRenderPanels(application, null);
                        foreach (IRenderPanel panel in panels)
                        {
                            panel.IgnoreAspectRatio = false;
                            if (panel is RenderPanel)
                            {
                                if (_windowedStyle != null)
                                {
                                    (panel as RenderPanel).ItemContainerStyle = _windowedStyle;
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Runs even if an exception occurs. Docked content gets focus back through
                        // the main page, and a floating window is shown again after the earlier
                        // `Hide`.
                        if (previouslyDocked)
                        {
                            App.IntegralApplication.MainPage.Focus();
                            ctrl.Focus();
                        }
                        else
                            window.Show();
                    }
                }
            }
        }

        /// <summary>
        /// Same upward logical-tree search as in `FullScreenTask`: returns the nearest
        /// `OutputContentControl` ancestor, or null.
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
    }
}
