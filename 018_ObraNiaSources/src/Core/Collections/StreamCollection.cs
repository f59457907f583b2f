namespace ObraNia.Sources
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A collection of streams of any type.
    /// </summary>
    [Serializable]
    public class StreamCollection : GenericStreamCollection<IStream>
    {
        public StreamCollection()
            : base()
        {
        }

        public StreamCollection(int capacity)
            : base(capacity)
        {
        }

        public StreamCollection(IEnumerable<IStream> streams)
            : base(streams)
        {
        }

        /// <summary>
        /// Gets the cameras of this collection.
        /// </summary>
        public CameraCollection Cameras
        {
            get { return FindAll<CameraCollection, ICamera>(item => true); }
        }

        /// <summary>
        /// Gets the audio channels of this collection.
        /// </summary>
        public AudioChannelCollection AudioChannels
        {
            get { return FindAll<AudioChannelCollection, IAudioChannel>(item => true); }
        }

        /// <summary>
        /// Gets the data channels of this collection.
        /// </summary>
        public DataChannelCollection DataChannels
        {
            get { return FindAll<DataChannelCollection, IDataChannel>(item => true); }
        }

        /// <summary>
        /// Renders every stream with the render parameter at the same position, each through its
        /// source's default player.
        /// </summary>
        /// <exception cref="RenderRangeException">When one or more streams fail to render; the
        /// exception holds the ones that rendered.</exception>
        public StreamRenderInfoCollection RenderRange(IEnumerable<RenderParameter> parameters)
        {
            if (parameters == null)
                throw new ArgumentNullException("parameters");

            StreamRenderInfoCollection rendered = new StreamRenderInfoCollection();
            RenderRangeException failures = null;

            using (IEnumerator<RenderParameter> parameter = parameters.GetEnumerator())
            {
                foreach (IStream stream in this)
                {
                    if (!parameter.MoveNext())
                        throw new ArgumentOutOfRangeException("parameters");

                    try
                    {
                        IStreamRenderInfo info = stream.Render(parameter.Current);
                        if (info == null)
                            throw new InvalidOperationException("The stream could not be rendered.");

                        rendered.Add(info);
                    }
                    catch (Exception e)
                    {
                        if (failures == null)
                            failures = new RenderRangeException();
                        failures.AddFailure(e as RenderException ?? new RenderException(stream, parameter.Current, e));
                    }
                }
            }

            if (failures != null)
            {
                foreach (IStreamRenderInfo info in rendered)
                    failures.AddSuccess(info);
                throw failures;
            }

            return rendered;
        }
    }

    /// <summary>
    /// A collection of sources; <see cref="Instance"/> holds every source created in the process.
    /// </summary>
    [Serializable]
    public class SourceCollection : GenericSourceCollection<ISource>
    {
        private static readonly object _instanceLock = new object();
        private static SourceCollection _instance;

        public SourceCollection()
            : base()
        {
        }

        public SourceCollection(int capacity)
            : base(capacity)
        {
        }

        public SourceCollection(IEnumerable<ISource> sources)
            : base(sources)
        {
        }

        /// <summary>
        /// Gets the collection of all live <see cref="Source"/> objects.
        /// </summary>
        public static SourceCollection Instance
        {
            get
            {
                lock (_instanceLock)
                {
                    if (_instance == null)
                        _instance = new SourceCollection();
                    return _instance;
                }
            }
        }
    }

    /// <summary>
    /// A collection of recorders.
    /// </summary>
    [Serializable]
    public class RecorderCollection : GenericSourceCollection<IRecorder>
    {
        public RecorderCollection()
            : base()
        {
        }

        public RecorderCollection(int capacity)
            : base(capacity)
        {
        }

        public RecorderCollection(IEnumerable<IRecorder> recorders)
            : base(recorders)
        {
        }

        /// <summary>
        /// Finds the recorder at an address (case-insensitive, surrounding blanks ignored).
        /// </summary>
        public IRecorder FindByIPAddress(string ipAddress)
        {
            if (string.IsNullOrEmpty(ipAddress))
                return null;

            return Find(item => item.IPAddress != null &&
                string.Equals(item.IPAddress.Trim(), ipAddress.Trim(), StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>
    /// One configuration value of a system (a key pair and its value).
    /// </summary>
    [Serializable]
    public class ConfigParam
    {
        public ConfigParam(string parentKey, string subKey, string value, bool hidden, string description, bool userUpdate, bool userDelete)
        {
            ParentKey = parentKey;
            SubKey = subKey;
            Value = value;
            Hidden = hidden;
            Description = description;
            UserUpdate = userUpdate;
            UserDelete = userDelete;
        }

        public string ParentKey { get; private set; }
        public string SubKey { get; private set; }
        public string Value { get; set; }
        public bool Hidden { get; private set; }
        public string Description { get; private set; }
        public bool UserUpdate { get; private set; }
        public bool UserDelete { get; private set; }

        public override string ToString()
        {
            return ParentKey + "\\" + SubKey + "=" + Value;
        }
    }

    /// <summary>
    /// The configuration values of one system.
    /// </summary>
    [Serializable]
    public class ConfigParamCollection : BaseCollection<ConfigParam>
    {
        public ConfigParamCollection()
            : base()
        {
        }

        public ConfigParamCollection(IDVRSystem system)
            : base()
        {
            System = system;
        }

        /// <summary>
        /// Gets the system the values belong to.
        /// </summary>
        public IDVRSystem System { get; private set; }

        /// <summary>
        /// Finds a value by its keys (case-insensitive).
        /// </summary>
        public ConfigParam FindByKey(string parentKey, string subKey)
        {
            return Find(item =>
                string.Equals(item.ParentKey, parentKey, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(item.SubKey, subKey, StringComparison.OrdinalIgnoreCase));
        }
    }
}
