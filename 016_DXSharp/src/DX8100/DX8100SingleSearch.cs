/*
 * Plays back recorded video from a DX8100 system as one playback session, which
 * DxSearchPlaybackSetOption configures and DxPlaybackCtrl commands drive. A stream rebuild builds
 * a PlaybackOption from the time, the speed magnitude and the registered handlers, then applies it
 * and sends the current command, or sends STOP. SetPlaybackCommand stores the command. Its changes
 * either go straight to the device or, while NeedsPlaybackOptionsUpdate is set, trigger a full
 * rebuild. Video from the callback is split into frames and passed to OnSearchFrameReceived.
 */
namespace DXSharp.DX8100
{
    using System;

    public class DX8100SingleSearch : SearchPlayback
    {
        public DX8100SingleSearch(DX8100System system)
            : base(system)
        {
            // Starts stopped, so IsPlaying is false until Play is called.
            this.CurrentCommand = PlaybackControlCommand.DXSDK_PLAYBACK_STOP;
        }

        public DX8100System DX8100System
        {
            get { return this.System as DX8100System; }
        }

        public PlaybackControlCommand CurrentCommand { get; protected set; }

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

        /// <summary>
        /// Stays true until options have been applied with a live command. While true, a command
        /// change rebuilds everything instead of sending only the command.
        /// </summary>
        protected bool NeedsPlaybackOptionsUpdate { get; set; }

        public override int[] SupportedSpeeds
        {
            // The sign picks forward or reverse play and the magnitude becomes
            // PlaybackOption.PlaybackSpeed, so -4 becomes RPLAY at speed 4.
            get { return new[] { -6, -4, -2, -1, 0, 1, 2, 4, 6 }; }
        }

        public override bool IsPaused
        {
            // Every command other than forward or reverse play reads as paused, including STOP and
            // steps.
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
            // Speed 0 pauses; otherwise the sign picks FPLAY or RPLAY and the signed speed is
            // stored.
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
            // Resumes at the stored speed; a stored 0 becomes Pause.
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
            // A full rebuild is needed when options were never applied or the last rebuild stopped
            // playback. Otherwise only the new command is sent.
            if (this.NeedsPlaybackOptionsUpdate)
            {
                this.OnSearchStreamsChanging();
            }
            else
            {
                // Captured before the direct call, so the device gets the command that caused this
                // change.
                var command = CurrentCommand;
                lock (this.SearchFrameHandlers)
                {
                    // With no registered handlers, no command is sent.
                    if (this.SearchFrameHandlers.Count <= 0)
                        return;
                }
                this.DX8100System.DirectCall(handle =>
                {
                    DX8100Invoke.DxPlaybackCtrl(handle, command);
                });
            }
        }

        protected override void OnSearchStreamsChangingInternal(DateTime time)
        {
            var playback = new PlaybackOption() { VideoFormat = this._playback.VideoFormat };
            playback.Channels = new byte[32];
            // Only the magnitude is sent; the direction comes from FPLAY or RPLAY in
            // CurrentCommand.
            playback.PlaybackSpeed = Math.Abs(this.PlaybackSpeed);
            playback.StartTime = Win32.FromDateTime(time.ToLocalTime());
            // InvalidateSearch runs first, so the captured SearchID belongs to this rebuild and
            // older callbacks are dropped.
            this.InvalidateSearch();
            int searchID = this.SearchID;
            playback.SearchCallback = (nint hServer, ref VideoStream videoStream) =>
            {
                // Unlike the search-ID variant, only SearchID is checked here.
                if (this.SearchID != searchID) return;
                this.OnSearchVideo(hServer, ref videoStream);
            };

            bool hasChannels = false;
            lock (this.SearchFrameHandlers)
            {
                hasChannels = this.SearchFrameHandlers.Count > 0;

                foreach (var channel in this.SearchFrameHandlers.Keys)
                {
                    // A video channel sets its slot, channel N at index N - 1. An audio channel
                    // sets PlayAudioChannels to its 0-based number, so with several audio handlers
                    // the last one enumerated wins.
                    if (channel.IsVideo)
                        playback.Channels[channel.ChannelNumber - 1] = 1;
                    else
                        playback.PlayAudioChannels = channel.ChannelNumber - 1;
                }
            }

            this.LastSearchFrameTime = DateTime.MinValue;
            this.DX8100System.DirectCall(handle =>
            {
                // Set first and cleared only once options are applied. A stop leaves it true, so
                // the next command change rebuilds.
                this.NeedsPlaybackOptionsUpdate = true;
                var isPlaying = !(!hasChannels || this.CurrentCommand == PlaybackControlCommand.DXSDK_PLAYBACK_STOP);
                if (!isPlaying) DX8100Invoke.DxPlaybackCtrl(handle, PlaybackControlCommand.DXSDK_PLAYBACK_STOP);
                else
                {
                    this.NeedsPlaybackOptionsUpdate = false;
                    this._oldPlayback = this._playback;
                    this._playback = playback;
                    // The options are applied before the current command is sent.
                    DX8100Invoke.DxSearchPlaybackSetOption(handle, ref this._playback);
                    DX8100Invoke.DxPlaybackCtrl(handle, this.CurrentCommand);
                }
            });
        }

        protected void SetPlaybackCommand(PlaybackControlCommand playback)
        {
            var changing = false;
            switch (playback)
            {
                case PlaybackControlCommand.DXSDK_PLAYBACK_PAUSE:
                    // Pause counts only from FPLAY or RPLAY, so pausing after a step or a stop
                    // triggers nothing.
                    changing = this.IsPlaying;
                    break;

                // Step and event commands always count, so repeating one sends it again.
                case PlaybackControlCommand.DXSDK_PLAYBACK_NSTEP:
                case PlaybackControlCommand.DXSDK_PLAYBACK_PSTEP:
                case PlaybackControlCommand.DXSDK_PLAYBACK_NEXT_EVENT:
                case PlaybackControlCommand.DXSDK_PLAYBACK_PREV_EVENT:
                    changing = true;
                    break;

                // Any other command counts only when it differs from the current one.
                default:
                    changing = this.CurrentCommand != playback;
                    break;
            }

            // Set before notifying, because OnPlaybackCommandChangingInternal and the rebuild read
            // CurrentCommand.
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

        private PlaybackOption _oldPlayback = default(PlaybackOption);
        private PlaybackOption _playback = new PlaybackOption() { VideoFormat = VideoFormat.FORMAT_DXNATIVE };
    }
}
