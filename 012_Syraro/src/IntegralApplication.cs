/*
 * Holds the application-wide state of the client: lazily built context managers, registered tasks,
 * the output manager, the alarm list and page, the connection and throttle managers, and two
 * hardware keyboard drivers. Keyboard and joystick events may arrive off the UI thread, so every
 * handler posts its work to the MainPage dispatcher. Each event is dropped while MainPage is null.
 * On the UI thread, DispatchKeyboardCommand turns numeric key codes into tab switches, layout
 * changes, PTZ preset, pattern and aux actions, monitor and camera pushes, camera stepping through
 * the navigation tree, and transport control. Most actions look up tasks with GetTask and call
 * them without a null check, so those tasks must already be registered in Tasks.
 */
using System.Linq;
using Integral.Common.Persistence;
using Dranetia.UniversalKeyboard.EventParams;

namespace Syraro
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;
    using ObraNia.Context;
    using ObraNia.Sources;
    using ObraNia.Sources.Context;
    using ObraNia.Sources.UI;
    using ObraNia.UI.Windows;
    using Integral.ErrorHandler;
    using Dranetia.UniversalKeyboard;
    using Dranetia.UniversalKeyboard.Kbd5000;
    using Dranetia.UniversalKeyboard.Kbd300a;

    using System.Management;
    using System.ServiceModel;

    using Syraro.Tasks;
    using Syraro.Tasks.Update;

    using System.Web;

    using KeyEventArgs = Dranetia.UniversalKeyboard.EventParams.KeyEventArgs;

    public class IntegralApplication : IDisposable
    {
        /// <summary>
        /// Keys into ContextManagers, looked up through ApplicationTaskHelpers.GetContextManager;
        /// this class reads the output and secondary navigation managers.
        /// </summary>
        public const string CTX_KEY_PrimaryNavigation = "CONTEXT_PRIMARY";
        public const string CTX_KEY_SecondaryNavigation = "CONTEXT_SECONDARY";
        public const string CTX_KEY_Output = "CONTEXT_OUTPUT";
        /// <summary>
        /// Node keys of group and tour entries in the navigation tree;
        /// GetContextNodeFromStreamRenderInfo compares the selected nodes against them.
        /// </summary>
        public const string KeyGroup = "ObraNia.Sources.RenderGroup";
        public const string KeyTour = "ObraNia.Sources.Tour";

        /// <summary>
        /// Created on first access through ContextManagers.
        /// </summary>
        private Dictionary<string, IContextManager> _contextManagers;

		/// <summary>
		/// Searched in insertion order by GetTask, so the first task of a matching type wins.
		/// </summary>
		private List<IApplicationTask> _tasks;
        
        private ConnectionManager _connectionManager;
        private MainPage _mainPage;
        private AlarmOutputContent _alarmPage;
        private AlarmCollection _alarmList;
        private ThrottleManager _throttleManager;

        /// <summary>
        /// Both drivers are registered; CurrentKeyboard picks whichever reports itself connected
        /// first while enumerating. If a driver constructor throws, the dictionary keeps only the
        /// entries added before the failure.
        /// </summary>
        private Dictionary<KeyboardTypes, BaseKeyboard> _keyboards;
        /// <summary>
        /// Last joystick direction that was applied. MoveJoystick ignores repeats of the same
        /// direction until OnStop resets this to Stopped, so holding the stick moves the selection
        /// one cell, not continuously.
        /// </summary>
        private JoystickDirection _cellDirection;

        private enum KeyboardTypes
        {
            Kbd300a,
            Kbd5000
        }

        private enum JoystickDirection
        {
            Up = 0,
            Right = 1,
            Down = 2,
            Left = 3,
            Stopped = 4
        }

        /// <summary>
        /// Builds a new two-item list on every access. Both items report the executing assembly's
        /// version as their installed version.
        /// </summary>
        private List<UpdateReqItem> UpdateRequestItems
        {
            get
            {
                List<UpdateReqItem> items = new List<UpdateReqItem>();
                
                string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();


                UpdateReqItem controlpointItem = new UpdateReqItem
                {
                    FriendlyProductName = "ControlPoint",
                    InstalledVersion = version,
                    Product = "controlpoint",
                    System = "ds"
                };

                UpdateReqItem videoserverItem = new UpdateReqItem
                {
                    FriendlyProductName = "VideoServer",
                    InstalledVersion = version,
                    Product = "videoserver",
                    System = "ds"
                };



                items.Add(controlpointItem);
                items.Add(videoserverItem);


                return items;
            }
        }

        /// <summary>
        /// Returns the first connected driver, or null when none is connected; nothing is cached,
        /// so every call enumerates again.
        /// </summary>
        public BaseKeyboard CurrentKeyboard
        {
            get
            {
                BaseKeyboard result = null;
                foreach (BaseKeyboard kbd in _keyboards.Values)
                {
                    if (kbd != null && kbd.KeyboardConnected)
                    {
                        result = kbd;
                        break;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Backing field of SetupPasswordEntered; no code in this class reads it.
        /// </summary>
        private bool _setupPasswordEntered = false;
        /// <summary>
        /// Set by HandleCameraPush. While set, MoveCell does nothing, and the next monitor push
        /// clears it and drops the selected navigation stream into the chosen cell.
        /// </summary>
        private bool _cameraNav = false;

		/// <summary>
		/// Public lock object; this class never locks on it itself.
		/// </summary>
		public readonly object AlarmListLock = new object();

        /// <summary>
        /// The logger is made the default before the keyboards are created, so driver failures can
        /// be logged. Keyboard and bandwidth failures never stop construction.
        /// </summary>
        public IntegralApplication()
        {
           
            _connectionManager = new ConnectionManager(6);
            TimeoutDispatcher = new TimeoutDispatcher();

            try
            {
                // Uses the localized application title as the event source; if that fails, the
                // fallback below uses the plain source name.
                EventLogger = new EventLogger(
                    Properties.Resources.Application_Title,
                    "Application");
            }
            catch (Exception)
            {
                EventLogger = new EventLogger("Application", "Application");
            }
            EventLogger.DefaultLogger = EventLogger;

            try 
            {
                // If a driver throws here, the exception is logged and the keyboard map may be
                // left partly filled or without handlers attached.
                CreateKBDControl();
            }
            catch (Exception exc)
            {
                EventLogger.WriteEntry(exc);
            }
            try
            {
                // Math.Abs turns a stored value such as -512 into 512 before it is applied; any
                // exception is swallowed so the constructor still completes.
                BandwidthControl.SetBandwidth(Math.Abs(LocalCache.Instance.BandwidthValue));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Starts keyboard controls 
        /// </summary>
        public void CreateKBDControl()
        {
            // Reset so that the first joystick direction after creation is applied rather than
            // taken as a repeat.
            _cellDirection = JoystickDirection.Stopped;
            _keyboards = new Dictionary<KeyboardTypes, BaseKeyboard>();
            // Only the Kbd300a driver is given the serial port from LocalCache.
            _keyboards.Add(KeyboardTypes.Kbd300a, new Kbd300a(LocalCache.Instance.KBDSerialPort));
            _keyboards.Add(KeyboardTypes.Kbd5000, new Kbd5000());
            
            // Both drivers feed the same handlers, so either keyboard produces identical commands.
            _keyboards[KeyboardTypes.Kbd300a].KeyDown += OnKeyboardKeyDown;
            _keyboards[KeyboardTypes.Kbd300a].KeyUp += OnKeyboardKeyUp;
            _keyboards[KeyboardTypes.Kbd300a].MoveUp += OnMoveUp;
            _keyboards[KeyboardTypes.Kbd300a].MoveLeft += OnMoveLeft;
            _keyboards[KeyboardTypes.Kbd300a].MoveDown += OnMoveDown;
            _keyboards[KeyboardTypes.Kbd300a].MoveRight += OnMoveRight;
            _keyboards[KeyboardTypes.Kbd300a].Stop += OnStop;

            _keyboards[KeyboardTypes.Kbd5000].KeyDown += OnKeyboardKeyDown;
            _keyboards[KeyboardTypes.Kbd5000].KeyUp += OnKeyboardKeyUp;
            _keyboards[KeyboardTypes.Kbd5000].MoveUp += OnMoveUp;
            _keyboards[KeyboardTypes.Kbd5000].MoveLeft += OnMoveLeft;
            _keyboards[KeyboardTypes.Kbd5000].MoveDown += OnMoveDown;
            _keyboards[KeyboardTypes.Kbd5000].MoveRight += OnMoveRight;
            _keyboards[KeyboardTypes.Kbd5000].Stop += OnStop;
        }

        /// <summary>
        /// support help
        /// </summary>
        internal void LaunchHelp()
        {
            // Looks for a help file in a subfolder named after the UI culture and falls back to
            // the application folder. For de-DE, TwoLetterISOLanguageName is "de", so the first
            // candidate is <app>\de\Helpfile.chm. Process.Start opens the file with its shell
            // association.
            Process result;
            try
            {
                string fileName = Path.Combine(
                    ApplicationTaskHelpers.SyraroApplicationFolder,
                    CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);

                fileName = Path.Combine(fileName, "Helpfile.chm");

                // A missing localized file falls back to the copy in the root folder, which is not
                // checked for existence before starting.
                if (!System.IO.File.Exists(fileName))
                    fileName = Path.Combine(ApplicationTaskHelpers.SyraroApplicationFolder, "Helpfile.chm");

                result = Process.Start(fileName);
            }
            catch (Exception e)
            {
                // Failures only reach the console; no exception leaves the method.
                Console.WriteLine("Error opening Helpfile.hlp. Error: {0}", e.Message);
                result = null;
            }
        }

        /// <summary>
        /// Re-posts itself to the MainPage dispatcher when called off the UI thread, so MainPage
        /// must be set. If an output of this type is already open it is selected; otherwise the
        /// task matching the type is run. OutputManager is used without a null check.
        /// </summary>
        private void DisplayTab(string outputTabText, string contextProviderType)
        {
            if(!MainPage.CheckAccess())
            {
                MainPage.Dispatcher.BeginInvoke((Action)(() => DisplayTab(outputTabText, contextProviderType)));
                return;
            }
            ApplicationTaskBase task = null;
            RenderPanelOutputContent ouputTab = new RenderPanelOutputContent();
            ouputTab.Text = outputTabText;
            ouputTab.Type = contextProviderType;

            // When the type lookup succeeds, the freshly built tab object is passed to the other
            // SelectOutput overload.
            if (OutputManager.SelectOutput(contextProviderType))
                OutputManager.SelectOutput(ouputTab);
            else
            {
                if (contextProviderType == PrimaryNavigationContextProvider.KEY_Live)
                    task = GetTask<ViewLiveTask>();
                else if (contextProviderType == PrimaryNavigationContextProvider.KEY_Search)
                {
                    var quickReviewTask = GetTask<QuickReviewTask>();
                    // The search key opens a quick review covering one minute (00:01:00).
                    TimeSpan reviewSpan = new TimeSpan(0, 1, 0);
                    quickReviewTask.Execute(this, reviewSpan);
                }
                else if (contextProviderType == PrimaryNavigationContextProvider.KEY_ManagementConsole)
                    task = GetTask<ManageConnectedSystemsTask>();
                else if (contextProviderType == PrimaryNavigationContextProvider.KEY_Setup)
                    task = GetTask<SelectASetupTask>();

                // task stays null for the search path and for unknown types, so nothing further
                // runs for them.
                if (task != null)
                    task.Execute(this);
            }
        }

        /// <summary>
        /// Returns null when the system is null or has no usable "Database"/"Version" config
        /// parameter.
        /// </summary>
        public static Version GetSystemDBVersion(IDVRSystem pDVRSystem)
        {
            Version systemDBVersion = null;

            IDVRSystem DVRSystem = pDVRSystem;
            if (DVRSystem != null)
            {
                systemDBVersion = ExtractDBVersion(DVRSystem);
            }
            return systemDBVersion;
        }

        /// <summary>
        /// Goes through recorder.DVRSystem; a null recorder or a recorder without a system gives
        /// null.
        /// </summary>
        public static Version GetSystemDBVersion(IRecorder pRecorder)
        {
            Version systemDBVersion = null;

            IRecorder recorder = pRecorder;
            IDVRSystem DVRSystem = recorder != null ? recorder.DVRSystem : null;
            if (DVRSystem != null)
            {
                systemDBVersion = ExtractDBVersion(DVRSystem);
            }
            return systemDBVersion;
        }

        /// <summary>
        /// Version's &gt;= treats a null left side as lower than any version, so a system without a
        /// stored DB version fails the check. Versions compare part by part as numbers: stored
        /// "3.10" against required "3.2" gives true, because 10 &gt; 2. A malformed required string
        /// throws from the Version constructor.
        /// </summary>
        public static bool CheckDBVersion(IDVRSystem pDVRSystem, string pRequiredVersion)
        {

            Version systemDBVersion = GetSystemDBVersion(pDVRSystem);
            Version requiredVersion = new Version(pRequiredVersion);
            return systemDBVersion >= requiredVersion;

        }

        public static bool CheckDBVersion(IRecorder pRecorder, string pRequiredVersion)
        {

            Version systemDBVersion = GetSystemDBVersion(pRecorder);
            Version requiredVersion = new Version(pRequiredVersion);
            return systemDBVersion >= requiredVersion;

        }

        /// <summary>
        /// An empty parameter value gives null, but a value that is not a valid version string
        /// throws from new Version.
        /// </summary>
        private static Version ExtractDBVersion(IDVRSystem system)
        {
            Version version = null;
            if (system != null)
            {
                ConfigParam versionParam = system.ConfigParams.FindByKey("Database", "Version");

                if (versionParam != null && !string.IsNullOrEmpty(versionParam.Value))
                {
                    version = new Version(versionParam.Value);
                }
            }
            return version;
        }

        /// <summary>
        /// Stops input on each driver; the event handlers stay attached.
        /// </summary>
        public void DestroyKBDControl()
        {
            foreach (BaseKeyboard kbd in _keyboards.Values)
            {
                if (kbd != null)
                    kbd.StopInput();
            }
        }

        /// <summary>
        /// Static, so every instance shares the single control created in _bandwidth; the
        /// constructor sets its bandwidth from LocalCache.
        /// </summary>
        public static DSGraphSupport.IBandwidthControl2 BandwidthControl
        {
            get
            {
                return _bandwidth;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // There is no finalizer path to handle, so only an explicit Dispose releases anything.
            if (!disposing)
                return;

            // The alarm list is created lazily, so it is disposed only if AlarmList was read at
            // some point.
            if (_alarmList != null)
                _alarmList.Dispose();

            try
            {
                // Keyboard shutdown errors are logged so that Dispose does not throw because of
                // them.
                this.DestroyKBDControl();
            }
            catch (Exception exc)
            {
                EventLogger.WriteEntry(exc);
            }
        }

        /// <summary>
        /// Assigned once in the constructor, with a fallback source name if the localized one
        /// fails.
        /// </summary>
        public EventLogger EventLogger { get; private set; }

        public IDictionary<string, IContextManager> ContextManagers
        {
            get
            {
                if (_contextManagers == null)
                {
                    _contextManagers = new Dictionary<string, IContextManager>();
                }
                return _contextManagers;
            }
        }

        /// <summary>
        /// Created on first access and kept for the lifetime of the object.
        /// </summary>
        public ThrottleManager ThrottleManager
        {
            get
            {
                if (_throttleManager == null)
                {
                    _throttleManager = new ThrottleManager();
                }
                return _throttleManager;
            }
        }

        /// <summary>
        /// Plain settable property; nothing in this class reads it.
        /// </summary>
        public IContextManager ActiveContextManager { get; set; }

        /// <summary>
        /// Lazily created list; GetTask searches it, so the tasks used by the keyboard commands
        /// must be added here first.
        /// </summary>
        public IList<IApplicationTask> Tasks
        {
            get
            {
                if (_tasks == null)
                {
                    _tasks = new List<IApplicationTask>();
                }
                return _tasks;
            }
        }

        public TimeoutDispatcher TimeoutDispatcher { get; private set; }
        
        /// <summary>
        /// Set from outside this class. DisplayTab calls it without a null check; RefreshTasks
        /// checks for null.
        /// </summary>
        public IOutputManager OutputManager { get; set; }

        /// <summary>
        /// True when the lower-cased current directory contains "\appsw" anywhere except at the
        /// very start. "c:\src\appsw\bin" gives index 6, so the result is true; a path that starts
        /// with "\appsw" gives index 0, and a path without it gives -1, and both yield false.
        /// </summary>
        public bool IsDebugging
        {
            get
            {
                bool result = false;
                string me = String.Empty;
                string dirFragment = @"\appsw";

                int foundIndex =
                  Environment.CurrentDirectory.ToLower().IndexOf(dirFragment);

                if (foundIndex != 0 && foundIndex != -1) result = true;

                return result;
            }
        }

        /// <summary>
        /// Internal setter; until it is assigned, every keyboard and joystick handler returns
        /// without doing anything.
        /// </summary>
        public MainPage MainPage
        {
            get
            {
                return _mainPage;
            }
            internal set
            {
                _mainPage = value;
            }
        }

        /// <summary>
        /// Callers that test this and then use CurrentKeyboard enumerate the drivers twice.
        /// </summary>
        public bool HasKbdControl
        {
            get
            {
                BaseKeyboard kbd = CurrentKeyboard;
                return kbd != null && kbd.KeyboardConnected;
            }
        }

        public bool SetupPasswordEntered
        {
            get
            {
                return _setupPasswordEntered;
            }
            set
            {
                _setupPasswordEntered = value;
            }
        }

        /// <summary>
        /// Created on first access.
        /// </summary>
        public AlarmOutputContent AlarmPage
        {
            get
            {
                if (_alarmPage == null)
                {
                    _alarmPage = new AlarmOutputContent();
                }
                return _alarmPage;
            }
        }

		/// <summary>
		/// Created on first access; Dispose releases it only if it exists.
		/// </summary>
		public AlarmCollection AlarmList
		{
			get
			{
				if (_alarmList == null)
				{
					_alarmList = new AlarmCollection();
				}
				return _alarmList;
			}
		}

		/// <summary>
		/// Returns the first registered task whose runtime type is T or derives from or implements
		/// it, and null (default) when none matches. Registering a subclass of ViewLiveTask
		/// therefore satisfies GetTask&lt;ViewLiveTask&gt;.
		/// </summary>
		public T GetTask<T>() where T : class, IApplicationTask
		{
			Type type = typeof(T);
			foreach (IApplicationTask task in Tasks)
			{
				if (type.IsAssignableFrom(task.GetType()))
				{
					return task as T;
				}
			}
			return default(T);
		}

		internal ConnectionManager ConnectionManager
		{
			get
			{
				return _connectionManager;
			}
		}

        /// <summary>
        /// Only the concrete OutputManager class has a TaskBar, so other IOutputManager
        /// implementations are silently skipped.
        /// </summary>
        public void RefreshTasks()
        {
            if (this.OutputManager != null)
            {
                OutputManager manager = this.OutputManager as OutputManager;
                if (manager != null)
                    manager.TaskBar.UpdateTasks();
            }
        }

        #region handling keyboard events

        /// <summary>
        /// Passed to the Dispatcher.BeginInvoke overload that takes a delegate and its argument.
        /// </summary>
        private delegate void KBDJoysticDelegate(JoystickDirection direction);

        /// <summary>
        /// Posts MoveJoystick at Normal priority. The four move handlers differ only in the
        /// direction they post.
        /// </summary>
        private void OnMoveUp(object obj, EventArgs args)
        {
            MainPage page = this.MainPage;
            if (page == null)
                return;
            page.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                   new KBDJoysticDelegate(MoveJoystick),
                                   JoystickDirection.Up);
        }

        private void OnMoveRight(object obj, EventArgs args)
        {
            MainPage page = this.MainPage;
            if (page == null)
                return;
            page.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                   new KBDJoysticDelegate(MoveJoystick),
                                   JoystickDirection.Right);
        }

        private void OnMoveDown(object obj, EventArgs args)
        {
            MainPage page = this.MainPage;
            if (page == null)
                return;
            page.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                   new KBDJoysticDelegate(MoveJoystick),
                                   JoystickDirection.Down);
        }

        private void OnMoveLeft(object obj, EventArgs args)
        {
            MainPage page = this.MainPage;
            if (page == null)
                return;
            page.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                   new KBDJoysticDelegate(MoveJoystick),
                                   JoystickDirection.Left);
        }

        /// <summary>
        /// Posted through the same dispatcher at the default Normal priority, so the reset runs
        /// after any move already queued.
        /// </summary>
        private void OnStop(object obj, EventArgs args)
        {
            MainPage page = this.MainPage;
            if (page == null)
                return;
           page.Dispatcher.BeginInvoke(new Action(() => _cellDirection = JoystickDirection.Stopped));
        }

        /// <summary>
        /// Applies a direction only when PTZ mode is off and the direction differs from the last
        /// one. The sequence Up, Up, Stop, Up moves the selection twice.
        /// </summary>
        private void MoveJoystick(JoystickDirection direction)
        {
            if (!IsInPtzMode && _cellDirection != direction)
            {
                MoveCell(direction);
				// Recorded even when MoveCell returned early because camera navigation is pending.
				_cellDirection = direction;
            }
        }

        /// <summary>
        /// Finds the neighbouring cell by probing a point one unit outside the selected cell's edge
        /// on a 100×100 layout canvas, then selecting whichever cell contains that point. For a
        /// cell spanning x 0–50 and y 50–100, Right probes (51, 50), which lies in the cell to its
        /// right. If no cell contains the probe, for example Up from the top row at y = -1, the
        /// selection stays.
        /// </summary>
        private void MoveCell(JoystickDirection direction)
        {
            if (IsInPtzMode)
                return;

            if (!_cameraNav)
            {
                IContextManager outputManager = ApplicationTaskHelpers.GetContextManager(CTX_KEY_Output, this);

                if (outputManager == null)
                    return;

                if (ApplicationTaskHelpers.GetSelectedItems<RenderPanel>(outputManager).FirstOrDefault() is RenderPanel panel)
                {
                    RectangleF[] formats =
                        LayoutHelper.GetLayoutFormatBounds(panel.LayoutFormat, new RectangleF(0, 0, 100, 100));

                    // Guards the index, for example -1 when no cell is selected.
                    if (formats.Length > panel.SelectedIndex && panel.SelectedIndex >= 0)
                    {
                        PointF pt = new System.Drawing.Point(0, 0);

                        RectangleF frame = formats[panel.SelectedIndex];

                        switch (direction)
                        {
                            case JoystickDirection.Up:

                                pt.Y -= 1;
                                pt.X += frame.Left;
                                pt.Y += frame.Top;

                                break;
                            case JoystickDirection.Right:

                                pt.X += 1;
                                pt.X += frame.Right;
                                pt.Y += frame.Top;

                                break;
                            case JoystickDirection.Down:

                                pt.Y += 1;
                                pt.X += frame.Left;
                                pt.Y += frame.Bottom;

                                break;
                            case JoystickDirection.Left:

                                pt.X -= 1;
                                pt.X += frame.Left;
                                pt.Y += frame.Top;

                                break;
                        }

                        // RectangleF.Contains includes the left and top edges but excludes the
                        // right and bottom edges; the first cell in layout order that contains the
                        // point wins.
                        for (int i = 0; i < formats.Length; i++)
                        {
                            if (formats[i].Contains(pt))
                            {
                                panel.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                }
            }
        }

        private delegate void KBDControlDelegate(int uKey, int value);

        /// <summary>
        /// Expects the driver's KeyEventArgs. The key code and value are copied on the calling
        /// thread and then processed on the UI thread.
        /// </summary>
        private void OnKeyboardKeyDown(object obj, EventArgs args)
        {
            KeyEventArgs kbdArgs = args as KeyEventArgs;
            int uKey = kbdArgs.UKey;
            int value = kbdArgs.Value;
            KBDControlDelegate dlgt = new KBDControlDelegate(this.DispatchKeyboardCommand);

            MainPage page = this.MainPage;
            if (page == null)
                return;
            page.Dispatcher.BeginInvoke(DispatcherPriority.Normal, dlgt, uKey, value);
        }

        /// <summary>
        /// Key releases trigger nothing; only key-down events are dispatched.
        /// </summary>
        private void OnKeyboardKeyUp(object obj, EventArgs args)
        {
            KeyEventArgs kbdArgs = args as KeyEventArgs;
            int uKey = kbdArgs.UKey;
        }

        /// <summary>
        /// True when either PTZ task can run. Both tasks must be registered, because their results
        /// are used without null checks.
        /// </summary>
        private bool CanEnterPtzMode
        {
            get
            {
                var enableTask = GetTask<EnablePTZTask>();
                var disableTask = GetTask<DisablePTZTask>();

                return enableTask.CanExecute(this) || disableTask.CanExecute(this);
            }
        }

        /// <summary>
        /// Reading reports whether DisablePTZTask can run. Writing does nothing unless PTZ mode can
        /// be entered or left, and then runs the enable or disable task only if it can execute.
        /// </summary>
        private bool IsInPtzMode
        {
            get
            {
                var disableTask = GetTask<DisablePTZTask>();

                return disableTask.CanExecute(this);
            }
            set
            {
                if (!CanEnterPtzMode)
                    return;

                if (value)
                {
                    var enableTask = GetTask<EnablePTZTask>();

                    if (enableTask.CanExecute(this))
                        enableTask.Execute(this);
                }
                else
                {
                    var disableTask = GetTask<DisablePTZTask>();
                    if (disableTask.CanExecute(this))
                        disableTask.Execute(this);
                }
            }
        }

        /// <summary>
        /// Screen 0 means the default full-screen behaviour of FullScreenTask.
        /// </summary>
        private void ToggleFullScreen()
        {
            ToggleFullScreen(0);
        }

        /// <summary>
        /// Entering full screen takes precedence; only when that cannot run is leaving tried.
        /// screenNumber is 1-based, so 2 selects Screen.AllScreens[1].Bounds.
        /// </summary>
        private void ToggleFullScreen(int screenNumber)
        {
            var enableTask = GetTask<FullScreenTask>();
            var disableTask = GetTask<LeaveFullScreenTask>();
            
            if (enableTask.CanExecute(this))
            {
                if (screenNumber == 0)
                    enableTask.Execute(this);
                else
                    enableTask.GoFullScreen(this, System.Windows.Forms.Screen.AllScreens[screenNumber - 1].Bounds);
            }
            else if (disableTask.CanExecute(this))
                disableTask.Execute(this);
        }

        /// <summary>
        /// The selection is reset to the first cell so that it points to a cell that exists in the
        /// new layout.
        /// </summary>
        private void ChangeLayout(RenderPanel panel, LayoutFormat format)
        {
            if (panel != null)
            {
                panel.LayoutFormat = format;
                panel.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Clears the keyboard's SendKeyEvents flag that HandleCameraPush sets. The value is a
        /// 1-based monitor number, so 3 selects index 2. An out-of-range value keeps the current
        /// selection, or selects cell 0 if none is selected. A pending camera navigation is
        /// consumed on the first monitor push.
        /// </summary>
        private void HandleMonitorPush(RenderPanel panel, int value, IContextManager mgr, IContextManager nav)
        {
            if (HasKbdControl)
                CurrentKeyboard.SendKeyEvents = false;

            if (panel != null)
            {
                bool cameraNav = false;
                
                if (_cameraNav)
                {
                    _cameraNav = false;
                    cameraNav = true;
                }
                if (value <= panel.Items.Count && value > -1)
                   panel.SelectedIndex = value - 1;
                else if (panel.SelectedIndex < 0)
                   panel.SelectedIndex = 0;

                if (cameraNav)
                {                    
                    IContextNode node = null;

                    if (nav.SelectedItems.Count > 0)
                        node = nav.SelectedItems[0];

                    if (node != null)
                    {
                        // The panel is re-read from the output manager's current selection before
                        // the drop.
                        panel = ApplicationTaskHelpers.GetSelectedItems<RenderPanel>(mgr).FirstOrDefault();
                        
                        IDragDropAdvisor advisor = panel;

                        // Only stream objects are dropped, as a Copy through the panel's
                        // IDragDropAdvisor. The index is saved and restored around the drop so the
                        // cell chosen by the monitor number stays selected.
                        if (node.ContextObject is IStream)
                        {
                            IDataObject data = new DataObject(node.ContextObject);
                            int index = panel.SelectedIndex;
                            advisor.OnDragDrop(panel.SelectedItem, DragDropEffects.Copy, data, DragDropKeyStates.None);
                            panel.SelectedIndex = index;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A value of 0 removes the selected rendering, if UnrenderTask can run. Any other value
        /// leaves full screen, moves focus to the navigation tree and arms camera navigation. A
        /// following monitor push (key 198) then places the selected camera into that monitor's
        /// cell.
        /// </summary>
        private void HandleCameraPush(int value)
        {
            if (value == 0)
            {
                UnrenderTask task = GetTask<UnrenderTask>();
                if(task.CanExecute(this))
                    task.Execute(this);
            }
            else
            {
                var task = GetTask<LeaveFullScreenTask>();
                if (task.CanExecute(this))
                    task.Execute(this);

                var nav = _mainPage.SecondaryNavigation;                
                // SelectedItem must be a TreeViewItem or null; any other type makes this cast
                // throw.
                var tvi = (TreeViewItem)nav.SelectedItem;

                if (tvi != null)
                    tvi.Focus();
                else
                    nav.Focus();

                _cameraNav = true;
                if (HasKbdControl)
                    CurrentKeyboard.SendKeyEvents = true;
            }
        }


       /// <summary>
       /// Replaces the first camera stream in the selected cell with the next or previous camera
       /// from the navigation tree, together with its associated audio when there is one. Keys 20
       /// and 210 step forward; 192 and 211 step backward.
       /// </summary>
       private void SelectNextCamera(RenderPanel panel, int uKey)
        {
            if (panel != null)
            {
                if (panel.SelectedItem != null)
                {
                    // The position comes from Items.IndexOf, not from SelectedIndex.
                    int index = panel.Items.IndexOf(panel.SelectedItem);

                    foreach (StreamRenderInfo info in panel.SelectedItem.StreamRenderInfos)
                    {
                        if (info.Stream is ICamera)
                        {
                            var stream = FindNextCamera(info.Stream, uKey == 20 || uKey == 210);
                            if (stream != null)
                            {
                               var audio  = RenderGroupHelper.GetAssociatedAudio(stream);
                                var streams = audio != null
                                    ? new[] { stream, audio }
                                    : (new[] { stream });

                                var renderGroup = RenderGroupHelper.ReplaceInRenderGroup(panel.RenderGroup, streams, index);
                                panel.RenderGroup = renderGroup;
                                // After the render group is swapped, the selection is set back to
                                // the replaced cell.
                                panel.SelectedIndex = index;

                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splits value into bytes; on a little-endian machine data[0] is the low byte. For
        /// example, 515 (0x0203) gives option 3 and screen 2, which toggles full screen on the
        /// second screen. Option 1 toggles PTZ mode, option 2 raises a double-click on the selected
        /// cell, and option 3 toggles full screen.
        /// </summary>
        private void HandleJsel(RenderPanel panel, int value)
        {
            byte[] data = BitConverter.GetBytes(value);

            int option = Convert.ToInt32(data[0]);
            int screenNumber = Convert.ToInt32(data[1]);

            if (panel != null && panel.SelectedIndex >= 0)
            {
                RenderPanelItem item = panel.Items[panel.SelectedIndex];
                if (item != null)
                {
                    if (option == 1)
                    {
                        // Entering PTZ mode needs a stream in the cell with both a video overlay
                        // and a PTZ control; leaving it needs nothing.
                        if (IsInPtzMode)
                            IsInPtzMode = false;
                        else
                        {
                            IStreamRenderInfo info = null;
                            foreach (var next in item.StreamRenderInfos)
                            {
                                if (next.VideoOverlay != null)
                                {
                                    if (next.PTZControl != null)
                                    {
                                        info = next;
                                        break;
                                    }
                                }
                            }
                            if (info != null)
                            {
                                if (HasKbdControl)
                                    CurrentKeyboard.SendKeyEvents = false;
                                IsInPtzMode = true;
                            }
                        }
                    }
                    else if (option == 2)
                    {
                        // Raises a synthetic left-button double-click routed event on the cell, as
                        // if the user had double-clicked it.
                        MouseButtonEventArgs args = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left);
                        args.RoutedEvent = RenderPanelItem.MouseDoubleClickEvent;
                        item.RaiseEvent(args);
                    }
                    else if (option == 3)
                    {
                        // A screen number of 0 or one beyond the screen count falls back to 1, the
                        // first entry of Screen.AllScreens. With two screens, 5 becomes 1.
                        if (screenNumber == 0 || screenNumber > System.Windows.Forms.Screen.AllScreens.Length)
                            screenNumber = 1;

                        ToggleFullScreen(screenNumber);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread. Keys 207, 208 and 33 work without any panel. Every other key
        /// needs the output context manager and a selected RenderPanel; without them the key is
        /// dropped. In the second switch, 193, 194 and 197 do nothing, and 207 and 208 add nothing
        /// to what the first switch already did.
        /// </summary>
        private void DispatchKeyboardCommand(int uKey, int value)
        {
            switch (uKey)
            {
                case 207:
                    DisplayTab(Properties.Resources.OutputTabTitle_Live, PrimaryNavigationContextProvider.KEY_Live);
                    break;

                case 208:
                    DisplayTab(Properties.Resources.KEY_Search, PrimaryNavigationContextProvider.KEY_Search);
                    break;

                case 33:
                    LaunchHelp();
                    break;
            }

            IContextManager outputManager = null;
            IContextManager nav = null;

            outputManager = ApplicationTaskHelpers.GetContextManager(CTX_KEY_Output, this);

            if (outputManager == null)
                return;

            nav = ApplicationTaskHelpers.GetContextManager(CTX_KEY_SecondaryNavigation, this);

              if (ApplicationTaskHelpers.GetSelectedItems<RenderPanel>(outputManager).FirstOrDefault() is RenderPanel panel)
              {
                  switch (uKey)
                  {
                      case 184:
                          ToggleFullScreen();
                          break;

                      case 185:
                          ChangeLayout(panel, LayoutFormat._2x2);
                          break;

                      case 186:
                          ChangeLayout(panel, LayoutFormat.Double);
                          break;

                      case 187:
                          ChangeLayout(panel, LayoutFormat._1x1);
                          break;

                      case 188:
                          ChangeLayout(panel, LayoutFormat._3x3Big4);
                          break;

                      case 196:
                      case 205:
                          // Preset numbers start at 1; zero or negative values are ignored.
                          if (value > 0)
                              DoSelectedPtzControlAction(panel, ptz => ptz.PresetCall(value));
                          break;
                      case 200:
                      case 204:
                          if (value > 0)
                              DoSelectedPtzControlAction(panel, ptz => ptz.PresetSet(value));
                          break;
                      case 195:
                      case 203:
                          if (value > 0)
                          {
                              // PTZ controls that do not implement IPatternControl are skipped.
                              // Otherwise the pattern is set and then called with the same number.
                              DoSelectedPtzControlAction(panel, ptz =>
                              {
                                  var pat = ptz as IPatternControl;
                                  if (pat == null)
                                      return;
                                  pat.SetPattern(value, false);
                                  pat.CallPattern(value, true);
                              });
                          }
                          break;
                      case 189:
                      case 190:
                          DoSelectedPtzControlAction(panel, ptz =>
                          {
                              // Unlike presets, aux output 0 is accepted.
                              if (value > -1 && ptz is IAuxControl)
                                  (ptz as IAuxControl).AuxOn(value);
                          });
                          break;
                      case 201:
                      case 202:
                          if (value > 0)
                              DoSelectedPtzControlAction(panel, ptz =>
                              {
                                  var pat = ptz as IPatternControl;
                                  if (pat == null)
                                      return;
                                  // A NotSupportedException from SetPattern is shown to the user
                                  // as an error message instead of propagating.
                                  try
                                  {
                                      pat.SetPattern(value, true);
                                  }
                                  catch (NotSupportedException)
                                  {
                                      ApplicationTaskHelpers.ShowErrorMessage(
                                          Properties.Resources.GenericError_Name,
                                          Properties.Resources.RecordingPatternsIsNotSupported);

                                  }
                              });
                          break;

                      case 198:
                          HandleMonitorPush(panel, value, outputManager, nav);
                          break;
                      case 199:
                          HandleCameraPush(value);
                          break;

                      // The key code itself selects the direction in SelectNextCamera.
                      case 20:
                      case 192:
                      case 210:
                      case 211:
                          SelectNextCamera(panel, uKey);
                          break;

                      // The key code chooses the transport action in StreamScrub.
                      case 209:
                      case 212:
                      case 213:
                      case 214:
                      case 215:

                          StreamScrub(uKey);
                          break;

					#region JSEL
                      case 191:
                      case 206:

                          HandleJsel(panel, value);
                          break;
					#endregion

                      case 193:
                          break;
                      case 194:
                          break;
                      case 197:
                          break;
                      case 207:
                          break;
                      case 208:
                          break;

                  }
              }
        }

        private delegate void StreamScrubDelegate(int uKey);

        /// <summary>
        /// Re-posts itself when called off the UI thread. When the selected panel's render group
        /// has a seekable source: 212 fast-forwards, 213 fast-reverses, 214 and 215 call
        /// SampleAdvance with true and false, and 209 toggles between Pause and Play depending on
        /// IsRunning. Without such a source nothing happens.
        /// </summary>
        private void StreamScrub(int uKey)
        {
            if (!this.MainPage.CheckAccess())
            {
                this.MainPage.Dispatcher.BeginInvoke((Action)(() => StreamScrub(uKey)));
                return;
            }
            IContextManager outputManager = null;
            outputManager = ApplicationTaskHelpers.GetContextManager(CTX_KEY_Output, this);

            if (outputManager == null)
                return;
            if (ApplicationTaskHelpers.GetSelectedItems<RenderPanel>(outputManager).FirstOrDefault() is RenderPanel panel)
            {
                ITransport source = panel.RenderGroup.GetSeekableSource();
                if (source == null)
                    return;

                switch (uKey)
                {
                    case 212:
                        source.PlayFastForward();
                        break;
                    case 213:
                        source.PlayFastReverse();
                        break;
                    case 214:
                        source.SampleAdvance(true);
                        break;
                    case 215:
                        source.SampleAdvance(false);
                        break;
                    case 209:
                        if (source.IsRunning)
                            source.Pause();
                        else
                            source.Play();
                        break;
                }
            }
        }
		
        #endregion

        #region handling keyboard actions

        /// <summary>
        /// Uses the first navigation node found for the stream and returns the chosen neighbour's
        /// object as an IStream, or null when there is none.
        /// </summary>
        private IStream FindNextCamera(IStream stream, bool forward)
        {
            IContextNode[] nodes = this.MainPage.SecondaryNavigation.ContextManager.FindItems(stream);

            if (nodes != null && nodes.Length > 0)
            {
                IContextNode next = null;

                if (forward)
                    next = FindNextNode<ICamera>(nodes[0]);
                else
                    next = FindPrevNode<ICamera>(nodes[0]);

                if (next != null)
                    return next.ContextObject as IStream;
            }
            return null;
        }

        /// <summary>
        /// Assumes a site → device → camera tree. It scans forward from the current device,
        /// starting after the node in sorted order within that device. It then wraps around from
        /// the first device up to and including the current one. If the node is the last camera of
        /// the last device, the first camera of the first device is returned; a lone camera finds
        /// itself.
        /// </summary>
        private IContextNode FindNextNode<T>(IContextNode node)
        {
            if (node == null)
                return null;

            IContextNode device = node.Parent;

            if (device == null)
                return null;

            IContextNode site = device.Parent;

            if (site == null)
                return null;

            int index = site.Items.IndexOf(device);

            for (int siteIndex = index; siteIndex < site.Items.Count; siteIndex++)
            {
                device = site.Items[siteIndex];

                List<IContextNode> nodes = SortCameras(device.Items);

                // If the node is missing from the sorted list, IndexOf gives -1 and the scan
                // starts at 0.
                int nodeIndex = nodes.IndexOf(node);

                for (int deviceIndex = (siteIndex == index ? (nodeIndex + 1) : 0); deviceIndex < nodes.Count; deviceIndex++)
                {
                    IContextNode next = nodes[deviceIndex];
                    if (next.ContextObject is T)
                        return next;
                }
            }

            for (int siteIndex = 0; siteIndex <= index; siteIndex++)
            {
                device = site.Items[siteIndex];

                List<IContextNode> nodes = SortCameras(device.Items);

                for (int deviceIndex = 0; deviceIndex < nodes.Count; deviceIndex++)
                {
                    IContextNode next = nodes[deviceIndex];
                    if (next.ContextObject is T)
                        return next;
                }
            }

            return null;
        }

        /// <summary>
        /// Sorts a copy so the tree's own collection order stays untouched. List.Sort uses the
        /// default comparer, so the nodes must implement IComparable or Sort throws
        /// InvalidOperationException.
        /// </summary>
        private List<IContextNode> SortCameras(ContextNodeCollection cnCollection)
        {
            List<IContextNode> ContextNodeList = new List<IContextNode>();

            foreach (IContextNode cn in cnCollection)
                ContextNodeList.Add(cn);

            ContextNodeList.Sort();
            return ContextNodeList;
        }

        /// <summary>
        /// Mirror of FindNextNode. It scans backward from the node through earlier devices, then
        /// wraps from the last device down to the current one. From the first camera of the first
        /// device it returns the last camera of the last device. If the node is missing, the start
        /// index is -2 and the current device is skipped in the first pass.
        /// </summary>
        private IContextNode FindPrevNode<T>(IContextNode node)
        {
            if (node == null)
                return null;

            IContextNode device = node.Parent;

            if (device == null)
                return null;

            IContextNode site = device.Parent;

            if (site == null)
                return null;

            int index = site.Items.IndexOf(device);

            for (int siteIndex = index; siteIndex >= 0; siteIndex--)
            {
                device = site.Items[siteIndex];

                List<IContextNode> nodes = SortCameras(device.Items);

                int nodeIndex = nodes.IndexOf(node);

                for (int deviceIndex = (siteIndex == index ? (nodeIndex - 1) : (nodes.Count - 1)); deviceIndex >= 0; deviceIndex--)
                {
                    IContextNode next = nodes[deviceIndex];
                    if (next.ContextObject is T)
                        return next;
                }
            }

            for (int siteIndex = (site.Items.Count - 1); siteIndex >= index; siteIndex--)
            {
                device = site.Items[siteIndex];

                List<IContextNode> nodes = SortCameras(device.Items);

                for (int deviceIndex = (nodes.Count - 1); deviceIndex >= 0; deviceIndex--)
                {
                    IContextNode next = nodes[deviceIndex];
                    if (next.ContextObject is T)
                        return next;
                }
            }
            return null;
        }

        /// <summary>
        /// Applies the action to every render info of the selected cell; nothing happens when no
        /// cell is selected.
        /// </summary>
        private void ForeachStreamRenderInfo(RenderPanel panel, Action<IStreamRenderInfo> action)
        {
            if (panel != null && panel.SelectedIndex >= 0)
            {
                RenderPanelItem item = panel.Items[panel.SelectedIndex];
                if (item != null)
                {
                    foreach (IStreamRenderInfo info in item.StreamRenderInfos)
                    {
                        action(info);
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when exactly one cell is selected, so a multi-selection suppresses presets,
        /// patterns and aux. The action runs for every render info in that cell that has a PTZ
        /// control.
        /// </summary>
        private void DoSelectedPtzControlAction(RenderPanel panel, Action<IPTZControl> ptz)
        {
            if (panel == null)
                return;

            if (panel.SelectedItems.Count != 1)
                return;

            RenderPanelItem item = panel.SelectedItem;

            if (item == null)
                return;

            foreach (IStreamRenderInfo info in item.StreamRenderInfos)
            {
                if (info.PTZControl != null)
                {
                    ptz(info.PTZControl);
                }
            }
        }

        #region camera nav helpers
        /// <summary>
        /// Retries the copy until it completes without an InvalidOperationException or
        /// ArgumentException, either of which a concurrent change to the collection can raise. It
        /// keeps looping for as long as those exceptions recur; any other exception propagates.
        /// </summary>
        public static ICollection<T> CreateThreadSafeCopy<T>(ICollection<T> collection)
        {
            do
            {
                try
                {
                    return new List<T>(collection);
                }
                catch (InvalidOperationException)
                {

                }
                catch (ArgumentException)
                {

                }
            } while (true);
        }

        /// <summary>
        /// Works on a snapshot of the render infos. It returns the navigation node of the first
        /// camera or audio stream that maps to one, or null when none does.
        /// </summary>
        public IContextNode GetCameraNode(RenderPanelItem panelItem)
        {
            if (panelItem == null)
                return null;
            
            var collection = CreateThreadSafeCopy(panelItem.StreamRenderInfos);

            return collection
                .OfType<StreamRenderInfo>()
                .Where(info => info.Stream is ICamera || info.Stream is IAudioChannel)
                .Select(info => GetContextNodeFromStreamRenderInfo(info.Stream))
                .Where(contextNode => contextNode != null)
                .FirstOrDefault();
        }

        private IContextNode GetContextNodeFromStreamRenderInfo(IStream stream)
        {
            IContextManager mgr = this.MainPage.SecondaryNavigation.ContextManager;

            // While a group or tour is selected, no node is returned for any stream.
            if (mgr.SelectedItems.Any(node => node.Key == KeyGroup || node.Key == KeyTour))
            {
                // stream within a group, not original node
                return null;
            }

            IContextNode[] nodes = mgr.FindItems(stream);

            if (nodes != null && nodes.Length > 0)
                return nodes[0];

            // When the stream has no node of its own, the node of its parent object is tried
            // instead.
            nodes = mgr.FindItems(stream.Parent);

            if (nodes != null && nodes.Length > 0)
                return nodes[0];

            return null;
        }
        #endregion

        #endregion

        #region private variables

        /// <summary>
        /// Created once by the static initializer and shared by all instances through
        /// BandwidthControl.
        /// </summary>
        private static DSGraphSupport.IBandwidthControl2 _bandwidth = new DSGraphSupport.CBandwidthControlClass();
        #endregion
    }
}
