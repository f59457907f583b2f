using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Integral.Common.Password;
using ObraNia.Sources;

namespace Integral.Common.Persistence
{
    /// <summary>
    /// A system the user keeps in the local cache: where it is, how to log in, and its live
    /// connection state. Element names and order follow the system entries the client writes
    /// into the cache XML itself (Name, Autoconnect, IpAddress, TdPort, DvrPort, SystemType,
    /// Username, Password). The password is kept encrypted; the live state is not saved.
    /// </summary>
    [DataContract(Name = "System", Namespace = "http://schemas.vendor.example/2007/07/Persistence", IsReference = false)]
    public class IntegralSystem : IIntegralSystem, IExtensibleDataObject
    {
        /// <summary>
        /// Default recorder port for a new entry, and for a file read without a DvrPort element.
        /// </summary>
        private const int DefaultDvrPort = 18772;
        /// <summary>
        /// -1 means the entry has no transaction-data port.
        /// </summary>
        private const int NoTdPort = -1;

        [DataMember(Name = "Name", Order = 0, IsRequired = false, EmitDefaultValue = false)]
        private string _name;
        [DataMember(Name = "Autoconnect", Order = 1, IsRequired = false, EmitDefaultValue = false)]
        private bool _autoConnect;
        [DataMember(Name = "IpAddress", Order = 2, IsRequired = false, EmitDefaultValue = false)]
        private string _ipAddress;
        /// <summary>
        /// Written even at their values: with EmitDefaultValue = false, a port of 0 or the enum's
        /// zero value would be left out. On read it would then come back as the SetDefaults value
        /// instead.
        /// </summary>
        [DataMember(Name = "TdPort", Order = 3, IsRequired = false)]
        private int _tdPort;
        [DataMember(Name = "DvrPort", Order = 4, IsRequired = false)]
        private int _dvrPort;
        [DataMember(Name = "SystemType", Order = 5, IsRequired = false)]
        private SystemType _systemType;
        [DataMember(Name = "Username", Order = 6, IsRequired = false, EmitDefaultValue = false)]
        private string _username;
        /// <summary>
        /// Holds only the base64 ciphertext produced by PasswordUtility, never the plain password.
        /// </summary>
        [DataMember(Name = "Password", Order = 7, IsRequired = false, EmitDefaultValue = false)]
        private string _encryptedPassword;
        [DataMember(Name = "IsDvrSystem", Order = 8, IsRequired = false, EmitDefaultValue = false)]
        private bool _isDvrSystem;
        [DataMember(Name = "IsTdSystem", Order = 9, IsRequired = false, EmitDefaultValue = false)]
        private bool _isTdSystem;
        [DataMember(Name = "SQLPort", Order = 10, IsRequired = false, EmitDefaultValue = false)]
        private string _sqlPort;
        [DataMember(Name = "ServerVersion", Order = 11, IsRequired = false, EmitDefaultValue = false)]
        private string _serverVersion;
        [DataMember(Name = "Description", Order = 12, IsRequired = false, EmitDefaultValue = false)]
        private string _description;
        [DataMember(Name = "Favorite", Order = 13, IsRequired = false, EmitDefaultValue = false)]
        private bool _favorite;
        [DataMember(Name = "AlarmPopupEnabled", Order = 14, IsRequired = false, EmitDefaultValue = false)]
        private bool _alarmPopup;
        [DataMember(Name = "LogicalGrouping", Order = 15, IsRequired = false, EmitDefaultValue = false)]
        private string _logicalGrouping;
        [DataMember(Name = "LastConnected", Order = 16, IsRequired = false, EmitDefaultValue = false)]
        private string _lastConnected;
        [DataMember(Name = "Location", Order = 17, IsRequired = false, EmitDefaultValue = false)]
        private string _location;
        [DataMember(Name = "BranchNumber", Order = 18, IsRequired = false, EmitDefaultValue = false)]
        private string _branchNumber;
        [DataMember(Name = "UseWindowsAuth", Order = 19, IsRequired = false, EmitDefaultValue = false)]
        private bool _useWindowsAuth;
        /// <summary>
        /// Left out of the file when null. When absent on read, the empty dictionary from
        /// SetDefaults stays.
        /// </summary>
        [DataMember(Name = "AlarmEventIDs", Order = 20, IsRequired = false, EmitDefaultValue = false)]
        private Dictionary<string, List<string>> _alarmEventIDs;
        [DataMember(Name = "AddedFieldValues", Order = 21, IsRequired = false, EmitDefaultValue = false)]
        private Dictionary<Guid, string> _addedFieldValues;

        /// <summary>
        /// Not data members, so the live state is never saved. A loaded entry always starts
        /// Disconnected.
        /// </summary>
        private ConnectionState _connectionState;
        private int _connectionProgress;
        private string _connectionStatus;

        public event PropertyChangedEventHandler PropertyChanged;

        public IntegralSystem()
        {
            SetDefaults();
        }

        public IntegralSystem(string name, string ipAddress)
            : this()
        {
            // Set directly: no listener can be subscribed yet, so raising PropertyChanged would
            // have no effect.
            _name = name;
            _ipAddress = ipAddress;
        }

        /// <summary>
        /// DataContractSerializer runs no constructor, so the defaults are set here as well.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            // Runs before any element is read. Values in the file overwrite these defaults, and
            // missing elements keep them.
            SetDefaults();
        }

        private void SetDefaults()
        {
            _dvrPort = DefaultDvrPort;
            _tdPort = NoTdPort;
            _systemType = SystemType.DigitalSENTRY;
            _connectionState = ConnectionState.Disconnected;
            // Both dictionaries start non-null. They only become null if a caller passes null to
            // their setters.
            _alarmEventIDs = new Dictionary<string, List<string>>();
            _addedFieldValues = new Dictionary<Guid, string>();
        }

        #region IIntegralSystem Members

        public Dictionary<Guid, string> AddedFieldValues
        {
            get { return _addedFieldValues; }
            set { _addedFieldValues = value; OnPropertyChanged("AddedFieldValues"); }
        }

        public string SQLPort
        {
            get { return _sqlPort; }
            set { _sqlPort = value; OnPropertyChanged("SQLPort"); }
        }

        public string ServerVersion
        {
            get { return _serverVersion; }
            set { _serverVersion = value; OnPropertyChanged("ServerVersion"); }
        }

        public bool AutoConnect
        {
            get { return _autoConnect; }
            set { _autoConnect = value; OnPropertyChanged("AutoConnect"); }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; OnPropertyChanged("Description"); }
        }

        public bool Favorite
        {
            get { return _favorite; }
            set { _favorite = value; OnPropertyChanged("Favorite"); }
        }

        public string IpAddress
        {
            get { return _ipAddress; }
            set { _ipAddress = value; OnPropertyChanged("IpAddress"); }
        }

        public bool IsDvrSystem
        {
            get { return _isDvrSystem; }
            set { _isDvrSystem = value; OnPropertyChanged("IsDvrSystem"); }
        }

        public bool AlarmPopup
        {
            get { return _alarmPopup; }
            set { _alarmPopup = value; OnPropertyChanged("AlarmPopup"); }
        }

        public int DvrPort
        {
            get { return _dvrPort; }
            set { _dvrPort = value; OnPropertyChanged("DvrPort"); }
        }

        public bool IsTdSystem
        {
            get { return _isTdSystem; }
            set { _isTdSystem = value; OnPropertyChanged("IsTdSystem"); }
        }

        public int TdPort
        {
            get { return _tdPort; }
            set { _tdPort = value; OnPropertyChanged("TdPort"); }
        }

        public string LogicalGrouping
        {
            get { return _logicalGrouping; }
            set { _logicalGrouping = value; OnPropertyChanged("LogicalGrouping"); }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged("Name"); }
        }

        /// <summary>
        /// The password as saved: encrypted and base64 encoded with the common password key.
        /// </summary>
        public string EncryptedPassword
        {
            get { return _encryptedPassword; }
            set
            {
                _encryptedPassword = value;
                OnPropertyChanged("EncryptedPassword");
                // Password and HasPassword are computed from this field, so their listeners are
                // notified too.
                OnPropertyChanged("Password");
                OnPropertyChanged("HasPassword");
            }
        }

        /// <summary>
        /// The plain password; it is only ever stored through <see cref="EncryptedPassword"/>.
        /// </summary>
        public string Password
        {
            get
            {
                if (string.IsNullOrEmpty(_encryptedPassword))
                    return string.Empty;
                // Decrypts on every read. A stored value that is not valid base64 makes
                // Convert.FromBase64String throw FormatException.
                return PasswordUtility.DecodeAndDecryptPassword(_encryptedPassword, PasswordUtility.DefaultKey, PasswordUtility.DefaultIV);
            }
            set
            {
                // Null or empty clears the stored value to null, so HasPassword turns false and no
                // Password element is written.
                EncryptedPassword = string.IsNullOrEmpty(value)
                    ? null
                    : PasswordUtility.EncryptAndEncodePassword(value, PasswordUtility.DefaultKey, PasswordUtility.DefaultIV);
            }
        }

        public bool HasPassword
        {
            get { return !string.IsNullOrEmpty(_encryptedPassword); }
        }

        public bool HasUsername
        {
            get { return !string.IsNullOrEmpty(_username); }
        }

        public string Username
        {
            get { return _username; }
            set
            {
                _username = value;
                OnPropertyChanged("Username");
                // HasUsername depends on this field, so its listeners are notified as well.
                OnPropertyChanged("HasUsername");
            }
        }

        public SystemType SystemType
        {
            get { return _systemType; }
            set { _systemType = value; OnPropertyChanged("SystemType"); }
        }

        public string LastConnected
        {
            get { return _lastConnected; }
            set { _lastConnected = value; OnPropertyChanged("LastConnected"); }
        }

        public string Location
        {
            get { return _location; }
            set { _location = value; OnPropertyChanged("Location"); }
        }

        public string BranchNumber
        {
            get { return _branchNumber; }
            set { _branchNumber = value; OnPropertyChanged("BranchNumber"); }
        }

        public Dictionary<string, List<string>> AlarmEventIDs
        {
            get { return _alarmEventIDs; }
            set { _alarmEventIDs = value; OnPropertyChanged("AlarmEventIDs"); }
        }

        public bool UseWindowsAuth
        {
            get { return _useWindowsAuth; }
            set { _useWindowsAuth = value; OnPropertyChanged("UseWindowsAuth"); }
        }

        /// <summary>
        /// The recorder connection made for this entry, looked up in the system factory's cache
        /// by address, port and user; null when it is not a DVR system or none was made.
        /// </summary>
        public IDVRSystem DvrSystem
        {
            get
            {
                if (!_isDvrSystem || string.IsNullOrEmpty(_ipAddress))
                    return null;
                // A missing user name is looked up as the empty string, the same key as an entry
                // with an empty user name.
                return SystemFactory.FindSystem<IDVRSystem>(_ipAddress, _dvrPort, _username ?? string.Empty);
            }
        }

        /// <summary>
        /// The transaction-data host connection made for this entry, found the same way.
        /// </summary>
        public ITransactionalDataSource DataSource
        {
            get
            {
                if (!_isTdSystem || string.IsNullOrEmpty(_ipAddress))
                    return null;
                return SystemFactory.FindSystem<ITransactionalDataSource>(_ipAddress, _tdPort, _username ?? string.Empty);
            }
        }

        public bool IsConnected
        {
            // Both Connected and LoggedIn count as connected.
            get { return _connectionState == ConnectionState.Connected || _connectionState == ConnectionState.LoggedIn; }
        }

        public bool IsConnecting
        {
            get { return _connectionState == ConnectionState.Connecting; }
        }

        public bool IsUnreachable
        {
            get { return _connectionState == ConnectionState.Unreachable; }
            set
            {
                // Setting false only leaves Unreachable. Any other state, such as Connecting, is
                // kept as it is.
                if (value)
                    ConnectionState = ConnectionState.Unreachable;
                else if (_connectionState == ConnectionState.Unreachable)
                    ConnectionState = ConnectionState.Disconnected;
            }
        }

        public ConnectionState ConnectionState
        {
            get { return _connectionState; }
            set
            {
                // Re-setting the current state raises no events. A real change also notifies the
                // three flags derived from it.
                if (_connectionState == value)
                    return;
                _connectionState = value;
                OnPropertyChanged("ConnectionState");
                OnPropertyChanged("IsConnected");
                OnPropertyChanged("IsConnecting");
                OnPropertyChanged("IsUnreachable");
            }
        }

        public int ConnectionProgress
        {
            get { return _connectionProgress; }
            set { _connectionProgress = value; OnPropertyChanged("ConnectionProgress"); }
        }

        public string ConnectionStatus
        {
            get { return _connectionStatus; }
            set { _connectionStatus = value; OnPropertyChanged("ConnectionStatus"); }
        }

        #endregion

        /// <summary>
        /// The system's name, which a list of systems shows for it (the alarm pause window's list).
        /// </summary>
        public override string ToString()
        {
            // Never null, so a list showing this entry never gets a null text.
            return _name ?? string.Empty;
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Copied to a local first, so an unsubscribe between the check and the call cannot
            // leave a null handler.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }


        /// <summary>
        /// Keeps unknown elements of a cached system entry when the cache is read and written back.
        /// </summary>
        ExtensionDataObject IExtensibleDataObject.ExtensionData { get; set; }
    }
}
