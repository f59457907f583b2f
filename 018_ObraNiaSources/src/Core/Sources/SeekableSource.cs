namespace ObraNia.Sources
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    /// <summary>
    /// Base of the sources of recorded video (searches, files). All streams of the source play
    /// through one <see cref="StreamPlayer"/>, so they play together; the transport, export,
    /// smart search, authentication and quality of the source are that player's.
    /// </summary>
    public abstract class SeekableSource : Source, ISeekableSource
    {
        /// <summary>
        /// Created on first use by Player and shared by every stream; null again after Dispose.
        /// </summary>
        private StreamPlayer _player;
        private int _minimumTimeBetweenSamples;

        protected SeekableSource()
            : base()
        {
        }

        protected SeekableSource(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Gets the player shared by every stream of this source.
        /// </summary>
        internal StreamPlayer Player
        {
            get
            {
                // The lock makes concurrent first calls create one player and attach the
                // completion handler only once.
                lock (this)
                {
                    if (_player == null)
                    {
                        _player = new StreamPlayer();
                        _player.PlaybackComplete += Player_PlaybackComplete;
                    }
                    return _player;
                }
            }
        }

        public override IStreamPlayer GetDefaultStreamPlayer()
        {
            RaiseExceptionIfNecessary();
            return Player;
        }

        /// <summary>
        /// Each of these goes through Player, so the player itself always exists here; only the
        /// feature it exposes may be null when no graph player renders the streams.
        /// </summary>
        private ITransport PlayerTransport { get { return Player.Transport; } }
        private IExport PlayerExport { get { return Player.Export; } }
        private ISmartSearch PlayerSmartSearch { get { return Player.SmartSearch; } }
        private ISmartSearchData PlayerSmartSearchData { get { return Player.SmartSearchData; } }
        private ISampleAuthentication PlayerAuthentication { get { return Player.SampleAuthentication; } }
        private IStreamPlayerQuality PlayerQuality { get { return Player.Quality; } }

        private static NotSupportedException NotAvailable(string feature)
        {
            return new NotSupportedException(feature + " is not available: no graph player renders the streams.");
        }

        #region ISeekableSource

        public ITransport Transport
        {
            // The source is its own transport, so callers get the null-checked wrappers below
            // rather than the player's transport.
            get { return this; }
        }

        /// <summary>
        /// Gets or sets the minimum time between samples of every rendered stream of the source.
        /// </summary>
        public int MinimumTimeBetweenSamples
        {
            get { return _minimumTimeBetweenSamples; }
            // The value is stored and applied to the renders that exist now; it throws if a render
            // exists and the player has no quality control.
            set
            {
                _minimumTimeBetweenSamples = value;
                foreach (IStreamRenderInfo info in Player.RenderInfos)
                    SetMinimumTimeBetweenSamples(info, value);
            }
        }

        public event PlaybackCompleteEventHandler PlaybackComplete;

        /// <summary>
        /// Raised again with this source as sender, so handlers see the source rather than the
        /// player.
        /// </summary>
        private void Player_PlaybackComplete(object sender, EventArgs e)
        {
            PlaybackCompleteEventHandler handler = PlaybackComplete;
            if (handler != null)
                handler(this, e);
        }

        #endregion

        #region ITransport

        /// <summary>
        /// Transport getters return neutral values (zero, false) when there is no transport, while
        /// setters and conversions throw NotSupportedException.
        /// </summary>
        public TimeSpan Duration
        {
            get { return PlayerTransport != null ? PlayerTransport.Duration : TimeSpan.Zero; }
        }

        public bool EnableScrunchMode
        {
            get { return PlayerTransport != null && PlayerTransport.EnableScrunchMode; }
            set
            {
                if (PlayerTransport == null)
                    throw NotAvailable("The transport");
                PlayerTransport.EnableScrunchMode = value;
            }
        }

        public TimeSpan CurrentPosition
        {
            get { return PlayerTransport != null ? PlayerTransport.CurrentPosition : TimeSpan.Zero; }
            set
            {
                if (PlayerTransport == null)
                    throw NotAvailable("The transport");
                PlayerTransport.CurrentPosition = value;
            }
        }

        /// <summary>
        /// The transport is read once so the call uses the same instance that was checked; with
        /// none, Error is returned instead of an exception.
        /// </summary>
        private TransportReturnCodes CallTransport(Func<ITransport, TransportReturnCodes> call)
        {
            ITransport transport = PlayerTransport;
            return transport != null ? call(transport) : TransportReturnCodes.Error;
        }

        public TransportReturnCodes SampleAdvance(bool forward) { return CallTransport(t => t.SampleAdvance(forward)); }
        public TransportReturnCodes Play() { return CallTransport(t => t.Play()); }
        public TransportReturnCodes Play(double rate) { return CallTransport(t => t.Play(rate)); }
        public TransportReturnCodes Pause() { return CallTransport(t => t.Pause()); }
        public TransportReturnCodes PauseWithRefresh() { return CallTransport(t => t.PauseWithRefresh()); }
        public TransportReturnCodes Stop() { return CallTransport(t => t.Stop()); }
        public TransportReturnCodes PlayReverse() { return CallTransport(t => t.PlayReverse()); }
        public TransportReturnCodes PlayFastReverse() { return CallTransport(t => t.PlayFastReverse()); }
        public TransportReturnCodes PlayBOF() { return CallTransport(t => t.PlayBOF()); }
        public TransportReturnCodes PlayFastForward() { return CallTransport(t => t.PlayFastForward()); }
        public TransportReturnCodes PlayEOF() { return CallTransport(t => t.PlayEOF()); }
        public TransportReturnCodes SetCurrentPositionFinal(TimeSpan currentPosition) { return CallTransport(t => t.SetCurrentPositionFinal(currentPosition)); }

        public double Rate
        {
            get { return PlayerTransport != null ? PlayerTransport.Rate : 0; }
        }

        public bool IsRunning
        {
            get { return PlayerTransport != null && PlayerTransport.IsRunning; }
        }

        public TimeSpan StopPosition
        {
            set
            {
                if (PlayerTransport == null)
                    throw NotAvailable("The transport");
                PlayerTransport.StopPosition = value;
            }
        }

        public TimeSpan ConvertAbsoluteTimeToAdjustedTime(DateTime AbsTime)
        {
            if (PlayerTransport == null)
                throw NotAvailable("The transport");
            return PlayerTransport.ConvertAbsoluteTimeToAdjustedTime(AbsTime);
        }

        public DateTime ConvertAdjustedTimeToAbsoluteTime(TimeSpan AdjustedTime)
        {
            if (PlayerTransport == null)
                throw NotAvailable("The transport");
            return PlayerTransport.ConvertAdjustedTimeToAbsoluteTime(AdjustedTime);
        }

        public bool IsExporting
        {
            get { return PlayerTransport != null && PlayerTransport.IsExporting; }
        }

        #endregion

        #region IExport

        /// <summary>
        /// With no export, adding or removing a handler does nothing and the handler is never
        /// called.
        /// </summary>
        public event ExportCompleteEventHandler ExportComplete
        {
            add { if (PlayerExport != null) PlayerExport.ExportComplete += value; }
            remove { if (PlayerExport != null) PlayerExport.ExportComplete -= value; }
        }

        /// <summary>
        /// Export members throw NotSupportedException when the player has no export, except
        /// IsExportSupported, which returns false.
        /// </summary>
        private IExport Exporter
        {
            get
            {
                if (PlayerExport == null)
                    throw NotAvailable("Export");
                return PlayerExport;
            }
        }

        public string ExportFileName
        {
            get { return Exporter.ExportFileName; }
            set { Exporter.ExportFileName = value; }
        }

        public ExportVideoFormat ExportFileVideoFormat
        {
            get { return Exporter.ExportFileVideoFormat; }
            set { Exporter.ExportFileVideoFormat = value; }
        }

        public IStreamRenderInfo Export(IStream stream, object RenderDestination) { return Exporter.Export(stream, RenderDestination); }
        public IStreamRenderInfo Export(IStream stream, params KeyValuePair<string, object>[] parameters) { return Exporter.Export(stream, parameters); }
        public void UnexportAllStreams() { Exporter.UnexportAllStreams(); }
        public bool IsExportSupported(IStream stream) { return PlayerExport != null && PlayerExport.IsExportSupported(stream); }

        public int ExportQuality
        {
            get { return Exporter.ExportQuality; }
            set { Exporter.ExportQuality = value; }
        }

        public Size ExportResolution
        {
            get { return Exporter.ExportResolution; }
            set { Exporter.ExportResolution = value; }
        }

        public double SetExportFramRate
        {
            get { return Exporter.SetExportFramRate; }
            set { Exporter.SetExportFramRate = value; }
        }

        public LayoutFormat ExportLayout
        {
            get { return Exporter.ExportLayout; }
            set { Exporter.ExportLayout = value; }
        }

        public void GetSupportedExportFormats(out ExportVideoFormat[] ExportFormats, out string[] ExportFormatStrings)
        {
            Exporter.GetSupportedExportFormats(out ExportFormats, out ExportFormatStrings);
        }

        public int GetMaxExportStreamsSupported(ExportVideoFormat format, StreamType streamtype)
        {
            return Exporter.GetMaxExportStreamsSupported(format, streamtype);
        }

        #endregion

        #region ISmartSearch / ISmartSearchData

        /// <summary>
        /// As with export, handlers are dropped without error when the player has no smart search.
        /// </summary>
        public event SmartSearchCompleteEventHandler SmartSearchComplete
        {
            add { if (PlayerSmartSearch != null) PlayerSmartSearch.SmartSearchComplete += value; }
            remove { if (PlayerSmartSearch != null) PlayerSmartSearch.SmartSearchComplete -= value; }
        }

        public event SmartSearchProgressEventHandler SmartSearchProgress
        {
            add { if (PlayerSmartSearch != null) PlayerSmartSearch.SmartSearchProgress += value; }
            remove { if (PlayerSmartSearch != null) PlayerSmartSearch.SmartSearchProgress -= value; }
        }

        private ISmartSearch SmartSearcher
        {
            get
            {
                if (PlayerSmartSearch == null)
                    throw NotAvailable("Smart search");
                return PlayerSmartSearch;
            }
        }

        public void SmartSearch(IStreamRenderInfo info, int sensitivity, Mask mask, int minBlocks) { SmartSearcher.SmartSearch(info, sensitivity, mask, minBlocks); }
        public void SmartSearchCancel() { SmartSearcher.SmartSearchCancel(); }
        /// <summary>
        /// Queries answer null or false without smart search; the actions throw.
        /// </summary>
        public SmartSearchInfo SmartSearchInfo { get { return PlayerSmartSearch != null ? PlayerSmartSearch.SmartSearchInfo : null; } }
        public bool SmartSearchResultsActive { get { return PlayerSmartSearch != null && PlayerSmartSearch.SmartSearchResultsActive; } }
        public bool SmartSearchResultsReady { get { return PlayerSmartSearch != null && PlayerSmartSearch.SmartSearchResultsReady; } }
        public bool IsSmartSearchSupported(IStreamRenderInfo info) { return PlayerSmartSearch != null && PlayerSmartSearch.IsSmartSearchSupported(info); }
        public Size GetSmartSearchResolution(IStreamRenderInfo info) { return SmartSearcher.GetSmartSearchResolution(info); }

        private ISmartSearchData SmartSearchData
        {
            get
            {
                if (PlayerSmartSearchData == null)
                    throw NotAvailable("Smart search");
                return PlayerSmartSearchData;
            }
        }

        public uint[] GetSmartSearchResults() { return SmartSearchData.GetSmartSearchResults(); }
        public void SetSmartSearchResults(uint[] SmartSearchResults) { SmartSearchData.SetSmartSearchResults(SmartSearchResults); }
        public void ClearSmartSearchResults() { SmartSearchData.ClearSmartSearchResults(); }

        #endregion

        #region ISampleAuthentication

        public event AuthenticateCompleteEventHandler AuthenticateComplete
        {
            add { if (PlayerAuthentication != null) PlayerAuthentication.AuthenticateComplete += value; }
            remove { if (PlayerAuthentication != null) PlayerAuthentication.AuthenticateComplete -= value; }
        }

        public event AuthenticateProgressEventHandler AuthenticateProgress
        {
            add { if (PlayerAuthentication != null) PlayerAuthentication.AuthenticateProgress += value; }
            remove { if (PlayerAuthentication != null) PlayerAuthentication.AuthenticateProgress -= value; }
        }

        private ISampleAuthentication Authenticator
        {
            get
            {
                if (PlayerAuthentication == null)
                    throw NotAvailable("Sample authentication");
                return PlayerAuthentication;
            }
        }

        public void Authenticate() { Authenticator.Authenticate(); }
        public void AuthenticateCancel() { Authenticator.AuthenticateCancel(); }
        public bool IsAuthenticationSupported(IStreamRenderInfo info) { return PlayerAuthentication != null && PlayerAuthentication.IsAuthenticationSupported(info); }

        /// <summary>
        /// NotSupported when there is no authentication, in line with IsAuthenticationSupported
        /// returning false.
        /// </summary>
        public AuthenticationStatus GetAuthenticationStatus(IStreamRenderInfo info)
        {
            return PlayerAuthentication != null ? PlayerAuthentication.GetAuthenticationStatus(info) : AuthenticationStatus.NotSupported;
        }

        #endregion

        #region IStreamPlayerQuality

        private IStreamPlayerQuality Quality
        {
            get
            {
                if (PlayerQuality == null)
                    throw NotAvailable("The quality control");
                return PlayerQuality;
            }
        }

        public SampleTypes IncludedSamples
        {
            // Reads report all samples when there is no quality control; the setters throw.
            get { return PlayerQuality != null ? PlayerQuality.IncludedSamples : SampleTypes.All; }
            set { Quality.IncludedSamples = value; }
        }

        public bool IsIncludedSamplesSupported
        {
            get { return PlayerQuality != null && PlayerQuality.IsIncludedSamplesSupported; }
        }

        public bool SkipFramePlayback
        {
            get { return PlayerQuality != null && PlayerQuality.SkipFramePlayback; }
            set { Quality.SkipFramePlayback = value; }
        }

        public int GetMinimumTimeBetweenSamples(IStreamRenderInfo info) { return Quality.GetMinimumTimeBetweenSamples(info); }
        public void SetMinimumTimeBetweenSamples(IStreamRenderInfo info, int minimumTimeBetweenSamples) { Quality.SetMinimumTimeBetweenSamples(info, minimumTimeBetweenSamples); }

        public bool IsSynchronized
        {
            get { return PlayerQuality != null && PlayerQuality.IsSynchronized; }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                StreamPlayer player;
                // The player is taken and cleared under the lock that guards its creation, then
                // disposed outside it, so its disposal never runs while holding this lock.
                lock (this)
                {
                    player = _player;
                    _player = null;
                }
                if (player != null)
                {
                    // Unhooked before disposal so a completion raised during shutdown is not
                    // passed on.
                    player.PlaybackComplete -= Player_PlaybackComplete;
                    player.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
