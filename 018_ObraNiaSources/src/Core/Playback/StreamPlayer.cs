namespace ObraNia.Sources
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The public player: renders streams, keeps their render infos, and hands transport,
    /// export, smart search, authentication, video format and quality on to the graph player
    /// that draws video and audio. A provider that is a player itself (the data channels'
    /// polling and eventing providers) renders its own stream.
    /// </summary>
    public class StreamPlayer : IStreamPlayer, IDisposable
    {
        private readonly object _lock = new object();
        private readonly Dictionary<IStreamRenderInfo, IInternalStreamPlayer> _players = new Dictionary<IStreamRenderInfo, IInternalStreamPlayer>();
        private IInternalStreamPlayer _graphPlayer;
        private bool _disposed;

        /// <summary>
        /// Gets or sets whether the player was made for its renders alone (a live camera's): it is
        /// freed, its graph with it, once they are all unrendered.
        /// </summary>
        internal bool FreeWhenUnrendered { get; set; }

        /// <summary>
        /// Gets the graph player, made the first time a stream or one of its interfaces needs it:
        /// a WpfStreamPlayer for a stream drawn to a WPF MediaElement, else a DShowPlayer.
        /// </summary>
        private IInternalStreamPlayer GetGraphPlayer(object destination)
        {
            lock (_lock)
            {
                if (_graphPlayer == null && !_disposed)
                    _graphPlayer = CreateGraphPlayer(destination);
                return _graphPlayer;
            }
        }

        private IInternalStreamPlayer CreateGraphPlayer(object destination)
        {
            if (destination is System.Windows.Controls.MediaElement)
            {
                WpfStreamPlayer wpf = new WpfStreamPlayer();
                wpf.PlaybackComplete += OnGraphPlaybackComplete;
                return wpf;
            }

            DShowPlayer player = new DShowPlayer();
            player.DShowPlaybackComplete += OnGraphPlaybackComplete;
            player.VideoSizeChanged += OnGraphVideoSizeChanged;
            return player;
        }

        private void OnGraphPlaybackComplete(object sender, EventArgs e)
        {
            EventHandler handler = PlaybackComplete;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// The graph's video size changed: each render it draws is told, then this player's handlers.
        /// </summary>
        private void OnGraphVideoSizeChanged(object sender, EventArgs e)
        {
            List<StreamRenderInfo> infos = new List<StreamRenderInfo>();
            lock (_lock)
            {
                foreach (KeyValuePair<IStreamRenderInfo, IInternalStreamPlayer> pair in _players)
                {
                    if (pair.Value == sender && pair.Key is StreamRenderInfo)
                        infos.Add((StreamRenderInfo)pair.Key);
                }
            }
            foreach (StreamRenderInfo info in infos)
                info.OnVideoSizeChanged();

            EventHandler handler = VideoSizeChanged;
            if (handler != null)
                handler(this, e);
        }

        #region IStreamPlayer

        public ITransport Transport { get { return GetGraphPlayer(null) as ITransport; } }
        public IExport Export { get { return GetGraphPlayer(null) as IExport; } }
        public ISmartSearch SmartSearch { get { return GetGraphPlayer(null) as ISmartSearch; } }
        public ISmartSearchData SmartSearchData { get { return GetGraphPlayer(null) as ISmartSearchData; } }
        public ISampleAuthentication SampleAuthentication { get { return GetGraphPlayer(null) as ISampleAuthentication; } }
        public IStreamVideoFormat StreamVideoFormat { get { return GetGraphPlayer(null) as IStreamVideoFormat; } }
        public IStreamPlayerQuality Quality { get { return GetGraphPlayer(null) as IStreamPlayerQuality; } }

        /// <summary>
        /// Gets the absolute time the player stands at (MinValue when it has none).
        /// </summary>
        public DateTime AbsolutionPosition
        {
            get
            {
                if (_graphPlayer != null)
                    return _graphPlayer.AbsolutePosition;

                lock (_lock)
                {
                    foreach (IInternalStreamPlayer player in _players.Values)
                        return player.AbsolutePosition;
                }
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Gets the render infos of this player.
        /// </summary>
        public StreamRenderInfoCollection RenderInfos
        {
            get
            {
                lock (_lock)
                    return new StreamRenderInfoCollection(_players.Keys);
            }
        }

        public IStreamRenderInfo Render(IStream stream, RenderParameter parameter)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            if (_disposed)
                throw new ObjectDisposedException(GetType().Name);

            Stream s = stream as Stream;
            if (s == null)
                throw new RenderException(stream, parameter, new NotSupportedException("The stream cannot be rendered by this player."));

            StreamRenderInfo info = new StreamRenderInfo(stream, parameter ?? new RenderParameter(), this);
            try
            {
                info.Provider = s.CreateProvider(parameter ?? new RenderParameter());
            }
            catch (RenderException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new RenderException(stream, parameter, e);
            }

            IInternalStreamPlayer player = info.Provider as IInternalStreamPlayer;
            try
            {
                if (player == null)
                    player = GetGraphPlayer(info.RenderDestination);
                player.Render(info);
            }
            catch (Exception e)
            {
                s.DestroyProvider(info.Provider);
                throw new RenderException(info, e);
            }

            bool first;
            lock (_lock)
            {
                first = !_players.ContainsValue(player);
                _players.Add(info, player);
            }
            StreamRenderInfoCollection.Instance.Add(info);

            // A player is started once it has something rendered (IInternalStreamPlayer): a graph
            // shared by several renders with its first one. A seekable source's is left to its
            // source's transport, which the client plays itself.
            if (first && !(stream.Source is ISeekableSource))
            {
                try
                {
                    player.Start();
                }
                catch (Exception e)
                {
                    Unrender(info);
                    throw new RenderException(info, e);
                }
            }

            s.RenderAssociatedStreams(info);
            s.RaiseRenderComplete(EventArgs.Empty);
            return info;
        }

        public StreamRenderInfoCollection Render(IEnumerable<IStream> streams, IEnumerable<RenderParameter> parameters)
        {
            StreamRenderInfoCollection collection = new StreamRenderInfoCollection();

            using (IEnumerator<RenderParameter> parameter = parameters.GetEnumerator())
            {
                foreach (IStream stream in streams)
                {
                    if (!parameter.MoveNext())
                        throw new ArgumentOutOfRangeException("parameters");

                    collection.Add(Render(stream, parameter.Current));
                }
            }

            return collection;
        }

        public void Unrender(IStreamRenderInfo info)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            IInternalStreamPlayer player;
            bool last, free;
            lock (_lock)
            {
                if (!_players.TryGetValue(info, out player))
                    return;
                _players.Remove(info);
                last = !_players.ContainsValue(player);
                free = FreeWhenUnrendered && _players.Count == 0;
            }

            StreamRenderInfoCollection.Instance.Remove(info);

            Stream stream = info.Stream as Stream;
            try
            {
                // Stopped before its last render is unrendered (IInternalStreamPlayer).
                if (last)
                    player.Stop();
                player.Unrender(info);
            }
            finally
            {
                if (stream != null)
                {
                    stream.UnrenderAssociatedStreams(info);
                    StreamRenderInfo sri = info as StreamRenderInfo;
                    if (sri != null)
                        stream.DestroyProvider(sri.Provider);
                }
            }
            if (free)
                Dispose();
        }

        public void Unrender(IEnumerable<IStreamRenderInfo> infos)
        {
            foreach (IStreamRenderInfo info in new List<IStreamRenderInfo>(infos))
                Unrender(info);
        }

        /// <summary>
        /// Adds a handler for the samples the graph draws of its stream <paramref name="StreamID"/>
        /// (a render's StreamNumber).
        /// </summary>
        public void AddNewSampleHandler(int StreamID, NewSampleDelegate del)
        {
            DShowPlayer graph = GetGraphPlayer(null) as DShowPlayer;
            if (graph != null)
                graph.AddNewSampleHandler(StreamID, del);
        }

        public void RemoveNewSampleHandler(int StreamID, NewSampleDelegate del)
        {
            DShowPlayer graph;
            lock (_lock)
                graph = _graphPlayer as DShowPlayer;
            if (graph != null)
                graph.RemoveNewSampleHandler(StreamID, del);
        }

        public event EventHandler VideoSizeChanged;
        public event EventHandler PlaybackComplete;

        #endregion

        #region Grandeye and Dragonfly (dewarping) cameras, through the graph player that draws them

        private DShowPlayer CorePlayer
        {
            get
            {
                lock (_lock)
                    return _graphPlayer as DShowPlayer;
            }
        }

        public bool CorePlayerSupportsGE()
        {
            DShowPlayer player = CorePlayer;
            return player != null && player.IsGrandeyeStream();
        }

        public bool CorePlayerSupportsDragonfly()
        {
            DShowPlayer player = CorePlayer;
            return player != null && player.IsDragonflyStream();
        }

        /// <summary>
        /// The graph player drawing a Grandeye stream, or null.
        /// </summary>
        public object GetCorePlayerGE()
        {
            return CorePlayerSupportsGE() ? CorePlayer : null;
        }

        /// <summary>
        /// The graph player drawing a Dragonfly stream, or null.
        /// </summary>
        public object GetCorePlayerDragonfly()
        {
            return CorePlayerSupportsDragonfly() ? CorePlayer : null;
        }

        public DSGraphSupport.IIntegralGrandeyeSettings GetGrandeyeSettingsInterface()
        {
            DShowPlayer player = CorePlayer;
            return player != null ? player.GetGrandeyeSettingsInterface() : null;
        }

        public DSGraphSupport.IIntegralDragonflySettings GetDragonflySettingsInterface()
        {
            DShowPlayer player = CorePlayer;
            return player != null ? player.GetDragonflySettingsInterface() : null;
        }

        #endregion

        public void Dispose()
        {
            if (_disposed)
                return;

            Unrender(RenderInfos);
            _disposed = true;

            IDisposable graph = _graphPlayer as IDisposable;
            if (graph != null)
                graph.Dispose();
            _graphPlayer = null;
        }
    }
}
