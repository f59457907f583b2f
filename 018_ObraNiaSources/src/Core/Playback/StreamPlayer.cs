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
    public partial class StreamPlayer : IStreamPlayer, IDisposable
    {
        private readonly object _lock = new object();
        private readonly Dictionary<IStreamRenderInfo, IInternalStreamPlayer> _players = new Dictionary<IStreamRenderInfo, IInternalStreamPlayer>();
        private IInternalStreamPlayer _graphPlayer;
        private bool _disposed;

        public StreamPlayer()
        {
            CreateGraphPlayer(ref _graphPlayer);
        }

        /// <summary>
        /// Creates the graph player (DShowPlayer / WpfStreamPlayer) of this player. It stands in
        /// the part that builds with the IntegralBaseSampleProvider interop; without it only
        /// streams whose provider plays itself render.
        /// </summary>
        partial void CreateGraphPlayer(ref IInternalStreamPlayer player);

        #region IStreamPlayer

        public ITransport Transport { get { return _graphPlayer as ITransport; } }
        public IExport Export { get { return _graphPlayer as IExport; } }
        public ISmartSearch SmartSearch { get { return _graphPlayer as ISmartSearch; } }
        public ISmartSearchData SmartSearchData { get { return _graphPlayer as ISmartSearchData; } }
        public ISampleAuthentication SampleAuthentication { get { return _graphPlayer as ISampleAuthentication; } }
        public IStreamVideoFormat StreamVideoFormat { get { return _graphPlayer as IStreamVideoFormat; } }
        public IStreamPlayerQuality Quality { get { return _graphPlayer as IStreamPlayerQuality; } }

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

            IInternalStreamPlayer player = info.Provider as IInternalStreamPlayer ?? _graphPlayer;
            if (player == null)
            {
                s.DestroyProvider(info.Provider);
                throw new RenderException(stream, parameter, new NotSupportedException("No player is available for this stream."));
            }

            try
            {
                player.Render(info);
            }
            catch (Exception e)
            {
                s.DestroyProvider(info.Provider);
                throw new RenderException(info, e);
            }

            lock (_lock)
                _players.Add(info, player);
            StreamRenderInfoCollection.Instance.Add(info);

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
            lock (_lock)
            {
                if (!_players.TryGetValue(info, out player))
                    return;
                _players.Remove(info);
            }

            StreamRenderInfoCollection.Instance.Remove(info);

            Stream stream = info.Stream as Stream;
            try
            {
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
        }

        public void Unrender(IEnumerable<IStreamRenderInfo> infos)
        {
            foreach (IStreamRenderInfo info in new List<IStreamRenderInfo>(infos))
                Unrender(info);
        }

        /// <summary>
        /// Adds a handler for the samples of the streams rendered with number <paramref name="StreamID"/>.
        /// </summary>
        public void AddNewSampleHandler(int StreamID, NewSampleDelegate del)
        {
            foreach (IStreamRenderInfo info in RenderInfos)
            {
                if (info.StreamNumber == StreamID)
                    info.NewSampleReceived += del;
            }
        }

        public void RemoveNewSampleHandler(int StreamID, NewSampleDelegate del)
        {
            foreach (IStreamRenderInfo info in RenderInfos)
            {
                if (info.StreamNumber == StreamID)
                    info.NewSampleReceived -= del;
            }
        }

        public event EventHandler VideoSizeChanged;
        public event EventHandler PlaybackComplete;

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
