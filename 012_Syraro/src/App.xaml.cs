/*
 * Starts the WPF client from a custom Main. If a particular USB device is present and the process
 * is not elevated, Main relaunches itself as administrator and exits. Otherwise InitializeContext
 * builds the shared IntegralApplication with three context managers and its task list. Main stores
 * that object in Application.Properties, where the IntegralApplication property reads it back,
 * then runs MainPage. A "search" switch loads an XML reference file, connects to the named system
 * and plays search results before the window opens. Domain, dispatcher and Main-level exceptions
 * each write a minidump and then go through OnUnhandledException.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Management;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Serialization;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using Integral.Common.Persistence;
using Integral.Common.Utility;
using Syraro.Tasks;

namespace Syraro
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Main stores _app in Application.Properties under this key, and the IntegralApplication
        /// property reads it back with the same key, so the two must stay in step.
        /// </summary>
        public const string KEY_IntegralApp = "KEY_IntegralApplication";

        /// <summary>
        /// Set by InitializeContext before any context handler is attached, and disposed by the
        /// using block in Main once app.Run returns.
        /// </summary>
        private static IntegralApplication _app;
        /// <summary>
        /// Main assigns this before any window exists, and GenerateResourceUri puts it into every
        /// non-pack URI it builds, so calls made before Main sets it get no assembly name in the
        /// URI.
        /// </summary>
        private static string _assemblyName;

        public static string eventLogSyraroMain;
        public static string eventLogSource;

        /// <summary>
        /// A static constructor runs before Main's body, so the cache is loaded and the UI culture
        /// is set even in a process that only relaunches itself elevated.
        /// </summary>
        static App()
        {
            eventLogSyraroMain = "Syraro App Event Log";
            eventLogSource = "class_Syraro_App";
            Syraro.Timers.LocalCacheUpdater.LoadAndReload();
            Thread.CurrentThread.CurrentUICulture = LocalCache.Instance.CurrentCulture;
            VideoOverlay.ReInitializeBrowsableItems();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // Sets the default Language of every FrameworkElement to the current culture's IETF
            // tag, so WPF bindings format dates and numbers in that culture rather than the WPF
            // default of en-US.
            FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
            base.OnStartup(e);
        }

        /// <summary>
        /// WPF windows and the Windows Forms calls below need a single-threaded apartment on this
        /// thread.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            ObraNia.Sources.Util.MainThread.Init();
            try
            {
                // A true result means an elevated copy of this executable was launched, so this
                // process exits at once without creating a window. The relaunch passes on the
                // command-line arguments, so switches such as "search" reach the elevated
                // copy.
                if (ElevatePermissionsIfNeeded())
                    return;

                // Must come before any Windows Forms control is created in this process.
                System.Windows.Forms.Application.EnableVisualStyles();
                // Registered only after the elevation check, so a process that merely relaunches
                // itself does not install the handler.
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

                bool allowAutoConnect = true;
                _assemblyName = Assembly.GetExecutingAssembly().FullName;
                string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // Makes relative paths resolve against the executable's folder, whatever directory
                // the process was started from.
                Directory.SetCurrentDirectory(directory);
                FrameworkElement element = new FrameworkElement();

                // A false result means navigation.xml was missing and a dialog has already been
                // shown, so Main returns without opening a window.
                if (InitializeContext())
                {
                    // The shared application object is disposed when app.Run returns after the
                    // main window closes.
                    using (IntegralApplication application = _app)
                    {
                        // The indexer gives null for an absent switch. For noautoconnect and
                        // JPEGExtract only presence matters; for search the value is a file path.
                        CommandLineParser parser = new CommandLineParser(args);
                        if (parser["noautoconnect"] != null)
                        {
                            allowAutoConnect = false;
                        }

                        // Constructing App sets Application.Current, which the next line depends
                        // on.
                        App app = new App();
                        Application.Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
                        app.Properties.Add(KEY_IntegralApp, _app);

                        MainPage mainPage = new MainPage();
                        mainPage.AllowAutoConnect = allowAutoConnect;

                        // The flag is rewritten from the command line on every start. For example,
                        // a stored true with no JPEGExtract switch becomes false, which differs,
                        // so the cache is saved; when the stored value already matches, no save
                        // happens.
                        bool jpegExportEnabled = LocalCache.Instance.AlarmPopup.JPEGExportEnabled;
                        LocalCache.Instance.AlarmPopup.JPEGExportEnabled = parser["JPEGExtract"] != null;
                        if (jpegExportEnabled != LocalCache.Instance.AlarmPopup.JPEGExportEnabled)
                            LocalCache.Instance.Save();

                        if (parser["search"] != null)
                        {
                            // The current output is closed before the search wizard and any
                            // results are set as output.
                            _app.OutputManager.CloseOutput();

                            BlackjackSystemReference reference;
                            XmlSerializer serializer = new XmlSerializer(typeof(BlackjackSystemReference));
                            // Ignoring DTDs and clearing the resolver keeps the reader from
                            // processing DTDs or fetching external resources while it reads the
                            // reference file.
                            XmlReaderSettings settings = new XmlReaderSettings
                            {
                                DtdProcessing = DtdProcessing.Ignore,
                                XmlResolver = null
                            };
                            // A missing or unreadable file throws here, and Main's catch writes a
                            // dump, reports the error and rethrows.
                            using (TextReader reader = new StreamReader(parser["search"]))
                            using (XmlReader xmlReader = XmlReader.Create(reader, settings))
                            {
                                reference = (BlackjackSystemReference)serializer.Deserialize(xmlReader);
                            }

                            if (reference != null)
                            {
                                // The credentials are stored as static values on SystemFactory
                                // before the system is looked up.
                                SystemFactory.Username = reference.UserName;
                                SystemFactory.Password = reference.Password;
                                IDVRSystem system = SystemFactory.FindOrCreateSystem<IDVRSystem>(reference.SystemNameOrIp, reference.PortNumber);
                                if (system != null)
                                {
                                    system.Open();
                                }

                                // The list stays empty when no system or no local recorder was
                                // found, so the search below is skipped while the wizard is still
                                // shown.
                                List<IStream> streams = new List<IStream>();
                                if (system != null && system.LocalRecorder != null)
                                {
                                    system.LocalRecorder.Open();
                                    foreach (string cameraName in reference.CameraList)
                                    {
                                        // Adds one entry per name in CameraList, in list order.
                                        streams.Add(system.LocalRecorder.Streams.FindByName(cameraName));
                                    }
                                }

                                // Hides the navigation panel so the output area fills the window:
                                // the width is zeroed unless it is Auto, the minimum width is
                                // dropped, the panel and splitter are collapsed and the collapsed
                                // strip is hidden.
                                if (!mainPage._navigationPanelWidth.Width.IsAuto)
                                {
                                    mainPage._navigationPanelWidth.Width = new GridLength(0d);
                                }
                                mainPage._navigationPanelWidth.MinWidth = 0d;
                                mainPage._navigationPanelExpander.IsExpanded = true;
                                mainPage._navigationPanel.Visibility = Visibility.Collapsed;
                                mainPage._navigationPanelSplitter.Visibility = Visibility.Collapsed;
                                mainPage._navigationPanelCollapsed.Visibility = Visibility.Hidden;

                                WizardOutputContent wizardContent = new WizardOutputContent(new SelectASearchWizard());
                                wizardContent.Text = "Search";
                                wizardContent.Type = "Search";
                                _app.OutputManager.SetOutput(wizardContent);
                                // Moves the wizard straight to its Finish step instead of waiting
                                // for user input.
                                wizardContent.Wizard.ForcePageTransition(DialogCommands.Finish.Name);

                                if (streams.Count > 0)
                                {
                                    ISearch search = new ObraNia.Sources.Search();
                                    search.TimeStart = reference.BeginSearch;
                                    search.TimeEnd = reference.EndSearch;
                                    search.InputStreams.AddRange(streams);
                                    search.PerformSearch();

                                    // Results replace the wizard only when the search produced
                                    // output streams; otherwise the wizard stays visible.
                                    if (search.OutputStreams.Count > 0)
                                    {
                                        RenderGroup inputGroup = RenderGroupHelper.GenerateRenderGroup(search.InputStreams);
                                        RenderGroup resultGroup = RenderGroupHelper.GenerateSearchResultRenderGroup(search, inputGroup);
                                        // The panel is built from the input group, but its
                                        // RenderGroup is then set to the result group built from
                                        // the search.
                                        RenderPanel renderPanel = RenderPanelHelper.GenerateBasicSearchPlaybackRenderPanel(inputGroup);
                                        RenderPanelOutputContent panelContent = new RenderPanelOutputContent(renderPanel);
                                        panelContent.Text = PrimaryNavigationContextProvider.KEY_Search;
                                        panelContent.Type = PrimaryNavigationContextProvider.KEY_Search;
                                        panelContent.LayoutFormat = reference.Layout;
                                        panelContent.RenderGroup = resultGroup;
                                        _app.OutputManager.SetOutput(panelContent, SetOutputType.Replace);
                                        // Playback starts before app.Run, so results are already
                                        // playing when the window first appears.
                                        search.Transport.Play();
                                    }
                                }
                            }
                        }

                        // Blocks until the main window closes.
                        app.Run(mainPage);
                    }
                }
            }
            catch (Exception ex)
            {
                // After the dump and the report, the exception is rethrown so the process still
                // ends with the original error.
                MiniDumper.WriteMiniDump();
                OnUnhandledException(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns false only when navigation.xml is missing. Otherwise it creates _app and
        /// registers three managers under CONTEXT_PRIMARY, CONTEXT_SECONDARY and CONTEXT_OUTPUT,
        /// plus every task and the cache timer.
        /// </summary>
        private static bool InitializeContext()
        {
            // navigation.xml is looked up beside the executable, not in the current directory.
            string navigationFile = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            navigationFile += "\\navigation.xml";
            if (!System.IO.File.Exists(navigationFile))
            {
                // The dialog cannot be cancelled, and startup stops once it is dismissed.
                WinTaskDialog dialog = new WinTaskDialog();
                dialog.RelativeToWindow = true;
                dialog.AllowCancel = false;
                dialog.Content = "navigation.xml is missing.";
                dialog.ShowDialog();
                return false;
            }

            _app = new IntegralApplication();
            IContextManager manager = null;
            ApplicationTimeFormat.SelectedTimeFormat = LocalCache.Instance.TimeFormat;

            // The primary manager is built from an inline document with a single group and is the
            // only one invalidated here. It has no SelectedItemsChanged handler, so
            // ActiveContext_Changed never makes it the active manager.
            manager = new XmlContextManager("<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n<group key=\"Syraro.PrimaryNavigation\" />");
            manager.Name = "CONTEXT_PRIMARY";
            manager.AddContextProvider(new PrimaryNavigationContextProvider());
            manager.Invalidate();
            _app.ContextManagers.Add("CONTEXT_PRIMARY", manager);

            // The secondary manager reads its structure from navigation.xml and draws data from
            // the local cache and ICS providers.
            manager = new XmlContextManager(navigationFile);
            manager.Name = "CONTEXT_SECONDARY";
            manager.AddContextProvider(new ObraNia.Sources.Context.LocalCacheContext(LocalCache.Instance));
            manager.AddContextProvider(new ObraNia.Sources.Context.ICSContextProvider());
            manager.SelectedItemsChanged += ActiveContext_Changed;
            _app.ContextManagers.Add("CONTEXT_SECONDARY", manager);

            // The output manager nests content and dashboard groups under the host control inside
            // the output manager, and it gets no providers.
            manager = new XmlContextManager("<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n<group key=\"ObraNia.IOutputManager\">    \r\n    <group key=\"ObraNia.OutputHostControl\"> \r\n        <group key=\"ObraNia.OutputContent\" />\r\n        <group key=\"ObraNia.DashboardContent\" />\r\n    </group>\r\n</group>");
            manager.Name = "CONTEXT_OUTPUT";
            manager.SelectedItemsChanged += ActiveContext_Changed;
            _app.ContextManagers.Add("CONTEXT_OUTPUT", manager);

            // Each task is added once to the shared task collection, so a new task needs its own
            // line here.
            _app.Tasks.Add(new SelectASetupTask());
            _app.Tasks.Add(new ManageConnectedSystemsTask());
            _app.Tasks.Add(new AddTabTask());
            _app.Tasks.Add(new DockTabTask());
            _app.Tasks.Add(new UndockTabTask());
            _app.Tasks.Add(new FullScreenTask());
            _app.Tasks.Add(new LeaveFullScreenTask());
            _app.Tasks.Add(new MotionMaskTask());
            _app.Tasks.Add(new LockSetupTask());
            _app.Tasks.Add(new ViewLiveTask());
            _app.Tasks.Add(new CollapseSystemsTask());
            _app.Tasks.Add(new ExpandSystemsTask());
            _app.Tasks.Add(new AddToLiveTask());
            _app.Tasks.Add(new ShowAnalogOutputTask());
            _app.Tasks.Add(new ListenAudioTask());
            _app.Tasks.Add(new DisableAudioTask());
            _app.Tasks.Add(new EnableAudioTask());
            _app.Tasks.Add(new DeleteGroupTask());
            _app.Tasks.Add(new RenameGroupTask());
            _app.Tasks.Add(new CameraInfoTask());
            _app.Tasks.Add(new SystemSnapshotTask());
            _app.Tasks.Add(new LayoutTask());
            _app.Tasks.Add(new QuickReviewTask());
            _app.Tasks.Add(new ManualRecordTask());
            _app.Tasks.Add(new SnapshotTask());
            _app.Tasks.Add(new CreateGroupTask());
            _app.Tasks.Add(new ModifySearchTask());
            _app.Tasks.Add(new ExportTask());
            _app.Tasks.Add(new AuthenticateTask());
            _app.Tasks.Add(new PrintTask());
            _app.Tasks.Add(new FilterSamplesTask());
            _app.Tasks.Add(new UnrenderTask());
            _app.Tasks.Add(new ManageOSDSettingsTask());
            _app.Tasks.Add(new ImageAdjustmentsTask());
            _app.Tasks.Add(new SmartSearchTask());
            _app.Tasks.Add(new SmartSearchExitTask());
            _app.Tasks.Add(new EnablePTZTask());
            _app.Tasks.Add(new DisablePTZTask());
            _app.Tasks.Add(new EnableNativeOncamGePTZTask());
            _app.Tasks.Add(new DisableNativeOncamGePTZTask());
            _app.Tasks.Add(new EnableNativeDragonflyPTZTask());
            _app.Tasks.Add(new DisableNativeDragonflyPTZTask());
            _app.Tasks.Add(new EnableDigitalZoomTask());
            _app.Tasks.Add(new DisableDigitalZoomTask());
            _app.Tasks.Add(new PTZDashboardTask());
            _app.Tasks.Add(new PresetFavoritesTask());
            _app.Tasks.Add(new GrandeyeSettingsTask());
            _app.Tasks.Add(new DragonflySettingsTask());
            _app.Tasks.Add(new ConnectSystemTask());
            _app.Tasks.Add(new CancelConnectSystemTask());
            _app.Tasks.Add(new DisconnectSystemTask());
            _app.Tasks.Add(new AddSystemTask());
            _app.Tasks.Add(new EditSystemTask());
            _app.Tasks.Add(new DeleteSystemTask());
            _app.Tasks.Add(new RemoveSystemTask());
            _app.Tasks.Add(new UpdatePasswordTask());
            _app.Tasks.Add(new UserOverrideTask());
            _app.Tasks.Add(new DiagnosticTask());
            _app.Tasks.Add(new DiscoverSystemsTask());
            _app.Tasks.Add(new RecallListTask());
            _app.Tasks.Add(new ConnectionlessSystemSnapShotTask());
            _app.Tasks.Add(new RunTourTask());
            _app.Tasks.Add(new RenameTourTask());
            _app.Tasks.Add(new EditTourTask());
            _app.Tasks.Add(new DeleteTourTask());
            _app.Tasks.Add(new PauseTourTask());
            _app.Tasks.Add(new ResumeTourTask());
            _app.Tasks.Add(new CreateTourTask());
            _app.Tasks.Add(new AddTourItemTask());
            _app.Tasks.Add(new EditTourItemTask());
            _app.Tasks.Add(new DeleteTourItemTask());
            _app.Tasks.Add(new MoveUpTourItemTask());
            _app.Tasks.Add(new MoveDownTourItemTask());
            _app.Tasks.Add(new ModifyDataSearchTask());
            _app.Tasks.Add(new DataSearchPageFirstTask());
            _app.Tasks.Add(new DataSearchPagePreviousTask());
            _app.Tasks.Add(new DataSearchPageNextTask());
            _app.Tasks.Add(new DataSearchPageLastTask());
            _app.Tasks.Add(new ViewAssociatedVideoTask());
            _app.Tasks.Add(new DataSearchAssociatedVideoPreviousResultTask());
            _app.Tasks.Add(new DataSearchAssociatedVideoNextResultTask());
            _app.Tasks.Add(new DataCountRefreshFilterTask());
            _app.Tasks.Add(new DataCountRemoveFilterTask());
            _app.Tasks.Add(new AlarmPageTask());
            _app.Tasks.Add(new PauseAlarmNotificationTask());
            _app.Tasks.Add(new UnpauseAlarmNotificationTask());
            _app.Tasks.Add(new ClearAlarmTask());
            _app.Tasks.Add(new AlarmSelect());
            _app.Tasks.Add(new BeeperTask());
            _app.Tasks.Add(new AlarmExportTask());

            // Registers the periodic cache updater; its static LoadAndReload already ran in the
            // static constructor.
            _app.TimeoutDispatcher.Add(new Syraro.Timers.LocalCacheUpdater());
            return true;
        }

        /// <summary>
        /// Reports the innermost exception first by recursing before showing the outer one. For
        /// example, A wrapping B wrapping C is shown and logged as C, then B, then A. A failure
        /// while logging is swallowed so that reporting does not raise a second exception.
        /// </summary>
        private static void OnUnhandledException(Exception ex)
        {
            if (ex == null)
                return;

            if (ex.InnerException != null)
                OnUnhandledException(ex.InnerException);

            Integral.ErrorHandler.ErrorDebug.ShowException(ex);
            try
            {
                Integral.ErrorHandler.EventLogger.DefaultLogger.WriteEntry(ex);
            }
            catch
            {
            }

            // Rethrow is attempted only while a debugger is attached.
            if (Debugger.IsAttached)
                Extensions.Rethrow(ex);
        }

        /// <summary>
        /// e.Handled is never set, so after the dump and report WPF still treats the exception as
        /// unhandled.
        /// </summary>
        private static void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            MiniDumper.WriteMiniDump();
            OnUnhandledException(e.Exception);
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            MiniDumper.WriteMiniDump();
            // ExceptionObject need not be an Exception; the as-cast then gives null and
            // OnUnhandledException returns at once, though the dump has already been written.
            OnUnhandledException(e.ExceptionObject as Exception);
        }

        /// <summary>
        /// Whichever subscribed manager changes its selection becomes the active one. Only the
        /// secondary and output managers are subscribed.
        /// </summary>
        private static void ActiveContext_Changed(object sender, NotifyCollectionChangedEventArgs e)
        {
            IContextManager manager = sender as IContextManager;
            if (manager != null)
            {
                _app.ActiveContextManager = manager;
            }
        }

        public static Uri GenerateResourceUri(string resource)
        {
            return GenerateResourceUri(resource, true);
        }

        /// <summary>
        /// Returns null for a null or empty resource, and uses a string starting with "pack" as an
        /// absolute URI. Other strings go under the assembly's Component root; for example,
        /// "icon.png" becomes .../Component/Resources/icon.png by default, or
        /// .../Component/icon.png when inResourcesDirectory is false.
        /// </summary>
        public static Uri GenerateResourceUri(string resource, bool inResourcesDirectory)
        {
            if (string.IsNullOrEmpty(resource))
                return null;

            Uri uri = null;
            if (resource.StartsWith("pack"))
            {
                uri = new Uri(resource, UriKind.Absolute);
            }
            else
            {
                string folder = "Resources/";
                if (!inResourcesDirectory)
                {
                    folder = null;
                }
                uri = new Uri(string.Format("pack://application:,,,/{0};Component/{1}{2}", _assemblyName, folder, resource), UriKind.Absolute);
            }
            return uri;
        }

        /// <summary>
        /// A conversion failure is logged and null is returned.
        /// </summary>
        public static ImageSource CreateImageSource(System.Drawing.Bitmap bitmap)
        {
            ObraNia.ImageToImageSourceConverter converter = new ObraNia.ImageToImageSourceConverter();
            ImageSource source = null;
            try
            {
                source = converter.Convert(bitmap, typeof(ImageSource), null, null) as ImageSource;
            }
            catch (Exception ex)
            {
                IntegralApplication.EventLogger.WriteEntry(ex);
            }
            return source;
        }

        /// <summary>
        /// Returns null for an empty resource or any conversion failure, without logging.
        /// </summary>
        public static ImageSource CreateImageSource(string resource)
        {
            Uri uri = GenerateResourceUri(resource);
            if (uri == null)
                return null;

            ImageSourceConverter converter = new ImageSourceConverter();
            try
            {
                return converter.ConvertFrom(uri) as ImageSource;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Loads the resource as a WPF ImageSource and converts it back to a System.Drawing image,
        /// giving null when the resource cannot be loaded.
        /// </summary>
        public static System.Drawing.Image CreateImage(string resource)
        {
            ImageSource source = CreateImageSource(resource);
            if (source != null)
            {
                ObraNia.ImageToImageSourceConverter converter = new ObraNia.ImageToImageSourceConverter();
                return converter.ConvertBack(source, typeof(System.Drawing.Image), null, null) as System.Drawing.Image;
            }
            return null;
        }

        /// <summary>
        /// Returns null when there is no current Application, and also before Main has added the
        /// key.
        /// </summary>
        public static IntegralApplication IntegralApplication
        {
            get
            {
                Application current = Application.Current;
                if (current != null)
                    return current.Properties[KEY_IntegralApp] as IntegralApplication;
                return null;
            }
        }

        /// <summary>
        /// Elevation is considered only when the USB device is present; without it the process
        /// always continues unelevated.
        /// </summary>
        private static bool ElevatePermissionsIfNeeded()
        {
            if (TestForLocalDsSrvConnection())
            {
                return CheckAndElevate();
            }
            return false;
        }

        /// <summary>
        /// Returns false when already elevated, so Main continues. Otherwise it starts the same
        /// executable with the runas verb, which needs UseShellExecute, and returns true. If the
        /// start throws, as when the user declines the UAC prompt, it returns false and this
        /// process carries on unelevated.
        /// </summary>
        private static bool CheckAndElevate()
        {
            if (IsRunAsAdmin())
                return false;

            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.UseShellExecute = true;
            startInfo.WorkingDirectory = Environment.CurrentDirectory;
            startInfo.FileName = Assembly.GetExecutingAssembly().Location;
            string[] commandLine = Environment.GetCommandLineArgs();
            // Element 0 of GetCommandLineArgs is the program path, so it is dropped; Math.Max
            // keeps the array length from going negative.
            string[] forwarded = new string[Math.Max(commandLine.Length - 1, 0)];
            for (int i = 1; i < commandLine.Length; i++)
                forwarded[i - 1] = QuoteArgument(commandLine[i]);
            startInfo.Arguments = string.Join(" ", forwarded);
            startInfo.Verb = "runas";
            try
            {
                Process.Start(startInfo);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Quotes one argument so the relaunched process parses it back unchanged under the usual
        /// Windows rules. Backslashes before a quote are doubled and the quote is escaped, and
        /// trailing backslashes are doubled because a closing quote follows. For example, say "hi"
        /// becomes "say \"hi\"", and C:\dir\ becomes "C:\dir\\".
        /// </summary>
        private static string QuoteArgument(string arg)
        {
            string escaped = System.Text.RegularExpressions.Regex.Replace(arg, @"(\\*)""", @"$1$1\""");
            escaped = System.Text.RegularExpressions.Regex.Replace(escaped, @"(\\+)$", "$1$1");
            return "\"" + escaped + "\"";
        }

        private static bool IsRunAsAdmin()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            // Under UAC a non-elevated administrator holds a filtered token, so this returns false
            // until the process is elevated.
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Enumerates every Plug and Play device through WMI and returns true when any DeviceID
        /// contains the VID/PID pair, formatted as four hex digits each and uppercased. A WMI
        /// connection failure throws into Main's catch, since this runs inside Main's try.
        /// </summary>
        public static bool TestForLocalDsSrvConnection()
        {
            string deviceId = string.Format("VID_{0:x4}&PID_{1:x4}", 4970, 541).ToUpperInvariant();
            ManagementScope scope = new ManagementScope("\\\\.\\root\\cimv2");
            scope.Connect();
            ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_PnPEntity");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
            ManagementObjectCollection devices = searcher.Get();
            foreach (ManagementObject device in devices)
            {
                string id = device["DeviceID"] as string;
                // Both strings are uppercase at this point, so the match does not depend on letter
                // case.
                if (id != null && id.ToUpper().Contains(deviceId))
                    return true;
            }
            return false;
        }
    }
}
