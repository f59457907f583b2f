using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DSGraphSupport;
using IntegralBaseSampleProvider;
namespace ObraNia.Sources
{
    /// <summary>
    /// Base class for all DXSearch Sample Providers
    /// </summary>
    /// <remarks>
    /// DirectShow source filters called by Integral are expected to be seekable and respond promptly with requested frames.
    /// To accomplish this, DXSearch Sample Providers must respond promptly to the following method calls from the DXSearch source filter:
    /// 	1.	This class maintains a cache of recently received frames so it can promptly respond to GetSamples calls from the DXSearch source filter.
    ///     2.	ISimpleTransport.Pause causes the DX device to pause playback. Frames continue to be received asynchronously until frames are
    ///         received from every live and search sample provider timestamped after the pause command was received.
    ///     3.	ISimpleTransport.Play causes the DX device to resume playback in the specified direction and at the specified speed.
    ///     4.	ISimpleTransport.SetPosition causes the DX device to navigate to the specifed position.
    /// </remarks>
    public abstract class DXSearchSampleProviderBase
        : DXSampleProviderBase,
        ISimpleTransport2
    {
        #region Private Fields        
        private bool _commandsComplete = false;
        private Action<Object> PauseCommand;
        #endregion Private Fields

        #region Protected Constructors

        /// <summary>
        /// The registry is shared by every provider, so every access below locks the dictionary
        /// itself.
        /// </summary>
        static DXSearchSampleProviderBase()
        {
            SearchSourceList = new Dictionary<DXSharp.SearchPlayback, List<DXSearchSampleProviderBase>>();
        }
        /// <summary>
        /// Initializes a new instance of the SearchSampleProvider class
        /// </summary>
        /// <param name="system">DSStreamingSystem device interface</param>
        public DXSearchSampleProviderBase(IRecorder recorder, ISource source, DXSharp.StreamingSystemBase system, DXSharp.IChannel channel)
            : base(recorder, system, channel)
        {
            this.CommandQueue = new List<Action<Object>>();
            this.MaxCachedFrames = 50;
            this.Source = source;
            // Each provider creates its own search playback and registers under it; providers
            // sharing one playback instance form a group whose last registered member is the
            // controller.
            SearchPlayback = System.CreateSingleSearch();
            SearchPlayback.Stop();
            this.AddSearchSource();
        }

        #endregion Protected Constructors

        #region Protected Methods

        protected override void StartStreamInternal()
        {
            this.SearchPlayback.AddStreamListener(ChannelInfo, this.OnFrameReceived);
        }

        protected override void StopStreamInternal()
        {
            this.SearchPlayback.RemoveStreamListener(ChannelInfo, this.OnFrameReceived);
        }

        /// <summary>
        /// Call from PROCESS thread which is blocked in the GetSampleInternalMethod
        /// </summary>
        protected void ClearFrameCache()
        {
            if (this.IsSearchController)
                this.ClearAllFrameCaches();
            else
            {
                lock (Frames)
                    Frames.Clear();
            }
        }

        protected override void OnFrameReceived(object sender, DXSharp.FrameDataArgs args)
        {
            // The base handler runs before the frame is cached, outside the Frames lock.
            base.OnFrameReceived(sender, args);
            Boolean forward;
            int iInsertIndex;
            lock (Frames)
            {
                // Direction is read per frame, so a speed change mid-stream switches which end of
                // the cache is trimmed.
                forward = SearchPlayback.PlaybackSpeed >= 0;
                LastFrame = args.FrameData;
                if (Frames.Count == 0)
                    Frames.Add(args.FrameData);
                else if (args.FrameData.Time > Frames[Frames.Count - 1].Time)
                    Frames.Add(args.FrameData);
                else
                {
                    // Out-of-order frames get a synthetic time one frame interval beyond the cache
                    // edge, keeping the list sorted by time; at 30 fps the step is 1000 / 30 = 33
                    // ms, and 33 ms is also used when the framerate is unknown.
                    int delta = Channel.Framerate > 0 ? 1000 / Channel.Framerate : 33;
                    if (forward)
                    {
                        args.FrameData.Time = Frames[Frames.Count - 1].Time.AddMilliseconds(delta);
                        Frames.Add(args.FrameData);
                    }
                    else
                    {
                        args.FrameData.Time = Frames[0].Time.AddMilliseconds(-delta);
                        Frames.Insert(0, args.FrameData);
                    }
                }

                // Wake up any threads waiting in GetSampleInternal
                Monitor.PulseAll(Frames);

                int MaxFrames = MaxCachedFrames;
                // A limit of zero or less disables trimming, so the cache grows without bound.
                if (MaxFrames <= 0)
                    return;

                // don't let the cache get too big. Discard old frames
                if (forward)
                {
                    if (Frames.Count > MaxFrames)
                        Frames.RemoveRange(0, Frames.Count - MaxFrames);
                }
                else
                {
                    if (Frames.Count > MaxFrames)
                        Frames.RemoveRange(MaxFrames, Frames.Count - MaxFrames);
                }
            }
        }

        /// <summary>
        /// Returns null while queued commands are still running or if no frame arrives within one
        /// second; callers must handle null.
        /// </summary>
        protected override DXSharp.FrameData GetSampleInternal(DateTime requestedTime, int direction)
        {
            // NOTE: There is a separate thread running PROCESS for each out pin. or called from processing thread async

            // IMPORTANT: This method assumes that the Clear Min/Max bit for forward or reverse playback was set for every frame starting at the current playback position
            //			  in this playback's direction

            if (!CommandsComplete)
                return null;

            bool keyFramesOnly = false;
            // Step and last-frame requests only return keyframes, so a stepped image can be
            // decoded on its own.
            switch (direction)
            {
                case (int)SearchRequestType.StepForward:
                case (int)SearchRequestType.StepBackward:
                case (int)SearchRequestType.EndNewFile:
                    // fall through
                case (int)SearchRequestType.Last:
                    keyFramesOnly = true;
                    break;
                default:
                    keyFramesOnly = false;
                    break;
            }

            lock (Frames)
            {
                DXSharp.FrameData sample = null;
                if (Frames.Count == 0)
                {
                    // Waits for OnFrameReceived to pulse; the lock is released while waiting.
                    Monitor.Wait(Frames, TimeSpan.FromMilliseconds(1000));
                    if (Frames.Count == 0)
                        return null;
                }
                if (direction > 0)
                {
                    sample = Frames.Find(data => data.Time > requestedTime && (keyFramesOnly == false || data.IsKeyFrame == true));
                    if (sample == null)
                        // if time is out of range get the last one in the list
                        sample = Frames.FindLast(data => (keyFramesOnly == false || data.IsKeyFrame == true));
                    return sample;
                }

                if (direction < 0)
                {
                    sample = Frames.FindLast(data => data.Time < requestedTime && (keyFramesOnly == false || data.IsKeyFrame == true));
                    if (sample == null)
                        // if time is out of range get the first one in the list
                        sample = Frames.Find(data => (keyFramesOnly == false || data.IsKeyFrame == true));
                    return sample;
                }

                // any direction

                // GET EXACT OR NEXT FORWARD

                int i = Frames.FindIndex(data => data.Time >= requestedTime && (keyFramesOnly == false || data.IsKeyFrame == true));
                if (i < 0)
                    // if time is out of range get the last one in the list
                    i = Frames.FindLastIndex(data => (keyFramesOnly == false || data.IsKeyFrame == true));

                if (i == 0)
                    // we're at the beginning of the list
                    return Frames[i];

                if (i > 0)
                {
                    // Searches backward from i - 1 over the i frames before it for the closest
                    // earlier candidate.
                    int j = Frames.FindLastIndex(i - 1, i, data => data.Time < requestedTime && (keyFramesOnly == false || data.IsKeyFrame == true));
                    // no keyframes between sync source time and ours
                    if (j < 0)
                        return Frames[i];

                    DXSharp.FrameData prevFrame = Frames[j];
                    DXSharp.FrameData frame = Frames[i];
                    TimeSpan prevDistance = requestedTime.Subtract(prevFrame.Time);
                    TimeSpan distance = frame.Time.Subtract(requestedTime);

                    if (distance <= prevDistance)
                        return frame;

                    else
                        return prevFrame;
                }

                // Reached only when no frame matches the keyframe filter at all.
                return Frames[Frames.Count - 1];
            }
        }

        #endregion Protected Methods

        #region Public Properties

        /// <summary>
        /// Gets the SearchPlayback associated with this provider
        /// </summary>
        public DXSharp.SearchPlayback SearchPlayback { get; protected set; }
        List<Action<Object>> CommandQueue
        {
            get;
            set;
        }
        Boolean IsCommandQueueRunning
        {
            get;
            set;
        }
        protected ISource Source { get; set; }

        #endregion Public Properties

        /// <summary>
        /// Gets a value indicating if the calling SearchSampleProvider is acting as the controller for playback of a group of SearchSampleProviders
        /// </summary>
        protected bool IsSearchController
        {
            get
            {
                // The controller is the most recently added provider for the shared playback, so
                // it changes when providers are added or removed.
                return this == GetSearchController();
            }
        }

        protected DXSearchSampleProviderBase GetSearchController()
        {
            lock (SearchSourceList)
            {
                List<DXSearchSampleProviderBase> sourceList = null;
                if (SearchSourceList.TryGetValue(SearchPlayback, out sourceList))
                {
                    if (sourceList.Count > 0)
                        return sourceList[sourceList.Count - 1];
                }
                return null;
            }
        }
        protected Boolean IsASearchController(DXSearchSampleProviderBase myThis)
        {
            Boolean ret = false;
            lock (SearchSourceList)
            {
                List<DXSearchSampleProviderBase> sourceList = null;
                Int32 i;
                if (SearchSourceList.TryGetValue(SearchPlayback, out sourceList))
                {
                    for (i = 0; i < sourceList.Count; i++)
                    {
                        if (myThis == sourceList[i])
                        {
                            ret = true;
                            break;
                        }
                    }
                }
                return ret;
            }
        }
        protected List<DXSearchSampleProviderBase> GetSearchSampleProviders(DXSharp.SearchPlayback search)
        {
            lock (SearchSourceList)
            {
                List<DXSearchSampleProviderBase> sourceList = null;
                // Returns a copy so callers can iterate or remove entries without holding the
                // registry lock.
                if (!SearchSourceList.TryGetValue(SearchPlayback, out sourceList))
                    return new List<DXSearchSampleProviderBase>();
                return new List<DXSearchSampleProviderBase>(sourceList);
            }
        }

        protected void AddSearchSource()
        {
            lock (SearchSourceList)
            {
                List<DXSearchSampleProviderBase> sourceList = null;
                if (SearchSourceList.TryGetValue(SearchPlayback, out sourceList))
                {
                    // Duplicates are ignored, so the controller does not change if the same
                    // provider registers twice.
                    if (!sourceList.Contains(this))
                        sourceList.Add(this);
                }
                else
                {
                    sourceList = new List<DXSearchSampleProviderBase>();
                    sourceList.Add(this);
                    SearchSourceList.Add(SearchPlayback, sourceList);
                }
            }
        }
        protected void RemoveSearchSource()
        {
            lock (SearchSourceList)
            {
                List<DXSearchSampleProviderBase> sourceList = null;
                if (SearchSourceList.TryGetValue(SearchPlayback, out sourceList))
                {
                    sourceList.Remove(this);
                }
            }
        }
        protected void ClearAllFrameCaches()
        {
            lock (SearchSourceList)
            {
                List<DXSearchSampleProviderBase> sourceList = null;
                if (SearchSourceList.TryGetValue(SearchPlayback, out sourceList))
                {
                    // Each cache is locked one at a time while the registry lock is held; code
                    // elsewhere must not take a Frames lock and then the registry lock.
                    foreach (var source in sourceList)
                        lock (source.Frames)
                            source.Frames.Clear();
                }
            }
        }

        static Dictionary<DXSharp.SearchPlayback, List<DXSearchSampleProviderBase>> SearchSourceList
        {
            get;
            set;
        }
        protected void AddCommandToQueue(Action<Object> command)
        {
            lock (CommandQueue)
            {
                // Only consecutive duplicates of the same delegate instance are collapsed; this
                // stops repeated Pause calls from stacking the cached PauseCommand.
                if (CommandQueue.Count == 0 ||
                    CommandQueue[CommandQueue.Count - 1] != command)
                    CommandQueue.Add(command);

                if (!IsCommandQueueRunning)
                {
                    IsCommandQueueRunning = true;
                    // At most one worker thread runs per queue; it stops itself once the queue is
                    // empty.
                    new Thread(this.RunCommandQueue) { IsBackground = true }.Start();
                }
            }
        }
        protected void ClearCommandQueue()
        {
            lock (CommandQueue)
                CommandQueue.Clear();
        }
        private void RunCommandQueue(Object state)
        {
            Action<Object> cmd;
            while (true)
            {
                cmd = null;
                lock (CommandQueue)
                {
                    if (CommandQueue.Count == 0)
                    {
                        IsCommandQueueRunning = false;
                        break;
                    }

                    cmd = CommandQueue[0];
                    // The flag is cleared under the queue lock before the command runs, so readers
                    // see the work as incomplete while it executes.
                    CommandsComplete = false;
                    CommandQueue.RemoveAt(0);
                }
                // The command runs outside the lock, so new commands can be queued while it
                // executes; a command that throws is skipped and the worker moves on to the
                // next one.
                try
                {
                    cmd(null);
                }
                catch (Exception)
                {
                }
                CommandsComplete = true;
            }
        }
        protected bool CommandsComplete
        {
            get
            {
                {
                    var searchController = GetSearchController();
                    // Non-controllers report the controller's state, so every provider in a group
                    // blocks in GetSampleInternal while the controller has commands running.
                    if (searchController != null && this != searchController)
                        return searchController.CommandsComplete;
                }
                lock (CommandQueue)
                    return CommandQueue.Count > 0 ? false : _commandsComplete;
            }
            set
            {
                lock (CommandQueue)
                {
                    // Setting true has no effect while commands remain queued.
                    _commandsComplete = CommandQueue.Count > 0 ? false : value;
                }
            }
        }
        public DSGSReturnCodes Pause()
        {
            // Only the controller drives the shared playback; calls on the other providers are
            // accepted and ignored.
            if (!IsSearchController)
                return DSGSReturnCodes.DSGSNoError;

            // The delegate is created once so AddCommandToQueue can recognize and collapse
            // repeated pauses.
            if (PauseCommand == null)
                PauseCommand = new Action<Object>(data =>
                    {
                        SearchPlayback.Pause();
                        foreach (var f in GetSearchSampleProviders(SearchPlayback))
                            if (f.CurrentFrame != null)
                                f.ResendCurrentFrame = true;
                    });

            if (!SearchPlayback.IsPaused)
                AddCommandToQueue(PauseCommand);

            return DSGSReturnCodes.DSGSNoError;
        }
        public DSGSReturnCodes Play(Double dRate)
        {
            if (!IsSearchController)
                return DSGSReturnCodes.DSGSNoError;

            AddCommandToQueue(
                new Action<Object>(data =>
                    {
                        SearchPlayback.Play((int)dRate);
                    }));

            return DSGSReturnCodes.DSGSNoError;
        }
        Int64 LastSetPosition
        {
            get;
            set;
        }
        public DSGSReturnCodes SetPosition(Int64 Position, Int32 Final)
        {
            Boolean forward;
            // Final == 0 is an intermediate seek: it only flushes caches and does not move the
            // device.
            if (Final == 0)
            {
                ClearFrameCache();
                return DSGSReturnCodes.DSGSNoError;
            }

            if (!IsSearchController)
                return DSGSReturnCodes.DSGSNoError;

            DateTime pos = DateTime.FromFileTimeUtc(Position);
            Int64 delta = Math.Abs(Position - LastSetPosition);
            // A move of less than one second (10,000,000 ticks) while paused is treated as a frame
            // step in the direction of the move.
            Boolean stepping = (SearchPlayback.IsPaused && delta < TimeSpan.FromSeconds(1).Ticks);
            forward = (Position > LastSetPosition);
            LastSetPosition = Position;
            if (stepping)
            {
                // we're stepping
                Step(forward);
                return DSGSReturnCodes.DSGSNoError;
            }

            lock (CommandQueue)
            {
                // A full seek discards pending commands; the lock is re-entrant, so clearing and
                // adding happen atomically.
                ClearCommandQueue();

                AddCommandToQueue(
                    new Action<Object>(data =>
                    {
                        try
                        {
                            // A null result skips the seek itself, but the waits and the final
                            // pause below still run.
                            var cleanup = SearchPlayback.DeferSearch();
                            if (cleanup != null)
                            {
                                using (cleanup)
                                {
                                    SearchPlayback.SearchTime = pos;
                                    SearchPlayback.Play(); // This is due to a DX bug when doing a search with isPaused=true, we must call Play before we search
                                    ClearFrameCache();
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }

                        lock (Frames)
                        {
                            // Gives the first frames after the seek up to one second to arrive.
                            Monitor.Wait(Frames, TimeSpan.FromSeconds(1));
                        }

                        // Wait until every provider of this playback has received a keyframe, then pause
                        var Providers = GetSearchSampleProviders(SearchPlayback);
                        // Polls up to 100 times, 10 ms apart (about one second), until each
                        // provider holds a keyframe, then pauses whether or not all have one.
                        for (int i = 0; i < 100; i++)
                        {
                            for (int j = 0; j < Providers.Count; j++)
                            {
                                lock (Providers[j].Frames)
                                    if (Providers[j].Frames.Exists(frame => frame.IsKeyFrame))
                                        Providers.RemoveAt(j--);
                            }
                            if (Providers.Count == 0)
                                break;
                            Thread.Sleep(TimeSpan.FromMilliseconds(10));
                        }
                        SearchPlayback.Pause();
                    }));
            }
            return DSGSReturnCodes.DSGSNoError;
        }
        public void Step(Boolean forward)
        {
            AddCommandToQueue(new Action<Object>(data =>
                {
                    // The cache is flushed before stepping so the step returns only frames
                    // received after it.
                    ClearFrameCache();
                    SearchPlayback.Step(forward);
                }));
        }
        public double[] SupportedRates
        {
            // The speeds are cast to double one by one, so each element must already be a boxed
            // double.
            get { return SearchPlayback.SupportedSpeeds.Cast<double>().ToArray(); }
        }
        public double Rate
        {
            get { return SearchPlayback.PlaybackSpeed; }
        }

        public override void Dispose()
        {
            base.Dispose();
            // Deregistering hands the controller role to the provider registered just before this
            // one.
            RemoveSearchSource();
        }
    }
}
