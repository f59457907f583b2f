/*
 * Drives a recorded-video search on a DX8100 system through the search-ID calls in DX8100Invoke,
 * and allows only pause and forward speed 1. Play, Pause, Step and Stop all go through
 * SetPlaybackCommand, which stores CurrentCommand and decides whether the command counts as a
 * change. The override of OnPlaybackCommandChangingInternal rebuilds the search, as changes to
 * SearchTime and VideoFormat also do. Each rebuild fills a new SearchInfo from the time and the
 * registered frame handlers. On the system's direct-call handle it then stops, starts, creates or
 * releases the device search ID as the current command requires. Video that arrives through the
 * callback is split into frames and passed to OnSearchFrameReceived.
 */
namespace DXSharp.DX8100
{
    using System;

    public class DX8100MultiSearch : SearchPlayback
    {
        public DX8100MultiSearch(DX8100System system)
            : base(system)
        {
            // Starts with the int.MinValue sentinel for no device ID; a real ID is created only
            // when a search first starts.
            this.HasDxSearchID = false;
            // Starts stopped, so IsPlaying is false and a rebuild before any Play starts no
            // search.
            this.CurrentCommand = PlaybackControlCommand.DXSDK_PLAYBACK_STOP;
        }

        public DX8100System DX8100System
        {
            get { return this.System as DX8100System; }
        }

        public override DateTime SearchTime
        {
            get
            {
                return this._searchTime;
            }
            set
            {
                if (this._searchTime != value)
                {
                    this._searchTime = value;
                    // Only a real change restarts the search; assigning the same time again does
                    // nothing.
                    this.OnSearchStreamsChanging(value);
                }
            }
        }

        public PlaybackControlCommand CurrentCommand { get; protected set; }

        public int DxSearchID { get; protected set; }

        public bool HasDxSearchID
        {
            // int.MinValue marks no ID; any other value is taken as a live device search ID.
            get { return this.DxSearchID != int.MinValue; }
            set
            {
                // Only clearing is allowed. Passing true throws NotSupportedException, because a
                // real ID comes only from DxCreateSearchID.
                if (value) throw new NotSupportedException();
                this.DxSearchID = int.MinValue;
            }
        }

        public VideoFormat VideoFormat
        {
            get { return this._playback.VideoFormat; }
            set
            {
                if (this._playback.VideoFormat != value)
                {
                    this._playback.VideoFormat = value;
                    this.OnSearchStreamsChanging();
                }
            }
        }

        public override int[] SupportedSpeeds
        {
            // Pause (0) and forward at 1 are the only listed speeds; Play itself does not check a
            // speed against this list.
            get { return new[] { 0, 1 }; }
        }

        public override bool IsPaused
        {
            // Every command other than forward or reverse play reads as paused, including STOP and
            // the step commands.
            get { return !this.IsPlaying; }
        }

        public override bool IsPlaying
        {
            get
            {
                switch (this.CurrentCommand)
                {
                    case PlaybackControlCommand.DXSDK_PLAYBACK_FPLAY:
                    case PlaybackControlCommand.DXSDK_PLAYBACK_RPLAY:
                        return true;

                    default:
                        return false;
                }
            }
        }

        public override void Play()
        {
            this.Play(1);
        }

        public override void Play(int speed)
        {
            // Speed 0 means pause, so Play(0) sends PAUSE. A negative speed such as -1 picks RPLAY
            // and a positive one picks FPLAY, and the signed speed is then stored.
            if (speed == 0)
            {
                this.Pause();
                return;
            }
            this.SetPlaybackCommand(speed > 0 ? PlaybackControlCommand.DXSDK_PLAYBACK_FPLAY : PlaybackControlCommand.DXSDK_PLAYBACK_RPLAY);
            this.SetPlaybackSpeed(speed);
        }

        public override void Resume()
        {
            // Resumes at the stored speed; if that is 0, Play turns the call into Pause.
            this.Play(this.PlaybackSpeed);
        }

        public override void Step(bool forward)
        {
            if (forward)
                this.SetPlaybackCommand(PlaybackControlCommand.DXSDK_PLAYBACK_NSTEP);
            else
                this.SetPlaybackCommand(PlaybackControlCommand.DXSDK_PLAYBACK_PSTEP);
        }

        public override void Pause()
        {
            this.SetPlaybackCommand(PlaybackControlCommand.DXSDK_PLAYBACK_PAUSE);
        }

        public override void Stop()
        {
            this.SetPlaybackCommand(PlaybackControlCommand.DXSDK_PLAYBACK_STOP);
        }

        protected override void OnPlaybackCommandChangingInternal()
        {
            // Every counted command change rebuilds the whole device search instead of sending a
            // control command.
            this.OnSearchStreamsChanging();
        }

        protected override void OnSearchStreamsChangingInternal(DateTime time)
        {
            // The requested VideoFormat is copied into the new SearchInfo on each restart.
            var search = new SearchInfo() { VideoFormat = this._playback.VideoFormat };
            // Has 32 slots, one per channel. Channel N sets index N - 1, so channel numbers must
            // be 1 to 32.
            search.Channels = new byte[32];
            search.StartTime = Win32.FromDateTime(time.ToLocalTime());
            // InvalidateSearch runs first, so the SearchID captured next belongs to this rebuild.
            // Callbacks from an earlier search see a different SearchID and are dropped.
            this.InvalidateSearch();
            int searchID = this.SearchID;
            search.SearchResultCallback = (nint hServer, int dxSearchID, ref VideoStream videoStream) =>
            {
                if (this.SearchID != searchID) return;
                // The device ID must match as well, so data tagged with a replaced or released
                // search ID is ignored.
                if (dxSearchID != this.DxSearchID) return;
                this.OnSearchVideo(hServer, ref videoStream);
            };

            bool hasChannels = false;
            // Any handler counts toward hasChannels, but only video channels are marked in the
            // channel slots.
            lock (this.SearchFrameHandlers)
            {
                hasChannels = this.SearchFrameHandlers.Count > 0;

                foreach (var channel in this.SearchFrameHandlers.Keys)
                {
                    if (channel.IsVideo)
                        search.Channels[channel.ChannelNumber - 1] = 1;
                }
            }

            this.DX8100System.DirectCall(handle =>
            {
                // CurrentCommand is read inside the direct-call callback. It decides between
                // releasing the search, pausing it or starting it.
                var isPlaying = this.CurrentCommand != PlaybackControlCommand.DXSDK_PLAYBACK_STOP;
                if (!hasChannels || !isPlaying)
                {
                    // With no ID there is nothing to stop. Otherwise the search is stopped, its ID
                    // is released and the sentinel is restored.
                    if (!this.HasDxSearchID) return;
                    DX8100Invoke.DxSearchStopWithSearchID(handle, this.DxSearchID);
                    DX8100Invoke.DxReleaseSearchID(handle, this.DxSearchID);
                    HasDxSearchID = false;
                }
                else
                {
                    // A running search is stopped before any restart. On pause it stays stopped
                    // but keeps its ID for the next start.
                    if (this.HasDxSearchID)
                        DX8100Invoke.DxSearchStopWithSearchID(handle, this.DxSearchID);
                    var isPaused = this.CurrentCommand == PlaybackControlCommand.DXSDK_PLAYBACK_PAUSE;
                    if (isPaused) return;
                    // The new SearchInfo replaces _playback only when a search actually starts;
                    // the previous value moves to _oldPlayback.
                    this._oldPlayback = this._playback;
                    this._playback = search;
                    if(!HasDxSearchID)
                    {
                        int id;
                        DX8100Invoke.DxCreateSearchID(handle, out id);
                        DxSearchID = id;
                    }
                    // _playback is passed by reference, so the call sees the field itself.
                    DX8100Invoke.DxSearchStartWithSearchID(handle, this.DxSearchID, ref this._playback);
                }
            });
        }

        protected void SetPlaybackCommand(PlaybackControlCommand playback)
        {
            var changing = false;
            switch (playback)
            {
                case PlaybackControlCommand.DXSDK_PLAYBACK_PAUSE:
                    // Pause only counts as a change while a search runs; pausing while stopped or
                    // already paused triggers nothing.
                    changing = this.CurrentCommand != PlaybackControlCommand.DXSDK_PLAYBACK_STOP
                        && this.CurrentCommand != PlaybackControlCommand.DXSDK_PLAYBACK_PAUSE;
                    break;

                // Step and event commands always count, so repeating Step(true) steps again.
                case PlaybackControlCommand.DXSDK_PLAYBACK_NSTEP:
                case PlaybackControlCommand.DXSDK_PLAYBACK_PSTEP:
                case PlaybackControlCommand.DXSDK_PLAYBACK_NEXT_EVENT:
                case PlaybackControlCommand.DXSDK_PLAYBACK_PREV_EVENT:
                    changing = true;
                    break;

                // Any other command counts only when it differs, so Stop while already stopped
                // does nothing.
                default:
                    changing = this.CurrentCommand != playback;
                    break;
            }

            // Set before notifying, because the rebuild reads CurrentCommand to choose stop, pause
            // or start.
            this.CurrentCommand = playback;
            if (changing)
            {
                this.OnPlaybackCommandChanging();
            }
        }

        protected virtual void OnSearchVideo(nint hServer, ref VideoStream videoStream)
        {
            // Each frame built from the stream is raised in turn.
            foreach (var frameData in DX8100FrameData.CreateFrameData(videoStream, true))
            {
                this.OnSearchFrameReceived(frameData);
            }
        }

        private SearchInfo _oldPlayback = default(SearchInfo);
        private SearchInfo _playback = new SearchInfo() { VideoFormat = VideoFormat.FORMAT_DXNATIVE };
        private DateTime _searchTime = DateTime.MinValue;
    }
}
