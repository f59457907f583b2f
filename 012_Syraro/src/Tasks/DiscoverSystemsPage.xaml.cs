/*
 * Scans the local network for systems of the type picked in the combo box and lists the ones not
 * already in the caller's collection. Selected results become IntegralSystem entries that are
 * handed to ManageSystems. A DigitalSENTRY scan runs NetworkUtility.LocateSystems on a background
 * thread. A DX8000/8100 scan calls DX8100System.ScanForSystems once per local subnet, with
 * callbacks that append to _systemsDetected, and a three-minute timer can also end that scan. Both
 * paths finish in SearchCompleted, which moves onto the UI thread, filters the results and
 * switches panels.
 */
using Integral;
using ObraNia.Sources;
using ObraNia.UI.Windows;
using Integral.Common.Net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Net.NetworkInformation;
using System.Threading;
using DXSharp.DX8100;
using System.Collections.ObjectModel;
using Integral.Common.Persistence;

namespace Syraro.Tasks
{
    /// <summary>
    /// A UI task for searching the network for integral systems.
    /// </summary>
    /// <seealso cref="ObraNia.UI.Windows.TaskDialog" />
    /// <seealso cref="System.Windows.Markup.IComponentConnector" />
    public partial class DiscoverSystemsPage : TaskDialog
    {
        #region Fields

        /// <summary>
        /// Shown as the combo box key for SystemType.Dranetia8x00 in place of the enum name.
        /// </summary>
        private const string DX8_SYS_DESCRIPTION = "DX8000/8100";
        /// <summary>
        /// Created by startTimer and disposed and set back to null by stopTimer, so it is non-null
        /// only while a DX scan is pending.
        /// </summary>
        private System.Timers.Timer _timeOut;

        /// <summary>
        /// Maps combo-box display text to a system type; LoadSystemsList fills it with
        /// DigitalSENTRY and Dranetia8x00 only.
        /// </summary>
        private readonly IDictionary<string, SystemType> _systemTypes = new Dictionary<string, SystemType>();
        private SystemType _activeSystemType;
        /// <summary>
        /// Copy of _activeSystemType taken when a scan starts, so changing the combo box afterwards
        /// does not change the type or port given to systems added from that scan's results.
        /// </summary>
        private SystemType _scannedSystemType;
        /// <summary>
        /// Raw results of the current scan, cleared at each scan start and locked while a scan
        /// writes to it.
        /// </summary>
        private List<NetworkSystem> _systemsDetected = new List<NetworkSystem>();
        private List<IIntegralSystem> _systemsSelected = new List<IIntegralSystem>();
        /// <summary>
        /// The caller's collection; this page reads it only, to drop already-known systems from the
        /// results.
        /// </summary>
        private ObservableCollection<IIntegralSystem> _cachedSystems = null;
        /// <summary>
        /// Filtered results bound to the list view; passed by ref to ManageSystems.AddSystems,
        /// which may replace or shrink it.
        /// </summary>
        private List<NetworkSystem> _newSystemsFound = null;
        /// <summary>
        /// Reset to 0 per scan and appended to each DX server name, so the first two sites reported
        /// as "DVR" become "DVR_1" and "DVR_2".
        /// </summary>
        private int _dxSystemCount = 0;
        /// <summary>
        /// Both callbacks are held here from scan start until DXSearchCompleted clears them,
        /// keeping the delegates given to ScanForSystems referenced for the whole scan.
        /// </summary>
        private DX8100Invoke.FoundSiteCallBack _foundHandlerRef;
        private DX8100Invoke.CompleteScanCallback _completedHandlerRef;
        #endregion

        #region Constructor

        public DiscoverSystemsPage(ObservableCollection<IIntegralSystem> pCurrentSystems)
        {
           
            this.InitializeComponent();

            // Checked after InitializeComponent but before any member uses the collection; a null
            // list fails construction.
            if (pCurrentSystems == null)
                throw new Exception("IIntegralSystem list passed in is invalid.");

            // Same rule as after each scan and selection change: Add is enabled only when results
            // are bound and at least one row is selected.
            this.btnAddDiscoveredSystems.IsEnabled = (this.lvDiscoveredSystems.DataContext != null && this.lvDiscoveredSystems.Items.Count > 0 && this.lvDiscoveredSystems.SelectedItems.Count > 0);

            _cachedSystems = pCurrentSystems;
            LoadSystemsList();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns true when a cached system's IpAddress equals the found IP exactly, or equals the
        /// found ServerName ignoring case. For example, cached "DVR01" matches a found server named
        /// "dvr01".
        /// </summary>
        private bool isExistingSystem(NetworkSystem pSystem)
        {
            if (pSystem == null)
                throw new Exception("isExistingSystem() method requires a valid NetworkSystem instance.");

            foreach (var integralSystem in _cachedSystems)
            {
                if (integralSystem.IpAddress == pSystem.IP || String.Compare( integralSystem.IpAddress, pSystem.ServerName, StringComparison.OrdinalIgnoreCase) == 0 )
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Keeps the input order and returns an empty list for empty input; a null input throws.
        /// </summary>
        private List<NetworkSystem> filterOutExistingSystems(IEnumerable<NetworkSystem> pSystems)
        {
            if (pSystems == null)
                throw new Exception("NetworkSystem list is invalid.");

            var systems = new List<NetworkSystem>();
            foreach (var system in pSystems)
            {
                if (!isExistingSystem(system))
                    systems.Add(system);
            }    
            return systems;
        }
        private void LoadSystemsList()
        {
            foreach (SystemType systemType in Enum.GetValues(typeof(SystemType)))
            {
                switch (systemType)
                {
                    case SystemType.DigitalSENTRY:
                        this._systemTypes.Add(SystemType.DigitalSENTRY.ToString(), systemType);
                        break;
                    // The DX type is listed under its description text rather than the enum name.
                    case SystemType.Dranetia8x00:
                        this._systemTypes.Add(DX8_SYS_DESCRIPTION, systemType);
                        break;
                    // These types are skipped, so they can never be selected or scanned from this
                    // page.
                    case SystemType.Rview:
                        break;
                    case SystemType.DSeries:
                        break;
                    case SystemType.Similator:
                        break;
                    case SystemType.DX2000:
                        break;
                }
            }
            this.cmbxSysType.ItemsSource = _systemTypes;
            // Sets the combo selection and the active type to the same starting value,
            // DigitalSENTRY.
            this.cmbxSysType.SelectedValue = SystemType.DigitalSENTRY;
            this._activeSystemType = SystemType.DigitalSENTRY;
        }

        /// <summary>
        /// Runs on the background thread started by performSystemSearch.
        /// </summary>
        private void runScanningThreadDS()
        {
            string error = string.Empty;
            bool successful = false;

            lock (_systemsDetected)
            {
                try
                {
                    // Replaces the list with the one LocateSystems returns; on an exception the
                    // earlier, already-cleared list stays in place.
                    _systemsDetected = NetworkUtility.LocateSystems();
                    successful = true;
                }
                catch (Exception ex)
                {
                    error = string.Format("Network scanning operation failed:\n {0}", ex.Message);
                }
            }
            // Called outside the lock; SearchCompleted marshals itself onto the UI thread.
            SearchCompleted(successful, error);
        }

        /// <summary>
        /// Raised on a thread-pool thread when three minutes pass; a timeout is handled as a
        /// normal, successful completion.
        /// </summary>
        private void timerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            DXSearchCompleted();
        }
        private void startTimer()
        {
            // 3-minute timeout
            _timeOut = new System.Timers.Timer();
            _timeOut.Interval = (1000 * 60 * 3);
            _timeOut.Elapsed += new System.Timers.ElapsedEventHandler(timerElapsed);
            // AutoReset keeps its default of true, but DXSearchCompleted calls stopTimer before
            // anything else, so the timer does not fire twice.
            _timeOut.Start();
        }
        private void stopTimer()
        {
            // Dispatcher.Invoke is synchronous, so the timer is always torn down on the UI thread
            // before the caller continues.
            if (!CheckAccess())
            {
                Dispatcher.Invoke((Action)(() => stopTimer()));
            }
            else if (_timeOut != null)
            {
                // Unsubscribing first stops a late Elapsed from calling DXSearchCompleted again.
                _timeOut.Elapsed -= new System.Timers.ElapsedEventHandler(timerElapsed);
                _timeOut.Stop();
                _timeOut.Dispose();
                _timeOut = null;
            }
        }
        /// <summary>
        /// Called directly on the UI thread; the timer starts before any scan call, so a scan that
        /// never reports completion still ends.
        /// </summary>
        private void runScanningThreadDX(DX8100Invoke.FoundSiteCallBack pFoundHandler, DX8100Invoke.CompleteScanCallback pCompletedHandler)
        {
            _foundHandlerRef = pFoundHandler;
            _completedHandlerRef = pCompletedHandler;
            startTimer();
            try
            {
                var addresses = NetworkUtility.GetLocalIPAddressSubnetInfo(true);
                foreach (var networkAddress in addresses)
                {
                    var ipParts = networkAddress.Value.Split('.');
                    var rangeStart = ipParts[0] + "." + ipParts[1] + "." + ipParts[2] + ".1";
                    var rangeEnd = ipParts[0] + "." + ipParts[1] + "." + ipParts[2] + ".254";
                    int result = DX8100System.ScanForSystems(rangeStart, rangeEnd, pFoundHandler, pCompletedHandler);
                    // A nonzero result is only traced, and the loop goes on to the next local
                    // address.
                    if (result != 0)
                    {
                        System.Diagnostics.Trace.WriteLine(String.Format("DX system network scan failed with result code: {0}", result));
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(String.Format("DX system network scan failed: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Found-site callback. The lock guards the shared list and the counter against the UI
        /// thread and any other callback.
        /// </summary>
        private void DXSearchFoundSystems(ref RemoteInformation info)
        {
            lock (_systemsDetected)
            {
                _dxSystemCount++;
                string serverName = info.ServerName + "_" + _dxSystemCount;
                var args = new DX8100System.ScanEventArgs
                {
                    IPAddress = info.IP,
                    ServerName = serverName,
                    PackageVersion = info.PackageVersion
                };
                // Only the IP and the numbered server name are carried into the result list.
                var s = new NetworkSystem { IP = args.IPAddress, ServerName = args.ServerName };
                _systemsDetected.Add(s);
            }

        }

        /// <summary>
        /// Reached from the library's completion callback or from the timeout, and always reports
        /// success with no message.
        /// </summary>
        private void DXSearchCompleted()
        {
            stopTimer();
            int result = DX8100System.StopSystemsScan();
            SearchCompleted(true, string.Empty);
            // Cleared only after the scan is stopped, so the delegates stay referenced while the
            // library could still call them.
            _foundHandlerRef = null;
            _completedHandlerRef = null;
        }


        private void performSystemSearch()
        {
            this.pnlErrorText.Visibility = Visibility.Collapsed;
            this.txtMessageText.Text = string.Empty;

            // Scan button and type selector stay disabled until SearchCompleted enables them
            // again.
            this.btnScanForSystems.IsEnabled = false;
            this.cmbxSysType.IsEnabled = false;
            this.pnlScanningText.Visibility = Visibility.Visible;

            _systemsDetected.Clear();
            _dxSystemCount = 0;
            // Snapshot used later by btnAddDiscoveredSystems_Click to choose the port and system
            // type.
            _scannedSystemType = _activeSystemType;

            switch (_activeSystemType)
            {
                case SystemType.DigitalSENTRY:
                    var scanner = new Thread(runScanningThreadDS) { IsBackground = true };
                    scanner.Start();
                    break;
                case SystemType.Dranetia8x00:
                    runScanningThreadDX(DXSearchFoundSystems, DXSearchCompleted);
                    break;
            }
        }

        /// <summary>
        /// May be called from a scan thread, a timer thread or the UI thread.
        /// </summary>
        private void SearchCompleted(bool pSuccess, string pMessage)
        {
            if (!this.CheckAccess())
            {
                // Synchronous Invoke, so the calling scan thread waits until the UI has been
                // updated.
                this.Dispatcher.Invoke(new Action(() => SearchCompleted(pSuccess, pMessage)));

            }
            else {

                this.pnlScanningText.Visibility = Visibility.Collapsed;

                if (pSuccess)
                {
                    // Cleared first so that a scan with no new systems leaves nothing bound and
                    // the Add button disabled.
                    this.lvDiscoveredSystems.DataContext = null;
                    _newSystemsFound = filterOutExistingSystems(_systemsDetected);
                    if (_newSystemsFound.Count > 0)
                    {
                        ShowSystemFoundUI();

                        this.lvDiscoveredSystems.DataContext = _newSystemsFound;
                    }
                    else {
                        ShowNothingFoundUI();
                    }
                    this.btnAddDiscoveredSystems.IsEnabled = (this.lvDiscoveredSystems.DataContext != null && this.lvDiscoveredSystems.Items.Count > 0 && this.lvDiscoveredSystems.SelectedItems.Count > 0);
                }
                else
                {
                    // On failure the previous result panels are left as they were, and only the
                    // error text is shown.
                    this.pnlErrorText.Visibility = Visibility.Visible;
                    this.txtMessageText.Text = pMessage;
                }

                this.btnScanForSystems.IsEnabled = true;
                this.cmbxSysType.IsEnabled = true;
            }
        }

        private void ShowSystemFoundUI()
        {
            this.pnlFoundSystems.Visibility = Visibility.Visible;
            this.btnAddDiscoveredSystems.Visibility = Visibility.Visible;
            this.lvDiscoveredSystems.Visibility = Visibility.Visible;
            this.pnlUserCredentials.Visibility = Visibility.Visible;
            this.pnlSystemAttributes.Visibility = Visibility.Visible;
            this.txtSelectSystemsInst.Text = Properties.Resources.SystemDiscovery_SelectDescription;
            this.txtSelectSystemsInst.Foreground = System.Windows.Media.Brushes.DimGray;
            this.pnlScanNetwork.Visibility = Visibility.Collapsed;

            // Moves focus to the credentials, because the same username and password apply to
            // every system added.
            txtUsername.Focus();
        }

        private void ShowNothingFoundUI()
        {
            this.pnlScanNetwork.Visibility = Visibility.Collapsed;
            this.pnlUserCredentials.Visibility = Visibility.Collapsed;
            this.pnlSystemAttributes.Visibility = Visibility.Collapsed;
            this.pnlFoundSystems.Visibility = Visibility.Visible;
            this.txtSelectSystemsInst.Text = Properties.Resources.SystemDiscovery_NothingFoundDescription;
            this.txtSelectSystemsInst.Foreground = System.Windows.Media.Brushes.DarkRed;
            this.btnAddDiscoveredSystems.Visibility = Visibility.Collapsed;
            this.lvDiscoveredSystems.Visibility = Visibility.Collapsed;

        }

        /// <summary>
        /// Returns the page to its initial scan state; the last results stay in the fields until
        /// the next scan clears them.
        /// </summary>
        private void ShowScanNetworkUI()
        {
            this.pnlScanNetwork.Visibility = Visibility.Visible;
            this.pnlFoundSystems.Visibility = Visibility.Collapsed;
            this.pnlUserCredentials.Visibility = Visibility.Collapsed;
            this.pnlSystemAttributes.Visibility = Visibility.Collapsed;
            this.lvDiscoveredSystems.Visibility = Visibility.Collapsed;
        }


        #endregion

        #region Events

        private void cmbxSysType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cmbxSysType = sender as ComboBox;
            // A cleared selection gives index -1 and leaves the active type unchanged.
            if (cmbxSysType.SelectedIndex == -1) { return; }
            // The cast requires SelectedValue to be a SystemType; types without an assignment here
            // leave the previous active type in place.
            switch ((SystemType)cmbxSysType.SelectedValue)
            {
                case SystemType.DigitalSENTRY:
                    _activeSystemType = SystemType.DigitalSENTRY;
                    break;
                case SystemType.Rview:
                    break;
                case SystemType.DSeries:
                    break;
                case SystemType.Similator:
                    break;
                case SystemType.Dranetia8x00:
                    _activeSystemType = SystemType.Dranetia8x00;
                    break;
                case SystemType.DX2000:
                    break;
            }
        }

        private void btnScanForSystems_Click(object sender, RoutedEventArgs e)
        {
            performSystemSearch();
        }

        private void ListView_ColumnHeaderClicked(object sender, RoutedEventArgs e)
        {
        }

        private void lvDiscoveredSystems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.btnAddDiscoveredSystems.IsEnabled = (this.lvDiscoveredSystems.DataContext != null && this.lvDiscoveredSystems.Items.Count > 0 && this.lvDiscoveredSystems.SelectedItems.Count > 0);
        }

        private void btnAddDiscoveredSystems_Click(object sender, RoutedEventArgs e)
        {
            _systemsSelected.Clear();

            // Starts as the DigitalSENTRY port; a scanned type with no case below keeps the port
            // of the previous one.
            int portNumber = 18772;
            foreach (object item in lvDiscoveredSystems.SelectedItems)
            {
                // Rows that are not NetworkSystem instances are ignored.
                if (item is Integral.Common.Net.NetworkSystem)
                {
                    var checkedItem = (Integral.Common.Net.NetworkSystem)item;

                    // The type is the one that was active when the last scan started.
                    switch (_scannedSystemType)
                    {
                        case SystemType.DigitalSENTRY:
                            portNumber = 18772;
                            break;
                        case SystemType.Rview:
                            portNumber = 18776;
                            break;
                        case SystemType.DSeries:
                            portNumber = 18772;
                            break;
                        case SystemType.Similator:
                            portNumber = 9001;
                            break;
                        case SystemType.Dranetia8x00:
                            portNumber = 9002;
                            break;
                        case SystemType.Remote:
                            portNumber = 10000;
                            break;
                    }
                    // Every selected system gets the same credentials and auto-connect flag from
                    // the shared input fields.
                    var integralSystem = new IntegralSystem()
                    {
                        IpAddress = checkedItem.IP,
                        DvrPort = portNumber,
                        Name = checkedItem.ServerName,
                        Username = this.txtUsername.Text,
                        Password = this.txtPassword.Password,
                        AutoConnect = this.cbxAutoConnect.IsChecked ?? false,
                        SystemType = _scannedSystemType
                    };
                    _systemsSelected.Add(integralSystem);
                }
            }
            // The selected systems are built before this check, so a missing manager throws only
            // after that work.
            if (ManageSystems != null)
            {
                if (_systemsSelected.Count > 0)
                {
                    // The manager receives the list of new entries and may update _newSystemsFound
                    // by reference to remove systems it has added.
                    ManageSystems.AddSystems(_systemsSelected, ref _newSystemsFound);

                    //remove all existing systems from search results
                    if (_newSystemsFound.Count > 0)
                    {
                        // Setting DataContext to null and back to the same list makes the view
                        // rebind and show the updated contents.
                        lvDiscoveredSystems.DataContext = null;
                        lvDiscoveredSystems.DataContext = _newSystemsFound;
                    }
                    else
                        ShowScanNetworkUI();
                }
            }
            else
                throw new Exception("No manager instance was assigned to the ManageSystems property.");
        }

        private void btnRescanForSystems_Click(object sender, RoutedEventArgs e)
        {
            // Only switches panels; a new scan starts from the scan button.
            ShowScanNetworkUI();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the SystemManager instance that was passed in by the Manage Systems page.
        /// </summary>
        public IManageSystems ManageSystems { get; set; }


        #endregion // Properties

    }
}
