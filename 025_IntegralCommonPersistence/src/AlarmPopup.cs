using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Integral.Common.Persistence
{
    /// <summary>
    /// Settings of the alarm popup: whether it is on, how it is shown, which alarm kinds it lists,
    /// its columns, and where alarm snapshots go by FTP. Every setting is written out, so a value
    /// equal to a default still reads back as saved.
    /// </summary>
    [DataContract(Name = "AlarmPopup", Namespace = "http://schemas.vendor.example/2007/07/Persistence", IsReference = false)]
    public sealed class AlarmPopup : IAlarmPopup, IExtensibleDataObject
    {
        /// <summary>
        /// Used by SetDefaults, both for new objects and for files without MaxAlarmsInList.
        /// </summary>
        private const int DefaultMaxAlarmsInList = 100;

        /// <summary>
        /// Members are optional. One missing from the file keeps its SetDefaults value, or false
        /// for a boolean that SetDefaults does not set.
        /// </summary>
        [DataMember(Name = "AutoClearSystemAlarms", Order = 0, IsRequired = false)]
        private bool _autoClearSystemAlarms;
        [DataMember(Name = "IsEnabled", Order = 1, IsRequired = false)]
        private bool _isEnabled;
        [DataMember(Name = "AllowUniqueSystemConfig", Order = 2, IsRequired = false)]
        private bool _allowUniqueSystemConfig;
        [DataMember(Name = "DisplayOption", Order = 3, IsRequired = false)]
        private AlarmPopupDisplayOption _displayOption;
        [DataMember(Name = "MaxAlarmsInList", Order = 4, IsRequired = false)]
        private int _maxAlarmsInList;
        [DataMember(Name = "JPEGExportEnabled", Order = 5, IsRequired = false)]
        private bool _jpegExportEnabled;
        [DataMember(Name = "ShowAnalyticAlarms", Order = 6, IsRequired = false)]
        private bool _showAnalyticAlarms;
        [DataMember(Name = "ShowMotionAlarms", Order = 7, IsRequired = false)]
        private bool _showMotionAlarms;
        [DataMember(Name = "ShowSerialAlarms", Order = 8, IsRequired = false)]
        private bool _showSerialAlarms;
        [DataMember(Name = "ShowTriggerAlarms", Order = 9, IsRequired = false)]
        private bool _showTriggerAlarms;
        [DataMember(Name = "ShowVideoLossAlarms", Order = 10, IsRequired = false)]
        private bool _showVideoLossAlarms;
        [DataMember(Name = "ShowZoneAlarms", Order = 11, IsRequired = false)]
        private bool _showZoneAlarms;
        [DataMember(Name = "ShowDsErrorAlarms", Order = 12, IsRequired = false)]
        private bool _showDsErrorAlarms;
        [DataMember(Name = "ShowManualRecAlarms", Order = 13, IsRequired = false)]
        private bool _showManualRecAlarms;
        [DataMember(Name = "ShowHardAlarms", Order = 14, IsRequired = false)]
        private bool _showHardAlarms;
        [DataMember(Name = "ShowSoftAlarms", Order = 15, IsRequired = false)]
        private bool _showSoftAlarms;
        [DataMember(Name = "AllowClearAll", Order = 16, IsRequired = false)]
        private bool _allowClearAll;
        [DataMember(Name = "AllowPause", Order = 17, IsRequired = false)]
        private bool _allowPause;
        [DataMember(Name = "UseFTP", Order = 18, IsRequired = false)]
        private bool _useFtp;
        [DataMember(Name = "FTPUsername", Order = 19, IsRequired = false)]
        private string _ftpUsername;
        [DataMember(Name = "FTPPassword", Order = 20, IsRequired = false)]
        private string _ftpPassword;
        [DataMember(Name = "FTPURL", Order = 21, IsRequired = false)]
        private string _ftpUrl;
        [DataMember(Name = "HasPauseTimeout", Order = 22, IsRequired = false)]
        private bool _hasPauseTimeout;
        /// <summary>
        /// A file without ColumnOrder or HiddenColumns leaves the empty list set by SetDefaults.
        /// </summary>
        [DataMember(Name = "ColumnOrder", Order = 23, IsRequired = false)]
        private List<string> _columnOrder;
        [DataMember(Name = "HiddenColumns", Order = 24, IsRequired = false)]
        private List<string> _hiddenColumns;

        public event PropertyChangedEventHandler PropertyChanged;

        public AlarmPopup()
        {
            // Same defaults as a load, so a new popup matches one read from a file that lacks
            // every setting.
            SetDefaults();
        }

        /// <summary>
        /// DataContractSerializer runs no constructor; settings missing from the file keep these.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            // Runs before any member is read, so members present in the file overwrite these
            // values.
            SetDefaults();
        }

        private void SetDefaults()
        {
            // Booleans not listed here stay false. The popup starts off, with no FTP, pause, pause
            // timeout, clear-all, JPEG export, auto-clear or per-system settings.
            _displayOption = AlarmPopupDisplayOption.ManualDisplay;
            _maxAlarmsInList = DefaultMaxAlarmsInList;
            _showAnalyticAlarms = true;
            _showMotionAlarms = true;
            _showSerialAlarms = true;
            _showTriggerAlarms = true;
            _showVideoLossAlarms = true;
            _showZoneAlarms = true;
            _showDsErrorAlarms = true;
            _showManualRecAlarms = true;
            _showHardAlarms = true;
            _showSoftAlarms = true;
            _columnOrder = new List<string>();
            _hiddenColumns = new List<string>();
        }

        public bool AutoClearSystemAlarms
        {
            get { return _autoClearSystemAlarms; }
            // Every setter raises PropertyChanged, even when the value is unchanged.
            set { _autoClearSystemAlarms = value; OnPropertyChanged("AutoClearSystemAlarms"); }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; OnPropertyChanged("IsEnabled"); }
        }

        public bool AllowUniqueSystemConfig
        {
            get { return _allowUniqueSystemConfig; }
            set { _allowUniqueSystemConfig = value; OnPropertyChanged("AllowUniqueSystemConfig"); }
        }

        public AlarmPopupDisplayOption DisplayOption
        {
            get { return _displayOption; }
            set { _displayOption = value; OnPropertyChanged("DisplayOption"); }
        }

        public int MaxAlarmsInList
        {
            get { return _maxAlarmsInList; }
            set { _maxAlarmsInList = value; OnPropertyChanged("MaxAlarmsInList"); }
        }

        public bool JPEGExportEnabled
        {
            get { return _jpegExportEnabled; }
            set { _jpegExportEnabled = value; OnPropertyChanged("JPEGExportEnabled"); }
        }

        public bool ShowAnalyticAlarms
        {
            get { return _showAnalyticAlarms; }
            set { _showAnalyticAlarms = value; OnPropertyChanged("ShowAnalyticAlarms"); }
        }

        public bool ShowMotionAlarms
        {
            get { return _showMotionAlarms; }
            set { _showMotionAlarms = value; OnPropertyChanged("ShowMotionAlarms"); }
        }

        public bool ShowSerialAlarms
        {
            get { return _showSerialAlarms; }
            set { _showSerialAlarms = value; OnPropertyChanged("ShowSerialAlarms"); }
        }

        public bool ShowTriggerAlarms
        {
            get { return _showTriggerAlarms; }
            set { _showTriggerAlarms = value; OnPropertyChanged("ShowTriggerAlarms"); }
        }

        public bool ShowVideoLossAlarms
        {
            get { return _showVideoLossAlarms; }
            set { _showVideoLossAlarms = value; OnPropertyChanged("ShowVideoLossAlarms"); }
        }

        public bool ShowZoneAlarms
        {
            get { return _showZoneAlarms; }
            set { _showZoneAlarms = value; OnPropertyChanged("ShowZoneAlarms"); }
        }

        public bool ShowDsErrorAlarms
        {
            get { return _showDsErrorAlarms; }
            set { _showDsErrorAlarms = value; OnPropertyChanged("ShowDsErrorAlarms"); }
        }

        public bool ShowManualRecAlarms
        {
            get { return _showManualRecAlarms; }
            set { _showManualRecAlarms = value; OnPropertyChanged("ShowManualRecAlarms"); }
        }

        public bool ShowHardAlarms
        {
            get { return _showHardAlarms; }
            set { _showHardAlarms = value; OnPropertyChanged("ShowHardAlarms"); }
        }

        public bool ShowSoftAlarms
        {
            get { return _showSoftAlarms; }
            set { _showSoftAlarms = value; OnPropertyChanged("ShowSoftAlarms"); }
        }

        public bool AllowClearAll
        {
            get { return _allowClearAll; }
            set { _allowClearAll = value; OnPropertyChanged("AllowClearAll"); }
        }

        public bool AllowPause
        {
            get { return _allowPause; }
            set { _allowPause = value; OnPropertyChanged("AllowPause"); }
        }

        public bool UseFTP
        {
            get { return _useFtp; }
            set { _useFtp = value; OnPropertyChanged("UseFTP"); }
        }

        public string FTPUsername
        {
            get { return _ftpUsername; }
            set { _ftpUsername = value; OnPropertyChanged("FTPUsername"); }
        }

        public string FTPPassword
        {
            get { return _ftpPassword; }
            set { _ftpPassword = value; OnPropertyChanged("FTPPassword"); }
        }

        public string FTPURL
        {
            get { return _ftpUrl; }
            set { _ftpUrl = value; OnPropertyChanged("FTPURL"); }
        }

        public bool HasPauseTimeout
        {
            get { return _hasPauseTimeout; }
            set { _hasPauseTimeout = value; OnPropertyChanged("HasPauseTimeout"); }
        }

        /// <summary>
        /// The popup shows a per-system alarm column only when it is on and systems may each
        /// have their own alarm settings.
        /// </summary>
        public bool IsUniqueSystemAlarm
        {
            // Derived and not saved. OnPropertyChanged raises a change for it whenever either
            // input changes.
            get { return _isEnabled && _allowUniqueSystemConfig; }
        }

        /// <summary>
        /// No setter. Editing the list in place raises no PropertyChanged, and neither does
        /// HiddenColumns.
        /// </summary>
        public List<string> ColumnOrder
        {
            get { return _columnOrder; }
        }

        public List<string> HiddenColumns
        {
            get { return _hiddenColumns; }
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
            // Raised after the input's own event, so listeners of the derived value already see
            // the new input.
            if (propertyName == "IsEnabled" || propertyName == "AllowUniqueSystemConfig")
            {
                // Read again, because a handler of the first event may have subscribed or
                // unsubscribed.
                handler = PropertyChanged;
                if (handler != null)
                    handler(this, new PropertyChangedEventArgs("IsUniqueSystemAlarm"));
            }
        }

        /// <summary>
        /// Keeps elements this class does not know, so a load followed by a save keeps them.
        /// </summary>
        ExtensionDataObject IExtensibleDataObject.ExtensionData { get; set; }
    }
}
