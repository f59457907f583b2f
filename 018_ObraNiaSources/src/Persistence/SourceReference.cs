// Make the SourceReference non-public to avoid polluting the namespace with a non-abstract
// impl of the ISource instance (even though this class needs to support ISource in this way).
using System;
using System.Runtime.Serialization;

using ObraNia.Sources;
using Integral.Common.Utility;

namespace ObraNia.Sources.Persistence
{
    /// <summary>
    /// A serializeable reference to a source.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This is the underlying object exposed by SourcePlaceHolder which is used to
    /// resolve sequences in a client configuration.
    /// </para>
    /// </remarks>
    [DataContract(Namespace = "http://schemas.vendor.example/2007/07/Persistence", Name = "Source")]
    internal sealed class SourceReference : IExtensibleDataObject
    {
        /// <summary>
        /// The member names, order and namespace make up the persisted contract. Renaming or
        /// reordering them breaks configurations that were already saved.
        /// </summary>
        [DataMember(Name = "Type", IsRequired = true)]
        private string _type;
        [DataMember(Name = "Name", IsRequired = false, EmitDefaultValue = false, Order = 1)]
        private string _name;
        [DataMember(Name = "NetworkAddress", IsRequired = false, EmitDefaultValue = false, Order = 2)]
        private string _networkAddress;
        [DataMember(Name = "NetworkPort", IsRequired = false, EmitDefaultValue = false, Order = 3)]
        private int _networkPort;
        [DataMember(Name = "SystemAddress", IsRequired = false, EmitDefaultValue = false, Order = 4)]
        private string _systemAddress;
        [DataMember(Name = "SystemPort", IsRequired = false, EmitDefaultValue = false, Order = 5)]
        private int _systemPort;
        [DataMember(Name ="Path", IsRequired = false, EmitDefaultValue = false, Order = 6)]
        private string _path;
        /// <summary>
        /// The nullable types together with EmitDefaultValue=false leave unset search fields out of
        /// the XML entirely.
        /// </summary>
        [DataMember(Name = "SearchId", IsRequired = false, EmitDefaultValue = false, Order = 7)]
        private Guid? _searchId;
        [DataMember(Name = "SearchStartTime", IsRequired = false, EmitDefaultValue = false, Order = 8)]
        private DateTime? _searchStartTime;
        [DataMember(Name = "SearchEndTime", IsRequired = false, EmitDefaultValue = false, Order = 9)]
        private DateTime? _searchEndTime;
        [DataMember(Name = "SearchStreams", IsRequired = false, EmitDefaultValue = false, Order = 10)]
        private StreamReferenceCollection _searchInputStreams;
        [DataMember(Name = "SystemUser", IsRequired = false, EmitDefaultValue = false, Order = 11)]
        private string _systemUser;

        private SourcePlaceHolder _placeholder;
        /// <summary>
        /// This keeps unknown elements from newer configurations so they are written back out on
        /// save.
        /// </summary>
        private ExtensionDataObject _extensionData;

        internal SourceReference()
        {
        }

        /// <summary>
        /// Constructor, converting the stream to a serializeable object.
        /// </summary>
        /// <param name="source">The source object to convert.</param>
        internal SourceReference(ISource source)
        {
            // SetRealObject clears every field first, so a null source produces a reference with
            // no Type.
            SetRealObject(source);
        }

        /// <summary>
        /// Constructor, creating a new-instantiated clone.
        /// </summary>
        /// <param name="clone">The source object to convert.</param>
        internal SourceReference(SourceReference clone)
        {
            if (clone != null)
            {
                _systemUser = clone._systemUser;
                _type = clone._type;
                _name = clone._name;
                _networkAddress = clone._networkAddress;
                _networkPort = clone._networkPort;
                _systemAddress = clone._systemAddress;
                _systemPort = clone._systemPort;
                _path = clone._path;
                _searchId = clone._searchId;
                // Nullable values copy directly. The HasValue checks only skip the assignment, and
                // the result is the same.
                if (clone._searchStartTime.HasValue)
                {
                    _searchStartTime = clone._searchStartTime.Value;
                }
                if (clone._searchEndTime.HasValue)
                {
                    _searchEndTime = clone._searchEndTime.Value;
                }
                if (clone._searchInputStreams != null)
                {
                    // The stream references are deep-cloned so the two references do not share a
                    // mutable list.
                    _searchInputStreams = new StreamReferenceCollection(clone._searchInputStreams);
                }
                // Extension data is shared, not copied.
                _extensionData = clone._extensionData;
            }
        }

        /// <summary>
        /// Gets or sets the type (which is determined in SetRealObject).
        /// </summary>
        /// <remarks>Always one of Recorder, TransactionalData, File, or Search.</remarks>
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Gets or sets the name of the source (normally directly derived from a Source object).
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Gets or sets the network address to attempt to resolve.
        /// </summary>
        public string NetworkAddress
        {
            get { return _networkAddress; }
            set { _networkAddress = value; }
        }

        /// <summary>
        /// Gets or sets the network port.
        /// </summary>
        public int NetworkPort
        {
            get { return _networkPort; }
            set { _networkPort = value; }
        }

        /// <summary>
        /// Gets or sets the system's network address (for resolving when type is
        /// Recorder).
        /// </summary>
        public string SystemAddress
        {
            get { return _systemAddress; }
            set { _systemAddress = value; }
        }

        /// <summary>
        /// Gets or sets the system port.
        /// </summary>
        public int SystemPort
        {
            get { return _systemPort;}
            set { _systemPort = value; }
        }

        /// <summary>
        /// Gets or sets the system user name.
        /// </summary>
        public string SystemUser
        {
            get { return _systemUser; }
            set { _systemUser = value; }
        }

        /// <summary>
        /// Gets or sets the file path (for resolving when type is File)
        /// </summary>
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        /// <summary>
        /// Gets or sets the reproducible search ID.
        /// </summary>
        public Guid SearchId
        {
            get
            {
                if (_searchId.HasValue)
                {
                    return _searchId.Value;
                }

                // A missing ID reads back as Guid.Empty, and setting Guid.Empty stores null, so
                // the two round-trip.
                return Guid.Empty;
            }
            set
            {
                if (value == Guid.Empty)
                {
                    _searchId = null;
                }
                else
                {
                    _searchId = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the search start time (use DateTime.MinValue for infinima).
        /// </summary>
        public DateTime SearchStartTime
        {
            get
            {
                if (_searchStartTime.HasValue)
                {
                    return _searchStartTime.Value;
                }

                return DateTime.MinValue;
            }
            set
            {
                // Both MinValue and MaxValue store null, so they are left out of the XML. A stored
                // MaxValue therefore reads back as MinValue.
                if (value == DateTime.MinValue || value == DateTime.MaxValue)
                {
                    _searchStartTime = null;
                }
                else
                {
                    _searchStartTime = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the search end time (use DateTime.MinValue for infinima).
        /// </summary>
        public DateTime SearchEndTime
        {
            get
            {
                if (_searchEndTime.HasValue)
                {
                    return _searchEndTime.Value;
                }

                return DateTime.MinValue;
            }
            set
            {
                if (value == DateTime.MinValue || value == DateTime.MaxValue)
                {
                    _searchEndTime = null;
                }
                else
                {
                    _searchEndTime = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the search input streams collection.
        /// </summary>
        public StreamReferenceCollection SearchInputStreams
        {
            get
            {
                return _searchInputStreams;
            }
            set
            {
                _searchInputStreams = value;
            }
        }

        /// <summary>
        /// Gets or sets the real object (a wrapper function GetRealObject, SetRealObject).
        /// </summary>
        public ISource Actual
        {
            get
            {
                return this.GetRealObject();
            }
            set
            {
                this.SetRealObject(value);
            }
        }

        /// <summary>
        /// Resolves and returns the source.
        /// </summary>
        /// <returns>The source resolved on the client; this could be a SourcePlaceHolder.</returns>
        public ISource GetRealObject()
        {
            if (String.Compare(this.Type, "recorder", true) == 0)
            {
                IDVRSystem system = SystemFactory.FindSystem<IDVRSystem>(this.SystemAddress,
                    this.SystemPort, this.SystemUser);

                // With no system found under the user name, the lookup is retried with an empty
                // name. This covers a recorder saved without a user.
                if (system == null && !string.IsNullOrEmpty(SystemUser))
                {
                    // try this again with an empty user name on this occasion,
                    // in case this recorder was serialized *without* one
                    // and has never seen a system with a user name
                    system = SystemFactory.FindSystem<IDVRSystem>(this.SystemAddress,
                        this.SystemPort, string.Empty);
                }

                // we need to be connected before using the system
                if (system != null && system.IsConnected)
                {
                    IRecorder recorder = system.Recorders.FindByIPAddress(this.NetworkAddress);
                    // The recorder is matched by address and then confirmed by port. A recorder
                    // that is disconnected or has a different port falls through to the
                    // placeholder.
                    if (recorder != null && recorder.Port == this.NetworkPort && recorder.IsConnected)
                    {
                        return recorder;
                    }
                }
            }
            else if (String.Compare(this.Type, "transactionaldata", true) == 0)
            {
                ITransactionalDataSource source = SystemFactory.FindSystem<ITransactionalDataSource>(
                    this.NetworkAddress, this.NetworkPort);

                if (source != null && source.IsConnected)
                {
                    return source;
                }
            }
            else if (String.Compare(this.Type, "file", true) == 0)
            {
                try
                {
                    // Constructing the file may throw when it cannot be opened. Any exception
                    // falls back to the placeholder.
                    return new File(this.Path);
                }
                catch (Exception)
                {
                    // if the file didn't exist, then fallback to a place holder
                }
            }
            else if (String.Compare(this.Type, "search", true) == 0)
            {
                // Passing the nullable start time lets the factory tell "unbounded" apart from
                // MinValue. The end time goes through the property, so an unset end arrives as
                // MinValue.
                return SearchFactory.Instance.FindOrCreateSearch(this.SearchId,
                    this._searchInputStreams, this._searchStartTime, this.SearchEndTime);
            }

            // Convert to a SourcePlaceHolder (which also happens if the above
            // fails because the component is not available on the client, or if an
            // internal error has occurred).
            if (_placeholder == null)
            {
                // The placeholder is cached so repeated resolution returns the same instance,
                // which the ReferenceEquals checks elsewhere depend on.
                _placeholder = new SourcePlaceHolder(this);
            }

            // An unresolved search gives null rather than a placeholder, so callers drop it
            // instead of showing an empty search.
            return _placeholder.Type == SourceType.Search ? null : _placeholder;
        }

        /// <summary>
        /// Converts the source to a serializable object for future use.
        /// </summary>
        /// <param name="source">The source object to convert.</param>
        public void SetRealObject(ISource source)
        {
            // Every field is cleared first so switching source kind leaves nothing from the
            // previous kind behind. The cached placeholder and extension data are not cleared.
            _name = null;
            _type = null;
            _networkAddress = null;
            _networkPort = 0;
            _systemAddress = null;
            _systemPort = 0;
            _path = null;
            _searchId = null;
            _searchStartTime = null;
            _searchEndTime = null;
            _searchInputStreams = null;
            _systemUser = null;

            if (source == null)
            {
                return;
            }

            if (source is IRecorder)
            {
                this._name = source.Name;
                this._type = "Recorder";
                IRecorder recorder = source as IRecorder;
                this._networkAddress = recorder.IPAddress;
                this._networkPort = recorder.Port;
                // A recorder without a DVRSystem throws here.
                this._systemAddress = recorder.DVRSystem.IPAddress;
                this._systemPort = recorder.DVRSystem.Port;
                this._systemUser = recorder.DVRSystem.Username;
            }
            else if (source is ITransactionalDataSource)
            {
                this._name = source.Name;
                this._type = "TransactionalData";
                ITransactionalDataSource dataSource = source as ITransactionalDataSource;
                this._networkAddress = dataSource.IPAddress;
                this._networkPort = dataSource.Port;
            }
            else if (source is IFile)
            {
                this._name = source.Name;
                this._type = "File";
                IFile file = source as IFile;
                this._path = file.FileName;
            }
            else if (source is ISearch)
            {
                this._name = source.Name;
                this._type = "Search";
                ISearch search = source as ISearch;
                // The ID lets the factory find or recreate the same search when the configuration
                // is loaded.
                this._searchId = SearchFactory.Instance.IdentifySearch(search);

                // if the search is disposed, fall back to an empty stream collection
                try
                {
                    // A disposed search keeps whatever start time was read before the throw and
                    // gets an empty stream list. Null would be dropped from the XML, and an empty
                    // list is kept.
                    _searchStartTime = search.TimeStart;
                    _searchEndTime = search.TimeEnd;
                    _searchInputStreams = new StreamReferenceCollection(search.InputStreams);
                }
                catch (ObjectDisposedException)
                {
                    _searchInputStreams = new StreamReferenceCollection();
                }
            }
        }

        ExtensionDataObject IExtensibleDataObject.ExtensionData
        {
            get
            {
                return _extensionData;
            }
            set
            {
                _extensionData = value;
            }
        }

        /// <summary>
        /// Determines where this object is equal to another  object.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>True if objects are equal, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            SourceReference sref = obj as SourceReference;
            // Equality compares every persisted field as a string, so it must stay in step with
            // GetHashCode and GetHashString. The placeholder and extension data do not take part.
            return String.Compare(this.GetHashString(), sref.GetHashString()) == 0;
        }

        /// <summary>
        /// Gets hash code of this object.
        /// </summary>
        /// <returns>Hash code of this object.</returns>
        public override int GetHashCode()
        {
            return GetHashString().GetHashCode();
        }

        /// <summary>
        /// Gets a hash string for identifying this source reference in a manner
        /// that this object can be found by scanning a collection.
        /// </summary>
        /// <returns>The hash string.</returns>
        public string GetHashString()
        {
            // A null stream list formats as empty. This is why StreamReferenceCollection returns
            // null rather than "" when it has no items.
            return string.Format("{0}:{1}:{2}:{3}:{4}:{5}:{6}:{7}:{8}:{9}:{10}", _type,
                _name, _networkAddress, _networkPort, _systemAddress, _systemPort, _path,
                _searchId, _searchStartTime, _searchEndTime, _searchInputStreams);
        }
        public override string ToString()
        {
            return GetHashString();
        }
    }
}
