using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ObraNia.UI.Windows;
using Syraro.Tasks;

namespace Syraro
{
    /// <summary>
    /// Hosts one output of the OutputManager in a tab or a floating window (DockingHost): the task
    /// bar on top while the output is selected, the dashboard wizard's pages on the left and the
    /// output content filling the rest. Header is the caption the tab or window shows.
    /// </summary>
    public class OutputContentControl : HeaderedContentControl, IDisposable
    {
        private readonly ContentControl _toolbarHost = new ContentControl();
        private readonly ContentControl _dashboardHost = new ContentControl();
        private readonly ContentControl _mainHost = new ContentControl();
        private readonly Dictionary<string, object> _contentData = new Dictionary<string, object>();
        private Wizard _dashboard;

        public OutputContentControl()
        {
            DockPanel layout = new DockPanel();
            DockPanel.SetDock(_toolbarHost, Dock.Top);
            DockPanel.SetDock(_dashboardHost, Dock.Left);
            _dashboardHost.Visibility = Visibility.Collapsed;
            layout.Children.Add(_toolbarHost);
            layout.Children.Add(_dashboardHost);
            layout.Children.Add(_mainHost);
            Content = layout;
            PreviousBounds = Rect.Empty;
        }

        /// <summary>
        /// The OutputTab or Window the control is docked in.
        /// </summary>
        public object DockingHost { get; set; }

        public bool IsFullScreen { get; set; }

        /// <summary>
        /// Where a floating window stood before it went full screen; Rect.Empty when not saved.
        /// </summary>
        public Rect PreviousBounds { get; set; }

        /// <summary>
        /// True when the output was docked in a tab before it went full screen.
        /// </summary>
        public bool WasPreviouslyDocked { get; set; }

        public IOutputContent MainContent
        {
            get { return _mainHost.Content as IOutputContent; }
            set
            {
                _mainHost.Content = value;
                if (value != null && Header == null)
                    Header = value.Text;
            }
        }

        /// <summary>
        /// The dashboard wizard; setting one starts it with its pages shown beside the content.
        /// Setting null takes the dashboard away without closing it (the OutputManager closes it).
        /// </summary>
        public Wizard DashboardContent
        {
            get { return _dashboard; }
            set
            {
                if (ReferenceEquals(_dashboard, value))
                    return;
                RemoveDashboardContent();
                _dashboard = value;
                if (value != null)
                {
                    ApplicationWizard appWizard = value as ApplicationWizard;
                    if (appWizard != null)
                        appWizard.Host = _dashboardHost;
                    _dashboardHost.Visibility = Visibility.Visible;
                    if (value.IsRunning)
                        _dashboardHost.Content = value.CurrentPage;
                    else
                        value.Run(_dashboardHost);
                }
            }
        }

        /// <summary>
        /// The OutputManager's task bar, shown only by the selected output.
        /// </summary>
        public ApplicationTaskToolbar TaskToolbar
        {
            get { return _toolbarHost.Content as ApplicationTaskToolbar; }
            set { _toolbarHost.Content = value; }
        }

        /// <summary>
        /// The output may go when its content allows it and a running dashboard agrees to close.
        /// </summary>
        public bool CanDispose
        {
            get
            {
                IOutputContent content = MainContent;
                if (content != null && !content.CanDispose)
                    return false;
                return _dashboard == null || !_dashboard.IsRunning || _dashboard.CanClose();
            }
        }

        /// <summary>
        /// Takes the dashboard out of this control and leaves it as it is (still running if it
        /// was), so it can be set elsewhere.
        /// </summary>
        public void RemoveDashboardContent()
        {
            _dashboard = null;
            _dashboardHost.Content = null;
            _dashboardHost.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Data kept with this output for the wizards that run in it, by key.
        /// </summary>
        public object GetContentData(string key)
        {
            object value;
            _contentData.TryGetValue(key, out value);
            return value;
        }

        public bool SetContentData(string key, object value)
        {
            if (key == null)
                return false;
            _contentData[key] = value;
            return true;
        }

        public bool IsContentData(string key)
        {
            return key != null && _contentData.ContainsKey(key);
        }

        /// <summary>
        /// Hooked to the full-screen window: Esc leaves full screen.
        /// </summary>
        public void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Escape)
                return;

            IntegralApplication app = App.IntegralApplication;
            LeaveFullScreenTask task = app != null ? app.GetTask<LeaveFullScreenTask>() : null;
            if (task != null && task.CanExecute(app))
            {
                task.Execute(app);
                e.Handled = true;
            }
        }

        public void Dispose()
        {
            RemoveDashboardContent();
            TaskToolbar = null;
            _mainHost.Content = null;
            _contentData.Clear();
            DockingHost = null;
        }
    }
}
