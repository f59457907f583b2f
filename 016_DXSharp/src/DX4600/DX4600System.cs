using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace DXSharp.DX4600
{
    /// <summary>
    /// Management class for a single DX4600-family recorder, over the DX4600 SDK.
    /// </summary>
    public class DX4600System : StreamingSystemBase
    {
        /// <summary>
        /// Login code reported when no answer came from the recorder (the client's "unreachable"
        /// code, next to the recorder's own login error codes 1 to 25).
        /// </summary>
        public const int UnreachableError = 26;

        private ServerConnectInfo ServerInfo = new ServerConnectInfo();
        /// <summary>
        /// Kept as a field so the callback delegates it carries stay referenced while streaming.
        /// </summary>
        protected ReqLiveVideo LiveRequest = new ReqLiveVideo();

        // Locks
        protected readonly object LiveRequestLock = new object();
        /// <summary>
        /// Guards ConnectionHandle and IsConnected. ConnectInternal waits on it for the connect
        /// callback, which pulses it.
        /// </summary>
        protected readonly object ConnectHandleLock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="DX4600System"/> class.
        /// </summary>
        public DX4600System()
        {
            if (DX8100.DX8100Invoke.IsDebug)
            {
                DX4600Invoke.SetDllFolder(DX4600Invoke.DebugPath);
            }
            else
            {
                // In a release environment, the library will be located in the shared Dranetia folder under Program Files.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                path = Path.Combine(path, "Dranetia");
                path = Path.Combine(path, "Common Files");

                DX4600Invoke.SetDllFolder(path);
            }
        }

        /// <summary>
        /// Gets or sets the connection handle.
        /// </summary>
        protected IntPtr ConnectionHandle { get; set; }

        /// <summary>
        /// Gets the connect status of the last connect attempt, a NetStatus value.
        /// </summary>
        public int ConnectResult { get; protected set; }

        /// <summary>
        /// Gets the login code of the last connect attempt: the user type (UserType) once connected,
        /// otherwise the recorder's login error code.
        /// </summary>
        public int LoginResult { get; protected set; }

        /// <summary>
        /// Searches pace their frames at least 33 ms apart, about 30 per second.
        /// </summary>
        public override int MaxFramerateWithoutSkip
        {
            get { return 30; }
        }

        /// <summary>
        /// Allows calls directly to the DX SDK while safely locking the connection.
        /// </summary>
        /// <returns><c>true</c> if the call was actually made to the SDK.</returns>
        public bool DirectCall(Action<IntPtr> call)
        {
            lock (ConnectHandleLock)
            {
                if (!IsConnected)
                    return false;

                call(ConnectionHandle);
                return true;
            }
        }

        /// <summary>
        /// Gets the rights of the logged-in user's group.
        /// </summary>
        public UserGroupInfo GetUserGroupInfo()
        {
            lock (ConnectHandleLock)
            {
                EnsureConnected();

                UserGroupInfo info = new UserGroupInfo();
                DX4600Invoke.DVR_GetUserGroupInfo(ConnectionHandle, ref info);
                return info;
            }
        }

        /// <summary>
        /// Connects and logs in; the result arrives in OnConnectCallback within ConnectionTimeout.
        /// </summary>
        protected override void ConnectInternal()
        {
            ServerInfo.ServerAddress = Hostname;
            ServerInfo.ServerPort = Port;
            ServerInfo.Username = Username;
            ServerInfo.Password = Password;

            if (ServerInfo.ConnectCallback == null)
            {
                ServerInfo.ConnectCallback = OnConnectCallback;
                ServerInfo.DisconnectCallback = OnDisconnectCallback;
                ServerInfo.NotifyCallback = OnNotifyCallback;
            }

            lock (ConnectHandleLock)
            {
                // Stays so unless the connect callback reports otherwise in time.
                ConnectResult = (int)NetStatus.NET_CONNECT_FAIL;
                LoginResult = UnreachableError;

                ConnectionHandle = DX4600Invoke.DVR_Connect(ref ServerInfo);
                if (ConnectionHandle == IntPtr.Zero)
                    return;

                // Wait releases the lock so OnConnectCallback can take it. With no pulse within
                // the timeout, the handle is dropped.
                if (!Monitor.Wait(ConnectHandleLock, ConnectionTimeout))
                {
                    IntPtr hServer = ConnectionHandle;
                    ConnectionHandle = IntPtr.Zero;
                    DX4600Invoke.DVR_Disconnect(hServer);
                }

                IsConnected = ConnectionHandle != IntPtr.Zero;
            }
        }

        /// <summary>
        /// Disconnects from the system.
        /// </summary>
        protected override void DisconnectInternal()
        {
            lock (ConnectHandleLock)
            {
                if (ConnectionHandle == IntPtr.Zero)
                    return;

                DX4600Invoke.DVR_Disconnect(ConnectionHandle);

                ConnectionHandle = IntPtr.Zero;
                IsConnected = false;

                Monitor.PulseAll(ConnectHandleLock);
            }
        }

        /// <summary>
        /// Runs on an SDK thread; records the outcome that ConnectInternal reads after its wait.
        /// </summary>
        protected virtual void OnConnectCallback(IntPtr hServer, ref ConnectCallbackInfo connectInfo)
        {
            lock (ConnectHandleLock)
            {
                // A callback for a handle that is no longer current is ignored.
                if (ConnectionHandle != hServer)
                    return;

                ConnectResult = (int)connectInfo.ConnectResult;
                LoginResult = (int)connectInfo.LoginResult;
                Monitor.PulseAll(ConnectHandleLock);
                if (connectInfo.ConnectResult == NetStatus.NET_CONNECTED)
                    return;

                ConnectionHandle = IntPtr.Zero;
                IsConnected = false;
            }

            // The failed session is closed off the SDK's callback thread and outside the lock.
            ThreadPool.QueueUserWorkItem(data => DX4600Invoke.DVR_Disconnect(hServer));
        }

        protected virtual void OnDisconnectCallback(IntPtr hServer)
        {
            lock (ConnectHandleLock)
            {
                if (hServer == IntPtr.Zero || ConnectionHandle != hServer)
                    return;

                ConnectionHandle = IntPtr.Zero;
                IsConnected = false;
            }

            // Raised on the thread pool, so status handlers do not run on the SDK thread.
            ThreadPool.QueueUserWorkItem(data =>
                                         {
                                             OnConnectionStatusChanged();
                                             DX4600Invoke.DVR_Disconnect(hServer);
                                         });
        }

        /// <summary>
        /// Recorder notifications become events while events are being received.
        /// </summary>
        protected virtual void OnNotifyCallback(IntPtr hServer, NotifyMessage message, int param)
        {
            if (!IsMonitoringEvents)
                return;

            OnEventReceived(new EventData()
            {
                ChannelNumber = -1,
                Time = DateTime.Now,
                Type = message.ToString(),
                Description = string.Format("{0} ({1})", message, param),
            });
        }

        /// <summary>
        /// Recorder notifications arrive over the connection; this lets them through as events.
        /// </summary>
        public override void StartReceivingEvents()
        {
            lock (ConnectHandleLock)
            {
                if (!IsConnected)
                    return;

                IsMonitoringEvents = true;
            }
        }

        public override void StopReceivingEvents()
        {
            lock (ConnectHandleLock)
            {
                if (!IsConnected)
                    return;

                IsMonitoringEvents = false;
            }
        }

        /// <summary>
        /// There is at most one search per system; repeated calls return the same instance.
        /// </summary>
        public override SearchPlayback CreateSingleSearch()
        {
            lock (SearchesInternal)
            {
                SearchPlayback search = SearchesInternal.Find(item => item is DX4600SearchPlayback);
                if (search == null)
                {
                    search = new DX4600SearchPlayback(this);
                    SearchesInternal.Add(search);
                }

                return search;
            }
        }

        /// <summary>
        /// The recorder's UTC offset now, daylight saving included.
        /// </summary>
        public override TimeSpan GetTimezoneOffset()
        {
            lock (ConnectHandleLock)
            {
                EnsureConnected();

                Win32.TIME_ZONE_INFORMATION timezoneInfo = new Win32.TIME_ZONE_INFORMATION();
                DX4600Invoke.DVR_GetTimeZoneInformation(ConnectionHandle, ref timezoneInfo);

                // Bias is in minutes, UTC = local time + bias.
                int bias = timezoneInfo.Bias;
                if (timezoneInfo.StandardDate.wMonth != 0 && timezoneInfo.DaylightDate.wMonth != 0)
                {
                    DateTime now = DateTime.Now;
                    DateTime daylightStart = Win32.TimeZoneInfoDateToDateTime(timezoneInfo.DaylightDate);
                    DateTime standardStart = Win32.TimeZoneInfoDateToDateTime(timezoneInfo.StandardDate);
                    // In the southern hemisphere daylight time spans the turn of the year.
                    bool daylight = (daylightStart < standardStart)
                        ? (now >= daylightStart && now < standardStart)
                        : (now >= daylightStart || now < standardStart);
                    bias += daylight ? timezoneInfo.DaylightBias : timezoneInfo.StandardBias;
                }

                return TimeSpan.FromMinutes(-bias);
            }
        }

        public override IPtzControl GetPtzControl(int channel)
        {
            return new DX4600PtzControl(this, channel);
        }

        /// <summary>
        /// Probes native slots 0 to 31 and numbers channels from 1; a slot the recorder does not
        /// answer is left out.
        /// </summary>
        public override IList<IChannel> GetChannels()
        {
            lock (ConnectHandleLock)
            {
                EnsureConnected();

                List<IChannel> channels = new List<IChannel>();
                for (int channel = 0; channel < 32; channel++)
                {
                    CameraInfo info = new CameraInfo();
                    if (DX4600Invoke.DVR_GetCameraInfo(ConnectionHandle, channel, ref info) != 0)
                    {
                        channels.Add(new DX4600Channel(channel + 1, info));
                    }
                }

                return channels;
            }
        }

        /// <summary>
        /// Re-requests live video for every video channel with a handler, or stops it when none is
        /// left. Lock order: LiveRequestLock, LiveFrameHandlers, ConnectHandleLock.
        /// </summary>
        protected override void OnLiveStreamsChanging()
        {
            lock (LiveRequestLock)
            {
                if (LiveRequest.LiveCallback == null)
                {
                    LiveRequest.LiveCallback = OnLiveVideo;
                    LiveRequest.StopLiveCallback = OnStopLiveVideo;
                }

                // Channel 1 sets bit 0, as in searches.
                LiveRequest.ChannelMask = 0;
                lock (LiveFrameHandlers)
                {
                    foreach (var pair in LiveFrameHandlers)
                    {
                        if (pair.Key.IsVideo)
                            LiveRequest.ChannelMask |= (1 << (pair.Key.ChannelNumber - 1));
                    }
                }

                lock (ConnectHandleLock)
                {
                    if (!IsConnected)
                        return;

                    if (LiveRequest.ChannelMask != 0)
                        DX4600Invoke.DVR_ReqLiveVideo(ConnectionHandle, ref LiveRequest);
                    else
                        DX4600Invoke.DVR_StopLiveVideo(ConnectionHandle);
                }
            }
        }

        protected virtual void OnLiveVideo(IntPtr hServer, ref DataFormat dataFormat, IntPtr realData)
        {
            OnLiveFrameReceived(DX4600FrameData.CreateFrameData(dataFormat, realData));
        }

        protected virtual void OnStopLiveVideo(IntPtr hServer, int result)
        {
        }
    }
}
