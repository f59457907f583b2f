using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using Integral.Common.Persistence.XmlConfig;

namespace Integral.Common.Persistence
{
    /// <summary>
    /// The settings file shared between clients: where it is and whether it is used. Changes made
    /// through <see cref="Create"/> stay pending until <see cref="Save"/> keeps them or
    /// <see cref="Cancel"/> drops them. The kept choice is stored beside the local cache.
    /// </summary>
    [DataContract(Name = "SharedCache", Namespace = "http://schemas.vendor.example/2007/07/Persistence")]
    public sealed class SharedCache
    {
        private const string SettingsFileName = "SharedCache.xml";

        [DataMember(Name = "SharedCachePath", Order = 0, IsRequired = false, EmitDefaultValue = false)]
        private string _sharedCachePath;
        [DataMember(Name = "IsEnabled", Order = 1, IsRequired = false, EmitDefaultValue = false)]
        private bool _isEnabled;

        private bool _loaded;
        private string _pendingPath;
        private bool _pendingEnabled;

        public bool HasUnsavedChanges { get; private set; }

        public string SharedCachePath
        {
            get
            {
                if (HasUnsavedChanges)
                    return _pendingPath;
                EnsureLoaded();
                return _sharedCachePath;
            }
        }

        public bool IsEnabled
        {
            get
            {
                if (HasUnsavedChanges)
                    return _pendingEnabled;
                EnsureLoaded();
                return _isEnabled;
            }
        }

        private static string SettingsFilePath
        {
            get { return Path.Combine(Path.GetDirectoryName(LocalCache.FilePath), SettingsFileName); }
        }

        /// <summary>
        /// Sets the shared file and whether it is used, pending until saved.
        /// </summary>
        public void Create(string sharedCachePath, bool isEnabled)
        {
            _pendingPath = sharedCachePath;
            _pendingEnabled = isEnabled;
            HasUnsavedChanges = true;
        }

        public void Save()
        {
            if (!HasUnsavedChanges)
                return;

            _sharedCachePath = _pendingPath;
            _isEnabled = _pendingEnabled;
            HasUnsavedChanges = false;
            _loaded = true;

            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(SettingsFilePath));
                using (FileStream stream = new FileStream(SettingsFilePath, FileMode.Create))
                    new DataContractSerializer(typeof(SharedCache)).WriteObject(stream, this);
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(string.Format("Failed to write shared settings to: {0} - {1}", SettingsFilePath, ex), "SharedCache");
            }
        }

        public void Cancel()
        {
            _pendingPath = null;
            _pendingEnabled = false;
            HasUnsavedChanges = false;
        }

        /// <summary>
        /// Merges the shared file into the local cache, the shared values winning, and leaves the
        /// result at <see cref="LocalCache.FileSyncPath"/>, which the next
        /// <see cref="LocalCache.Load()"/> applies once.
        /// </summary>
        /// <returns>True when a merged file was written.</returns>
        public bool LoadSharedSettings()
        {
            string shared = SharedCachePath;
            if (!IsEnabled || string.IsNullOrEmpty(shared) || !File.Exists(shared) || !File.Exists(LocalCache.FileName))
                return false;

            XmlManip.CombineTwoCacheFiles(shared, LocalCache.FileName, LocalCache.FileSyncPath, XmlManip.ActionOption.Merge);
            return File.Exists(LocalCache.FileSyncPath);
        }

        private void EnsureLoaded()
        {
            if (_loaded)
                return;
            _loaded = true;

            if (!File.Exists(SettingsFilePath))
                return;
            try
            {
                using (FileStream stream = File.OpenRead(SettingsFilePath))
                {
                    SharedCache saved = (SharedCache)new DataContractSerializer(typeof(SharedCache)).ReadObject(stream);
                    _sharedCachePath = saved._sharedCachePath;
                    _isEnabled = saved._isEnabled;
                }
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(string.Format("Failed to read shared settings from: {0} - {1}", SettingsFilePath, ex), "SharedCache");
            }
        }
    }
}
