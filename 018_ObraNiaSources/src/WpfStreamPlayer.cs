using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using System.Threading;

using System.Windows;
using System.Windows.Controls;

using DSGraphSupport;

using dsServers;

using IntegralBaseSampleProvider;
using IntegralStaticProvidersManager;

namespace ObraNia.Sources
{
    /// <summary>
    /// Used in place of DShowPlayer for rendering streams to WPF components, this is a 
    /// "wrapper" to implementation classes and specific WPF functionality. No display-specific properties are available.
    /// </summary>
    class WpfStreamPlayer : IInternalStreamPlayer, ITransport, IDisposable
    {
        /// <summary>
        /// The dictionary maps a generated GUID string to each rendered stream; it is the only
        /// record of which streams are in the player.
        /// </summary>
        public WpfStreamPlayer()
        {
            // Initialize members
            _streamsInGraph = new Dictionary<string, IStreamRenderInfo>();
        }
        /// <summary>
        /// Safe to call more than once: the compare-exchange lets only the first caller run the
        /// teardown.
        /// </summary>
        public void Dispose()
        {
            // If already disposed then bail out
            if (Interlocked.CompareExchange(ref _disposed, 1, 0) == 1)
                return;

            // Remove all of the streams from the rendering graph
            StreamRenderInfoCollection streamsInGraph = new StreamRenderInfoCollection(_streamsInGraph.Values);
            // Iterates a copy because ProviderRegistrarRemove removes entries from the dictionary
            // it would otherwise be walking.
            foreach(IStreamRenderInfo sri in streamsInGraph)
            {
                if (_syncMgr != null)
                    _syncMgr.Remove((StreamRenderInfo)sri);
                ProviderRegistrarRemove((StreamRenderInfo)sri);
            }
            _streamsInGraph.Clear();

            // Dispose of SyncManager
            if (_syncMgr != null)
            {
                // Disposed after every stream is unrendered, so no stream is still attached to it
                // when it goes.
                _syncMgr.Dispose();
                _syncMgr = null;
            }
        }
        /// <summary>
        /// Order matters: the sync manager is injected first (this may unrender and re-render the
        /// existing streams), then the stream is added to the sync manager, then registered, then
        /// bound to its media element. Each failure undoes the steps already taken before throwing.
        /// </summary>
        public void Render(IStreamRenderInfo info)
        {
            if (_disposed != 0)
                throw new ObjectDisposedException("DShowPlayer");

            ValidateRender(info);
            // May rebuild the whole player around a new sync manager, so it must run before this
            // stream is added anywhere.
            InjectSyncManagerIfNecessary(info);

            // Add the stream to the registrar
            DSGSReturnCodes returnCode = 0;
            StreamRenderInfo sri = (StreamRenderInfo)info;

            // Add the stream to the SyncManager if there is one
            if (_syncMgr != null)
                returnCode = _syncMgr.Add(sri);

            // Add the stream to the ProviderRegistrar
            if (returnCode == 0)
                returnCode = ProviderRegistrarAdd(sri);

            // Add the stream to the graph
            if (returnCode == DSGSReturnCodes.DSGSNoError)
                returnCode = WpfRender(sri);
            else
            {
                // Registration failed, so only the sync manager holds this stream and only it
                // needs undoing.
                if (_syncMgr != null)
                    _syncMgr.Remove(sri);
                throw new COMException("Failed to add stream to graph.", (int)returnCode);
            }

            // Failed to add stream to graph, so remove it from the registrar and video overlay
            if (returnCode == DSGSReturnCodes.DSGSNoError)
            {
                sri.IsRendered = true;
                sri.IsExporting = false;
            }
            else
            {
                // Binding failed after registration succeeded; the stream is pulled from both the
                // sync manager and the registrar so it is not left half-rendered.
                if (_syncMgr != null)
                    _syncMgr.Remove(sri);
                ProviderRegistrarRemove(sri);
                throw new COMException("Failed to render stream to graph.", (int)returnCode);
            }
        }
        /// <summary>
        /// Reverses Render. The sync manager result is overwritten, so only a registrar failure
        /// raises an exception.
        /// </summary>
        public void Unrender(IStreamRenderInfo info)
        {
            if (_disposed != 0)
                throw new ObjectDisposedException("DShowPlayer");

            // Validate parameters
            ValidateUnrender(info);

            StreamRenderInfo sri = (StreamRenderInfo)info;
            DSGSReturnCodes returnCode = 0;

            // Remove from the SyncManager
            if (_syncMgr != null)
                returnCode = _syncMgr.Remove(sri);

            // Remove from the graph and registrar
            returnCode = ProviderRegistrarRemove(sri);
            // On this throw the flags and the sync manager check below are skipped.
            if (returnCode != DSGSReturnCodes.DSGSNoError)
                throw new COMException("Failed to unrender stream from graph", (int)returnCode);

            // Update the properties to indicate the stream has been removed
            sri.IsRendered = false;
            // Removing a stream may leave no historical stream that lacks timing data, in which
            // case the sync manager is torn down next.
            sri.IsExporting = false;

            // Remove the SyncManager if necessary
            RemoveSyncManagerIfNecessary();
        }
        public void Start()
        {
            (this as ITransport).Play();
        }
        public void Stop()
        {
            (this as ITransport).Stop();
        }
        /// <summary>
        /// When every stream is live, or the player is empty (the loop then finds nothing), this is
        /// wall-clock UTC; otherwise it is the sync manager's position, or UTC when there is none.
        /// </summary>
        public DateTime AbsolutePosition
        {
            get
            {
                // If all source are live then return the current time
                bool isAllLive = true;
                foreach (IStreamRenderInfo sri in _streamsInGraph.Values)
                    if ((sri.Source.Type & SourceType.Live) != SourceType.Live)
                    {
                        isAllLive = false;
                        break;
                    }

                if (isAllLive == true)
                    return DateTime.UtcNow;
                if (_syncMgr != null)
                    return _syncMgr.AbsolutePosition;
                return DateTime.UtcNow;
            }
        }

        #region Private methods

        /// <summary>
        /// A player holds only live or only historical streams (enforced in
        /// InjectSyncManagerIfNecessary), and live audio is rejected here. A stream object may be
        /// rendered only once, matched by reference.
        /// </summary>
        void ValidateRender(IStreamRenderInfo info)
        {
            // Validate parameters
            if (info == null)
                throw new ArgumentNullException("info");

            // Validate params
            if (info.Stream.Type == StreamType.Unknown)
                throw new ArgumentException("Unknown stream type.");
            if (info.Source.Type == SourceType.Unknown)
                throw new ArgumentException("Unknown stream source type.");

            // check render target type
            if (info.Stream.Type == StreamType.Video && info.RenderDestination != null && !(info.RenderDestination is MediaElement))
                throw new ArgumentException("Video Stream must be rendered to a System.Windows.Control.MediaElement");

            // Validate IIntegralSampleProvider
            StreamRenderInfo sri = (StreamRenderInfo)info;
            if (sri.Provider == null)
                throw new ArgumentException("StreamRenderInfo has no provider.");
            // The provider must support the extended interface because the sync logic queries its
            // capabilities through it.
            if ((sri.Provider is IIntegralSampleProvider2) == false)
                throw new ArgumentException("StreamRenderInfo.Provider is not IIntegralSampleProvider2");

            // Make sure the audio stream is not a live one
            if (info.Stream.Type == StreamType.Audio && (info.Source.Type & SourceType.Live) == SourceType.Live)
                throw new ArgumentException("Audio stream is a live stream.");

            // Verify that the stream is not already in the graph.
            if (!string.IsNullOrEmpty(GetStreamIdFromStreamRenderInfo(info)))
                throw new InvalidOperationException("StreamRenderInfo is already rendered.");
        }
        /// <summary>
        /// Mirrors ValidateRender, and also requires the stream to be flagged as rendered and
        /// present in the dictionary.
        /// </summary>
        void ValidateUnrender(IStreamRenderInfo info)
        {
            // Validate params
            if (info == null)
                throw new ArgumentNullException("info");
            if (info.Stream.Type == StreamType.Unknown)
                throw new Exception("Unknown stream type");
            if (info.Source.Type == SourceType.Unknown)
                throw new Exception("Unknown stream source type");

            StreamRenderInfo sri = (StreamRenderInfo)info;
            if (sri.Provider == null)
                throw new ArgumentException("StreamRenderInfo has no provider.");
            if (sri.IsRendered == false)
                throw new InvalidOperationException("StreamRenderInfo is not rendered.");

            // Validate provider
            if ((sri.Provider is IIntegralSampleProvider2) == false)
                throw new ArgumentException("info has no provider.");

            // Make sure the audio stream is not a live one
            if (info.Stream.Type == StreamType.Audio && (info.Source.Type & SourceType.Live) == SourceType.Live)
                throw new ArgumentException("info.Provider is not IIntegralSampleProvider2");

            // Verify that the stream is in the graph.
            if (string.IsNullOrEmpty(GetStreamIdFromStreamRenderInfo(info)))
                throw new InvalidOperationException("StreamRenderInfo is not rendered.");
        }
        /// <summary>
        /// Each registration gets a fresh GUID; this id is the dictionary key and appears in the
        /// media element's URI.
        /// </summary>
        DSGSReturnCodes ProviderRegistrarAdd(StreamRenderInfo sri)
        {
            if (sri == null)
                throw new NullReferenceException("sri");

            // Generate a unique ID
            string streamId = Guid.NewGuid().ToString();

            // Register the provider for this stream
            IProviderRegistrar registrar = null;
            try
            {
                registrar = new CProviderRegistrarClass();
                // The registrar instance is released as soon as the call returns; the registration
                // itself is kept under the stream id, not in this object.
                registrar.RegisterProvider(streamId, sri.Provider);
            }
            finally
            {
                if (registrar != null)
                {
                    // FinalReleaseComObject drops every runtime-callable-wrapper reference at
                    // once, rather than waiting for garbage collection.
                    Marshal.FinalReleaseComObject(registrar);
                    registrar = null;
                }
            }

            // Always success here; the else branch below is never taken.
            DSGSReturnCodes returnCode = DSGSReturnCodes.DSGSNoError;

            // Store the stream in the dictionary only if it stays in the graph.
            if (returnCode == DSGSReturnCodes.DSGSNoError)
            {
                if (_streamsInGraph.ContainsKey(streamId))
                    throw new InvalidOperationException("Stream Add resulted in duplicate Stream ID!");
                // The overlay and PTZ control receive the id's hash code, so the same id must be
                // used everywhere for them to stay linked.
                _streamsInGraph.Add(streamId, sri);

                // Bind the VideoOverlay registration with its StreamID
                //  (this may be an adjustment)
                if (sri.VideoOverlay is VideoOverlayAbstraction)
                    (sri.VideoOverlay as VideoOverlayAbstraction).StreamID = streamId.GetHashCode();
            }
            else
                sri.VideoOverlay = null;
            return returnCode;
        }
        /// <summary>
        /// Points the destination MediaElement at a URI carrying the stream id, so the playback
        /// side can find the registered provider. The destination must be a MediaElement, or this
        /// returns DSGS_INVALID_PARAM.
        /// </summary>
        DSGSReturnCodes WpfRender(StreamRenderInfo sri)
        {
            if (sri == null)
                throw new NullReferenceException("sri");

            string streamId = GetStreamIdFromStreamRenderInfo(sri);
            if (string.IsNullOrEmpty(streamId))
                throw new InvalidOperationException("Cannot render stream that has not been added!");

            // The scheme must match the one the playback side recognises, and the host part is the
            // GUID from ProviderRegistrarAdd.
            Uri uri = new Uri(string.Format("DranetiaDSConnex://{0}", streamId));

            // Bind the stream to render to the render destination
            MediaElement me = sri.RenderDestination as MediaElement;
            DSGSReturnCodes result = DSGSReturnCodes.DSGSInvalidParameter;
            if (me != null)
            {
                me.Source = uri;
                result = DSGSReturnCodes.DSGSNoError;
            }

            if (result == DSGSReturnCodes.DSGSNoError)
            {
                // Video Overlays
                ICamera sourceCamera = sri.Stream as ICamera;
                if (sourceCamera != null)
                {
                    VideoOSDSettings osdSettings = sourceCamera.OSDDefaults;
                    if (osdSettings != null)
                    {
                        IVideoOverlay vo = sri.VideoOverlay;
                        if (vo != null)
                        {
                            sri.VideoOverlay.SetOSDSettings(osdSettings);
                        }
                    }
                }
                // Only this PTZ type is tied to the stream by hash code; the link is cleared to -1
                // on remove.
                if (sri.PTZControl is PTZControlIPIX)
                    (sri.PTZControl as PTZControlIPIX).StreamID = streamId.GetHashCode();
                // Update properties to reflect the selection has been rendered
                sri.IsRendered = true;
                sri.IsExporting = false;
            }
            else
            {
                sri.PTZControl = null;
                sri.IsRendered = false;
                sri.IsExporting = false;
            }
            return result;

        }

        /// <summary>
        /// The media element is stopped and its source cleared before the provider is unregistered,
        /// so it no longer points at a stream that is going away.
        /// </summary>
        DSGSReturnCodes ProviderRegistrarRemove(StreamRenderInfo sri)
        {
            if (sri == null)
                throw new NullReferenceException("sri");

            // Find the streamID associated with this registered stream
            string streamId = GetStreamIdFromStreamRenderInfo(sri);
            if (string.IsNullOrEmpty(streamId))
                throw new InvalidOperationException("Cannot remove stream that has not been added!");

            // If this stream is being rendered to a Media element, clear things up
            MediaElement element = sri.RenderDestination as MediaElement;
            if (element != null)
            {
                element.Stop();
                element.Source = null;
            }

            // Remove the sample provider from this particular graph
            IProviderRegistrar registrar = null;
            try
            {
                registrar = new CProviderRegistrarClass();
                registrar.UnRegisterProvider(streamId);
            }
            finally
            {
                if (registrar != null)
                {
                    Marshal.FinalReleaseComObject(registrar);
                    registrar = null;
                }

            }

            // Always success; the only failure path is the exception for an unknown stream.
            DSGSReturnCodes returnCode = DSGSReturnCodes.DSGSNoError;

            // Remove StreamRenderInfo from the collection
            _streamsInGraph.Remove(streamId);

            // Detach streams from their attached source objects
            if (sri.PTZControl is PTZControlIPIX)
                (sri.PTZControl as PTZControlIPIX).StreamID = -1;

            sri.PTZControl = null;

            if (sri.VideoOverlay is VideoOverlayAbstraction)
                (sri.VideoOverlay as VideoOverlayAbstraction).StreamID = -1;
            sri.VideoOverlay = null;

            // Update the StreamRenderInfo to indicate this stream is no longer rendering
            sri.IsRendered = false;
            sri.IsExporting = false;

            return returnCode;
        }
        /// <summary>
        /// Finds a stream by reference equality in a linear scan. Returns null when the stream is
        /// not present, and callers treat that as "not rendered".
        /// </summary>
        string GetStreamIdFromStreamRenderInfo(IStreamRenderInfo info)
        {
            foreach (KeyValuePair<string, IStreamRenderInfo> entry in _streamsInGraph)
            {
                if (object.ReferenceEquals(entry.Value, info))
                    return entry.Key;
            }
            return null;
        }
        StreamRenderInfo GetStreamRenderInfoFromStreamId(string streamid)
        {
            if (_streamsInGraph.ContainsKey(streamid))
                return (StreamRenderInfo)_streamsInGraph[streamid];
            return null;
        }

        /// <summary>
        /// A sync manager is needed only for a historical stream whose provider lacks
        /// SPC_TIME_PROVIDER. Live streams, and providers that do not implement the extended
        /// interface, never need one.
        /// </summary>
        bool IsSyncManagerRequired(IStreamRenderInfo info)
        {
            if (info == null)
                throw new NullReferenceException("info");

            // SyncManager is required for historical streams that don't have timing data
            if ((info.Source.Type & SourceType.Live) != SourceType.Live)
            {
                StreamRenderInfo sri = (StreamRenderInfo)info;

                IIntegralSampleProvider2 provider = sri.Provider
                    as IIntegralSampleProvider2;

                // Check if it's a streaming source that provides a sync control
                if (provider is StreamingSampleProvider)
                    provider = (provider as StreamingSampleProvider).SyncControl.LowerProvider as IIntegralSampleProvider2;
                
                if (provider != null)
                {
                    SampleProviderCapabilities caps = SampleProviderCapabilities.SPC_NONE;
                    provider.GetSampleProviderCapabilities(out caps);

                    if ((caps & SampleProviderCapabilities.SPC_TIME_PROVIDER) != SampleProviderCapabilities.SPC_TIME_PROVIDER)
                        return true;
                }                
            }

            return false;
        }
        /// <summary>
        /// The sync manager is only created here, when a historical stream without timing is added.
        /// </summary>
        void InjectSyncManagerIfNecessary(IStreamRenderInfo info)
        {
            // If the syncmanager is already there then get out
            if (_syncMgr != null)
                return;

            // Do we need to allocate one?
            if ((info.Source.Type & SourceType.Live) == SourceType.Live)
            {
                // A live stream may not join a player that already holds historical streams, and
                // the reverse is checked below.
                foreach (IStreamRenderInfo sriEntry in _streamsInGraph.Values)
                {
                    if ((sriEntry.Source.Type & SourceType.Live) != SourceType.Live)
                        throw new InvalidOperationException("Cannot render a live stream in a player with historical streams.");
                }
            }
            else
            {
                foreach (IStreamRenderInfo sriEntry in _streamsInGraph.Values)
                {
                    if ((sriEntry.Source.Type & SourceType.Live) == SourceType.Live)
                        throw new InvalidOperationException("Cannot render a historical stream in a player with live streams.");
                }

                // Historical streams without timing data require sync manager
                if (IsSyncManagerRequired(info))
                {
                    // The position is read before unrendering, because without a sync manager it
                    // reads as zero and it must be restored afterward.
                    TimeSpan currentPosition = (this as ITransport).CurrentPosition;

                    // Set current streams aside and do a shuffle to install the syncmanager
                    List<IStreamRenderInfo> sris = new List<IStreamRenderInfo>(_streamsInGraph.Values);
                    // Re-entrant: Unrender calls RemoveSyncManagerIfNecessary, which returns at
                    // once because _syncMgr is still null here; Render re-enters this method but
                    // stops early once _syncMgr is set.
                    foreach (IStreamRenderInfo sri in sris)
                        Unrender(sri);

                    // Construct syncmanager
                    _syncMgr = new SyncManager();
                    _syncMgr.PlaybackComplete += OnSyncManagerPlaybackComplete;

                    // Reinstall streams
                    foreach (IStreamRenderInfo sri in sris)
                        Render(sri);

                    _syncMgr.CurrentPosition = currentPosition;
                }
            }
        }
        /// <summary>
        /// Removes the sync manager once no remaining stream needs it. With no streams left it is
        /// also removed, and the position restore below is skipped.
        /// </summary>
        void RemoveSyncManagerIfNecessary()
        {
            // If SyncManager isn't there then get out
            if (_syncMgr == null)
                return;

            bool isRequired = false;
            foreach (IStreamRenderInfo sriTemp in _streamsInGraph.Values)
            {
                isRequired = IsSyncManagerRequired(sriTemp);
                if (isRequired == true)
                    break;
            }

            // Remove it if not required
            if (isRequired == false)
            {
                // The position must be captured before the sync manager is disposed, since without
                // it CurrentPosition reads as zero.
                TimeSpan currentPosition = _syncMgr.CurrentPosition;

                // Set current streams aside and do a shuffle to de-install the syncmanager
                List<IStreamRenderInfo> sris = new List<IStreamRenderInfo>(_streamsInGraph.Values);
                // Recursion: each Unrender calls back here, and it is the first call that finishes
                // the teardown.
                foreach (IStreamRenderInfo sri in sris)
                    Unrender(sri);

                // Destroy syncmanager
                if (_syncMgr != null)
                {
                    _syncMgr.Dispose();
                    _syncMgr = null;
                }

                // Reinstall streams
                foreach (IStreamRenderInfo sri in sris)
                    Render(sri);

                // Set the current position
                if (sris.Count > 0)
                    CurrentPosition = currentPosition;
            }
        }
        #endregion

            #region ITransport Member

        /// <summary>
        /// With no sync manager the duration is unbounded (TimeSpan.MaxValue) and the position is
        /// zero.
        /// </summary>
        public TimeSpan Duration
        {
            get
            {
                if (_syncMgr != null)
                    return _syncMgr.Duration;
                return TimeSpan.MaxValue;
            }
        }
        public TimeSpan CurrentPosition
        {
            get
            {
                if (_syncMgr != null)
                    return _syncMgr.CurrentPosition;
                return TimeSpan.Zero;
            }
            set
            {
                if (_syncMgr != null)
                    _syncMgr.CurrentPosition = value;
            }
        }
        public TransportReturnCodes SampleAdvance(bool Forward)
        {
            if (_syncMgr != null)
                return _syncMgr.SampleAdvance(Forward);
            return TransportReturnCodes.NoError;
        }

        TransportReturnCodes ITransport.Play()
        {
            TransportReturnCodes res = TransportReturnCodes.NoError;

            res = this.Play(1.0);

            return res;
        }

        /// <summary>
        /// Play the media attached to the player at the given rate.
        /// </summary>
        /// <param name="Rate"></param>
        /// <returns></returns>
        public TransportReturnCodes Play(double Rate)
        {
            TransportReturnCodes res = TransportReturnCodes.NoError;

            if (_syncMgr != null)
            {
                // This local is set to no-error and never changed, so the branch below is
                // always entered.
                DSGSReturnCodes result = DSGSReturnCodes.DSGSNoError;
                if (result == DSGSReturnCodes.DSGSNoError)
                {
                    // call player set rate, will set the actual rate at seek time
                    if (_syncMgr != null)
                        res = _syncMgr.Play(Rate);
                    return res;
                }
            }
            return res;
        }

        /// <summary>
        /// Pause the media attached to the player
        /// </summary>
        /// <returns></returns>
        public TransportReturnCodes Pause()
        {
            TransportReturnCodes res = TransportReturnCodes.NoError;

            if (_syncMgr != null)
                res = _syncMgr.Pause();

            return res;
        }

        /// <summary>
        /// Stop the media attached to the player
        /// </summary>
        /// <returns></returns>
        TransportReturnCodes ITransport.Stop()
        {
            TransportReturnCodes res = TransportReturnCodes.NoError;

            if (_syncMgr != null) res = _syncMgr.Stop();

            return res;
        }

        /// <summary>
        /// Play media attached to player in reverse, bypassing current playback rate
        /// </summary>
        /// <returns></returns>
        public TransportReturnCodes PlayReverse()
        {
            TransportReturnCodes res = TransportReturnCodes.NoError;

            res = Play(-1.0);

            return res;
        }

        /// <summary>
        /// Play media attached to player in reverse 2x
        /// </summary>
        /// <returns></returns>
        public TransportReturnCodes PlayFastReverse()
        {
            // Example: a rate of -2 becomes -4, while any rate of zero or above starts at -2.
            double Rate = this.Rate;
            if (Rate >= 0)
                Rate = -2.0;
            else
                Rate *= 2;

            return Play(Rate);
        }

        /// <summary>
        /// Play begin of file
        /// </summary>
        /// <returns></returns>
        public TransportReturnCodes PlayBOF()
        {
            if (_syncMgr != null)
                return _syncMgr.PlayBOF();
            return TransportReturnCodes.NoError;
        }

        /// <summary>
        /// Play media attached to player in forward 2x
        /// </summary>
        /// <returns></returns>
        public TransportReturnCodes PlayFastForward()
        {
            // Example: a rate of 2 becomes 4, while any rate of zero or below starts at 2.
            double Rate = this.Rate;
            if (Rate <= 0)
                Rate = 2.0;
            else
                Rate *= 2;

            return Play(Rate);
        }

        /// <summary>
        /// Play end of file
        /// </summary>
        /// <returns></returns>
        public TransportReturnCodes PlayEOF()
        {
            if (_syncMgr != null)
                return _syncMgr.PlayEOF();
            return TransportReturnCodes.NoError;
        }

        /// <summary>
        /// Boolean indicating that a request to play with scrunch mode enabled
        /// </summary>
        public bool EnableScrunchMode
        {
            get;
            set;
        }

        /// <summary>
        /// The current playback rate (only meaningful when IsRunning = true)
        /// </summary>
        public double Rate
        {
            get
            {
                if (_syncMgr != null)
                    return _syncMgr.Rate;
                return 1.0;
            }
        }

        /// <summary>
        /// The current running state of the player
        /// </summary>
        public bool IsRunning
        {
            get
            {
                // With no sync manager the player reports itself as running.
                return _syncMgr == null || _syncMgr.IsRunning;
            }
        }

        /// <summary>
        /// Set this to the time at which playback should stop
        /// </summary>
        public TimeSpan StopPosition
        {
            set
            {
                if (_syncMgr != null)
                    _syncMgr.StopPosition = value;
            }
        }

        #region Time conversions

        public TimeSpan ConvertAbsoluteTimeToAdjustedTime(DateTime AbsTime)
        {
            TimeSpan ret = TimeSpan.Zero;
            if (_syncMgr != null)
                ret = _syncMgr.ConvertAbsoluteTimeToAdjustedTime(AbsTime);
            return ret;
        }

        public DateTime ConvertAdjustedTimeToAbsoluteTime(TimeSpan AdjustedTime)
        {
            DateTime ret = DateTime.MinValue;
            if (_syncMgr != null)
                ret = _syncMgr.ConvertAdjustedTimeToAbsoluteTime(AdjustedTime);
            return ret;
        }
        #endregion

        #endregion

        #region IRecording Interface
        public bool IsExporting
        {
            get
            {
                return (_syncMgr == null) ? false : _syncMgr.IsExporting;
            }
        }

        public TransportReturnCodes SetCurrentPositionFinal(TimeSpan currentPosition)
        {
            if (_syncMgr != null)
                return _syncMgr.SetCurrentPositionFinal(currentPosition);
            return TransportReturnCodes.NoError;
        }
        #endregion

        #region IIntegralTransport2 Interface
        public TransportReturnCodes PauseWithRefresh()
        {
            return TransportReturnCodes.NoError;
        }
        #endregion

        /// <summary>
        /// Raised when the sync manager's clock reaches the end of the streams.
        /// </summary>
        internal event EventHandler PlaybackComplete;

        void OnSyncManagerPlaybackComplete(object sender, EventArgs e)
        {
            EventHandler handler = PlaybackComplete;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        // Member variables
        Dictionary<string, IStreamRenderInfo> _streamsInGraph;
        SyncManager _syncMgr;
        int _disposed;
    }
}
