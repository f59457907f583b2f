/*
 * Acts as the application's main window, tying the shared application object to its navigation
 * trees, output manager and task system. The constructor registers this window and its output
 * manager with the application, gives the primary, secondary and output areas their named context
 * managers, and starts a one-second timer that shows the average received data rate in a label.
 * Selection changes pass both ways between the primary navigation and the output manager, and the
 * shared _forcedChange flag stops each side's update from triggering the other again. On load it
 * applies command-line or saved layouts and auto-connects systems. On closing it records the
 * current render panels as the layout for the next start.
 */
using ObraNia.Context;
using ObraNia.UI.Windows;
using Integral.Common.Persistence;
using Integral.Common.Utility;
using Integral.ErrorHandler;
using Syraro.ConnectionMgmt.Tasks.Diagnostics;
using Syraro.Tasks;
using Syraro.Tasks.Setup;
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using Application = System.Windows.Forms.Application;
using Screen = System.Windows.Forms.Screen;
using Rectangle = System.Drawing.Rectangle;
using DispatcherCallback = System.Windows.Threading.DispatcherOperationCallback;
using ObraNia.Sources;
using System.Web;
using ObraNia.Sources.UI;
using Dranetia.UniversalKeyboard;
using Dranetia.UniversalKeyboard.Kbd300a;

namespace Syraro
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainPage : Window, IGenerateDefaultContent
    {
        #region Member Variables

        /// <summary>
        /// Shared application object taken from App.IntegralApplication in the constructor; almost
        /// every handler reaches tasks, context managers and the output manager through it.
        /// </summary>
        private IntegralApplication _app;

        /// <summary>
        /// Width of the navigation column saved by HideNavigationGrid so ShowNavigationGrid can put
        /// it back; only written when the column width is not Auto.
        /// </summary>
        private double _navigationPanelActualWidth;
        /// <summary>
        /// The column's MinWidth as set in XAML, captured in the constructor; hiding sets MinWidth
        /// to 0 and showing restores this value.
        /// </summary>
        private double _navigationPanelMinWidth;
        /// <summary>
        /// Task menu built by Show_TaskContextMenu on each right click and discarded by
        /// ExecuteTask_Handler once a task is chosen.
        /// </summary>
        private ContextMenu _contextMenu;
        /// <summary>
        /// Reentrancy guard shared by OutputManager_SelectedOutputChanged and
        /// PrimaryNavigation_SelectionChanged: each sets it while changing the other side's
        /// selection, so the event that change raises on the same thread returns at once instead of
        /// looping back.
        /// </summary>
        private bool _forcedChange;
        /// <summary>
        /// Read only in MainWindowLoaded, so a change made after the window has loaded has no
        /// effect on auto-connect.
        /// </summary>
        private bool _allowAutoConnect = true;

        /// <summary>
        /// Fires on the UI thread every second and drives TimerTicked.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer bandwidthTimer;
        /// <summary>
        /// Last ten one-second samples, newest at index 0, in KB, or in kilobits while
        /// _toggleMegaBitByte is 1; their mean is what the label shows.
        /// </summary>
        float[] dataHistory = new float[10];
        /// <summary>
        /// Cumulative received-byte counters from the previous and the current tick; their
        /// difference is what arrived in the last second.
        /// </summary>
        ulong _totalLastSecondData;
        ulong _totalThisSecondData;
        /// <summary>
        /// Consecutive ticks in which the cumulative counter did not grow; once it reaches 12 the
        /// label is blanked until data flows again.
        /// </summary>
        private int _bandValuesNotChanged;
        /// <summary>
        /// 0 shows byte units (KB/s, MB/s) and 1 shows bit units (kbps, mbps); a left click on the
        /// label flips it.
        /// </summary>
        private int _toggleMegaBitByte;
        /// <summary>
        /// Consecutive ticks that threw; every successful counter read resets it, and the sixth
        /// failure in a row stops the timer.
        /// </summary>
        private int _failedToLoadCom;

        private SettingsForm _mySettingsForm;
        /// <summary>
        /// Created on first access and then reused, so the bandwidth menu and any other caller show
        /// the same settings window.
        /// </summary>
        public SettingsForm SettingsForm 
        {
            get
            {
                if (_mySettingsForm == null)
                {
                    _mySettingsForm = new SettingsForm(this);
                }
                return _mySettingsForm;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Order matters: the window registers itself with the application before the context
        /// managers are wired and ExecuteOnFirstLoad runs, and the primary selection handler is
        /// attached only after that, so selections made during first-load tasks do not reach it.
        /// </summary>
        public MainPage()
        {
            InitializeComponent();
            // The title carries a three-part version, for example "<title> - 3.2.145" for assembly
            // version 3.2.145.0.
            Title = Properties.Resources.Application_Title + " - " + GetSyraroVersion();
            // Captured before any hide, because HideNavigationGrid sets MinWidth to 0 and this is
            // the only copy of the original.
            _navigationPanelMinWidth = _navigationPanelWidth.MinWidth;

            // Clearing the local Width and Height and stretching the alignment keeps the window
            // from being held to a fixed size set in markup.
            ClearValue(FrameworkElement.WidthProperty);
            ClearValue(FrameworkElement.HeightProperty);
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;

            // Register application, and primary the main window
            _app = App.IntegralApplication;
            // Later code reads App.IntegralApplication.MainPage, for example as the owner of
            // ThrottleAssistant and as the icon source for undocked windows, so it must be set
            // early.
            _app.MainPage = this;

            // Register the output manager
            _app.OutputManager = _outputManager;

            AlarmCollection alarms = _app.AlarmList;
            AlarmOutputContent alarmPage = _app.AlarmPage;

            // Register the context Menu provider
            IContextManager manager = _app.ContextManagers["CONTEXT_OUTPUT"];
            // The output area's manager is invalidated after the provider is added, so its
            // contents reflect the new provider.
            manager.AddContextProvider(new OutputContextProvider(_outputManager));
            manager.Invalidate();

            // Setting the context managers for our treeviews
            _secondaryNavigation.ContextManager = _app.ContextManagers["CONTEXT_SECONDARY"];
            // The same three keys, CONTEXT_PRIMARY, CONTEXT_SECONDARY and CONTEXT_OUTPUT, are used
            // throughout this class to pick the manager for a clicked area.
            _primaryNavigation.ContextManager = _app.ContextManagers["CONTEXT_PRIMARY"];

            // Keep the primary navigation and the tree in step with the selected output
            _outputManager.SelectedOutputChanged += OutputManager_SelectedOutputChanged;

            // Register our outputs
            _outputManager.RegisterRequiredType(PrimaryNavigationContextProvider.KEY_Live, this);

            // Hook secondary navigation double click
            _secondaryNavigation.MouseDoubleClick += OnSecondaryNavigation_MouseDoubleClick;
            // Runs the connected-systems task and starts the diagnostic thread while the window is
            // still being constructed, before it is shown.
            ExecuteOnFirstLoad();

            // Set our selected items
            manager = _app.ContextManagers["CONTEXT_PRIMARY"];
            manager.SelectedItemsChanged += PrimaryNavigation_SelectionChanged;

            manager = _app.ContextManagers["CONTEXT_SECONDARY"];
            // Selects the secondary manager's item at index 1, the second item, so that manager
            // must already hold at least two items at this point.
            manager.SetSelectedItems(new IContextNode[] { manager.Items[1] }, SelectionTypes.Replace);

            // Left click toggles bits and bytes, right click opens the bandwidth menu, and a press
            // inside that menu opens the settings at its Bandwidth section.
            _bandLabel.MouseLeftButtonDown += BandLabel_MouseDown;
            _bandLabel.MouseRightButtonDown += BandLabel_RightMouseDown;
            RightClickBWMenu.PreviewMouseLeftButtonDown += BWMenu_ContextSelected;

            // Blank until the first tick produces a reading.
            BandLabelText = string.Empty;

            bandwidthTimer = new System.Windows.Threading.DispatcherTimer();
            bandwidthTimer.Interval = TimeSpan.FromSeconds(1);
            bandwidthTimer.Tick += TimerTicked;
            bandwidthTimer.Start();
        }

        #endregion

        private static string GetSyraroVersion()
        {
            Version v = Assembly.GetExecutingAssembly().GetName().Version;
            v = new Version(v.Major, v.Minor, v.Build);
            return v.ToString();
        } // GetSyraroVersion

        /// <summary>
        /// Looked up again on every access and applied to each task menu item; it is null when the
        /// resource is missing or is not a Style.
        /// </summary>
        public Style ContextItemStyle
        {
	        get { return TryFindResource("ApplicationTask_ContextStyle") as Style; }
        }

        /// <summary>
        /// Converts the stored history in place so the running mean stays in the newly chosen unit;
        /// for example a 125 KB sample becomes 1000 kbit, and dividing by 8 on the next click turns
        /// it back.
        /// </summary>
        void BandLabel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (_toggleMegaBitByte == 0)
            {
                for (int x = 0; x < dataHistory.Length; x++)
                {
                    dataHistory[x] *= 8;
                }
                _toggleMegaBitByte = 1;
            }
            else
            {
                for (int x = 0; x < dataHistory.Length; x++)
                {
                    dataHistory[x] /= 8;
                }
                _toggleMegaBitByte = 0;
            }
        }

        /// <summary>
        /// The menu opens only when no setup password hash is stored (null or empty); otherwise it
        /// is disabled and made fully transparent, so a right click shows nothing.
        /// </summary>
        void BandLabel_RightMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (LocalCache.Instance.SetupPasswordHash == null || LocalCache.Instance.SetupPasswordHash == string.Empty)
            {
                RightClickBWMenu.IsEnabled = true;
                RightClickBWMenu.Opacity = 1;
                RightClickBWMenu.PlacementTarget = this;
                RightClickBWMenu.IsOpen = true;
            }
            else
            {
                RightClickBWMenu.IsEnabled = false;
                RightClickBWMenu.Opacity = 0;
                return;
            }
        }

        /// <summary>
        /// Bound to PreviewMouseLeftButtonDown, so any left press inside the menu opens the
        /// settings window; Show followed by Activate also brings an already open form to the
        /// front.
        /// </summary>
        void BWMenu_ContextSelected(object sender, MouseButtonEventArgs e)
        {
            SettingsForm.InitialSection = SettingsForm.Section.Bandwidth;
            SettingsForm.Show();
            SettingsForm.Activate();
        }

        /// <summary>
        /// Each tick reads the cumulative byte counter, pushes the last second's amount into the
        /// ten-slot history, shows the mean in the label and tracks idle ticks; the catch counts
        /// failures and stops the timer after too many in a row.
        /// </summary>
        private void TimerTicked(object state, EventArgs e)
        {
            try
            {
                float avg = 0;

                // The previous cumulative total becomes the baseline before the new one is read.
                _totalLastSecondData = _totalThisSecondData;
                // If this read throws, the history has not been shifted yet, so a failed tick
                // leaves the samples as they were.
                IntegralApplication.BandwidthControl.GetDataReceived(out _totalThisSecondData);

                _failedToLoadCom = 0;

                // Shifts every sample one slot older from the end backwards, dropping the oldest
                // at index 9.
                for (int x = dataHistory.Length - 2; x >= 0; x--)
                {
                    dataHistory[x + 1] = dataHistory[x];
                }

                dataHistory[0] = 0;

                // Bytes received in the last second, in KB; for example counters of 1,048,576 and
                // then 1,572,864 give 524,288 bytes, which is 512 KB.
                float receivedKB = ((float)_totalThisSecondData - (float)_totalLastSecondData) / 1024;

                // Index 0 receives the new sample in the current unit (KB, or KB times 8 for
                // kilobits) and all ten slots are summed; slots still at zero pull the mean down,
                // so right after start a single 512 KB second shows as 51.20 KB/s.
                for (int x = 0; x < dataHistory.Length; x++)
                {
                    if (x == 0)
                    {
                        dataHistory[0] = _toggleMegaBitByte == 0 ? receivedKB : receivedKB * 8;
                    }
                    avg += dataHistory[x];
                }
                avg = avg / dataHistory.Length;

                // While the idle count is 11 or less the label is refreshed every tick.
                if (_bandValuesNotChanged <= 11)
                {
                    // Means below 1024 are shown in K units; larger ones are divided by 1024, so a
                    // mean of 2048 gives "2.00 MB/s", or "2.00 mbps" in bit mode.
                    if (avg < 1024)
                    {
                        int tempInt = (int)avg;
                        if (_toggleMegaBitByte != 0)
                            BandLabelText = avg.ToString("0.00") + " kbps";
                        else
                            BandLabelText = avg.ToString("0.00") + " KB/s";
                    }
                    else
                    {
                        avg = avg / 1024; // can go to mbps and KB/s here accordingly to above
                        if (_toggleMegaBitByte != 0)
                            BandLabelText = avg.ToString("0.00") + " mbps";
                        else
                            BandLabelText = avg.ToString("0.00") + " MB/s";
                    }

                    // since we aren't resetting listconnections count but updating it, check if values changed
                    if (_totalLastSecondData < _totalThisSecondData)
                        _bandValuesNotChanged = 0;
                    else
                        _bandValuesNotChanged++;
                }
                else
                {
                    // After twelve ticks with no growth in the cumulative counter (equal or
                    // smaller both count as no growth) the label is blanked and the count stops
                    // rising; the first tick whose counter grows resets it to 0 and the rate shows
                    // again on the tick after.
                    BandLabelText = string.Empty;
                    if (_totalLastSecondData < _totalThisSecondData)
                        _bandValuesNotChanged = 0;
                }
            }
            catch (Exception)
            {
                // More than five consecutive failures stop the timer, and nothing in this class
                // starts it again.
                _failedToLoadCom++;
                if (_failedToLoadCom > 5)
                    bandwidthTimer.Stop();
            }
        }

        private delegate void UpdateLabelTextCallback(String textToUse);

        /// <summary>
        /// Sets the bandwidth label; its signature matches UpdateLabelTextCallback so it can be
        /// wrapped in that delegate.
        /// </summary>
        private void UpdateLabelText(String textToUse)
        {
            BandLabelText = textToUse;
        }

        #region Methods

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The base handler runs first, and the shortcut handling below does not mark the event
            // handled.
            base.OnKeyDown(e);

            // KeyBindings aren't working again.
            if (!(e.OriginalSource is TextBox) && !(e.OriginalSource is TextBlock) && !(e.OriginalSource is PasswordBox) && !(e.OriginalSource is ComboBox) &&
                !(e.OriginalSource is ListView) && !(e.OriginalSource is ListBox))
            { // allow using spacebar in popup for password change & txt box for user name in channel config popup
                // The B shortcut is skipped while the key comes from text entry, combo or list
                // controls, so typing the letter there does not open the throttle window.
                if (e.Key == Key.B)
                { // B For Band width set in new ThrottleAssistant popup
                    // Needs both the bandwidth override option and a nonzero bandwidth value; each
                    // qualifying press opens a new ThrottleAssistant owned by the main window.
                    if (LocalCache.Instance.Configurations.BWAllowOverride && LocalCache.Instance.BandwidthValue != 0)
                    {
                        new ThrottleAssistant() { Owner = App.IntegralApplication.MainPage }.Show();
                    }
                }
            }

            // With a debugger attached and keyboard control active, PC key presses are forwarded
            // to a Kbd300a keyboard as simulated key downs, using the WPF Key enum value as the
            // key code.
            if (Debugger.IsAttached)
                if (App.IntegralApplication.HasKbdControl)
                {
                    BaseKeyboard kbd = App.IntegralApplication.CurrentKeyboard;
                    if (kbd != null && kbd is Kbd300a)
                        (kbd as Kbd300a).SimulateKeyDown((int)e.Key);
                }
        }

        /// <summary>
        /// Counterpart of the key-down forwarding, so each simulated press gets a matching release
        /// under the same debugger and keyboard conditions.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (Debugger.IsAttached)
                if (App.IntegralApplication.HasKbdControl)
                {
                    BaseKeyboard kbd = App.IntegralApplication.CurrentKeyboard;
                    if (kbd != null)
                    {
                        if (kbd is Kbd300a)
                            (kbd as Kbd300a).SimulateKeyUp((int)e.Key);
                    }
                }
        }
        #endregion

        #region Properties

        public bool AllowAutoConnect
        {
            get { return _allowAutoConnect; }
            set { _allowAutoConnect = value; }
        }

        public ContextTreeView SecondaryNavigation
        {
            get { return _secondaryNavigation; }
        }

        /// <summary>
        /// A new helper is made on each call; the handle it returns is IntPtr.Zero until the
        /// window's native handle exists.
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                WindowInteropHelper helper = new WindowInteropHelper(this);
                return helper.Handle;
            }
        }

        public string BandLabelText
        {
            // The getter calls ToString on the label's Content, which the constructor sets to an
            // empty string before the timer can change it.
            get { return _bandLabel.Content.ToString(); }
            set { _bandLabel.Content = value; }
        }
        #endregion

        #region Eventing

        /// <summary>
        /// On a left double-click in the secondary navigation, marks the add-to-live task as
        /// double-click driven and runs it against the context manager of the area that was
        /// clicked.
        /// </summary>
        private void OnSecondaryNavigation_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                AddToLiveTask addToLiveTask = App.IntegralApplication.GetTask<AddToLiveTask>();
                if (addToLiveTask != null)
                {
                    // The flag is set before CanExecute and Execute, so the task sees it during
                    // both.
                    addToLiveTask.WasDoubleClick = true;
                    IContextManager manager = _app.ActiveContextManager;

                    // Sender is preferred and the original source is the fallback; if both are
                    // null the application's active context manager is kept.
                    DependencyObject sourceObject = (sender as DependencyObject);
                    if (sourceObject == null)
                    {
                        sourceObject = e.OriginalSource as DependencyObject;
                    }

                    // If the element is in neither the secondary tree nor the output area the
                    // manager becomes null, and CanExecute receives null.
                    if (sourceObject != null)
                    {
                        if (_secondaryNavigation.IsAncestorOf(sourceObject))
                        {
                            manager = _app.ContextManagers["CONTEXT_SECONDARY"];
                        }
                        else if (_outputManager.IsAncestorOf(sourceObject))
                        {
                            manager = _app.ContextManagers["CONTEXT_OUTPUT"];
                        }
                        else
                        {
                            manager = null;
                        }
                    }

                    if (addToLiveTask.CanExecute(manager))
                    {
                        addToLiveTask.Execute(App.IntegralApplication);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a fresh task menu on each right click from every named task that is shown on
        /// right click and can run for the clicked area's context manager.
        /// </summary>
        private void Show_TaskContextMenu(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Right)
            {
                if (_contextMenu != null)
                {
                    // The previous menu's command bindings are cleared before it is dropped, so an
                    // old menu cannot still route task commands.
                    _contextMenu.CommandBindings.Clear();
                    _contextMenu = null;
                }

                _contextMenu = new ContextMenu();
                _contextMenu.StaysOpen = false;
                _contextMenu.Placement = PlacementMode.MousePoint;
                // Menu items raise TaskExecuteCommand, and ExecuteTask_Handler reads the chosen
                // task from the command parameter.
                _contextMenu.CommandBindings.Add(new CommandBinding(ApplicationTaskHelpers.TaskExecuteCommand, ExecuteTask_Handler));
                IContextManager manager = _app.ActiveContextManager;

                DependencyObject sourceObject = (sender as DependencyObject);
                if (sourceObject == null)
                {
                    sourceObject = e.OriginalSource as DependencyObject;
                }

                if (sourceObject != null)
                {
                    if (_secondaryNavigation.IsAncestorOf(sourceObject))
                    {
                        manager = _app.ContextManagers["CONTEXT_SECONDARY"];
                    }
                    else if (_outputManager.IsAncestorOf(sourceObject))
                    {
                        manager = _app.ContextManagers["CONTEXT_OUTPUT"];
                    }
                    else
                    {
                        manager = null;
                    }
                }

                // The active manager changes only when the click resolved to a known area; a null
                // manager is still passed to CanExecute below.
                if (manager != null)
                {
                    _app.ActiveContextManager = manager;
                }

                foreach (IApplicationTask task in _app.Tasks)
                {
                    // Each task object is used directly as the item header and drawn through
                    // ContextItemStyle.
                    if (!string.IsNullOrEmpty(task.Name) && TaskAllowed(task, e.ChangedButton))
                    {
                        if (task.CanExecute(manager))
                        {
                            MenuItem subItem = new MenuItem();
                            subItem.Header = task;
                            subItem.Style = this.ContextItemStyle;
                            _contextMenu.Items.Add(subItem);
                        }
                    }
                }

                // The menu opens only when at least one task qualifies, and only then is the click
                // marked handled; the Closed handler is attached to this new menu instance, so
                // each menu has one subscription.
                if (_contextMenu.Items.Count > 0)
                {
                    _contextMenu.IsOpen = true;
                    e.Handled = true;
                    _contextMenu.Closed += new RoutedEventHandler(_contextMenu_Closed);
                }
                else
                {
                    _contextMenu.IsOpen = false;
                }
            }
        }

        /// <summary>
        /// Runs each time a task menu closes and, when the multiple-reports form is open, brings it
        /// in front again.
        /// </summary>
        void _contextMenu_Closed(object sender, RoutedEventArgs e)
        {
            // Because @#$% has to launch my stupid Reports thread MODAL, my application hangs behind it 
            // and C# doesn't have proper support for this.
            if (MultipleDsReports.FormIsOpen)
            {
                Console.WriteLine("Context menu closed, bringing dsreports to front");
                MultipleDsReports rep = MultipleDsReports.Instance;
                rep.BringToFront();
            }
        }

        /// <summary>
        /// Only a right click filters by ShowOnRightClick; for any other button every task is
        /// allowed.
        /// </summary>
        private bool TaskAllowed(IApplicationTask task, MouseButton mouseButton)
        {
            bool allowed = true;
            if (mouseButton == MouseButton.Right)
            {
                if (!task.ShowOnRightClick)
                    allowed = false;
            }

            return allowed;
        }

        /// <summary>
        /// The menu is closed and discarded before the task runs, so the next right click builds a
        /// new one.
        /// </summary>
        private void ExecuteTask_Handler(object sender, ExecutedRoutedEventArgs e)
        {
            if (_contextMenu != null)
            {
                _contextMenu.IsOpen = false;
                _contextMenu.CommandBindings.Clear();
                _contextMenu.Items.Clear();
                _contextMenu = null;
            }

            e.Handled = true;
            IApplicationTask task = e.Parameter as IApplicationTask;
            if (task != null)
            {
                task.Execute(_app);
            }
            // The output manager is invalidated after every command, even when the parameter was
            // not a task.
            _app.ContextManagers["CONTEXT_OUTPUT"].Invalidate();
        }

        /// <summary>
        /// Keeps the primary navigation in step with the output that became selected, and for live
        /// and search outputs also reveals the selected panel's camera in the secondary tree.
        /// </summary>
        private void OutputManager_SelectedOutputChanged(object sender, EventArgs e)
        {
            if (!CheckAccess())
            {
                // Calls from other threads are posted back to the UI thread at Send priority with
                // the same sender and arguments.
                Dispatcher.BeginInvoke(DispatcherPriority.Send, new EventHandler(OutputManager_SelectedOutputChanged), sender, e);
            }
            else
            {
                if (_forcedChange)
                {
                    return;
                }
                _forcedChange = true;

                try
                {
                    if (_app.OutputManager.SelectedOutput == null) return;
                    String outputType = _app.OutputManager.SelectedOutput.Type;
                    IContextManager manager = _app.ContextManagers["CONTEXT_PRIMARY"];
                    if (manager == null) return;

                    String name = null;

                    // Setup and Live map to their own node names, and both search types map to the
                    // Search node; any other type leaves the name null.
                    if (outputType == PrimaryNavigationContextProvider.KEY_Setup)
                        name = PrimaryNavigationContextProvider.KEY_Setup;
                    else if (outputType == PrimaryNavigationContextProvider.KEY_Live)
                        name = PrimaryNavigationContextProvider.KEY_Live;
                    else if (outputType == PrimaryNavigationContextProvider.KEY_Search || outputType == PrimaryNavigationContextProvider.KEY_TDSearch)
                        name = PrimaryNavigationContextProvider.KEY_Search;

                    // String.Compare(null, x) is 0 only when x is also null, so an unmapped output
                    // type normally finds no node, and the primary selection is cleared.
                    IContextNode contextNode = manager.Items.FirstOrDefault(n => String.Compare(name, n.Name) == 0);
                    IContextNode[] nodes = contextNode != null ? new IContextNode[] { contextNode } : new IContextNode[0];
                    manager.SetSelectedItems(nodes, SelectionTypes.Replace);

                    // Only Live and Search go on; a TDSearch output stops here even though it
                    // selected the Search node.
                    if (outputType != PrimaryNavigationContextProvider.KEY_Live &&
                        outputType != PrimaryNavigationContextProvider.KEY_Search)
                        return;

                    IContextManager outputContextManager = _app.ContextManagers["CONTEXT_OUTPUT"];
                    // The camera node is looked up only when the first selected render panel has a
                    // selected item that has at least one stream.
                    var selectedPanel = ApplicationTaskHelpers.GetSelectedItems<RenderPanel>(outputContextManager).FirstOrDefault();
                    if (selectedPanel != null && selectedPanel.SelectedItem != null && selectedPanel.SelectedItem.Streams.Count > 0)
                    {
                        IContextNode cameraNode = _app.GetCameraNode(selectedPanel.SelectedItem);
                        if (cameraNode != null)
                            SecondaryNavigation.SelectTreeViewItem(cameraNode);
                    }
                }
                finally
                {
                    // Reset in finally so the early returns above also release the guard.
                    _forcedChange = false;
                }
            }
        }

        /// <summary>
        /// Handles a user's pick in the primary navigation by selecting the matching output, and
        /// returns at once when the change came from OutputManager_SelectedOutputChanged.
        /// </summary>
        private void PrimaryNavigation_SelectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_forcedChange)
            {
                
                return;
            }
            _forcedChange = true;

            try
            {
                // Only the first selected node is acted on.
                IContextManager manager = sender as IContextManager;
                if (manager != null)
                {
                    if (manager.SelectedItems.Count > 0)
                    {
                        IApplicationTask addTabTask = _app.GetTask<AddTabTask>();
                        IContextNode node = manager.SelectedItems[0];
                        // Help has no output: it opens the help file, as the keyboard's help key does.
                        // If no output with the node's name exists, a search node falls back to
                        // the TD search output; otherwise a new tab is added.
                        if (node.Name == PrimaryNavigationContextProvider.KEY_Help)
                            _app.LaunchHelp();
                        else if (!_app.OutputManager.SelectOutput(node.Name))
                        {
                            // Check for the TD Search output
                            bool found = false;
                            if (node.Name == PrimaryNavigationContextProvider.KEY_Search)
                            {
                                found = _app.OutputManager.SelectOutput(PrimaryNavigationContextProvider.KEY_TDSearch);
                            }

                            // A new tab is added only when no matching output was found and the
                            // AddTabTask is registered.
                            if (!found && addTabTask != null)
                            {
                                addTabTask.Execute(_app);
                            }
                        }
                    }
                }
            }
            finally
            {
                _forcedChange = false;
            }
        }

        /// <summary>
        /// Restores the navigation column: MinWidth is put back before the saved width, so a saved
        /// width smaller than the minimum is raised to it; it does nothing if either panel element
        /// is null.
        /// </summary>
        private void ShowNavigationGrid(object sender, RoutedEventArgs e)
        {
            if (_navigationPanel != null && _navigationPanelCollapsed != null)
            {
                _navigationPanelWidth.MinWidth = _navigationPanelMinWidth;
                if (!_navigationPanelWidth.Width.IsAuto)
                {
                    _navigationPanelWidth.Width = new GridLength(_navigationPanelActualWidth);
                }

                _navigationPanel.Visibility = Visibility.Visible;
                _navigationPanelSplitter.Visibility = Visibility.Visible;
                _navigationPanelCollapsed.Visibility = Visibility.Collapsed;
            }
        }

        private void HideNavigationGrid(object sender, RoutedEventArgs e)
        {
            if (_navigationPanel != null && _navigationPanelCollapsed != null)
            {
                // MinWidth must drop to 0 first, or the column could not shrink to the zero width
                // set below.
                _navigationPanelWidth.MinWidth = 0;
                if (!_navigationPanelWidth.Width.IsAuto)
                {
                    // The current width is saved before it is zeroed so ShowNavigationGrid can
                    // restore it; an Auto width is left untouched.
                    _navigationPanelActualWidth = _navigationPanelWidth.ActualWidth;
                    _navigationPanelWidth.Width = new GridLength(0);
                }

                _navigationPanelExpander.IsExpanded = true;

                _navigationPanel.Visibility = Visibility.Collapsed;
                _navigationPanelSplitter.Visibility = Visibility.Collapsed;
                _navigationPanelCollapsed.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Stops the diagnostic thread started in ExecuteOnFirstLoad, rewrites the saved layout,
        /// reverts the user-override credentials and disposes the output manager.
        /// </summary>
        private void MainWindowClosing(object sender, CancelEventArgs e)
        {
            DiagnosticThread.Instance.StopNow();
            // Saved tabs are always cleared, so with OpenPreviousOnStart off the next start finds
            // an empty list.
            RemoveOldDefaults();
            if (LocalCache.Instance.Configurations.OpenPreviousOnStart)
            {
                SaveNewDefaults();
            }

            UserOverrideTask userOverrideTask = _app.GetTask<UserOverrideTask>();
            userOverrideTask.RevertSystemCredentials();

            // Disposed last, because SaveNewDefaults still reads its outputs and controls.
            _outputManager.Dispose();
        }

        /// <summary>
        /// Clears the stored tab list and writes the cache at once, independent of the save that
        /// SaveNewDefaults does afterwards.
        /// </summary>
        private void RemoveOldDefaults()
        {
            LocalCache.Instance.Configurations.DefaultConfiguration.TabItems.Clear();
            LocalCache.Instance.Save();
        }

        /// <summary>
        /// Records the render panels to reopen on the next start: live panels by render group and
        /// tour panels by tour name, each as docked or as an undocked window with its bounds and
        /// full-screen state; other outputs are skipped.
        /// </summary>
        private void SaveNewDefaults()
        {
            // Add all dockable windows
            int x = 0;
            foreach (var output in _outputManager.Outputs)
            {
                if (!(output is RenderPanelOutputContent))
                {
                    // that's all we want to save at the moment
                    continue;
                }
                RenderPanelOutputContent wh = (RenderPanelOutputContent)output;
                OutputContentControl win = GetControlFromOutput(wh);
                // A live panel is saved only if it is not seekable, has at least one item and runs
                // no tour; seekable panels, and empty panels without a tour, are not saved.
                if (!wh.RenderGroup.IsSeekable && wh.RenderGroup.Items.Count > 0 && wh.TourRenderManager == null)
                {
                    CPTabItem ia = new CPTabItem();
                    if (win != null && win.DockingHost is Window)
                    {
                        ia.RenderGroup = wh.RenderGroup;
                        // Renames the panel's own render group object in place, giving
                        // DefaultToOpen0, DefaultToOpen1 and so on; the counter advances only for
                        // live-group entries.
                        ia.RenderGroup.Name = "DefaultToOpen" + x; // make sure no exact match
                        ia.TourName = string.Empty;
                        ia.WasDocked = false;
                        Window w = win.DockingHost as Window;
                        // Live windows store ActualWidth, ActualHeight, Top and Left, while tour
                        // windows below store RestoreBounds, the normal-state bounds.
                        ia.Width = w.ActualWidth;
                        ia.Height = w.ActualHeight;
                        ia.Top = w.Top;
                        ia.Left = w.Left;
                        ia.IsFullScreen = win.IsFullScreen;

                        LocalCache.Instance.Configurations.DefaultConfiguration.TabItems.Add(ia);
                        x++;
                    }
                    else
                    { // Docked 
                        ia.RenderGroup = wh.RenderGroup;
                        ia.RenderGroup.Name = "DefaultToOpen" + x; // make sure no exact match
                        ia.TourName = string.Empty;
                        ia.WasDocked = true;

                        LocalCache.Instance.Configurations.DefaultConfiguration.TabItems.Add(ia);
                        x++;
                    }
                }
                else if (wh.TourRenderManager != null)
                {
                    // Tour entries keep no render group, so PopulateDefaultConfiguration tells the
                    // two kinds apart by a null RenderGroup and a non-empty TourName.
                    CPTabItem ia = new CPTabItem();
                    if (win != null && win.DockingHost is Window)
                    {
                        ia.RenderGroup = null;
                        ia.TourName = wh.TourRenderManager.Name;
                        ia.WasDocked = false;
                        ia.Width = (win.DockingHost as Window).RestoreBounds.Width;
                        ia.Height = (win.DockingHost as Window).RestoreBounds.Height;
                        ia.Top = (win.DockingHost as Window).RestoreBounds.Top;
                        ia.Left = (win.DockingHost as Window).RestoreBounds.Left;
                        ia.IsFullScreen = win.IsFullScreen;
                    }
                    else
                    { // Docked 
                        ia.RenderGroup = null;
                        ia.TourName = wh.TourRenderManager.Name;
                        ia.WasDocked = true;
                    }

                    LocalCache.Instance.Configurations.DefaultConfiguration.TabItems.Add(ia);
                }
            }

            // One write at the end covers all entries added above.
            LocalCache.Instance.Save();
        }

        /// <summary>
        /// Linear search by reference over the output controls; returns null when no control hosts
        /// the given output.
        /// </summary>
        private OutputContentControl GetControlFromOutput(IOutputContent content)
        {
            foreach (OutputContentControl control in _outputManager.OutputControls)
            {
                if (ReferenceEquals(control.MainContent, content))
                {
                    return control;
                }
            }
            return null;
        }

        /// <summary>
        /// Load cmdline options
        /// returns true if multimonitor param entered so we don't execute startup item
        /// </summary>
        /// <returns></returns>
        private bool LoadCmdLineOptions()
        {
            // Applies start-up options: a -multimonitorxml argument that has a value after it
            // supplies per-monitor settings, or else the fullscreen, group and tour options build
            // a single entry. Each entry opens a group or tour and may go full screen. Returns
            // true whenever the multimonitorxml argument and its value were present, even if they
            // produced no monitors, and the caller then skips the saved layout.
            bool MultiMonitorXml = false;

            CommandLineParser parsedArgs = new CommandLineParser(Environment.GetCommandLineArgs());
            XmlCmdParser xmlParsed = new XmlCmdParser();
            int z;
            for (z = 0; z < Environment.GetCommandLineArgs().Length; z++)
            {
                // Only the first occurrence counts, and a flag given as the last argument, with
                // nothing after it, is ignored.
                if (Environment.GetCommandLineArgs()[z] == "-multimonitorxml" && z < (Environment.GetCommandLineArgs().Length - 1))
                {
                    xmlParsed = new XmlCmdParser(Environment.GetCommandLineArgs()[++z]);
                    MultiMonitorXml = true;
                    break;
                }
            }

            // MultiMonitorXml supersedes other options
            if (xmlParsed.MonitorInfo.Count == 0)
            {
                // The fullscreen value doubles as the monitor number: a missing, non-numeric or
                // zero value becomes monitor 1, while a value of 2 gives monitor 2 and also sets
                // FULLSCREEN to "true".
                int fullscreen = 0;
                int.TryParse(parsedArgs["fullscreen"], out fullscreen);
                fullscreen = fullscreen == 0 ? 1 : fullscreen;
                // FULLSCREEN becomes "true" whenever the fullscreen option has any non-empty
                // value, even one that did not parse as a number.
                string sfullscreen = !string.IsNullOrEmpty(parsedArgs["fullscreen"]) ? bool.TrueString.ToLower() : string.Empty;
                string sgroup = !string.IsNullOrEmpty(parsedArgs["group"]) ? parsedArgs["group"] : string.Empty;
                string stour = !string.IsNullOrEmpty(parsedArgs["tour"]) ? parsedArgs["tour"] : string.Empty;
                xmlParsed.MonitorInfo[fullscreen] = new Dictionary<XmlCmdParser.XmlElem, string>();
                xmlParsed.MonitorInfo[fullscreen][XmlCmdParser.XmlElem.NUMBER] = fullscreen.ToString();
                xmlParsed.MonitorInfo[fullscreen][XmlCmdParser.XmlElem.FULLSCREEN] = sfullscreen;
                xmlParsed.MonitorInfo[fullscreen][XmlCmdParser.XmlElem.GROUP] = sgroup;
                xmlParsed.MonitorInfo[fullscreen][XmlCmdParser.XmlElem.TOUR] = stour;
            }

            // Group/Tour and FullScreen options
            foreach (int mon in xmlParsed.MonitorInfo.Keys)
            {
                // Within an entry a group takes precedence over a tour; each opens a new tab
                // first, then selects the first group or tour in the secondary manager whose name
                // matches case-insensitively and runs ViewLiveTask or RunTourTask if it can
                // execute.
                int monitor = Convert.ToInt32(xmlParsed.MonitorInfo[mon][XmlCmdParser.XmlElem.NUMBER]);
                string sfullscreen = xmlParsed.MonitorInfo[mon][XmlCmdParser.XmlElem.FULLSCREEN];
                string sgroup = xmlParsed.MonitorInfo[mon][XmlCmdParser.XmlElem.GROUP];
                string stour = xmlParsed.MonitorInfo[mon][XmlCmdParser.XmlElem.TOUR];
                if (!string.IsNullOrEmpty(sgroup))
                {
                    IApplicationTask addTabTask = _app.GetTask<AddTabTask>();
                    addTabTask.Execute(_app);

                    IApplicationTask task = App.IntegralApplication.GetTask<ViewLiveTask>();
                    IContextManager liveManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_SECONDARY", App.IntegralApplication, null);
                    RenderGroup[] allRenderGroups = ApplicationTaskHelpers.GetItems<RenderGroup>(liveManager);
                    foreach (RenderGroup group in allRenderGroups)
                    {
                        if (string.Compare(group.Name, sgroup, true) == 0)
                        {
                            IContextNode[] nodes = liveManager.FindItems(group);
                            liveManager.SetSelectedItems(nodes, SelectionTypes.Replace);
                            if (task.CanExecute(liveManager)) task.Execute(App.IntegralApplication);
                            break;
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(stour))
                {
                    IApplicationTask addTabTask = _app.GetTask<AddTabTask>();
                    addTabTask.Execute(_app);

                    IApplicationTask task = App.IntegralApplication.GetTask<RunTourTask>();
                    IContextManager liveManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_SECONDARY", App.IntegralApplication, null);
                    Tour[] allTours = ApplicationTaskHelpers.GetItems<Tour>(liveManager);
                    foreach (Tour tour in allTours)
                    {
                        if (string.Compare(tour.Name, stour, true) == 0)
                        {
                            IContextNode[] nodes = liveManager.FindItems(tour);
                            liveManager.SetSelectedItems(nodes, SelectionTypes.Replace);
                            if (task.CanExecute(liveManager)) task.Execute(App.IntegralApplication);
                            break;
                        }
                    }
                }

                // Monitor numbers are 1-based: with three screens, monitor 2 uses index 1; a
                // number of 0 or less, or above the screen count, falls back to the primary
                // screen's index.
                if (!string.IsNullOrEmpty(sfullscreen) && sfullscreen == bool.TrueString.ToLower())
                {
                    int fsindex = monitor;
                    if (fsindex > 0 && fsindex <= Screen.AllScreens.Length) 
                        fsindex--; 
                    else 
                        fsindex = Array.IndexOf<Screen>(Screen.AllScreens, Screen.PrimaryScreen);
                    FullScreenTask fsTask = App.IntegralApplication.GetTask<FullScreenTask>();
                    fsTask.GoFullScreen(App.IntegralApplication, Screen.AllScreens[fsindex].Bounds);
                }
            }

            return MultiMonitorXml;
        } // LoadCmdLineOptions

        /// <summary>
        /// Sets a named manual-reset event, which a separate splash process waiting on the same
        /// name sees; the handle is closed as soon as it has been signalled.
        /// </summary>
        private static void CloseSplashScreen()
        {
            using (var evt = new EventWaitHandle(false, EventResetMode.ManualReset, "CloseSplashScreenEventSplashScreenStarter"))
            {
                evt.Set(); // signal the splash screen to close
            }
        } // private static void CloseSplashScreen()

        private void MainWindowLoaded(object sender, RoutedEventArgs e)
        {
            // Queued rather than called, so the splash closes once the dispatcher returns to its
            // queue after this handler's layout and connection work.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Loaded, new DispatcherCallback(delegate
            {
                CloseSplashScreen();
                return null;
            }), this);
            
            // LoadCmdLineOptions always runs; the saved layout is restored only when it returns
            // false and OpenPreviousOnStart is on.
            if (!LoadCmdLineOptions() && LocalCache.Instance.Configurations.OpenPreviousOnStart)
            {
                PopulateDefaultConfiguration();
            }

            // Clears the factory's credentials before any auto-connect below.
            SystemFactory.Username = string.Empty;
            SystemFactory.Password = string.Empty;

            // Systems whose IP address is listed in UserOverrides get their password blanked in
            // memory, and the cache is then saved so the blank is stored too; the query is
            // deferred and is evaluated again by Count().
            var systemsWithOverride =
                from ip in LocalCache.Instance.Configurations.UserOverrides
                join systm in LocalCache.Instance.Systems on ip equals systm.IpAddress
                select systm;

            foreach (var systm in systemsWithOverride)
                systm.Password = string.Empty; // invalidate password in memory

            if (systemsWithOverride.Count() > 0)
                LocalCache.Instance.Save(); // invalidates password in source

            // Only the first SystemListOutputContent is used: if any system is set to AutoConnect
            // it connects them, otherwise it selects that list unless some output is full screen,
            // so a restored full-screen view stays selected.
            if (_allowAutoConnect)
            {
                IEnumerable<IIntegralSystem> atStartSystems =
                    from system in LocalCache.Instance.Systems
                    where system.AutoConnect
                    select system;

                bool hasConnectTo = atStartSystems.Count() > 0;
                bool fullScreenExists =
                    _outputManager.Outputs.FirstOrDefault(cnt =>
                        {
                            var control = GetControlFromOutput(cnt);
                            return control != null && control.IsFullScreen;
                        }) != null;
                foreach (IOutputContent output in _outputManager.Outputs)
                {
                    if (output is SystemListOutputContent)
                    {
                        if (hasConnectTo)
                            (output as SystemListOutputContent).AutoConnectSystems();
                        else if (!fullScreenExists) // dont go to first system listoutputContent
                            _outputManager.SelectOutput(output);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the tabs stored by SaveNewDefaults. Docked live groups reuse an empty live
        /// panel or get a new one, undocked ones get their own window. Tours go docked, with a
        /// started tour manager, when saved docked or when their saved corner is on no current
        /// screen, and get an undocked window otherwise. Entries with neither a group nor a tour
        /// name are skipped, and the last full-screen entry is selected at the end.
        /// </summary>
        private void PopulateDefaultConfiguration()
        {
            IOutputContent selectOnEnd = null;
            foreach (CPTabItem item in LocalCache.Instance.Configurations.DefaultConfiguration.TabItems)
            {
                IOutputContent outputCtnt = null;
                if (item.RenderGroup != null)
                {
                    if (item.WasDocked)
                    {
                        // The panel returned may be an existing empty live panel, whose render
                        // group is replaced; it is selected and then set with Replace.
                        outputCtnt = GetUnusedLiveView();
                        (outputCtnt as RenderPanelOutputContent).RenderGroup = item.RenderGroup;
                        _outputManager.SelectOutput(outputCtnt);
                        _outputManager.SetOutput(outputCtnt, SetOutputType.Replace);
                    }
                    else
                    {
                        outputCtnt = GenerateUndockedWindow(item, PrimaryNavigationContextProvider.KEY_Live);
                    }
                }
                else if (item.RenderGroup == null && item.TourName != string.Empty)
                {
                    // The screen check applies only to tour windows; undocked live-group windows
                    // are placed at their saved bounds as stored.
                    if (item.WasDocked || !WindowPositionValid(item)) // Turns out Window class just says to hell with me, when people
                        // change monitor configurations so.. we will check manually. killed 10+ hours already.
                        // and is a better user experience anyway
                    {
                        outputCtnt = GetUnusedLiveView();
                        RenderPanelOutputContent panel = outputCtnt as RenderPanelOutputContent;
                        Tour t = ApplicationTaskHelpers.FindTourByName(item.TourName);
                        var trm = new TourRenderManager(panel, t);
                        panel.Text = t.Name;
                        panel.Type = PrimaryNavigationContextProvider.KEY_Live;
                        panel.TourRenderManager = trm;
                        outputCtnt = panel;

                        _outputManager.SelectOutput(outputCtnt);
                        _outputManager.SetOutput(outputCtnt, SetOutputType.Replace);
                        trm.Start();
                    }
                    else
                    {
                        outputCtnt = GenerateUndockedTourWindow(item);
                    }
                }
                // A later full-screen entry overwrites an earlier one, so the last one is selected
                // at the end.
                if (outputCtnt != null && item.IsFullScreen)
                    selectOnEnd = outputCtnt;
            }

            if (selectOnEnd != null)
                _outputManager.SelectOutput(selectOnEnd);
        }

        /// <summary>
        /// checks top left of window if within screen x and y and within range.
        /// </summary>
        /// <param name="tabItem"></param>
        /// <returns></returns>
        private bool WindowPositionValid(CPTabItem tabItem)
        {
            // Rounds the saved top-left corner to whole pixels and accepts it if it lies on any
            // screen, with both far edges counted as inside: on a 1920x1080 screen at 0,0 a left
            // of 1920 still passes.
            var left = Convert.ToInt32(tabItem.Left);
            var top = Convert.ToInt32(tabItem.Top);
            foreach (Screen s in Screen.AllScreens)
            {
                Rectangle b = s.Bounds;
                if (left >= b.Left && left <= b.Right)
                {
                    if (top >= b.Top && top <= b.Bottom) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the bounds of the screen holding the saved top-left corner, or Rectangle.Empty
        /// when none does, and that value is passed to GoFullScreen unchanged.
        /// </summary>
        private Rectangle GetScreenBoundsFromWindow(CPTabItem item)
        {
            foreach (Screen s in Screen.AllScreens)
            {
                Rectangle b = s.Bounds;
                // Here the right edge is exclusive, unlike in WindowPositionValid: with two
                // 1920-wide screens side by side, a left of 1920 matches the second screen, not
                // the first.
                if (item.Left >= b.Left && item.Left < b.Right)
                {
                    if (item.Top >= b.Top && item.Top <= b.Bottom) return s.Bounds;
                }
            }

            return Rectangle.Empty;
        }

        /// <summary>
        /// Builds a tour panel in its own window placed manually at the saved bounds, with the main
        /// window's icon and the tour's name as title; the output manager hosts the panel in that
        /// window, full screen is applied if saved, and the tour starts last.
        /// </summary>
        private IOutputContent GenerateUndockedTourWindow(CPTabItem tabItem)
        {
            var panel = new RenderPanelOutputContent();
            Tour t = ApplicationTaskHelpers.FindTourByName(tabItem.TourName);
            var trm = new TourRenderManager(panel, t);
            panel.Text = t.Name;
            panel.Type = PrimaryNavigationContextProvider.KEY_Live;
            panel.TourRenderManager = trm;
            IOutputContent output = panel;
            Window wind = new Window();
            wind.WindowStartupLocation = WindowStartupLocation.Manual;
            wind.Width = tabItem.Width;
            wind.Height = tabItem.Height;
            wind.Top = tabItem.Top;
            wind.Left = tabItem.Left;
            wind.Icon = App.IntegralApplication.MainPage.Icon;
            wind.Title = t.Name;
            var cont = new OutputContentControl();
            // The output manager hosts the panel in the new window through a new content control.
            _outputManager.SetOutput(wind, output, cont);
            if (tabItem.IsFullScreen)
            {
                FullScreenTask task = App.IntegralApplication.GetTask<FullScreenTask>();
                task.GoFullScreen(App.IntegralApplication, GetScreenBoundsFromWindow(tabItem));
            }

            // The tour starts only after the window is set up and any full-screen switch is done.
            trm.Start();
            return output;
        }

        /// <summary>
        /// Same as GenerateUndockedTourWindow but for a saved render group; the given title becomes
        /// both the output text and the window title.
        /// </summary>
        private IOutputContent GenerateUndockedWindow(CPTabItem tabItem, String title)
        {
            RenderPanelOutputContent panel = new RenderPanelOutputContent();
            panel.RenderGroup = tabItem.RenderGroup;
            IOutputContent output = panel;
            output.Text = title;
            output.Type = PrimaryNavigationContextProvider.KEY_Live;
            Window wind = new Window();
            wind.WindowStartupLocation = WindowStartupLocation.Manual;
            wind.Width = tabItem.Width;
            wind.Height = tabItem.Height;
            wind.Top = tabItem.Top;
            wind.Left = tabItem.Left;
            wind.Icon = App.IntegralApplication.MainPage.Icon;
            wind.Title = title;

            var cont = new OutputContentControl();
            _outputManager.SetOutput(wind, output, cont);
            if (tabItem.IsFullScreen)
            {
                FullScreenTask task = App.IntegralApplication.GetTask<FullScreenTask>();
                task.GoFullScreen(App.IntegralApplication, GetScreenBoundsFromWindow(tabItem));
            }
            return output;
        }

        /// <summary>
        /// Returns the first render panel whose render group has no items, relying on every render
        /// panel having a render group; otherwise it returns a new Live panel that is not yet
        /// registered, and callers add it through SetOutput.
        /// </summary>
        private IOutputContent GetUnusedLiveView()
        {
            foreach (IOutputContent output in _outputManager.Outputs)
            {
                if (output is RenderPanelOutputContent && (output as RenderPanelOutputContent).RenderGroup.Items.Count <= 0)
                {
                    return output;
                }
            }
            return new RenderPanelOutputContent() { Text = PrimaryNavigationContextProvider.KEY_Live, Type = PrimaryNavigationContextProvider.KEY_Live };
        }

        /// <summary>
        /// Calls from other threads are posted back to the UI thread at DataBind priority; the
        /// lambda uses its captured status and progress, not the event arguments it is passed.
        /// </summary>
        public void ShowProgress(string status, int progress)
        {
            if (!CheckAccess())
            {
                // The event arguments are built only to fit the EventHandler signature; the lambda
                // does not read them.
                Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new EventHandler<StatusEventArgs>((o, e) => { ShowProgress(status, progress); }), this, new StatusEventArgs(status, progress));
            }
            else
            {
                _progressLabel.Visibility = Visibility.Visible;
                _progressLabel.Content = status;
                _progressBar.Visibility = Visibility.Visible;
                _progressBar.Value = progress;
            }
        }

        /// <summary>
        /// Hides and resets the progress label and bar; off the UI thread it posts itself back the
        /// same way ShowProgress does.
        /// </summary>
        public void HideProgress()
        {
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new EventHandler((o, e) => { HideProgress(); }), this, EventArgs.Empty);
            }
            else
            {
                _progressLabel.Visibility = Visibility.Hidden;
                _progressLabel.Content = null;
                _progressBar.Visibility = Visibility.Hidden;
                _progressBar.Value = 0;
                // Processes pending window messages before returning, so the hidden state can be
                // drawn straight away.
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Called from the constructor; the diagnostic thread started here is stopped in
        /// MainWindowClosing.
        /// </summary>
        private void ExecuteOnFirstLoad()
        {
            IApplicationTask task = _app.GetTask<ManageConnectedSystemsTask>();
            if (task != null)
            {
                task.Execute(_app);
            }

            // Launch the diagnostic thread
            DiagnosticThread.Instance.Start();
        }

        #endregion

        #region IGenerateDefaultContent Implementation

        /// <summary>
        /// Supplies default content for the output manager, which the constructor registered for
        /// the Live type: an empty render panel for Live, a setup-wizard chooser for Setup, and
        /// null for any other type.
        /// </summary>
        IOutputContent IGenerateDefaultContent.GenerateDefaultContent(string type)
        {
            if (type == PrimaryNavigationContextProvider.KEY_Live)
            {
                return new RenderPanelOutputContent() { Text = PrimaryNavigationContextProvider.KEY_Live };
            }
            else if (type == PrimaryNavigationContextProvider.KEY_Setup)
            {
                SelectASetupWizard wizz = new SelectASetupWizard();
                return new WizardOutputContent(wizz) { Text = PrimaryNavigationContextProvider.KEY_Setup };
            }

            return null;
        }
        #endregion
    }
}
