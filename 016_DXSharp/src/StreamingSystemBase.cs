using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DXSharp
{
    /// <summary>
    /// An abstract class that enumerates a NVR system for searching and live view.
    /// </summary>
    public abstract class StreamingSystemBase : IDisposable
    {
        private EventHandler _connectionStatusChanged;
        
        /// <summary>
        /// Fires when the connection status is changed.
        /// </summary>
        public event EventHandler ConnectionStatusChanged
        {
            add
            {
                EventHandler oldValue;
                EventHandler newValue;

                do
                {
                    oldValue = _connectionStatusChanged;
                    // Lock-free add: if another thread changed the delegate between read and swap,
                    // CompareExchange fails and the combine is retried.
                    newValue = (EventHandler)Delegate.Combine(oldValue, value);
                }
                while (oldValue != System.Threading.Interlocked.CompareExchange<EventHandler>(ref _connectionStatusChanged, newValue, oldValue));
            }
            
            remove
            {
                EventHandler oldValue;
                EventHandler newValue;

                do
                {
                    oldValue = _connectionStatusChanged;
                    // Lock-free remove using the same retry loop as add.
                    newValue = (EventHandler)Delegate.Remove(oldValue, value);
                }
                while (oldValue != System.Threading.Interlocked.CompareExchange<EventHandler>(ref _connectionStatusChanged, newValue, oldValue));
            }
        }

        private EventHandler<EventDataArgs> _eventReceived;
        
		/// <summary>
        /// Fires when an event is received.
        /// </summary>
        public event EventHandler<EventDataArgs> EventReceived
        {
			add
            {
                EventHandler<EventDataArgs> oldValue;
                EventHandler<EventDataArgs> newValue;

                do
                {
                    oldValue = _eventReceived;
                    newValue = (EventHandler<EventDataArgs>)Delegate.Combine(oldValue, value);
                }
                while (oldValue != System.Threading.Interlocked.CompareExchange<EventHandler<EventDataArgs>>(ref _eventReceived, newValue, oldValue));
            }
            
			remove
            {
                EventHandler<EventDataArgs> oldValue;
                EventHandler<EventDataArgs> newValue;

                do
                {
                    oldValue = _eventReceived;
                    newValue = (EventHandler<EventDataArgs>)Delegate.Remove(oldValue, value);
                }
                while (oldValue != System.Threading.Interlocked.CompareExchange<EventHandler<EventDataArgs>>(ref _eventReceived, newValue, oldValue));
            }
        }	
        
        protected readonly object ConnectionLock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="StreamingSystemBase"/> class.
        /// </summary>
        public StreamingSystemBase()
        {
            LiveFrameHandlers = new Dictionary<ChannelInfo, List<EventHandler<FrameDataArgs>>>();
            SearchesInternal = new List<SearchPlayback>();
            ConnectionTimeout = TimeSpan.FromSeconds(30);
        }
		
        /// <summary>
        /// Attempts to connect to the unit using the set properties.
        /// An exception will be thrown if this method fails.
        /// </summary>
        public void Connect()
        {
            bool wasConnected;
            // The status event is raised outside the lock, so handlers may call Connect or
            // Disconnect without deadlocking on ConnectionLock.
            lock (ConnectionLock)
            {
                if (IsConnected) return;
                ConnectInternal();
                
                // The event fires only if ConnectInternal actually left the system connected.
                wasConnected = IsConnected;
            }
            if (wasConnected) OnConnectionStatusChanged();
        }

        /// <summary>
        /// When implemented by a derived type, handles actually connecting to the NVR system.
        /// </summary>
        protected abstract void ConnectInternal();
		
        /// <summary>
        /// Disconnects from the NVR system without resetting options.
        /// </summary>
        public void Disconnect()
        {
            bool wasConnected;
            lock (ConnectionLock)
            {
                if (!IsConnected) return;
                DisconnectInternal();
                
                // The event fires only if DisconnectInternal actually left the system
                // disconnected.
                wasConnected = IsConnected;
            }
            if (!wasConnected) OnConnectionStatusChanged();
        }
        
        /// <summary>
        /// When implemented by a derived type, handles actually disconnecting from the NVR system.
        /// </summary>
        protected abstract void DisconnectInternal();
        
		/// <summary>
        /// Gets the timezone offset of the NVR system.
        /// </summary>
        public abstract TimeSpan GetTimezoneOffset();
		
        /// <summary>
        /// Gets the PTZ control for the specified channel.
        /// </summary>
        /// <param name="channel">The channel to obtain PTZ control of.</param>
        public abstract IPtzControl GetPtzControl(int channel);
        
		/// <summary>
        /// Gets a list of all the channels cached on the system.
        /// </summary>
        public abstract IList<IChannel> GetChannels();
		
        /// <summary>
        /// Adds a live stream to be captured (at a specific speed).
        /// </summary>
        public void StartLiveStream(ChannelInfo channel, EventHandler<FrameDataArgs> handler)
        {
            lock (LiveFrameHandlers)
            {
                // OnLiveStreamsChanging runs only when the first handler for a channel is added,
                // since only that changes the set of streamed channels.
                if (!AddLiveHandler(channel, handler)) return;
            }

            OnLiveStreamsChanging();
        }

        /// <summary>
        /// Removes a live stream to be captured.
        /// </summary>
        public void StopLiveStream(ChannelInfo channel, EventHandler<FrameDataArgs> handler)
        {
            lock (LiveFrameHandlers)
            {
                // OnLiveStreamsChanging runs only when a channel's last handler is removed.
                if (!RemoveLiveHandler(channel, handler)) return;
            }

            OnLiveStreamsChanging();
        }
        
        /// <summary>
        /// Removes all live streams.
        /// </summary>
        public void StopAllLiveStreams()
        {
            lock (LiveFrameHandlers)
            {
                if (LiveFrameHandlers.Count == 0) return;
                LiveFrameHandlers.Clear();
            }

            OnLiveStreamsChanging();
        }       
        
        /// <summary>
        /// Gets the max frame rate without skipping frames.
        /// </summary>
        public abstract int MaxFramerateWithoutSkip { get; }

        /// <summary>
        /// Starts receiving event data from the server.
        /// </summary>
        public abstract void StartReceivingEvents();
        /// <summary>
        /// Stops receiving event data from the server.
        /// </summary>
        public abstract void StopReceivingEvents();
        
        /// <summary>
        /// Deletes a search and stops any running searches or handlers.
        /// </summary>
        public virtual void DeleteSearch(SearchPlayback search)
        {
            lock (SearchesInternal)
            {
                if (SearchesInternal.Contains(search))
                {
                    SearchesInternal.Remove(search);
                    search.StopAllStreams();
                }
            }
        }
        
        /// <summary>
        /// Clears all search objects, stopping any that are running in the process.
        /// </summary>
        public virtual void ClearAllSearches()
        {
            lock (SearchesInternal)
            {
                // DeleteSearch removes the item, so the list shrinks on each pass; re-entering the
                // same lock is allowed because Monitor is reentrant on the same thread.
                while (SearchesInternal.Count > 0)
                    DeleteSearch(SearchesInternal[0]);
            }
        }
		
		/// <summary>
		/// Creates a single playback search.
		/// </summary>
		public virtual SearchPlayback CreateSingleSearch()
		{
			throw new NotSupportedException();
		}
		
		/// <summary>
		/// Creates a multi-channel playback search.
		/// </summary>
		public virtual SearchPlayback CreateMultiSearch()
		{
			throw new NotSupportedException();
		}
		
		/// <summary>
		/// Gets the last internal error code.
		/// </summary>
		public virtual int GetLastError()
		{
			return LastError;
		}
		
		/// <summary>
		/// Resets the last internal error code.
		/// </summary>
		protected virtual void ResetLastError()
		{
			LastError = 0;
		}
        
        /// <summary>
        /// Ensures that the system is connected before continuing to an action.
        /// </summary>
        protected virtual void EnsureConnected()
        {
            if (!IsConnected)
                throw new InvalidOperationException("Cannot perform action while system is not connected.");
        }

        /// <summary>
        /// Called when live streams are added or removed.
        /// </summary>
        protected virtual void OnLiveStreamsChanging()
        {
        }

        /// <summary>
        /// Called when live frames are received.
        /// </summary>
        protected virtual void OnLiveFrameReceived(FrameData data)
        {
            FrameDataArgs args = new FrameDataArgs(data);
            foreach (var handler in GetLiveHandlers(data.ChannelInfo))
                handler(this, args);
        }

        /// <summary>
        /// Adds a frame handler for live streams.
        /// </summary>
        protected virtual bool AddLiveHandler(ChannelInfo channel, EventHandler<FrameDataArgs> handler)
        {
            List<EventHandler<FrameDataArgs>> handlerList;
            lock (LiveFrameHandlers)
            {
                if (LiveFrameHandlers.TryGetValue(channel, out handlerList))
                {
                    // A handler that is already registered is not added again; the return value is
                    // true only when a new channel entry is created.
                    if (!handlerList.Contains(handler))
                        handlerList.Add(handler);
                }
                else
                {
                    handlerList = new List<EventHandler<FrameDataArgs>>();
                    handlerList.Add(handler);
                    LiveFrameHandlers.Add(channel, handlerList);
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Determines whether a specific live handler exists.
        /// </summary>
        protected virtual bool HasLiveHandler(ChannelInfo channel, EventHandler<FrameDataArgs> handler)
        {
            List<EventHandler<FrameDataArgs>> handlerList;
            lock (LiveFrameHandlers)
            {
                if (LiveFrameHandlers.TryGetValue(channel, out handlerList))
                    return handlerList.Contains(handler);
            }
            return false;
        }

        /// <summary>
        /// Removes a frame handler from live streams.
        /// </summary>
        protected virtual bool RemoveLiveHandler(ChannelInfo channel, EventHandler<FrameDataArgs> handler)
        {
            List<EventHandler<FrameDataArgs>> handlerList;
            lock (LiveFrameHandlers)
            {
                if (LiveFrameHandlers.TryGetValue(channel, out handlerList))
                {
                    handlerList.Remove(handler);
                    // The channel entry is dropped once its list is empty, and true is returned
                    // only then.
                    if (handlerList.Count == 0)
                    {
                        LiveFrameHandlers.Remove(channel);
                        return true;
                    }
                }
            }
            return false;
        }
        
        /// <summary>
        /// Gets the event handlers for a specific stream type.
        /// </summary>
        protected virtual IEnumerable<EventHandler<FrameDataArgs>> GetLiveHandlers(ChannelInfo channel)
        {
            List<EventHandler<FrameDataArgs>> handler;
            lock (LiveFrameHandlers)
            {
                if (!LiveFrameHandlers.TryGetValue(channel, out handler))
                    handler = new List<EventHandler<FrameDataArgs>>();
                // A copy is returned so handlers can be invoked outside the lock while others add
                // or remove handlers; an unknown channel yields an empty array.
                return handler.ToArray();
            }
        }
        
        /// <summary>
        /// Called to resume the stream after a connection has been established.
        /// </summary>
        protected virtual void OnResumeAfterConnection()
        {
            // On reconnect, live streams, each search and event monitoring are restarted from the
            // saved state.
            if (LiveFrameHandlers.Count > 0)
                OnLiveStreamsChanging();
            foreach (SearchPlayback search in SearchesInternal)
                search.Resume();
            if (IsMonitoringEvents)
                StartReceivingEvents();
        }

        /// <summary>
        /// Gets whether the system supports multiple searches.
        /// </summary>
        public virtual bool SupportsMultipleSearches
        {
            get { return false; }
        }

        /// <summary>
        /// Gets or sets whether the system is connected.
        /// </summary>
        public bool IsConnected { get; protected set; }
        /// <summary>
        /// Gets or sets the connection timeout.
        /// </summary>
        public virtual TimeSpan ConnectionTimeout { get; set; }

        /// <summary>
        /// Called when the connection status is changed.
        /// </summary>
        protected virtual void OnConnectionStatusChanged()
        {
            // The delegate is copied to a local so a concurrent unsubscribe cannot make it null
            // between the check and the call.
            EventHandler handler = _connectionStatusChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
            // Streams resume after subscribers have been notified of the new status.
            if (IsConnected)
                OnResumeAfterConnection();
        }
        
		/// <summary>
        /// Called when an event is received.
        /// </summary>
        protected virtual void OnEventReceived(IEventData data)
        {
            // A local copy avoids a race with a concurrent unsubscribe.
            EventHandler<EventDataArgs> handler = _eventReceived;
            if (handler != null)
                handler(this, new EventDataArgs(data));
        }	
        
		/// <summary>
        /// Gets the hostname for connect.
        /// </summary>
        public string Hostname { get; set; }
        /// <summary>
        /// Gets or sets the port for connect.
        /// </summary>
        public ushort Port { get; set; }
        /// <summary>
        /// Gets or sets the username for connect.
        /// </summary>
        public string Username { get; set; }
        /// <summary>
        /// Gets or sets the password for connect.
        /// </summary>
        public string Password { get; set; }
        
		/// <summary>
        /// Gets whether the system is monitoring events.
        /// </summary>
        public bool IsMonitoringEvents { get; protected set; }
        /// <summary>
        /// Gets or sets the dictionary of channels to live frame handlers.
        /// </summary>
        protected Dictionary<ChannelInfo, List<EventHandler<FrameDataArgs>>> LiveFrameHandlers { get; private set; }
        /// <summary>
        /// Gets or sets the list of internal searches.
        /// </summary>
        protected List<SearchPlayback> SearchesInternal { get; private set; }
        
		/// <summary>
        /// Gets the list of searches.
        /// </summary>
        public ReadOnlyCollection<SearchPlayback> Searches
        {
			get { return SearchesInternal.AsReadOnly(); }
        }
        
        /// <summary>
        /// Gets or sets the last internal error code.
        /// </summary>
        protected int LastError { get; set; }
        
		#region IDisposable Members

        /// <summary>
        /// Releases the unmanaged resources, and optionally the managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected void Dispose(bool disposing)
        {
			if (disposing)
			{
				// Only managed disposal disconnects; finalizer-path disposal does nothing here.
				Disconnect();
			}
        }
        
        /// <summary>
        /// Releases all unmanaged/managed resources used by the instance.
        /// Calls Dispose(true).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
		
		#endregion
	}
}
