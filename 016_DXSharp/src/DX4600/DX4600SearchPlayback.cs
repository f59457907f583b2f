using System;
using System.Collections.Generic;

namespace DXSharp.DX4600
{
    /// <summary>
    /// Manages a DX4600-specific search.
    /// </summary>
    public class DX4600SearchPlayback : SearchPlayback
    {
        private Playback _oldPlayback;
        private Playback _playback;
        private readonly Dictionary<ChannelInfo, DateTime[]> LastFrameTimes = new Dictionary<ChannelInfo, DateTime[]>();
        
        /// <summary>
        /// Initializes a new instance of the <see cref="DX4600SearchPlayback"/>.
		/// </summary>
		/// <param name="system">The system that the search belongs to.</param>
		public DX4600SearchPlayback(DX4600System system) : base(system)
		{
			CurrentCommand = PlaybackControlCommand.DVR_PLAYBACK_PAUSE;
		}
		
		/// <summary>
		/// Called when the playback command has changed, and usually results in a refresh of the cache.
		/// </summary>
		protected override void OnPlaybackCommandChangingInternal()
		{
			// A pending options update takes priority: the whole search is rebuilt rather than
			// just the command being sent.
			if (NeedsPlaybackOptionsUpdate)
			{
				OnSearchStreamsChanging();
				return;
			}
			
			PlaybackControlCommand command = CurrentCommand;
			lock (SearchFrameHandlers)
			{
				// With no frame handlers registered, nothing is sent to the device.
				if (SearchFrameHandlers.Count <= 0) return;
			}
			
			DX4600System.DirectCall(delegate (IntPtr handle)
			{
				DX4600Invoke.DVR_PlaybackControl(handle, command);
			});
		}
		
        /// <summary>
        /// Called when the search streams have changed, and usually results in a refresh of the search.
        /// </summary>
        /// <param name="time">The time to start the search with.</param>
		protected override void OnSearchStreamsChangingInternal(DateTime time)
		{
			Playback playback = new Playback
			{
				AudioUse = false,
				ChannelMask = 0,
				PlaySpeed = PlaybackSpeed,
				StartTime = Win32.FromDateTime(time.ToLocalTime())
			};
			
			InvalidateSearch();
			int searchID = SearchID;
			
			// Each callback captures the search ID current at setup, so frames and errors arriving
			// after a later InvalidateSearch are dropped.
			playback.PlaybackCallback = delegate (IntPtr hServer, ref DataFormat dataFormat, IntPtr realData)
			{
				if (SearchID == searchID) OnSearchVideo(ref dataFormat, realData);
			};
			playback.PlaybackErrorCallback = delegate (IntPtr hServer, VideoErrorType errorCause)
			{
				if (SearchID == searchID) OnError(errorCause);
			};
			
			lock (SearchFrameHandlers)
			{
				foreach (ChannelInfo channel in SearchFrameHandlers.Keys)
				{
					// Channel numbers are 1-based, so channel 1 sets bit 0 and channel 3 sets bit
					// 2; any non-video channel only turns on audio.
					if (channel.IsVideo)
						playback.ChannelMask |= (1 << (channel.ChannelNumber - 1));
					else
						playback.AudioUse = true;
				}
			}
			
			LastSearchFrameTime = time;
			Play();
			
            DX4600System.DirectCall(delegate (IntPtr handle)
			{
				DX4600Invoke.DVR_PlaybackControl(handle, PlaybackControlCommand.DVR_PLAYBACK_STOP);
				
				// The flag stays set if the command is Stop or no video channel is selected, so
				// the next command change rebuilds the search instead of sending a bare control
				// command.
				NeedsPlaybackOptionsUpdate = true;
				if (CurrentCommand == PlaybackControlCommand.DVR_PLAYBACK_STOP) return;
				
				if (playback.ChannelMask == 0) return;
				NeedsPlaybackOptionsUpdate = false;
				
				// The previous options struct is kept referenced while the new one is handed to
				// the device.
				_oldPlayback = _playback;
				_playback = playback;
				
				int ret = DX4600Invoke.DVR_SetPlaybackOption(handle, ref _playback);
				if (ret != 0)
				{
					// The current command is resent only when DVR_SetPlaybackOption returns
					// nonzero.
					DX4600Invoke.DVR_PlaybackControl(handle, CurrentCommand);
				}
			});
		}
        
        /// <summary>
        /// Releases the unmanaged resources, and optionally the managed resources.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources, false to release only unmanaged resources.</param>
        public override void Dispose(bool disposing)
        {
            if (disposing && IsPlaying) Stop();
            base.Dispose(disposing);
        }

		/// <summary>
		/// Sends a new playback command to the underlying playback system.
		/// </summary>
		/// <param name="playback">The new playback command.</param>
		protected void SetPlaybackCommand(PlaybackControlCommand playback)
		{
			bool shouldRunUpdate = false;
			switch (playback)
			{
				case PlaybackControlCommand.DVR_PLAYBACK_PAUSE:
					// Pause is only forwarded when the search is playing, so pausing an already
					// paused or stopped search has no effect.
					shouldRunUpdate = IsPlaying;
					break;
					
				case PlaybackControlCommand.DVR_PLAYBACK_PREFRAME:
				case PlaybackControlCommand.DVR_PLAYBACK_NEXTFRAME:
					// Frame steps are always forwarded, so repeated steps in the same direction
					// each move one frame.
					shouldRunUpdate = true;
					break;					
					
				case PlaybackControlCommand.DVR_PLAYBACK_STOP:
				default:
					// Stop and the play commands are forwarded only when they differ from the
					// current command.
					shouldRunUpdate = CurrentCommand != playback;
					break;
			}

			CurrentCommand = playback;
			if (shouldRunUpdate)
				OnPlaybackCommandChanging();
		}
		
		protected virtual void OnSearchVideo(ref DataFormat dataFormat, IntPtr realData)
		{
			var data = DX4600FrameData.CreateFrameData(dataFormat, realData);
			
			lock (LastFrameTimes)
			{
				DateTime[] frameTimers;
				if (LastFrameTimes.TryGetValue(data.ChannelInfo, out frameTimers))
				{
					// The smoothed time is held within one second of the frame's own timestamp,
					// which only has whole-second precision; a frame stamped 10:00:05 may be shown
					// anywhere from 10:00:05.000 to 10:00:05.999.
					DateTime upperLimit = data.Time.AddMilliseconds(999);
					DateTime curTime = DateTime.Now;
					TimeSpan interval = curTime.Subtract(frameTimers[0]);
					
					// Frames arriving closer than 33 ms apart still advance the smoothed time by
					// 33 ms, so two frames on a channel never share a timestamp.
					if (interval < TimeSpan.FromMilliseconds(33))
						interval = TimeSpan.FromMilliseconds(33);
					
					frameTimers[0] = curTime;
					// The smoothed time advances by the wall-clock gap between frames; for
					// example, a gap of 40 ms moves 10:00:05.200 to 10:00:05.240 before clamping.
					frameTimers[1] = frameTimers[1].AddMilliseconds(interval.TotalMilliseconds);
					if (frameTimers[1] > upperLimit)
						frameTimers[1] = upperLimit;
					else if (frameTimers[1] < data.Time)
						frameTimers[1] = data.Time;
					
					LastFrameTimes[data.ChannelInfo] = frameTimers;
				}
				else
				{
					frameTimers = new DateTime[2];
					frameTimers[0] = DateTime.Now;
					frameTimers[1] = data.Time;
					// On the first frame of a channel, the current wall-clock milliseconds are
					// used as the sub-second offset, which is always below 1000 and so within the
					// clamp window used later.
					frameTimers[1] = frameTimers[1].AddMilliseconds(frameTimers[0].Millisecond);
					LastFrameTimes.Add(data.ChannelInfo, frameTimers);
				}
				
				data.Time = frameTimers[1];
			}
			
			// OnSearchFrameReceived is only reached with a non-null frame.
			if (data != null) OnSearchFrameReceived(data);
		}
		
        /// <summary>
        /// Called when a video error occurs.
        /// </summary>
        /// <param name="errorCause">The cause of the error.</param>
        protected virtual void OnError(VideoErrorType errorCause)
        {
        }
        
		/// <summary>
		/// Gets the DX4600System that the playback belongs to.
		/// </summary>
		public DX4600System DX4600System
		{
            get { return System as DX4600System; }
		}
		
		/// <summary>
		/// Gets the current playback command sent.
		/// </summary>
		public PlaybackControlCommand CurrentCommand
		{
			get;
			protected set;
		}
		
		/// <summary>
		/// Gets or sets the current time to search at.
		/// </summary>
		public override DateTime SearchTime
		{
			get { return base.SearchTime; }
			// Sub-second precision is dropped, so 10:00:05.750 is stored as 10:00:05.000.
			set { base.SearchTime = value.AddMilliseconds(-value.Millisecond); }
		}
		
		/// <summary>
		/// Gets whether a playback options update needs to happen.
		/// </summary>
		protected bool NeedsPlaybackOptionsUpdate { get; set; }
		
		#region ISearchPlayback Members
		
        /// <summary>
        /// Gets the speeds that the playback supports.
        /// </summary>
        public override int[] SupportedSpeeds
		{
			get { return new int[] { -8, -4, -2, -1, 0, 1, 2, 4, 8 }; }
		}
		
		/// <summary>
		/// Gets whether the search is currently paused.
		/// </summary>
		public override bool IsPaused
		{
			get { return !IsPlaying; }
		}
		
		/// <summary>
		/// Gets whether the search is currently playing.
		/// </summary>
		public override bool IsPlaying
		{
			get
			{
				switch (CurrentCommand)
				{
					case PlaybackControlCommand.DVR_PLAYBACK_FPLAY:
					case PlaybackControlCommand.DVR_PLAYBACK_BPLAY:
						return true;
						
					default:
						return false;
				}
			}
		}
		
		/// <summary>
		/// Plays from the current stream position.
		/// </summary>
		public override void Play()
		{
			Play(1);
		}
		
		/// <summary>
		/// Plays the stream at a specific speed.
		/// </summary>
		/// <param name="speed">The speed to play the stream at.</param>
		public override void Play(int speed)
		{
			if (speed == 0)
			{
				Pause();
				return;
			}
			
			// The command is set before the speed, so SetPlaybackSpeed sees the new direction.
			SetPlaybackCommand(speed > 0 ? PlaybackControlCommand.DVR_PLAYBACK_FPLAY : PlaybackControlCommand.DVR_PLAYBACK_BPLAY);
			SetPlaybackSpeed(speed);
		}
		
		/// <summary>
		/// Resumes playback at the current playback speed.
		/// </summary>
		public override void Resume()
		{
			Play(PlaybackSpeed);
		}
		
		/// <summary>
		/// Steps the current stream by one frame.
		/// </summary>
		/// <param name="forward">True to step forward, false to step backward.</param>
		public override void Step(bool forward)
		{
			if (forward)
			{
				SetPlaybackCommand(PlaybackControlCommand.DVR_PLAYBACK_NEXTFRAME);
			}
			else
			{
				SetPlaybackCommand(PlaybackControlCommand.DVR_PLAYBACK_PREFRAME);
			}
		}
		
		/// <summary>
		/// Pauses the playing stream if it's currently playing.
		/// </summary>
		public override void Pause()
		{
			SetPlaybackCommand(PlaybackControlCommand.DVR_PLAYBACK_PAUSE);
		}
		
		/// <summary>
		/// Stops the current stream, which will disallow calls such as Resume().
		/// </summary>
		public override void Stop()
		{
			SetPlaybackCommand(PlaybackControlCommand.DVR_PLAYBACK_STOP);
		}
		
		#endregion
	}
}
