/*
 * Base for playback of a recorded search. It keeps per-channel lists of frame handlers and
 * delivers each received frame to the handlers of its channel. Changes to listeners, search time,
 * speed and playback commands are funnelled into two virtual hooks, which run under
 * SearchChangeLock. While a deferral is open, changes only set flags, and ending it replays one
 * pending change. The last delivered frame's time is where a restarted stream resumes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DXSharp
{
    public abstract class SearchPlayback : IPlayback, IDisposable
    {
        /// <summary>
        /// Held while a subclass hook runs, so calls through OnSearchStreamsChanging and
        /// OnPlaybackCommandChanging reach the hooks one at a time. The deferral branches set their
        /// flags without taking it.
        /// </summary>
        protected readonly object SearchChangeLock = new object();
        private DateTime _searchTime = DateTime.MinValue;
        private bool _isDeferring = false;

        public SearchPlayback(StreamingSystemBase system)
        {
            if (system == null)
            {
                throw new ArgumentNullException("system");
            }
            this.System = system;
            SearchFrameHandlers = new Dictionary<ChannelInfo, List<EventHandler<FrameDataArgs>>>();
            LastSearchFrameTime = DateTime.MinValue;
        }

        /// <summary>
        /// Adds a handler for individual playback frames
        /// </summary>
        public void AddStreamListener(ChannelInfo channel, EventHandler<FrameDataArgs> handler)
        {
            // The subclass is told only when a channel goes from no listeners to one. Adding a
            // second handler, or one already present, sends no notice.
            int oldCount;
            lock (SearchFrameHandlers)
            {
                oldCount = GetSearchHandlerCount(channel);
                if (!AddHandler(channel, handler))
                {
                    return;
                }
                if (oldCount > 0)
                {
                    return;
                }
            }
            // Called after the handler lock is released, so the hook runs holding only
            // SearchChangeLock.
            OnSearchStreamsChanging();
        }
        /// <summary>
        /// Notifies only when the last handler of a channel is removed. An unknown handler or
        /// channel returns without a notice.
        /// </summary>
        public void RemoveStreamListener(ChannelInfo channel, EventHandler<FrameDataArgs> handler)
        {
            int count;
            lock (SearchFrameHandlers)
            {
                if (!RemoveHandler(channel, handler))
                {
                    return;
                }
                count = GetSearchHandlerCount(channel);
                if (count > 0)
                {
                    return;
                }
            }
            OnSearchStreamsChanging();
        }
        /// <summary>
        /// Clears every channel and notifies once. With no listeners it returns without notifying.
        /// </summary>
        public void StopAllStreams()
        {
            lock (SearchFrameHandlers)
            {
                if (SearchFrameHandlers.Count == 0)
                {
                    return;
                }
                else
                {
                    SearchFrameHandlers.Clear();
                }
            }
            OnSearchStreamsChanging();
        }

        /// <summary>
        /// Counts up and wraps: 999999 becomes 1000000, which is reset to 1, so after the first
        /// wrap SearchID is never 0 again.
        /// </summary>
        protected void InvalidateSearch()
        {
            this.SearchID++;
            if (SearchID >= 1000000)
            {
                SearchID = 1;
            }
        }
        /// <summary>
        /// While deferring, only a flag is set, and the hook waits for the deferral to end.
        /// </summary>
        protected void OnPlaybackCommandChanging()
        {
            if (IsDeferring)
            {
                HasCommandChanged = true;
                return;
            }
            lock (SearchChangeLock)
            {
                OnPlaybackCommandChangingInternal();
            }
        }
        protected virtual void OnPlaybackCommandChangingInternal()
        {
        }
        protected virtual void OnPlaybackOptionsChanging()
        {
            OnSearchStreamsChanging();
        }
        /// <summary>
        /// Resumes from the time of the last delivered frame when there is one, otherwise from
        /// SearchTime. DateTime.MinValue marks that no frame has arrived yet.
        /// </summary>
        protected void OnSearchStreamsChanging()
        {
            if (LastSearchFrameTime == DateTime.MinValue)
            {
                OnSearchStreamsChanging(SearchTime);
            }
            else
            {
                OnSearchStreamsChanging(LastSearchFrameTime);
            }
        }
        /// <summary>
        /// While deferring, the time is stored in LastSearchFrameTime and SearchID changes. Ending
        /// the deferral then reaches the parameterless overload, by default through
        /// OnPlaybackOptionsChanging, which picks up that time. Example: setting SearchTime to t
        /// during a deferral stores t here, and ending the deferral calls
        /// OnSearchStreamsChanging(t).
        /// </summary>
        protected void OnSearchStreamsChanging(DateTime time)
        {
            if (IsDeferring)
            {
                InvalidateSearch();
                HaveOptionsChanged = true;
                LastSearchFrameTime = time;
                return;
            }
            lock (SearchChangeLock)
            {
                OnSearchStreamsChangingInternal(time);
            }
        }
        protected virtual void OnSearchStreamsChangingInternal(DateTime time)
        {
        }

        /// <summary>
        /// The frame time is stored before the handlers run, so a stream change made from inside a
        /// handler resumes from this frame. Handlers are called from a copied array, so they may
        /// add or remove listeners during the call.
        /// </summary>
        protected virtual void OnSearchFrameReceived(FrameData data)
        {
            LastSearchFrameTime = data.Time;
            var args = new FrameDataArgs(data);
            foreach (var handler in GetSearchHandlers(data.ChannelInfo))
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Returns true only when the channel had no list and a new one was created. A duplicate
        /// handler is dropped, and adding to a known channel returns false, which callers read as
        /// no change in the set of channels.
        /// </summary>
        protected virtual bool AddHandler(ChannelInfo channel, EventHandler<FrameDataArgs> handler)
        {
            lock (SearchFrameHandlers)
            {
                List<EventHandler<FrameDataArgs>> handlers;
                if (SearchFrameHandlers.TryGetValue(channel, out handlers))
                {
                    if (!handlers.Contains(handler))
                    {
                        handlers.Add(handler);
                    }
                }
                else
                {
                    handlers = new List<EventHandler<FrameDataArgs>>();
                    handlers.Add(handler);
                    SearchFrameHandlers.Add(channel, handlers);
                    return true;
                }
            }
            return false;
        }
        protected virtual bool HasHandler(ChannelInfo channel, EventHandler<FrameDataArgs> handler)
        {
            lock (SearchFrameHandlers)
            {
                List<EventHandler<FrameDataArgs>> handlers;
                if (SearchFrameHandlers.TryGetValue(channel, out handlers))
                {
                    return handlers.Contains(handler);
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true only when this removal empties the list and the channel is dropped. It
        /// returns false while any handler remains.
        /// </summary>
        protected virtual bool RemoveHandler(ChannelInfo channel, EventHandler<FrameDataArgs> handler)
        {
            lock (SearchFrameHandlers)
            {
                List<EventHandler<FrameDataArgs>> handlers;
                if (SearchFrameHandlers.TryGetValue(channel, out handlers))
                {
                    handlers.Remove(handler);
                    if (handlers.Count == 0)
                    {
                        SearchFrameHandlers.Remove(channel);
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// An unknown channel gives an empty array, never null.
        /// </summary>
        protected virtual EventHandler<FrameDataArgs>[] GetSearchHandlers(ChannelInfo channel)
        {
            EventHandler<FrameDataArgs>[] result;
            lock (SearchFrameHandlers)
            {
                List<EventHandler<FrameDataArgs>> handlers;
                if (!SearchFrameHandlers.TryGetValue(channel, out handlers))
                {
                    handlers = new List<EventHandler<FrameDataArgs>>();
                }
                result = handlers.ToArray();
            }
            return result;
        }
        protected virtual int GetSearchHandlerCount(ChannelInfo channel)
        {
            int count;
            lock (SearchFrameHandlers)
            {
                List<EventHandler<FrameDataArgs>> handlers;
                if (!SearchFrameHandlers.TryGetValue(channel, out handlers))
                {
                    handlers = new List<EventHandler<FrameDataArgs>>();
                }
                count = handlers.Count;
            }
            return count;
        }

        /// <summary>
        /// The speed is snapped first. The options hook runs only when the snapped rate differs and
        /// IsPlaying is true; otherwise the new rate is only stored.
        /// </summary>
        protected void SetPlaybackSpeed(int speed)
        {

            speed = GetClosestSupportedRate(speed);
            var oldRate = PlaybackSpeed;
            PlaybackSpeed = speed;
            if (speed != oldRate && IsPlaying)
            {
                OnPlaybackOptionsChanging();
            }
        }

        /// <summary>
        /// Rounds up to the first listed value at or above speed, which is the next higher rate
        /// only when SupportedSpeeds is ascending. Example with 1, 2, 4, 8: 3 gives 4, 0 or -5
        /// gives 1, and 10 matches nothing, stays 10 and is cut to 8 below. An empty array makes
        /// Last() throw InvalidOperationException.
        /// </summary>
        public int GetClosestSupportedRate(int speed)
        {
            foreach (var speedTest in SupportedSpeeds)
            {
                if (speed <= speedTest)
                {
                    speed = speedTest;
                    break;
                }
            }
            if (speed > SupportedSpeeds.Last())
            {
                speed = SupportedSpeeds.Last();
            }
            return speed;
        }

        public StreamingSystemBase System { get; protected set; }
        protected Dictionary<ChannelInfo, List<EventHandler<FrameDataArgs>>> SearchFrameHandlers { get; private set; }

        /// <summary>
        /// Setting the same value does nothing. A new value notifies with that time directly, so
        /// LastSearchFrameTime keeps its old value and a later change made without a time still
        /// prefers it.
        /// </summary>
        public virtual DateTime SearchTime
        {
            get
            {
                return _searchTime;
            }
            set
            {
                if (this._searchTime == value)
                {
                    return;
                }
                this._searchTime = value;
                OnSearchStreamsChanging(value);
            }
        }
        public DateTime LastSearchFrameTime { get; protected set; }

        protected int SearchID { get; set; }

        public abstract int[] SupportedSpeeds { get; }
        public virtual int PlaybackSpeed { get; protected set; }

        public abstract bool IsPaused { get; }
        public abstract bool IsPlaying { get; }

        public abstract void Play();
        public abstract void Play(int speed);

        public abstract void Resume();

        public abstract void Step(bool forward);
        public abstract void Pause();
        public abstract void Stop();

        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// StopAllStreams runs first, so listeners are dropped and the subclass is notified before
        /// the search is removed from System. With disposing set to false, nothing happens.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                StopAllStreams();
                System.DeleteSearch(this);
            }
        }

        public bool HaveOptionsChanged { get; protected set; }
        public bool HasCommandChanged { get; protected set; }
        /// <summary>
        /// Ending a deferral replays at most one change, and pending options win over a pending
        /// command. Both flags are cleared on every transition after any hook has run, so entering
        /// a deferral also drops stale flags.
        /// </summary>
        public bool IsDeferring
        {
            get
            {
                return _isDeferring;
            }
            protected set
            {
                if (value != _isDeferring)
                {
                    _isDeferring = value;
                    if (!value)
                    {
                        if (HaveOptionsChanged)
                        {
                            OnPlaybackOptionsChanging();
                        }
                        else if (HasCommandChanged)
                        {
                            OnPlaybackCommandChanging();
                        }
                    }
                    HaveOptionsChanged = false;
                    HasCommandChanged = false;
                }
            }
        }
        /// <summary>
        /// Returns null when a deferral is already open. A using statement accepts null, so a
        /// nested caller needs no check, and only the outer deferrer ends the deferral.
        /// </summary>
        public IDisposable DeferSearch()
        {
            if (IsDeferring)
            {
                return null;
            }
            return new SearchDeferrer(this);
        }

        /// <summary>
        /// Dispose ends the deferral and triggers the pending change. Disposing twice does nothing
        /// more, because IsDeferring is already false.
        /// </summary>
        protected class SearchDeferrer : IDisposable
        {
            public SearchDeferrer(SearchPlayback search)
            {
                this.Search = search;
                if (Search.IsDeferring)
                {
                    throw new NotSupportedException("Nesting Search Deferrals is not permitted at this time.");
                }
                Search.IsDeferring = true;
            }
            public SearchPlayback Search { get; protected set; }

            public void Dispose()
            {
                this.Search.IsDeferring = false;
            }
        }
    }
}
