/*
 * A WPF user control that lists DiagnosticItems and lets the user repair each one. The control is
 * its own DataContext, so the XAML binds to DiagnosticItems. A repair click fills in credentials
 * and then calls one of two DiagnosticCore methods. Items whose status is VauDown go to
 * ConnectAnyway. Other items get a restart of the DSVideoServer service, whose result comes back
 * through the RestartCompleted event. A counter of pending restarts makes sure the completion
 * handler is attached once and detached when the last restart completes. On completion, a failed
 * item is re-enabled and grayed with an error. On success, every row and every cached system at
 * the same IP address is updated. The IOutputContent members are backed by plain fields.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using ObraNia.Sources.Core;
using System.Windows;
using System.Windows.Controls;
using Syraro.Properties;
using Integral.Common.Persistence;
using System.ComponentModel;
using System.Windows.Threading;
using System.Threading;

namespace Syraro.ConnectionMgmt.Tasks.Diagnostics
{
    /// <summary>
    /// Interaction logic for DiagnosticOutput.xaml
    /// </summary>
    public partial class DiagnosticOutput : UserControl, IOutputContent
    {
        #region Member Variables
        private ObservableCollection<DiagnosticItem> _diagItems = new ObservableCollection<DiagnosticItem>();
        private DiagnosticCore _core = new DiagnosticCore();
        private String _name = String.Empty;
        private String _desc = String.Empty;
        private String _text = String.Empty;
        private String _type = String.Empty;
        /// <summary>
        /// Counts restarts that have started but not yet completed. It is changed only through
        /// Interlocked. For example, two quick clicks take it 0→1 (handler attached) and then 1→2.
        /// Their completions take it 2→1 and then 1→0 (handler detached).
        /// </summary>
        private int _pendingRepairs = 0;
        #endregion

        #region Constructor
        public DiagnosticOutput()
        {
            InitializeComponent();

            // Without this line, bindings such as the list's DiagnosticItems source would have
            // nothing to resolve against.
            this.DataContext = this;
        }
        #endregion

        #region Properties
        public ObservableCollection<DiagnosticItem> DiagnosticItems
        {
            get { return _diagItems; }
        }
        #endregion

        #region Event Handlers
        private void AttemptRepair_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's DataContext is the row's item. Selecting it highlights the row
            // being repaired.
            DiagnosticItem diagItem = (sender as Button).DataContext as DiagnosticItem;
            listViewMain.SelectedItem = diagItem;
            // The button is disabled before any work starts, so the same row cannot start a second
            // repair. Only the failure branch of Core_RestartCompleted turns it back on.
            diagItem.RepairEnabled = false;

            diagItem.DiagnosticInfo.Username = textBoxUsername.Text;
            diagItem.DiagnosticInfo.Password = passwordBoxPassword.Password;
            // If either box is empty, both values are replaced with those of the cached system
            // whose Name equals SystemName. If no cached system matches, the typed values are
            // kept, even when one of them is empty.
            if (String.IsNullOrEmpty(diagItem.DiagnosticInfo.Username) || String.IsNullOrEmpty(diagItem.DiagnosticInfo.Password))
            {
                IIntegralSystem mySystem = LocalCache.Instance.Systems.FirstOrDefault(item => item.Name == diagItem.SystemName);
                if (mySystem != null)
                {
                    diagItem.DiagnosticInfo.Username = mySystem.Username;
                    diagItem.DiagnosticInfo.Password = mySystem.Password;
                }
            }

            if (diagItem.DiagnosticInfo.QryStatus.InfoStatus == QueryStatus.Status.VauDown)
                _core.ConnectAnyway(diagItem);
            else
            {
                // A single handler is attached while any restart is pending and detached again in
                // Core_RestartCompleted once none remain. ConnectAnyway raises no completion.
                if (Interlocked.Increment(ref _pendingRepairs) == 1)
                    _core.RestartCompleted += new DiagnosticCore.CompletedHandler(Core_RestartCompleted);
                // The outcome arrives later in Core_RestartCompleted, which reads the item's
                // DiagnosticInfo to decide between success and failure.
                _core.RestartService(diagItem, DiagnosticInfo.ServiceName.DSVideoServer);
            }
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            // The close button closes the output manager's currently selected dashboard. If no
            // manager is returned, it does nothing.
            IOutputManager outputMgr = ApplicationTaskHelpers.GetOutputManager(App.IntegralApplication, null);
            if (outputMgr != null)
            {
                ObraNia.UI.Windows.Wizard dashboard = outputMgr.SelectedDashboard;
                outputMgr.CloseDashboard();
            }
        }

        private void ButtonCredentials_Click(object sender, RoutedEventArgs e)
        {
            // The username box's visibility decides the direction of the toggle. If the box is not
            // visible, all credential fields are shown; otherwise they are collapsed.
            bool show = textBoxUsername.Visibility != Visibility.Visible ? true : false;
            CredentialsToggle(show);
        }
        #endregion

        #region Methods
        private void CredentialsToggle(bool show)
        {
            if (show)
            {
                // The spacer row has height 4 only while the fields are shown, and 0 when they are
                // collapsed.
                rowSpacer.Height = new GridLength(4);
                labelUsername.Visibility = Visibility.Visible;
                textBoxUsername.Visibility = Visibility.Visible;
                labelPassword.Visibility = Visibility.Visible;
                passwordBoxPassword.Visibility = Visibility.Visible;
                textBoxUsername.Focus();
            }
            else
            {                
                rowSpacer.Height = new GridLength(0);
                labelUsername.Visibility = Visibility.Collapsed;
                textBoxUsername.Visibility = Visibility.Collapsed;
                labelPassword.Visibility = Visibility.Collapsed;
                passwordBoxPassword.Visibility = Visibility.Collapsed;
            }
        }
        #endregion

        #region Delegates and Events
        private void Core_RestartCompleted(object sender, DiagnosticItem diagItem)
        {
            // The counter is decremented before any other work, so the last pending completion
            // detaches the handler. Removing with a new delegate instance works because delegate
            // equality compares the target and the method.
            if (Interlocked.Decrement(ref _pendingRepairs) == 0)
                _core.RestartCompleted -= new DiagnosticCore.CompletedHandler(Core_RestartCompleted);
            // This query is deferred and is only evaluated by Count() in the condition below.
            var stoppedServices = from serviceInfo in diagItem.DiagnosticInfo.DiagServiceInfo.Values
                                  where serviceInfo.Status != VssUtility.ServiceStatus.Running
                                  select serviceInfo;

            // Any of these counts as a failure: the server is not OK, a service is not
            // Running, or no services were reported at all. An empty service map is never treated
            // as success.
            if (diagItem.DiagnosticInfo.SvrStatus != DiagnosticInfo.ServerStatus.OK ||
                stoppedServices.Count() > 0 ||
                diagItem.DiagnosticInfo.DiagServiceInfo.Count == 0)
            {
                diagItem.RepairEnabled = true;
                diagItem.RepairContent = Syraro.Properties.Resources.Diagnostics_AttemptRepair;
                diagItem.StatusColor = DiagnosticItem.GetColor(DiagnosticItem.DiagnosticColor.Gray);
                diagItem.Error = string.Format(Syraro.Properties.Resources.Diagnostics_UnableToRepair, diagItem.DiagnosticInfo.SvrStatus.ToString());
            }
            else
            {
                // On success, every row with the repaired item's IP address is marked repaired,
                // not only the row that was clicked.
                var commonItems = from item in DiagnosticItems
                                  where diagItem.DiagnosticInfo.IPAddress == item.DiagnosticInfo.IPAddress
                                  select item;

                foreach (var item in commonItems)
                {
                    item.RepairEnabled = false;
                    item.RepairContent = Syraro.Properties.Resources.Diagnostics_Repaired;
                    item.StatusColor = DiagnosticItem.GetColor(DiagnosticItem.DiagnosticColor.Green);
                    item.Error = Syraro.Properties.Resources.Diagnostics_OK;
                }

                // The loop runs over the collection returned by CreateThreadSafeCopy rather than
                // the live cache. Each cached system at the same IP address is set to Connecting.
                var commonConnectStatus = from system in IntegralApplication.CreateThreadSafeCopy<IIntegralSystem>(LocalCache.Instance.Systems)
                                          where diagItem.DiagnosticInfo.IPAddress == system.IpAddress
                                          select system;
                foreach (IIntegralSystem system in commonConnectStatus)
                    system.ConnectionState = ObraNia.Sources.ConnectionState.Connecting;
            }
        }
        #endregion

        #region IOutputContent Members
        /// <summary>
        /// This is an explicit implementation, because UserControl already has its own Name
        /// property. _name is never assigned here, so it returns an empty string.
        /// </summary>
        string IOutputContent.Name
        {
            get { return _name; }
        }

        public string Description
        {
            get { return _desc; }
        }

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }

        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        public bool CanDispose
        {
            get { return true; }
        }

        /// <summary>
        /// When set to false, the control becomes Hidden rather than Collapsed, so it keeps its
        /// layout space.
        /// </summary>
        bool IOutputContent.IsVisible
        {
            get
            {
                return this.Visibility == Visibility.Visible;
            }
            set
            {
                this.Visibility = value == true ? Visibility.Visible : Visibility.Hidden;
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// There is nothing to release here, which matches CanDispose always returning true.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
