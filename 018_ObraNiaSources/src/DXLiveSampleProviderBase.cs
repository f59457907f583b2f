/*
 * Buffers live frames pushed by the streaming system and hands them out oldest first, with an
 * optional throttle when frames arrive slower than the channel's rate. StartStreamInternal resets
 * the counters and then subscribes OnFrameReceived. Each callback appends to Frames and updates
 * the frame-rate window, while GetSampleInternal, called from the base GetSample, dequeues frames.
 * The callback and GetSampleInternal both hold lock (Frames) while touching the queue, counters
 * and time stamps. ActualFramerate feeds RequiresVideoSmoothing, which decides whether
 * GetSampleInternal withholds a frame.
 */
using System;
using System.Windows.Forms;
using DXSharp;
using DSGraphSupport;
using IntegralBaseSampleProvider;

namespace ObraNia.Sources
{
    public abstract class DXLiveSampleProviderBase : DXSampleProviderBase
    {
        #region Constructors

        public DXLiveSampleProviderBase(IRecorder recorder, StreamingSystemBase system, IChannel channel)
            : base(recorder, system, channel)
        {
            // MinValue marks that no frame has arrived yet; GetNoFrameReturnCode relies on this to
            // tell "never connected" from "stalled".
            this.LastFrameReceivedTime = DateTime.MinValue;

            // Dranetia DX CLR does not handle DST, fix it here
            if (DateTime.Now.IsDaylightSavingTime())
            {
                // Adds this year's daylight-saving delta to the bias the base constructor took
                // from the recorder: a +1 h bias with a one-hour delta becomes +2 h, which
                // CreateDSImageInfo later writes as -120 minutes. The check uses the time at
                // construction.
                TimezoneOffset = TimezoneOffset.Add(TimeZone.CurrentTimeZone.GetDaylightChanges(DateTime.Now.Year).Delta);
            }
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Copied from the channel in StartStreamInternal; 0 turns smoothing off unless
        /// ForceVideoSmoothing is set.
        /// </summary>
        public double ExpectedFramerate { get; set; }

        public double ActualFramerate
        {
            get
            {
                var now = DateTime.Now;
                // Averages frames over the time since FirstFrameTime, e.g. 50 frames over 5 s
                // gives 10 fps; for the first 2 seconds it falls back to ExpectedFramerate. Before
                // any frame FirstFrameTime is MinValue, so the span is huge and the result is
                // about 0.
                var timeSinceFirstFrame = now.Subtract(this.FirstFrameTime);
                if (timeSinceFirstFrame > TimeSpan.FromSeconds(2))
                {
                    return this.FramesReceived / (double)timeSinceFirstFrame.TotalSeconds;
                }

                return this.ExpectedFramerate;
            }
        }

        public bool RequiresVideoSmoothing
        {
            get
            {
                if (this.ForceVideoSmoothing)
                {
                    return true;
                }

                if (this.ExpectedFramerate == 0)
                {
                    return false;
                }

                // Smoothing starts below 80% of the expected rate: expected 25 and actual 18 gives
                // 0.72, so true; actual 21 gives 0.84, so false.
                var ratio = this.ActualFramerate / this.ExpectedFramerate;
                return ratio < 0.8;
            }
        }

        

        #endregion

        #region Internal properties

        /// <summary>
        /// Makes RequiresVideoSmoothing true whatever the measured rate is.
        /// </summary>
        public bool ForceVideoSmoothing { get; set; }

        /// <summary>
        /// Counter behind ActualFramerate; OnFrameReceived rescales it so it covers a sliding
        /// window rather than the whole stream.
        /// </summary>
        protected int FramesReceived { get; set; }
        protected DateTime FirstFrameTime { get; set; }
        /// <summary>
        /// Time of the last frame handed out while smoothing; MinValue lets the first throttled
        /// call through.
        /// </summary>
        protected DateTime LastGetSampleTime { get; set; }

        protected DateTime LastFrameReceivedTime { get; set; }

        #endregion

        #region Public methods

        protected override void StartStreamInternal()
        {
            // Resets under the same lock the callback uses, and before subscribing, so the first
            // frame of the new stream meets fresh counters and an empty queue.
            lock (this.Frames)
            {
                this.ExpectedFramerate = this.Channel.Framerate;
                this.Frames.Clear();
                this.FramesReceived = 0;
                this.FirstFrameTime = DateTime.MinValue;
                this.LastGetSampleTime = DateTime.MinValue;
            }
            this.System.StartLiveStream(this.ChannelInfo, this.OnFrameReceived);
        }

        protected override void StopStreamInternal()
        {
            this.System.StopLiveStream(this.ChannelInfo, this.OnFrameReceived);
        }

        #endregion

        #region Protected methods
        

        protected override void OnFrameReceived(object sender, FrameDataArgs args)
        {
            // The base call runs first and may stop the stream after 15 seconds without a
            // GetSample call; this frame is still queued below.
            base.OnFrameReceived(sender, args);

            var now = DateTime.Now;

            lock (this.Frames)
            {
                this.LastFrameReceivedTime = now;
                this.LastFrame = args.FrameData;
                this.Frames.Add(args.FrameData);
                this.FramesReceived++;

                // The first frame of a stream starts the rate window.
                if (this.FirstFrameTime == DateTime.MinValue)
                {
                    this.FirstFrameTime = now;
                }

                var timeSinceFirstFrame = now.Subtract(this.FirstFrameTime);
                // After 30 seconds the window shrinks to the last 10 seconds at the current
                // average: 900 frames in 30 s is 30 fps, so FramesReceived becomes 300 and
                // FirstFrameTime moves to 10 s ago, keeping the rate while letting newer frames
                // weigh more.
                if (timeSinceFirstFrame >= TimeSpan.FromSeconds(30))
                {
                    this.FramesReceived = (int)Math.Ceiling(this.ActualFramerate * 10);
                    this.FirstFrameTime = now.Subtract(TimeSpan.FromSeconds(10));
                }

                // Drops the oldest frames beyond MaxCachedFrames: with the default 50 and 53
                // queued, the first 3 are removed. A cap of 0 or less disables trimming.
                if (this.MaxCachedFrames > 0 && this.Frames.Count > this.MaxCachedFrames)
                {
                    this.Frames.RemoveRange(0, this.Frames.Count - this.MaxCachedFrames);
                }
            }
        }
        #endregion
        #region Internal methods
        protected override FrameData GetSampleInternal(DateTime requestedTime, int direction)
        {
            lock (this.Frames)
            {
                // no frames
                if (this.Frames.Count == 0)
                {
                    // null makes the base GetSample ask GetNoFrameReturnCode for the result.
                    return null;
                }

                // video smoothing - throttle the rate at which frames are provided if the remote recorder is not providing frames fast enough
                if (this.RequiresVideoSmoothing)
                {
                    if (this.LastGetSampleTime != DateTime.MinValue)
                    {
                        var sinceLastGetSample = DateTime.Now.Subtract(this.LastGetSampleTime);
                        // Withholds a frame until one frame period at the measured rate has
                        // passed, with 15 ms slack. At 10 fps the period is 100 ms, so a call 80
                        // ms after the last one (80 + 15 = 95 < 100) gets null, and one at 90 ms
                        // gets the frame.
                        if (sinceLastGetSample.TotalMilliseconds + 15 < (1000 / this.ActualFramerate))
                        {
                            return null;
                        }
                    }
                    this.LastGetSampleTime = DateTime.Now;
                }

                // Frames leave in arrival order, and each one is handed out once.
                var frame = this.Frames[0];
                this.Frames.RemoveAt(0);
                return frame;
            }
        }

        protected override DSGSReturnCodes GetNoFrameReturnCode()
        {
            if (this.LastFrameReceivedTime == DateTime.MinValue)
            {
                // no frame received yet, don't block while waiting for the remote to become available
                return DSGSReturnCodes.DSGSSampleNotAccessible;
            }
            else if (DXSettings.NoFrameInterval != TimeSpan.Zero)
            {
                // After frames have flowed, a silence longer than DXSettings.NoFrameInterval
                // reports the sample as not accessible; TimeSpan.Zero turns this check off and
                // leaves the base pending-video code.
                if (DateTime.Now.Subtract(this.LastFrameReceivedTime) > DXSettings.NoFrameInterval)
                {
                    return DSGSReturnCodes.DSGSSampleNotAccessible;
                }
            }

            return base.GetNoFrameReturnCode();
        }

        #endregion
    }

    
}
