using System;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Security;
using System.Xml.Linq;
using System.Xml.Xsl;
using ObraNia.Sources;
using ObraNia.Sources.Core.TypedCollections;
using ObraNia.Sources.UI;
using System.Diagnostics;
using System.Threading;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Text;
// ObraNia.Sources.File would hide System.IO.File here.
using File = System.IO.File;

namespace Integral.Common.Persistence
{
    /// <summary>
    /// Local disk cache encapsulating all person ControlPoint settings.
    /// </summary>
    [DataContract(Name = "ControlPointSettings", Namespace = "http://schemas.vendor.example/2007/07/Persistence", IsReference = false)]
    [KnownType(typeof(IntegralSystem))]
    public sealed class LocalCache : IDisposable, IExtensibleDataObject
    {
        #region PublicProperties
        #region AutoSyncInterval
        /// <summary>
        /// Gets or sets the AutoSyncInterval
        /// </summary>
        [DataMember(Name = "AutoSyncInterval", IsRequired = false, Order = 20, EmitDefaultValue = false)]
        public int AutoSyncInterval { get; set; }
        #endregion
        #region AutoSyncLocation
        /// <summary>
        /// Gets or sets the AutoSyncLocation
        /// </summary>
        [DataMember(Name = "AutoSyncLocation", IsRequired = false, Order = 21, EmitDefaultValue = false)]
        public string AutoSyncLocation { get; set; }
        #endregion
        #endregion PublicProperties
        #region PrivateFields
        /// <summary>
        /// Current cache format version indicator
        /// </summary>
        [DataMember(Name = "Version", IsRequired = true, Order = 0)]
        private string _version = CURRENT_VERSION;
        
        /// <summary>
        /// The cached time format for the user.
        /// </summary>
        [DataMember(Name = "TimeFormat", IsRequired = true, Order = 1)]
        private ClientTimeFormat _timeFormat = ClientTimeFormat.Local;

        /// <summary>
        /// Systems the user has interacted with historically.
        /// </summary>
        [DataMember(Name = "Systems", IsRequired = false, Order = 2, EmitDefaultValue = false)]
        private DeferrableObservable<IIntegralSystem> _systems;

        /// <summary>
        /// Saved group layouts defined by the user
        /// </summary>
        [DataMember(Name = "Groups", IsRequired = false, Order = 3, EmitDefaultValue = false)]
        private ObservableCollection<RenderGroup> _renderGroups;

        /// <summary>
        /// Saved tours defined by the user
        /// </summary>
        [DataMember(Name = "Tours", IsRequired = false, Order = 4, EmitDefaultValue = false)]
        private ObservableCollection<Tour> _tours;

        /// <summary>
        /// Saved OSD formatting settings for video cameras
        /// </summary>
        [DataMember(Name = "OSDSettings", IsRequired = false, Order = 5, EmitDefaultValue = false)]
        private VideoOSDSettingsMap _osdSettings;

        /// <summary>
        /// Saved PTZ preset info
        /// </summary>
        [DataMember(Name = "NamedPtzPresets", IsRequired = false, Order = 6, EmitDefaultValue = false)]
        private NamedPtzPresetList _namePtzPresets;


        [DataMember(Name = "KBDSerialPort", IsRequired = false, Order = 7, EmitDefaultValue = false)]
        private string _kbdSerialPort = DefaultKBDSerialPort;

        /// <summary>
        /// Last chosen max bandwidth
        /// </summary>
        [DataMember(Name = "BandwidthValue", IsRequired = false, Order = 8, EmitDefaultValue = false)]
        private int _bandwidthValue = 0;

        /// <summary>
        /// Settings for the alarm popup feature.
        /// </summary>
        [DataMember(Name = "AlarmPopup", IsRequired = false, Order = 9, EmitDefaultValue = false)]
        private AlarmPopup _alarmPopup;

        /// <summary>
        /// Current language user is using
        /// </summary>
        [DataMember(Name = "CurrentLanguage", IsRequired = false, Order = 10, EmitDefaultValue = false)]
        private string _currLanguage = null;

        /// <summary>
        /// The directory where video snapshot jpegs are stored.
        /// </summary>
        [DataMember(Name = "JPEGSavePath", IsRequired = false, Order = 11, EmitDefaultValue = false)]
        private string _jpegSavePath = null;

        /// <summary>
        /// Jpeg output quality.
        /// </summary>
        [DataMember(Name = "JPEGQuality", IsRequired = false, Order = 12, EmitDefaultValue = false)]
        private int _jpegQuality = 0;
        
        /// <summary>
        /// The length of the manual recording in seconds.
        /// </summary>
        [DataMember(Name = "ManualRecordDuration", IsRequired = false, Order = 13, EmitDefaultValue = false)]
        private int _manualRecordDuration;

        /// <summary>
        /// The snapshot settings
        /// </summary>
        [DataMember(Name = "Snapshot", IsRequired = false, Order = 14, EmitDefaultValue = false)]
        private Snapshot _snapshot;

        /// <summary>
        /// The Setup Password
        /// </summary>
        [DataMember(Name = "SetupPasswordHash", IsRequired = false, Order = 15, EmitDefaultValue = false)]
        private string _setupPasswordHash;

        /// <summary>
        /// The configuration settings
        /// </summary>
        [DataMember(Name = "Configuration", IsRequired = false, Order = 16, EmitDefaultValue = false)]
        private Configuration _configuration;

        /// <summary>
        /// The export playback
        /// </summary>
        [DataMember(Name = "ExportInfo", IsRequired = false, Order = 17, EmitDefaultValue = false)]
        private ExportInfo _exportInfo;

        /// <summary>
        /// List of systems that were recently used (not a pin list)
        /// </summary>
        [DataMember(Name = "RecallList", IsRequired = false, Order = 18, EmitDefaultValue = false)]
        private ObservableCollection<IIntegralSystem> _recallList;

        /// <summary>
        /// Number of systems to store within the recall list
        /// </summary>
        [DataMember(Name = "RecallListCount", IsRequired = false, Order = 19, EmitDefaultValue = false)]
        private uint _recallListCount;


        /// <summary>
        /// The dragonfly settings
        /// </summary>
        [DataMember(Name = "DragonflySettings", IsRequired = false, Order = 22, EmitDefaultValue = false)]
        private DragonflySettings _dragonflySettings;
        #endregion
        #region PrivateConstants
        public const string CURRENT_VERSION = "1.2.0.0";
        /// <summary>
        /// The default serial port that the keyboard is connected to
        /// </summary>
        private const string DefaultKBDSerialPort = "COM1";
        private const uint MAX_RECALL_SYSTEMS = 50;
        #endregion PrivateConstants

        #region PublicMethods

        /// <summary>
        /// DataContractSerializer does not run constructors or field initializers, so this hook is
        /// the only place that sets defaults before saved members overwrite them; any member
        /// missing from the file keeps the value set here.
        /// </summary>
        [OnDeserializing]
        internal void OnDeserializingMethod(StreamingContext context)
        {
            // These defaults stand unless the file carries a value; because EmitDefaultValue drops
            // zero, a saved duration of 0 reads back as 1 and a saved count of 0 reads back as 5.
            ManualRecordDuration = 1;
            RecallListCount = 5;
            // Collections are created empty here so callers never see null when the file omits a
            // list.
            RecallList = new ObservableCollection<IIntegralSystem>();
            Snapshot = new Snapshot();
            Configurations = new Configuration();
            ExportInfo = new ExportInfo();
            Systems = new DeferrableObservable<IIntegralSystem>();
            Groups = new ObservableCollection<RenderGroup>();
            Tours = new ObservableCollection<Tour>();
            OSDSettings = new VideoOSDSettingsMap();
            NamedPtzPresets = new NamedPtzPresetList();
            AlarmPopup = new AlarmPopup();
            DragonflySettings = new DragonflySettings();
        }
        #endregion PublicMethods

        #region PrivateMethods
        private LocalCache()
        {
            // Shares the deserialization defaults so a fresh cache and a loaded one start from the
            // same state.
            OnDeserializingMethod(new StreamingContext());
        }

        #region GetValidXmlStringFromFile
        /// <summary>
        /// Determines if the cache file is valid XML where XXE is prevented and returns its contents
        /// </summary>
        /// <param name="filePath">Cache file you want to get text from</param>
        /// <returns>String value of the cache file or an empty string if unable to determine its safe</returns>
        public static string GetValidXmlStringFromFile(string filePath)
        {
            string validXml = string.Empty;

            // A missing file, an oversized file, an empty file and a rejected file all yield an
            // empty string, so callers cannot tell these cases apart.
            if (!File.Exists(filePath))
            {
                return string.Empty;
            }

            // check to make sure the file isn't too big
            var sizeInBytes = new FileInfo(filePath).Length;

            // Limit is 5 MB, that is 5 * 1024 * 1024 = 5,242,880 bytes; anything larger is not
            // read at all.
            if (sizeInBytes > (1024 * 1024 * 5))
            {
                return string.Empty;
            }
            validXml = File.ReadAllText(filePath, Encoding.UTF8);

            // make sure we have a string to work with
            if (string.IsNullOrEmpty(validXml))
            {
                return string.Empty;
            }

            // upper case the string for easier comparisons
            string upperCaseXml = validXml.ToUpper();

            // remove line breaks and spaces
            upperCaseXml = Regex.Replace(upperCaseXml, @"\s+", string.Empty);

            //reject any doctype definitions
            if (upperCaseXml.Contains("!DOCTYPE"))
            {
                return string.Empty;
            }

            //reject any entity definitions
            if (upperCaseXml.Contains("!ENTITY"))
            {
                return string.Empty;
            }

            //reject any element definitions
            if (upperCaseXml.Contains("!ELEMENT"))
            {
                return string.Empty;
            }


            
            return validXml;

        }
        #endregion


        /// <summary>
        /// Handles the generic file path determination logic for the user.
        /// </summary>
        private static string _defaultFilePath;

        /// <summary>
        /// Attempts to load data from the file system and hydrate the
        /// <see cref="Instance"/> property with history and settings.
        /// </summary>
        /// <returns>True if the cache was successfully loaded, false otherwise.
        /// In the case where the cache file does not exist, a new instance is
        /// created by default and the method returns true.
        /// <seealso cref="LocalCache.Instance"/></returns>
        public static bool Load()
        {

            // The sync file is tried first; after a good load it is deleted and its contents saved
            // to the main file, so the sync copy is applied once.
            Trace.WriteLine(string.Format("Attempting to load from temp path: {0}", FileSyncPath), "LocalCache");

            if (File.Exists(FileSyncPath) && LoadFromTempPath(FileSyncPath))
            {
                return true;
            }

			Trace.WriteLine(string.Format("Attempting to load from: {0}", FileName), "LocalCache");
			// The main file is loaded in place and not rewritten here.
			if (File.Exists(FileName) && Load(FileName))
            {
                return true;
            }

	        Trace.WriteLine(string.Format("Attempting to load from old path: {0}", OldFilePath), "LocalCache");

			// The file under the old "Integral" folder is migrated like the sync file: on success
			// it is deleted and the cache is saved to the new location.
			if(File.Exists(OldFilePath) && LoadFromTempPath(OldFilePath))
			{
				return true;
			}

            Trace.WriteLine(string.Format("Attempting to load from shared: {0}", SharedFilePath), "LocalCache");

            // The shared machine-wide file is the last source before falling back to defaults.
            if (File.Exists(SharedFilePath) && Load(SharedFilePath))
            {
                return true;
            }
            
            Trace.WriteLine(string.Format("Could not load from any path so creating new cache"), "LocalCache");

            // With no readable file at any path, defaults are written at once, so this method
            // always returns true.
            _instance = new LocalCache();
            _instance.Save();

            return true;
        }

        private static bool LoadFromTempPath(string tempPath)
        {
            bool result = Load(tempPath);

            if (!result)
            {
                return false;
            }

            // Deletion happens only after a successful load, so a source that fails to load is
            // left for Load(string) to rename.
            if (File.Exists(tempPath))
            {
                File.Delete(tempPath);
            }

            // Saving writes to FileName, so the migrated contents end up at the main path.
            Instance.Save();

            return true;
        }

        /// <summary>
        /// Loads the <see cref="SharedSettings"/> file from the file system
        /// and updates <see cref="Instance"/> if loaded successfully.
        /// </summary>
        /// <returns>True is settings are successfully loaded, false otherwise.</returns>
        public static bool LoadSharedSettings()
        {
            // On success this replaces Instance outright, so any unsaved changes in the current
            // instance are lost.
            return Load(SharedFilePath);
        }
        /// <summary>
        /// Attempts to load a <see cref="LocalCache"/> instance from disk.
        /// </summary>
        /// <param name="path">fully qualified path to <see cref="LocalCache"/> xml file.</param>
        /// <returns>True if the local cache has succssfully loaded, false otherwise.</returns>
        private static bool Load(string path)
        {
            DataContractSerializer serializer = new DataContractSerializer(typeof(LocalCache));

            try
            {
                try
                {
                    _instance = LoadInternal(path, serializer);
                    // A null result means the root did not deserialize as a LocalCache; that
                    // counts as failure without renaming the file.
                    return _instance != null;
                }
                catch (Exception)
                {
                    try
                    {
                        // Renaming to ".broken" keeps a failed file from being retried on the next
                        // start, while its data stays on disk; a failed rename is ignored and the
                        // original exception is rethrown.
                        File.Move(path, path + ".broken");
                    }
                    catch (IOException) { }
                    catch (UnauthorizedAccessException) { }
                    // Rethrown so the outer handlers below log it by exception type; every failure
                    // still ends with false.
                    throw;
                }
            }
            catch (SerializationException ex)
            {
                Trace.WriteLine(string.Format("Failed to deserialize cache file: {0} - {1}", path, ex.Message));
            }
            catch (FileNotFoundException ex)
            {
                Trace.WriteLine(string.Format("Cache file not found at: {0}", ex.FileName));
            }
            catch (SecurityException ex)
            {
                Trace.WriteLine(string.Format("Cannot read cache file, access denied: {0} - {1}", path, ex.Message));
            }
            catch (XsltException ex)
            {
                Trace.WriteLine(string.Format("Failed to upgrade cache file to version {0}: {1} - {2}",
                    CURRENT_VERSION, path, ex));
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("Failed to read in cache file: {0} - {1}", path, ex));
            }

            return false;
        }

        private static LocalCache LoadInternal(string path, XmlObjectSerializer serializer)
        {
            // The upgrader supplies the reader, so older file versions are read through it before
            // deserialization; failures from it surface as XsltException.
            using (var xmlReader = LocalCacheUpgrader.Load(path))
                return serializer.ReadObject(xmlReader) as LocalCache;
        }

        /// <summary>
        /// Writes the current contents of the cache to disk at the default location.
        /// </summary>
        public void Save()
        {
            Save(FileName);
        }

        /// <summary>
        /// While alive, this makes the current thread a foreground thread so the runtime does not
        /// end the process mid-write; Dispose restores the earlier background state.
        /// </summary>
        sealed class NoShutdown : IDisposable
        {
            public NoShutdown()
            {
                // Note: Trying also to prevent the process from shutting down
                // and disposing this instance. This call doesn't work when the
                // process signals Windows for shutdown. It only works as a
                // last resort when any thread is blocking the shutdown
                // indefinitely.
                Thread current = Thread.CurrentThread;
                bool wasBackgroundThread = current.IsBackground;
                current.IsBackground = false;
                DisposeAction = delegate
                {
                    // Captures the thread created in the constructor, so disposing from another
                    // thread restores the original thread rather than the caller.
                    current.IsBackground = wasBackgroundThread;
                };
            }

            public Action DisposeAction
            {
                get; set;
            }

            public void Dispose()
            {
                DisposeAction();
            }
        }

        /// <summary>
        /// Writes this cache to a file.
        /// </summary>
        /// <param name="file">File to write cache to.</param>
        /// <seealso cref="Save()"/>
        public void Save(string file)
        {
            // Locking on the instance serialises concurrent saves of the same cache, though others
            // that lock this object can block here too.
            lock (this)
            {
                try
                {
                    // Note: This is an effort to prevent corrupting the
                    // cache file at the target location. It should be true
                    // that the caller already has that coverage. Using the
                    // more extreme measure here to guarantee it. The
                    // drawback is that logging writes to the log file from
                    // here (upon catching an exception below) will deadlock.
                    
                    using (new NoShutdown())
                    {
                        string dir = Path.GetDirectoryName(file);

                        if (!Directory.Exists(dir))
                        {
                            // Creates the target folder first so the copy below does not fail on
                            // first run.
                            Directory.CreateDirectory(dir);
                        }

                        // Writes go to a temporary file first and are copied over the target only
                        // once complete, so a failed write leaves the existing cache intact.
                        string tempFile = Path.GetTempFileName();

                        using (FileStream fileStream = new FileStream(tempFile, FileMode.Create))
                        using (MemoryStream memStream = new MemoryStream())
                        {
                            DataContractSerializer serializer =
                                new DataContractSerializer(typeof(LocalCache));

                            // Serialising to memory and reloading through XDocument re-emits the
                            // XML with indentation before it reaches the file.
                            serializer.WriteObject(memStream, this);

                            memStream.Seek(0, SeekOrigin.Begin);

                            XDocument doc = XDocument.Load(memStream);

                            doc.Save(fileStream, SaveOptions.None);
                        }

                        // Overwrites the target; if the copy throws, the temporary file is not
                        // deleted.
                        File.Copy(tempFile, file, true);
                        File.Delete(tempFile);
                    }
                }
                catch (Exception ex)
                {
                    // All save errors are swallowed and only traced, so callers never learn that a
                    // save failed.
                    Trace.WriteLine(string.Format("Failed to write cache file to: {0} - {1}", file, ex));
                }
            }
        }
        #endregion PrivateMethods

        #region IExtensibleDataObject Members
        /// <summary>
        /// Keeps unknown elements read from newer files so they are written back on save instead of
        /// dropped.
        /// </summary>
        ExtensionDataObject IExtensibleDataObject.ExtensionData { get; set; }
        #endregion

        #region IDispose members

        /// <summary>
        /// Disposing saves to the default path rather than releasing resources.
        /// </summary>
        public void Dispose()
        {
            Save();
        }

        #endregion
        #region ControlPointProperties
        #region Instance
        public static LocalCache Instance
        {
            get
            {
                // Not thread-safe: two threads can each create a new instance. This getter never
                // loads from disk; the loaded instance comes from Load.
                if (_instance == null)
                {
                    if (SharedSettings.IsEnabled)
                    {
                        SharedSettings.LoadSharedSettings();
                    }
                    _instance = new LocalCache();
                }

                return _instance;
            }
        }

        private static LocalCache _instance;
        #endregion
        #region RecallListCount

        /// <summary>
        ///  Gets/Sets the RecallSystemCount value.
        /// </summary>
        public uint RecallListCount
        {
            get { return _recallListCount; }
            set
            {
                // Values above 50 are clamped to MAX_RECALL_SYSTEMS, so 80 is stored as 50.
                if (value > MAX_RECALL_SYSTEMS)
                    value = MAX_RECALL_SYSTEMS;
                _recallListCount = value;
            }
        }

        #endregion
        #region RecallList

        /// <summary>
        /// Gets the RecallList value.
        /// </summary>
        public ObservableCollection<IIntegralSystem> RecallList
        {
            get { return _recallList; }
            private set { _recallList = value; }
        }

        #endregion
        #region JPEGQuality
        public int JPEGQuality
        {
            get { return _jpegQuality; }
            set { _jpegQuality = value; }
        }
        #endregion

        #region SetupPasswordHash

        /// <summary>
        ///  Gets/Sets the SetupPasswordHash value.
        /// </summary>
        public string SetupPasswordHash
        {
            get { return _setupPasswordHash; }
            set { _setupPasswordHash = value; }
        }
        #endregion

        #region ManualRecordingLength
        public int ManualRecordDuration
        {
            get { return _manualRecordDuration; }
            set { _manualRecordDuration = value; }
        }
        #endregion
        #region JPEGSavePath
        public string JPEGSavePath
        {
            get { return _jpegSavePath; }
            set { _jpegSavePath = value; }
        }
        #endregion
        #region Snapshot
        public Snapshot Snapshot
        {
            get { return _snapshot; }
            private set { _snapshot = value; }
        }
        #endregion
        #region Configurations
        /// <summary>
        /// The configuration settings
        /// </summary>
        public Configuration Configurations
        {
            get { return _configuration; }
            private set { _configuration = value; }
        }
        #endregion
        #region ExportInfo
        /// <summary>
        /// What playback the export is being implemented on
        /// </summary>
        public ExportInfo ExportInfo
        {
            get { return _exportInfo; }
            private set { _exportInfo = value; }
        }
        #endregion

        #region DragonflySettings

        /// <summary>
        /// The dragonfly settings
        /// </summary>
        public DragonflySettings DragonflySettings
        {
            get { return _dragonflySettings; }
            private set { _dragonflySettings = value; }
        }

        #endregion


        #region Version
        public string Version
        {
            get { return _version; }
        }
        #endregion
        #region TimeFormat
        public ClientTimeFormat TimeFormat
        {
            get { return _timeFormat; }
            set { _timeFormat = value; }
        }
        #endregion
        #region Systems
        public DeferrableObservable<IIntegralSystem> Systems
        {
            get { return _systems; }
            private set { _systems = value; }
        }
        #endregion
        #region Groups
        public ObservableCollection<RenderGroup> Groups
        {
            get { return _renderGroups; }
            private set { _renderGroups = value; }
        }
        #endregion
        #region Tours
        public ObservableCollection<Tour> Tours
        {
            get { return _tours; }
            private set { _tours = value; }
        }
        #endregion
        #region OSDSettings
        public VideoOSDSettingsMap OSDSettings
        {
            get { return _osdSettings; }
            private set { _osdSettings = value; }
        }
        #endregion
        #region NamedPtzPresets
        public NamedPtzPresetList NamedPtzPresets
        {
            get { return _namePtzPresets; }
            private set { _namePtzPresets = value; }
        }
        #endregion

        #region KBDSerialPort
        public string KBDSerialPort
        {
            get
            {
                // A null or empty port falls back to "COM1" and stores it, so the getter never
                // returns empty.
                if (string.IsNullOrEmpty(_kbdSerialPort))
                {
                    _kbdSerialPort = DefaultKBDSerialPort;
                }
                return _kbdSerialPort;
            }
            set
            {
                _kbdSerialPort = value;
            }
        }
        #endregion
        #region BandwidthValue
        public int BandwidthValue
        {
            get { return _bandwidthValue; }
            set { _bandwidthValue = value; }
        }
        #endregion


        #region AlarmPopup properties

        /// <summary>
        /// Gets or sets the AlarmPopup.  This is how you drive enabled status, and persistence values.
        /// </summary>
        public IAlarmPopup AlarmPopup
        {
            get { return _alarmPopup; }
            // An IAlarmPopup that is not an AlarmPopup becomes null here.
            private set { _alarmPopup = value as AlarmPopup; }
        }
        #endregion

        #region CurrentLanguage
        /// <summary>
        /// Get/Set the user's language of choice.  If Null, then will use the Thread.CurrentThread.CurrentUICulture
        /// </summary>
        public string CurrentLanguage
        {
            get { return _currLanguage; }
            set { _currLanguage = value; }
        }

        /// <summary>
        /// Get the Culture associated with the CurrentLanugage
        /// </summary>
        public CultureInfo CurrentCulture
        {
            get
            {
                //CultureInfo needs to throw an exception when creating with an unknown culture name.
                //Without this, MouseMap tests fail when running on non-English cultures.
                if (!string.IsNullOrEmpty(_currLanguage))
                {
                    try
                    {
                        // An unknown culture name throws here; the empty catch then falls back to
                        // the UI culture of the current thread.
                        return new CultureInfo(_currLanguage);
                    }
                    catch
                    {

                    }
                }
                return Thread.CurrentThread.CurrentUICulture;
            }
        }
        #endregion

        #region SharedFilePath
        private const string _defaultFileName = "ControlPointCache.xml";

        public static readonly string SharedFilePath = System.IO.Path.Combine(System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Dranetia"), _defaultFileName);
		#endregion

		#region CustomApplicationData
		/// <summary>
		/// Can be replaced through CustomApplicationData, which moves the old, main and sync paths,
		/// but not SharedFilePath, which is fixed at startup.
		/// </summary>
		private static string _customApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
		
        public static string OldFilePath
        {
	        get { return Path.Combine(Path.Combine(_customApplicationData, "Integral"), _defaultFileName); }
        }

        public static string FilePath
        {
	        get { return Path.Combine(Path.Combine(_customApplicationData, "Dranetia"), _defaultFileName); }
        }

        public static string FileSyncPath
        {
            get { return Path.Combine(Path.Combine(_customApplicationData, "Dranetia"), "ControlPointCache.sync.xml"); }
        }

        public static string CustomApplicationData
        {
	        get { return _customApplicationData; }
	        set { _customApplicationData = value; }
        }
        #endregion
        #region FileName

        /// <summary>
        /// Gets the default disk file to write laoding and wriing 
        /// <see cref="LocalCache"/> settings to.
        /// </summary>
        public static string FileName
        {
            get
            {
                
                try
                {
                  // Each call creates the folder if needed; on failure the last cached path is
                  // returned, which is null if no call has succeeded yet.
                  _defaultFilePath = Path.GetDirectoryName(FilePath);
                  if (!Directory.Exists(_defaultFilePath))
                  {
                      Directory.CreateDirectory(_defaultFilePath);
                  }
                
                    _defaultFilePath =  FilePath;
                } catch ( Exception e )
                {
                    Trace.WriteLine(string.Format("Falied to determine cache file path! - {0}", e));
                }

                return _defaultFilePath;
            }
        }

        #endregion
        #region SharedSettings

        public static SharedCache SharedSettings
        {
            get { return _sharedCache; }
        }

        private static readonly SharedCache _sharedCache = new SharedCache();
        #endregion

        #endregion ControlPointProperties
    }
}
