using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using DXSharp.DX4600;
using DXSharp.Properties;

namespace DXSharp.DX8100
{
    /// <summary>
    /// Management class for a single DX8100 device.
    /// </summary>
    public class DX8100System : StreamingSystemBase
    {
        /// <summary>
        /// Event arguments to communicate data received via DX8100Network.UDP_DevProbe
        /// </summary>
        public class ScanEventArgs : EventArgs
        {
            /// <summary>
            /// Gets or sets the name of the system determined by the scan
            /// </summary>
            /// <value>
            /// The name of the system as set via Dranetia Kudu's System Admin app
            /// </value>
            public string ServerName { get; set; }

            /// <summary>
            /// Gets or sets the IP address.
            /// </summary>
            /// <value>
            /// The IP address assigned to the DX8100.
            /// </value>
            public string IPAddress { get; set; }

            /// <summary>
            /// Gets or sets the MAC address of the NIC used by the DX8100.
            /// </summary>
            /// <value>
            /// The MAC address.
            /// </value>
            public string MACAddress { get; set; }

            /// <summary>
            /// Gets or sets the package version.
            /// </summary>
            /// <value>
            /// The revision of the DX8100 as set via Dranetia Kudu's System Admin app.
            /// </value>
            public string PackageVersion { get; set; }
        }

        /// <summary>
        /// Kept as a field rather than a local so the callback delegate it carries stays referenced
        /// across calls. It is filled in on the first StartReceivingEvents.
        /// </summary>
        protected RemoteEventFilter EventFilter = new RemoteEventFilter();
        private ServerBaseInfo ServerInfo = new ServerBaseInfo();
        /// <summary>
        /// Starts in the native format. Setting LiveVideoFormat to a different value re-sends the
        /// live request with the new format.
        /// </summary>
        protected LiveConfiguration LiveConfig = new LiveConfiguration() { VideoFormat = VideoFormat.FORMAT_DXNATIVE };
        
        // Locks
        protected readonly object LiveRequestLock = new object();
        /// <summary>
        /// Guards ConnectionHandle and IsConnected. ConnectInternal also uses it with Monitor.Wait,
        /// and the connect and disconnect paths wake it with PulseAll.
        /// </summary>
        protected readonly object ConnectHandleLock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="DX8100System"/> class.
        /// </summary>
        public DX8100System()
        {
            // We need the DX8100 and DX4600 libraries for all of our DX8100 calls to work.
            LoadLibraries();
        }

        /// <summary>
        /// Gets or sets the connection handle.
        /// </summary>
        /// <value>
        /// The connection handle.
        /// </value>
        protected IntPtr ConnectionHandle { get; set; }

        /// <summary>
        /// Gets the maximum framerate to show with skipping.
        /// </summary>
        /// <value>
        /// The maximum framerate without skipping of intermediate frames.
        /// </value>
        public override int MaxFramerateWithoutSkip
        {
            get { return 8; }
        }
        
        /// <summary>
        /// Gets a value indicating whether this <see cref="DX8100System"/> supports multiple simultaneous searches.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance supports multiple searches; otherwise, <c>false</c>.
        /// </value>
        public override bool SupportsMultipleSearches
        {
            get { return true; }
        }

        /// <summary>
        /// Gets or sets the live stream video format.
        /// </summary>
        /// <value>
        /// The live stream video format.
        /// </value>
        public VideoFormat LiveVideoFormat
        {
            get { return LiveConfig.VideoFormat; }
            set
            {
                // The live stream is re-requested only when the format actually changes.
                if (LiveConfig.VideoFormat != value)
                {
                    LiveConfig.VideoFormat = value;
                    OnLiveStreamsChanging();
                }
            }
        }

        /// <summary>
        /// Allows calls directly to the DX SDK while safely locking the connection.
        /// </summary>
        /// <param name="call">The call to perform directly to the SDK.</param>
        /// <returns>
        /// <c>true</c> if the call was actually made to the SDK.
        /// </returns>
        public bool DirectCall(Action<IntPtr> call)
        {
            // The lock is held for the whole call, so a disconnect cannot clear the handle while
            // the caller is using it.
            lock (ConnectHandleLock)
            {
                if (!IsConnected)
                    return false;

                call(ConnectionHandle);
                return true;
            }
        }

        /// <summary>
        /// Scans for DX8100 Evolution+ systems, triggering the
        /// specified callbacks work either success or failure.
        /// </summary>
        /// <param name="pStartIPAddress">Start of IP address range to scan.</param>
        /// <param name="pEndIPAddress">End of IP address range to scan.</param>
        /// <param name="pFoundHandler">The callback called when a new system is found.</param>
        /// <param name="pCompletedHandler">The handler called when the scan has finished.</param>
        /// <returns>
        /// Value indicating the result of DX8100Invoke.DxScan()
        /// </returns>
        public static int ScanForSystems(string pStartIPAddress, string pEndIPAddress,
                                         DX8100Invoke.FoundSiteCallBack pFoundHandler,
                                         DX8100Invoke.CompleteScanCallback pCompletedHandler)
        {
            // Static, so it needs no instance, and it loads only the DX8100 library.
            LoadDX8100Lib();

            if (string.IsNullOrEmpty(pStartIPAddress) || string.IsNullOrEmpty(pEndIPAddress))
            {
                throw new ArgumentException("ScanForSystems() called with invalid arguments.");
            }

            int result = -1;
            ScanInfo scanInfo = new ScanInfo();

            try
            {
                string[] strIPAddrStart = pStartIPAddress.Split(new[] { '.' });
                string[] strIPAddrEnd = pEndIPAddress.Split(new[] { '.' });

                if ((strIPAddrStart.Length == 4) && (strIPAddrEnd.Length == 4))
                {
                    scanInfo.ServerAddress = pStartIPAddress;
                    // A non-numeric octet, or one above 65535, throws here; the catch below then
                    // leaves the result at -1.
                    scanInfo.Start = Convert.ToUInt16(strIPAddrStart[3]);
                    scanInfo.End = Convert.ToUInt16(strIPAddrEnd[3]);
                    scanInfo.ScanNAT = false;

                    //specify appropriate callbacks
                    scanInfo.CompleteScanCallback += pCompletedHandler;
                    scanInfo.FoundSiteCallBack += pFoundHandler;

                    result = DX8100Invoke.DxScan(ref scanInfo);
                }
                else
                {
                    throw new Exception("Unable to parse IP address range.");
                }
            }
            catch (Exception exception)
            {
                // Every failure, including the parse error thrown above, is only traced, and the
                // caller receives -1.
                Trace.WriteLine(string.Format("Scanning for DX systems failed: {0}", exception.Message));
            }

            return result;
        }

        /// <summary>
        /// Call to stop an in progress scan
        /// </summary>
        /// <returns></returns>
        public static int StopSystemsScan()
        {
            return DX8100Invoke.DxStoptoScan();
        }

        /// <summary>
        /// Call to destroy scan and release related resources
        /// </summary>
        /// <returns></returns>
        public static int DestroySystemScan()
        {
            return DX8100Invoke.DxDestroyScan();
        }

        /// <summary>
        /// Loads the dranetia libraries.
        /// </summary>
        protected static void LoadLibraries()
        {
            if (DX8100Invoke.IsDebug)
            {
                // In a debug environment, the library will be located relative to the project source code.
                // This assumes that all projects are in the same root folder.
                DX8100Invoke.SetDllFolder(DX8100Invoke.DebugPath);
                DX4600Invoke.SetDllFolder(DX4600Invoke.DebugPath);
            }
            else
            {
                // In a release environment, the library will be located in the shared Dranetia folder under Program Files.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                path = Path.Combine(path, "Dranetia");
                path = Path.Combine(path, "Common Files");

                DX4600Invoke.SetDllFolder(path);
                DX8100Invoke.SetDllFolder(path);
            }
        }

        /// <summary>
        /// Same folder logic as LoadLibraries, limited to the DX8100 library that the static scan
        /// methods need.
        /// </summary>
        protected static void LoadDX8100Lib()
        {
            if (DX8100Invoke.IsDebug)
            {
                // In a debug environment, the library will be located relative to the project source code.
                // This assumes that all projects are in the same root folder.
                DX8100Invoke.SetDllFolder(DX8100Invoke.DebugPath);
            }
            else
            {
                // In a release environment, the library will be located in the shared Dranetia folder under Program Files.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                path = Path.Combine(path, "Dranetia");
                path = Path.Combine(path, "Common Files");

                DX8100Invoke.SetDllFolder(path);
            }
        }

        /// <summary>
        /// A plain TCP connect to Hostname and Port, used as a reachability check before the SDK is
        /// involved. Bad arguments and socket errors give false; other exceptions propagate.
        /// </summary>
        protected virtual bool Ping()
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.SendTimeout = (int)ConnectionTimeout.TotalMilliseconds;
                    client.ReceiveTimeout = (int)ConnectionTimeout.TotalMilliseconds;
                    client.Connect(Hostname, (int)Port);

                    if (client.Connected)
                        return true;
                }
            }
            catch (ArgumentException)
            { }
            catch (SocketException)
            { }

            return false;
        }

        /// <summary>
        /// Connects to the system using the details stored in this class instance.
        /// </summary>
        protected override void ConnectInternal()
        {
            // Details are copied on every connect, so changed credentials take effect on the next
            // attempt.
            ServerInfo.ServerAddress = Hostname;
            ServerInfo.ServerPort = Port;
            ServerInfo.Username = Username;
            ServerInfo.Password = Password;

            // The callbacks are assigned once, and later reconnects reuse the same delegates.
            if (ServerInfo.ConnectCallback == null)
            {
                ServerInfo.ConnectCallback = OnConnectCallback;
                ServerInfo.DisconnectCallback = OnDisconnectCallback;
            }

            lock (ConnectHandleLock)
            {
                LastError = 0;

                // An unreachable host fails at once with error 4099, without calling the SDK.
                if (!Ping())
                {
                    LastError = 4099;
                    return;
                }

                Thread.Sleep(1000);

                TimeSpan timeout = ConnectionTimeout;
                // Connect returns a handle before the outcome is known. The result arrives later
                // in OnConnectCallback, which pulses ConnectHandleLock.
                ConnectionHandle = DX8100ConnectionHelper.Connect(timeout, ref ServerInfo);

                // With a zero handle the SDK error is used. If the SDK reports 0, 1337 is stored
                // so the failure never reads as success.
                if (ConnectionHandle == IntPtr.Zero)
                {
                    LastError = DX8100Invoke.DxGetLastError();
                    if (LastError == 0)
                    {
                        LastError = 1337;
                    }

                    return;
                }

                // Wait releases the lock so OnConnectCallback can take it. With no pulse within
                // the timeout, the handle is dropped and the system counts as not connected.
                if (!Monitor.Wait(ConnectHandleLock, timeout))
                {
                    ConnectionHandle = IntPtr.Zero;
                }

                // A code set by the callback, such as 8706, is kept. Otherwise the SDK error is
                // read, and 4104 counts as no error.
                if (LastError == 0)
                {
                    LastError = DX8100Invoke.DxGetLastError();
                    if (LastError == 4104)
                    {
                        LastError = 0;
                    }
                }

                // Taken from the handle, which OnConnectCallback may have zeroed during the wait.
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
                // Calling this while already disconnected does nothing.
                if (ConnectionHandle == IntPtr.Zero)
                    return;

                DX8100ConnectionHelper.Disconnect(ConnectionHandle);

                ConnectionHandle = IntPtr.Zero;
                IsConnected = false;

                // Wakes a ConnectInternal still waiting on the lock; it will then see a zero
                // handle.
                Monitor.PulseAll(ConnectHandleLock);
            }
        }

        /// <summary>
        /// Starts monitoring all events from this system.
        /// </summary>
        public override void StartReceivingEvents()
        {
            lock (ConnectHandleLock)
            {
                if (!IsConnected) 
                    return;

                // The filter is built once, with all 32 request slots set to 31. Later calls
                // resend the same filter.
                if (EventFilter.RemoteEventCallback == null)
                {
                    EventFilter.RemoteEventCallback += OnReceiveEvent;

                    byte eventFlags = 31;
                    EventFilter.RequestType = new byte[32];
                    for (int i = 0; i < EventFilter.RequestType.Length; i++)
                    {
                        EventFilter.RequestType[i] = eventFlags;
                    }
                }

                DX8100Invoke.DxEventMonitorOn(ConnectionHandle, ref EventFilter);
                IsMonitoringEvents = true;
            }
        }

        /// <summary>
        /// Stops monitoring all events from this system.
        /// </summary>
        public override void StopReceivingEvents()
        {
            lock (ConnectHandleLock)
            {
                if (!IsConnected)
                    return;

                DX8100Invoke.DxEventMonitorOff(ConnectionHandle);
                IsMonitoringEvents = false;
            }
        }

        public override SearchPlayback CreateSingleSearch()
        {
            // There is at most one single search per system, and repeated calls return that same
            // instance. CreateMultiSearch adds a new one each time.
            lock (SearchesInternal)
            {
                SearchPlayback search = SearchesInternal.Find(item => item is DX8100SingleSearch);
                if (search == null)
                {
                    search = new DX8100SingleSearch(this);
                    SearchesInternal.Add(search);
                }

                return search;
            }
        }

        public override SearchPlayback CreateMultiSearch()
        {
            lock (SearchesInternal)
            {
                SearchPlayback search = new DX8100MultiSearch(this);
                SearchesInternal.Add(search);
                return search;
            }
        }

        public override TimeSpan GetTimezoneOffset()
        {
            lock (ConnectHandleLock)
            {
                // Trigger connection if not connected yet.
                EnsureConnected();

                Win32.TIME_ZONE_INFORMATION timezoneInfo = new Win32.TIME_ZONE_INFORMATION();
                DX8100Invoke.DxGetServerTimeZoneInfomation(ConnectionHandle, ref timezoneInfo);

                //http://windowsitpro.com/windows/win32-gettimezoneinformation-function
                TimeSpan offset = TimeSpan.FromMinutes(-timezoneInfo.Bias);

                // Check if we have daylight savings time.
                if (timezoneInfo.StandardDate.wMonth == 0 || timezoneInfo.DaylightDate.wMonth == 0)
                {
                    // If we don't observe dst, return the standard offset here.
                    return offset;
                }

                // Now we need to determine if we have to add daylight savings time or not.
                DateTime now = DateTime.Now;
                // The transition rules are resolved to dates in the current year, or in the year
                // they give.
                DateTime standardDate = Win32.TimeZoneInfoDateToDateTime(timezoneInfo.StandardDate);
                DateTime dlightSaveDate = Win32.TimeZoneInfoDateToDateTime(timezoneInfo.DaylightDate);

                if (standardDate < dlightSaveDate
                        ? (now >= standardDate && now < dlightSaveDate)
                        : (now >= standardDate || now < dlightSaveDate))
                {
                    offset = offset.Add(TimeSpan.FromMinutes(-timezoneInfo.StandardBias));
                }
                else
                {
                    offset = offset.Add(TimeSpan.FromMinutes(-timezoneInfo.DaylightBias));
                }

                return offset;
            }
        }

        public override IPtzControl GetPtzControl(int channel)
        {
            return new DX8100PtzControl(this, channel);
        }

        public override IList<IChannel> GetChannels()
        {
            lock (ConnectHandleLock)
            {
                // Trigger connection if not connected yet.
                EnsureConnected();
                
                List<IChannel> channels = new List<IChannel>();
                // Probes native slots 0 to 31 and numbers channels from 1, so slot 0 becomes
                // channel 1. A slot whose call returns non-zero is left out.
                for (int channel = 0; channel < 32; channel++)
                {
                    CameraInfo info = new CameraInfo();
                    int result = DX8100Invoke.DxGetCameraInformation(ConnectionHandle, (byte)channel, ref info);
                    if (result == 0)
                    {
                        channels.Add(new DX8100Channel(channel + 1, info));
                    }
                }

                return channels;
            }
        }

        private void OnReceiveEvent(IntPtr hServer, ref RemoteEvent remoteEvent)
        {
            OnEventReceived(new DX8100EventData(remoteEvent));
        }

        protected override void OnLiveStreamsChanging()
        {
            // The lock order is LiveRequestLock, then LiveFrameHandlers, then ConnectHandleLock.
            // Keep this order elsewhere to avoid deadlock.
            lock (LiveRequestLock)
            {
                // Determine which channels are record by enabling the relevant item in an array for each channel number.
                bool active = false;
                // The full 32-entry mask is rebuilt from the current handlers each time.
                // ChannelNumber must be between 1 and 32, or the index throws.
                LiveConfig.ChannelsEnabled = new byte[32];

                if (LiveConfig.VideoStreamCallback == null)
                {
                    LiveConfig.VideoStreamCallback += OnLiveVideo;
                    LiveConfig.AbortedCallback += OnStopLiveVideo;
                }

                lock (LiveFrameHandlers)
                {
                    active = LiveFrameHandlers.Count > 0;
                    foreach (var pair in LiveFrameHandlers)
                    {
                        LiveConfig.ChannelsEnabled[pair.Key.ChannelNumber - 1] = 1;
                    }
                }

                // Now make or break the stream.
                lock (ConnectHandleLock)
                {
                    // When disconnected, the mask is still rebuilt but nothing is sent.
                    if (!IsConnected)
                        return;

                    // The stream is restarted with every enabled channel, or stopped once no
                    // handlers remain.
                    if (active)
                    {
                        DX8100Invoke.DxBeginLiveStream(ConnectionHandle, ref LiveConfig);
                    }
                    else
                    {
                        DX8100Invoke.DxStopLiveStream(ConnectionHandle);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on an SDK thread. The outcome it records is what ConnectInternal reads after its
        /// wait.
        /// </summary>
        protected virtual void OnConnectCallback(IntPtr hServer, ref ConnectInfo connectInfo)
        {
            bool tryDisconnect = false;
            lock (ConnectHandleLock)
            {
                // A callback for a handle that is no longer current, for example one dropped after
                // a timeout, is only disconnected.
                if (ConnectionHandle == hServer)
                {
                    if (connectInfo.ConnectResult != ConnectResult.DXSDK_NET_CONNECTED ||
                        connectInfo.LoginResult != LoginResult.DXSDK_NET_LOGIN_SUCCESS)
                    {
                        // A connect failure leaves LastError as it is, so ConnectInternal reads
                        // the SDK error. A login failure sets 8706.
                        if (connectInfo.LoginResult != LoginResult.DXSDK_NET_LOGIN_SUCCESS)
                        {
                            LastError = 8706;
                        }

                        ConnectionHandle = IntPtr.Zero;
                        IsConnected = false;

                        tryDisconnect = true;
                    }

                    // Pulses on success and on failure alike, so ConnectInternal never waits out
                    // the full timeout for a current handle.
                    Monitor.PulseAll(ConnectHandleLock);
                }
                else
                {
                    tryDisconnect = true;
                }
            }

            if (!tryDisconnect || hServer == IntPtr.Zero)
                return;

            // Disconnect is queued after a 3 second pause instead of being called here, so it runs
            // outside the lock and off the callback thread.
            ThreadPool.QueueUserWorkItem(data =>
                                         {
                                             Thread.Sleep(3000);
                                             DX8100ConnectionHelper.Disconnect(hServer);
                                         });
        }

        public void OnDisconnectCallback(IntPtr hServer)
        {
            if (hServer == IntPtr.Zero)
                return;

            // Connection state is cleared only when the callback is for the current handle.
            lock (ConnectHandleLock)
            {
                if (ConnectionHandle == hServer)
                {
                    ConnectionHandle = IntPtr.Zero;
                    IsConnected = false;

                    // Raised on the thread pool, so status handlers do not run under
                    // ConnectHandleLock.
                    ThreadPool.QueueUserWorkItem(data => OnConnectionStatusChanged());
                }
            }

            // Queued for every non-zero handle, whether current or stale.
            ThreadPool.QueueUserWorkItem(data =>
                                         {
                                             // Force disconnect from the system.
                                             Thread.Sleep(3000);
                                             DX8100ConnectionHelper.Disconnect(hServer);
                                         });
        }

        protected virtual void OnLiveVideo(IntPtr hServer, ref VideoStream videoStream)
        {
            // One native video buffer can produce several frames, and each is raised separately.
            foreach (var frameData in DX8100FrameData.CreateFrameData(videoStream, false))
            {
                OnLiveFrameReceived(frameData);
            }
        }

        protected virtual void OnStopLiveVideo(IntPtr hServer, int result)
        {
        }
    }
}
