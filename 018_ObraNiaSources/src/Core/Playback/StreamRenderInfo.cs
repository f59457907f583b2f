namespace ObraNia.Sources
{
    using System;
    using System.Collections.Generic;
    using GardaRia.ServiceReferences.TD;

    /// <summary>
    /// What one render of a stream holds: the stream, where and how it is drawn, the player
    /// that draws it and the sample provider that feeds it.
    /// </summary>
    public class StreamRenderInfo : IStreamRenderInfo
    {
        private KeyValuePair<string, object>[] _renderParameters = new KeyValuePair<string, object>[0];
        private IVideoOverlay _videoOverlay;
        private IPTZControl _ptzControl;
        private readonly Dictionary<VideoOverlayItems, DateTime> _countResetTimes = new Dictionary<VideoOverlayItems, DateTime>();

        public StreamRenderInfo()
        {
        }

        public StreamRenderInfo(IStream stream, RenderParameter parameter, IStreamPlayer player)
        {
            Stream = stream;
            Player = player;
            if (parameter != null)
            {
                RenderDestination = parameter.Destination;
                RenderParameters = parameter.Parameters;
            }
        }

        #region Properties

        public IStream Stream { get; set; }

        public object RenderDestination { get; set; }

        public KeyValuePair<string, object>[] RenderParameters
        {
            get { return _renderParameters; }
            set { _renderParameters = value ?? new KeyValuePair<string, object>[0]; }
        }

        /// <summary>
        /// Gets or sets the player that renders this stream.
        /// </summary>
        public IStreamPlayer Player { get; set; }

        /// <summary>
        /// Gets or sets the sample provider created by the stream for this render.
        /// </summary>
        public object Provider { get; set; }

        /// <summary>
        /// Gets or sets whether the player has the stream rendered.
        /// </summary>
        public bool IsRendered { get; set; }

        /// <summary>
        /// Gets or sets whether the stream is rendered for an export.
        /// </summary>
        public bool IsExporting { get; set; }

        public bool IsPaused { get; set; }

        /// <summary>
        /// Gets or sets the overlay; unless one is set, the render destination when it is one.
        /// </summary>
        public IVideoOverlay VideoOverlay
        {
            get { return _videoOverlay ?? RenderDestination as IVideoOverlay; }
            set { _videoOverlay = value; }
        }

        /// <summary>
        /// Gets or sets the PTZ control; unless one is set, the camera's.
        /// </summary>
        public IPTZControl PTZControl
        {
            get
            {
                if (_ptzControl != null)
                    return _ptzControl;
                ICamera camera = Stream as ICamera;
                return camera != null ? camera.PTZControl : null;
            }
            set { _ptzControl = value; }
        }

        public int InputSampleQuality { get; set; }

        /// <summary>
        /// Gets or sets the minimum time between samples through the player's quality control.
        /// </summary>
        public int InputMinimumTimeBetweenSamples
        {
            get
            {
                IStreamPlayerQuality quality = Player != null ? Player.Quality : null;
                return quality != null ? quality.GetMinimumTimeBetweenSamples(this) : _minimumTimeBetweenSamples;
            }
            set
            {
                _minimumTimeBetweenSamples = value;
                IStreamPlayerQuality quality = Player != null ? Player.Quality : null;
                if (quality != null)
                    quality.SetMinimumTimeBetweenSamples(this, value);
            }
        }
        private int _minimumTimeBetweenSamples;

        public ISource Source
        {
            get { return Stream != null ? Stream.Source : null; }
        }

        /// <summary>
        /// Gets the counter a DATA_COUNT render draws, as DataCountRenderHelper draws it: its
        /// DATA_OVERLAYITEM, an overlay item or the host's count display (Counter1 without one).
        /// </summary>
        public VideoOverlayItems DataCountItems
        {
            get
            {
                object count, item;
                if (!RenderParameter.TryGetValue(RenderParameter.DATA_Count, out count, RenderParameters))
                    return VideoOverlayItems.None;

                RenderParameter.TryGetValue(RenderParameter.DATA_OverlayItem, out item, RenderParameters);
                if (item is OSDCountDisplay)
                    return DataCountRenderHelper.CounterOf((OSDCountDisplay)item);
                return item is VideoOverlayItems ? (VideoOverlayItems)item : VideoOverlayItems.Counter1;
            }
        }

        public bool IsGrandeyeCamera { get; set; }
        public bool IsDragonflyCamera { get; set; }
        public int Pan { get; set; }
        public int Tilt { get; set; }
        public int Zoom { get; set; }
        public int ValidPtz { get; set; }
        public int UniqueId { get; set; }
        public int StreamNumber { get; set; }

        #endregion

        #region Methods

        public void Unrender()
        {
            if (Player != null)
                Player.Unrender(this);
        }

        /// <summary>
        /// Resets the active counters named in <paramref name="items"/> as of <paramref name="resetTime"/>.
        /// </summary>
        public void ResetCount(VideoOverlayItems items, DateTime resetTime)
        {
            VideoOverlayItems active = DataCountItems & items;
            lock (_countResetTimes)
            {
                foreach (VideoOverlayItems item in Enum.GetValues(typeof(VideoOverlayItems)))
                {
                    if (item != VideoOverlayItems.None && (active & item) == item)
                        _countResetTimes[item] = resetTime.ToUniversalTime();
                }
            }
        }

        /// <summary>
        /// Gets where this render's count starts: the latest reset of its counter after
        /// <paramref name="since"/> (UTC), else <paramref name="since"/>.
        /// </summary>
        internal DateTime CountStart(DateTime since)
        {
            VideoOverlayItems active = DataCountItems;
            lock (_countResetTimes)
            {
                foreach (KeyValuePair<VideoOverlayItems, DateTime> reset in _countResetTimes)
                {
                    if ((active & reset.Key) == reset.Key && reset.Value > since)
                        since = reset.Value;
                }
            }
            return since;
        }

        public event NewSampleDelegate NewSampleReceived;
        public event EventHandler VideoSizeChanged;

        /// <summary>
        /// Tells the handlers of a sample the player has drawn for this render.
        /// </summary>
        internal void OnNewSample(int channelType, int sampleNumber, int sampleSize, decimal sampleTime, object extendedData)
        {
            NewSampleDelegate handler = NewSampleReceived;
            if (handler != null)
                handler(channelType, sampleNumber, sampleSize, sampleTime, extendedData);
        }

        internal void OnVideoSizeChanged()
        {
            EventHandler handler = VideoSizeChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public override string ToString()
        {
            return Stream != null ? Stream.ToString() : base.ToString();
        }

        #endregion
    }

    /// <summary>
    /// A collection of render infos; <see cref="Instance"/> holds every render in the process.
    /// </summary>
    public class StreamRenderInfoCollection : BaseCollection<IStreamRenderInfo>
    {
        private static readonly object _instanceLock = new object();
        private static StreamRenderInfoCollection _instance;

        public StreamRenderInfoCollection()
            : base()
        {
        }

        public StreamRenderInfoCollection(IEnumerable<IStreamRenderInfo> infos)
            : base(infos)
        {
        }

        /// <summary>
        /// Gets the collection of every current render.
        /// </summary>
        public static StreamRenderInfoCollection Instance
        {
            get
            {
                lock (_instanceLock)
                {
                    if (_instance == null)
                        _instance = new StreamRenderInfoCollection();
                    return _instance;
                }
            }
        }

        /// <summary>
        /// Gets whether <see cref="Instance"/> has been created.
        /// </summary>
        public static bool IsInstanceCreated
        {
            get
            {
                lock (_instanceLock)
                    return _instance != null;
            }
        }

        public IStreamRenderInfo FindByStream(IStream stream)
        {
            return Find(info => object.Equals(info.Stream, stream));
        }

        /// <summary>
        /// The video overlay of the first info drawn to <paramref name="destination"/>, or null when
        /// none of them draws video there.
        /// </summary>
        public IVideoOverlay FindVideoOverlayByRenderDestination(object destination)
        {
            IStreamRenderInfo info = Find(i => object.Equals(i.RenderDestination, destination) && i.VideoOverlay != null);
            return info != null ? info.VideoOverlay : null;
        }

        public StreamRenderInfoCollection FindAllByStream(IStream stream)
        {
            return FindAll<StreamRenderInfoCollection, IStreamRenderInfo>(info => object.Equals(info.Stream, stream));
        }

        public StreamRenderInfoCollection FindAllBySource(ISource source)
        {
            return FindAll<StreamRenderInfoCollection, IStreamRenderInfo>(info => object.Equals(info.Source, source));
        }

        /// <summary>
        /// Unrenders the infos of this collection through each info's player; with
        /// <paramref name="infos"/>, only those that are in this collection.
        /// </summary>
        public void UnrenderRange(IEnumerable<IStreamRenderInfo> infos)
        {
            List<IStreamRenderInfo> list = new List<IStreamRenderInfo>(infos ?? this);
            foreach (IStreamRenderInfo info in list)
            {
                if (infos != null && !Contains(info))
                    continue;
                info.Unrender();
            }
        }
    }
}
