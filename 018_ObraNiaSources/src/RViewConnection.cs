/*
 * Wraps the native recorder calls (the RV_ functions) behind one connection object per recorder.
 * It resolves the address, creates the native connection, reads server info, switches the server
 * to UTC, caches the time bias and logs in; it then serves camera and audio queries, PTZ,
 * recording start and stop, searches and alarm polling. Native calls run under RVCommandLock, and
 * connection state is guarded by SyncRoot. CanExecuteRView is the gate most commands pass through,
 * and it opens or logs in on demand. A thread-pool listener watches for socket close, and
 * recording falls back to POS commands or per-camera soft alarms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Integral.ErrorHandler;
using Integral.Rview;
using Integral.Time;
using Integral.Common;
using Integral.Common.Net;
using System.Runtime.InteropServices;

using DSEntities.Models;
using DalteViaServices;
namespace ObraNia.Sources
{
    using Integration.MultiStream;
    using System.Net;

    /// <summary>
    /// Implements IDisposable, IAudioServer and IVideoServer over a single native connection
    /// handle; Dispose must run so that the shared library cleanup happens when the last instance
    /// goes away.
    /// </summary>
    internal sealed class RViewConnection : RViewInvoke, IDisposable, IAudioServer, IVideoServer
    {
        //Calling WaitForSingleObject with this long a timeout instead of INFINITE
        // prevents the process from going Application Not Resonding to the user
        // in the event that the call hangs.
        const int SOCKET_THREAD_TIMEOUT =     300000;
        /// <summary>
        /// This is the value WaitForSingleObject returns when the timeout elapses without the
        /// handle being signaled. SocketListenThread compares against it to tell a timeout, which
        /// leads to a ping and another wait, from a signaled close.
        /// </summary>
        const uint WAIT_TIMEOUT         =     258;
        /// <summary>
        /// Used whenever a constructor or the Port setter receives zero or a negative port.
        /// </summary>
        const int PORT_DEFAULT = 18772;

        /// <summary>
        /// Serializes every native RV_ call made by this instance, including calls from the socket
        /// listener and the recording timer threads. Where both locks are needed, SyncRoot is taken
        /// first and then this one.
        /// </summary>
        private readonly object RVCommandLock = new object();
        /// <summary>
        /// Static count shared by all instances. The first constructor calls RV_Init(1), and the
        /// Dispose that brings the count back to zero calls RV_Cleanup.
        /// </summary>
        static int mInstanceCount = 0;

        RecorderTimeType mRecorderTimeType;

        string mIPAddress;
        string mUsername;
        /// <summary>
        /// Password bytes exactly as passed to the login calls. They are written either as ASCII
        /// text through Password or as raw bytes through EncryptedPassword.
        /// </summary>
        byte[] mPassword;
        int mPort;
        ISource mOwner;

        /// <summary>
        /// Native connection handle, where 0 means no connection. Close resets it to 0 even when
        /// the native close fails.
        /// </summary>
        int mRVConn;
        /// <summary>
        /// Set only by LoginUnchecked on success. It is cleared by Connect, by Close, by a failed
        /// login and by the socket listener.
        /// </summary>
        bool mLoggedIn;
        bool mDisposed = false;
        /// <summary>
        /// Advanced capability codes filled by RV_GetServerCapsEnums after login. The array starts
        /// all zero and is searched by value, not tested as a bitmask.
        /// </summary>
        uint[] mServerCapsEnum = new uint[128];

        ConnectionState mConnectionStatus;
        /// <summary>
        /// PTZCONFIG entries cached by GetDSPTZConfigInfo; null means they have not been loaded
        /// yet.
        /// </summary>
        ArrayList mPTZConfigInfo;

        /// <summary>
        /// Win32 event signaled on FD_CLOSE for the native socket, or by CleanUpSocketListenThread
        /// to wake the listener. It is IntPtr.Zero when no listener is armed.
        /// </summary>
        [NonSerializedAttribute]
        IntPtr mWinEventSocketClosed = IntPtr.Zero;

        /// <summary>
        /// Audio client kept for SetAudioMonitorEnable. It is created on the first enable and
        /// released by CloseAudioMonitor, which Close and Dispose reach.
        /// </summary>
        [NonSerializedAttribute]
        IntegralAudioRemote.CAudioRemoteClient mAudioMonitor = null;

        /// <summary>
        /// Filled by RV_GetServerInfo during Connect. The server type and version in it drive the
        /// many version-specific branches below.
        /// </summary>
        RVSERVERINFO mServerInfo;

        /// <summary>
        /// Minutes between recorder local time and UTC, captured at connect from
        /// GetRecorderLocalTimeBias and used by both ConvertTime overloads.
        /// </summary>
        int mRecorderTimeBias;
        /// <summary>
        /// Capability bitmask returned by the login call and tested with the bitmask overload of
        /// IsRVFeatureSupported.
        /// </summary>
        uint mServerCaps;

        /// <summary>
        /// Count of camera slots that carry a name, recomputed by GetCameras; a value of 0 makes
        /// MaxSupportedCameras query again.
        /// </summary>
        int mMaxCameraCount;

        /// <summary>
        /// Schedules overlay injection for recordings started with ShowDescriptionAsOverlay; it is
        /// disposed first in Dispose.
        /// </summary>
        [NonSerializedAttribute]
        InjectionManager Injector = null;

        /// <summary>
        /// Sessions started through the fallback recording path, searched by guid in StopRecording.
        /// </summary>
        ArrayList mPOSCommandSessionData = new ArrayList();

        /// <summary>
        /// Factory used by GetOrCreateDataService to obtain data services keyed by host or source
        /// name and credentials.
        /// </summary>
        private readonly IDataServiceFactory _dataServiceFactory = new DataServiceFactory();

        /// <summary>
        /// Guards mConnectionStatus and the connect, close and gate logic. Monitor locks are
        /// reentrant, so Connect and Open can call back into CanExecuteRView and
        /// SetConnectionStatus on the same thread without deadlocking.
        /// </summary>
        private object SyncRoot = new object();

        /// <summary>
        /// Caller callback stored by PerformSearch and invoked from RV_SearchProgressCallback while
        /// the native search runs.
        /// </summary>
        SearchProgressCallback RVProgressCallback;

        /// <summary>
        /// Associates the socket with the event so the OS signals it on the requested network
        /// events; Connect requests FD_CLOSE only.
        /// </summary>
        [DllImport("ws2_32.dll")]
        private static extern int WSAEventSelect(IntPtr socket, IntPtr hEvent, int flags);

        [DllImport("kernel32.dll")]
        private static extern IntPtr CreateEvent(IntPtr eventAttributes, bool manualReset, bool initialState, string name);

        [DllImport("kernel32.dll")]
        private static extern IntPtr CloseHandle(IntPtr handle);

        [DllImport("kernel32.dll")]
        private static extern bool ResetEvent(IntPtr hEvent);

        [DllImport("kernel32.dll")]
        private static extern bool SetEvent(IntPtr hEvent);

        [DllImport("kernel32.dll")]
        private static extern uint WaitForSingleObject(IntPtr hHandle, uint dwMilliseconds);

        /// <summary>
        /// Raised by SetConnectionStatus only on an actual state change. It is raised outside
        /// SyncRoot, on whichever thread changed the state, including the socket listener thread.
        /// </summary>
        public event EventHandler<ConnectionStateEventArgs> ConnectionStatusChanged;

        /// <summary>
        /// Raised by LoginUnchecked when both username and password are empty; the login attempt
        /// still proceeds afterwards.
        /// </summary>
        public event EventHandler ConnectNoCredential;

        /// <summary>
        /// Builds an instance with no owner, the default port and empty credentials. No native
        /// connection exists until Open is called or a command needs one.
        /// </summary>
        public RViewConnection()
            : this(null, string.Empty, string.Empty, string.Empty, 0)
        {
        }

        public RViewConnection(ISource owner, int port)
            : this(owner, string.Empty, string.Empty, string.Empty, port)
        {
        }

        /// <summary>
        /// The chained constructor first sets Password to empty. The supplied array then replaces
        /// those bytes as is, without any text conversion.
        /// </summary>
        public RViewConnection(ISource owner, string ipAddress, string username, byte[] password, int port)
            : this(owner, ipAddress, username, string.Empty, port)
        {
            this.EncryptedPassword = password;
        }

        public RViewConnection(ISource owner, string ipAddress, string username, string password, int port)
        {
            // Only the first live instance initializes the native library here; Connect calls
            // RV_Init(1) again before every connection.
            if (mInstanceCount == 0)
            {
                lock (RVCommandLock)
                {
                    RV_Init(1);
                }
            }
            mInstanceCount++;
            this.Owner = owner;
            this.IPAddress = ipAddress;
            this.Username = username;
            this.Password = password;

            // Zero or negative ports fall back to PORT_DEFAULT, the same rule the Port setter
            // applies.
            if (port <= 0)
                mPort = PORT_DEFAULT;
            else
                mPort = port;

            mMaxCameraCount = 0;

            // InjectionManager receives this connection, so it is created last, after the address,
            // credentials and port are set.
            Injector = new InjectionManager(this);
        }

        public IList<MultiStreamCamera> MultiStreamCameras 
        {
            get 
            {
                // Filters the data service's cameras to RViewChild mode. GetCameras reads this
                // property on each call, so the data service is queried on every camera refresh.
                var camService = GetOrCreateDataService<CameraDataService>();
                return camService.GetMultiStreamCameras().Where(c => c.Mode == MultiStreamMode.RViewChild).ToList();
            }
        }

        public T GetOrCreateDataService<T>() where T : DataService
        {
            // Owner must be an RViewSource, because it is cast both here and below. With Windows
            // authentication and a named source, the service is keyed by the source name;
            // otherwise it is keyed by the resolved IP address. For example, UseWindowsAuth true
            // with Name "NVR1" takes the first branch, while an empty Name falls to the IP branch
            // with winAuth still true.
            bool winAuth = ((RViewSource)Owner).DVRSystem.UseWindowsAuth;
            if (winAuth && !string.IsNullOrEmpty(((RViewSource)mOwner).Name))
            {
                return _dataServiceFactory.GetOrCreateDataService<T>(((RViewSource)mOwner).Name, Username, Password, ((RViewSource)Owner).DVRSystem.UseWindowsAuth);
            }
            else
            {
                return _dataServiceFactory.GetOrCreateDataService<T>(IPAddress, Username, Password, winAuth);
            }
            
        }

        public string IPAddress
        {
            get { return mIPAddress; }
            set
            {
                // Resolves a host name or address text through DNS and stores the result in text
                // form, so IPAddress returns a numeric address rather than the name that was
                // assigned. A failed lookup throws RecorderNotConnectedException with code 0 and
                // leaves the previous value in place.
                var address = Integral.Common.Net.NetworkUtility.DnsResolve(value);
                if (address == System.Net.IPAddress.None)
                {
                    throw new RecorderNotConnectedException(0, "DNS Resolution failed");
                }

                mIPAddress = address.ToString();
            }
        }

        public string Username
        {
            get { return mUsername; }
            set { mUsername = value; }
        }

        public string Password
        {
            // Stores ASCII bytes, and a null value becomes an empty array, so the getter and the
            // login never see null. Characters outside ASCII become '?' under Encoding.ASCII.
            set
            {
                if (value != null)
                    mPassword = Encoding.ASCII.GetBytes(value);
                else
                    mPassword = Encoding.ASCII.GetBytes("");
            }
            // Decodes whatever bytes mPassword holds as ASCII, including bytes that were set
            // through EncryptedPassword.
            get { return Encoding.ASCII.GetString(mPassword); }
        }

        /// <summary>
        /// Same storage as Password; the login calls pass these bytes directly.
        /// </summary>
        public byte[] EncryptedPassword
        {
            get { return mPassword; }
            set { mPassword = value; }
        }

        public int Port
        {
            get { return mPort; }
            set
            {
                if (value <= 0)
                    mPort = PORT_DEFAULT;
                else
                    mPort = value;
            }
        }

        public ISource Owner
        {
            get { return mOwner; }
            set { mOwner = value; }
        }

        public ConnectionState ConnectionStatus
        {
            get { return mConnectionStatus; }
        }

        internal int RVConnection
        {
            get { return mRVConn; }
        }

        internal uint ComputerId
        {
            get { return mServerInfo.dwComputerId; }
        }

        /// <summary>
        /// Returns the address of the system's management server. RVSRV servers give the recorder's
        /// own address. DSWIN servers at version 0x0410 or later give the reported DMS address,
        /// with "(local)" replaced by this connection's address. Every other server type, and older
        /// DSWIN versions, give null.
        /// </summary>
        internal string SystemAddress
        {
            get
            {
                string retVal = null;
                if (mServerInfo.wServerType == (ushort)RVServerType.SERVERTYPE_RVSRV)
                {
                    retVal = IPAddress;
                }
                else if (mServerInfo.wServerType == (ushort)RVServerType.SERVERTYPE_DSWIN &&
                    mServerInfo.dwVersion >= 0x0410)
                {
                    retVal = mServerInfo.szDMSAddress;
                    if (retVal == "(local)")
                    {
                        retVal = IPAddress;
                    }
                }

                return retVal;
            }
        }

        /// <summary>
        /// Reinterprets the raw code as ServerType, the enum that CanUsePOSCommand and
        /// ExtractAlarmEvent compare against.
        /// </summary>
        internal ServerType ServerType
        {
            get { return (ServerType)mServerInfo.wServerType; }
        }

        /// <summary>
        /// Lazy: when no count is known, GetCameras runs to compute it. If that finds no named
        /// slots, the value stays 0 and the next read queries again.
        /// </summary>
        internal int MaxSupportedCameras
        {
            get
            {
                if (mMaxCameraCount <= 0)
                {
                    GetCameras();
                }
                return mMaxCameraCount;
            }
        }

        internal uint RecorderVersion
        {
            get 
            { 
                return Convert.ToUInt32(mServerInfo.dwVersion); 
            }
        }

        public void Dispose()
        {
            // A second Dispose returns here, so the static instance count is decremented only once
            // per instance.
            if (mDisposed)
                return;

            this.Injector.Dispose();

            this.Close();

            if (mAudioMonitor != null)
            {
                mAudioMonitor.Close();
                Marshal.ReleaseComObject(mAudioMonitor);
                mAudioMonitor = null;
            }

            // When this was the last live instance, the native library is cleaned up. Failures in
            // that cleanup are ignored, so Dispose always finishes and sets mDisposed.
            mInstanceCount--;
            if (mInstanceCount == 0)
                try
                {
                    lock (RVCommandLock)
                    {
                        RV_Cleanup();
                    }
                }
                catch
                {
                }

            mDisposed = true;
        }

        public void Open()
        {
            Open(true);
        }

        public void Open(bool login)
        {
            // Dispatches on the current state under SyncRoot. A fresh or dropped connection
            // connects, one already connected is closed and reconnected, and a connect or
            // disconnect in progress throws ApplicationException. LoggedIn matches no case, so
            // opening a logged-in connection does nothing.
            lock (SyncRoot)
            {
                switch (mConnectionStatus)
                {
                    case ConnectionState.Uninitialized:
                    case ConnectionState.Disconnected:
                        Connect(login);
                        break;
                    case ConnectionState.Connecting:
                    case ConnectionState.Disconnecting:
                        throw new ApplicationException();
                    case ConnectionState.Connected:
                        Close();
                        Connect(login);
                        break;
                }
            }
        }

        public void Close()
        {
            lock (SyncRoot)
            {
                // don't allow any further RVIEW commands until we're done here
                SetConnectionStatus(ConnectionState.Disconnecting);

                // Wakes and detaches the socket listener before the handle closes. Because the
                // state is already Disconnecting, the listener does not change it to Disconnected
                // on its own.
                CleanUpSocketListenThread();

                if (mRVConn != 0)
                {
                    try
                    {
                        // An open search is closed before the connection. Each native close has
                        // its own try, so a failure in one does not skip the others.
                        if (mSearchOpen)
                        {
                            try
                            {
                                lock (RVCommandLock)
                                {
                                    RV_CloseSearch(mRVConn);
                                }
                            }
                            catch
                            {
                            }
                            try
                            {
                                lock (RVCommandLock)
                                {
                                    RV_CloseAudioSearch(mRVConn);
                                }
                            }
                            catch
                            {
                            }
                            mSearchOpen = false;
                        }
                        try
                        {
                            lock (RVCommandLock)
                            {
                                RV_CloseConnection(mRVConn);
                            }
                        }
                        catch
                        {
                        }
                    }
                    finally
                    {
                        // The finally block clears the handle and the login flag even if a close
                        // call throws, so later commands see no connection.
                        mRVConn = 0;
                        mLoggedIn = false;
                    }
                }

                // The final state is Disconnected rather than Uninitialized, which lets
                // CanExecuteRView reopen the connection on the next command.
                SetConnectionStatus(ConnectionState.Disconnected);

                CloseAudioMonitor();
            }
        }

        /// <summary>
        /// Closes and releases the audio monitor, if one is open.
        /// </summary>
        private void CloseAudioMonitor()
        {
            if (mAudioMonitor != null)
            {
                mAudioMonitor.Close();
                // FinalReleaseComObject runs only for a real COM object and drops all references
                // held by its runtime-callable wrapper at once.
                if (Marshal.IsComObject(mAudioMonitor))
                {
                    Marshal.FinalReleaseComObject(mAudioMonitor);
                }
                mAudioMonitor = null;
            }
        }

        public IList<SystemUser> GetConnectedUsers()
        {
            // Reads up to 128 user records. The result is null, not an empty list, when the gate
            // fails, when the call returns zero or less, or when every record has an empty IP
            // address. Otherwise duplicates are removed using SystemUser's own equality.
            int userMax = 128;
            int cnt = 0;
            RVUSERINFO[] users = new RVUSERINFO[userMax];
            IList<SystemUser> retVal = null;

            if (CanExecuteRView(false))
            {
                lock (RVCommandLock)
                {
                    cnt = RV_GetConnectedUsers(mRVConn, users);
                }
            }
            if (cnt > 0)
            {
                var results =
                    from user in users
                    where user.IPAddress != string.Empty
                    select new SystemUser { IPAddress = user.IPAddress, Username = user.UserName };
                if (results.Count() > 0)
                {
                    results = results.Distinct();
                    retVal = results.ToList();
                }
            }
            return retVal;
        }

        public void Login(string username, byte[] password)
        {
            // Replaces the stored credentials before logging in. LoginUnchecked returns early if
            // the connection is already logged in, so new credentials are not sent until a login
            // that follows a disconnect.
            Username = username;
            EncryptedPassword = password;
            Login();
        }

        public void Login()
        {
            // CanExecuteRView(false) connects without logging in when needed, and LoginUnchecked
            // then performs the login. If the gate fails, the login is skipped without any error.
            if (CanExecuteRView(false))
            {
                LoginUnchecked();
            }
        }

        public void SetOutput1x1(short nBoard, short nOutput, short nInput)
        {
            // Board, output and input are 1-based here and are sent 0-based. The output goes into
            // the low word and the board into the high word. For example, board 2, output 3 and
            // input 5 send MakeLong(2, 1) = 0x00010002 and input 4. The return code is ignored.
            uint reserved = 0;
            int retServer = -1;
            if (CanExecuteRView(false))
            {
                lock (RVCommandLock)
                {
                    RV_OutputCommand(mRVConn, (uint)RVOutputCommand.SWITCH_1to1, MakeLong((short)(nOutput - 1), (short)(nBoard - 1)), (uint)(nInput - 1),
                        IntPtr.Zero, ref retServer, IntPtr.Zero, ref reserved);
                }
            }
        }

        public void SetMultiLayout(short nBoard, short nLayout, object cams)
        {
            //set multi output layout on output board
            SetMultiLayout(nBoard, 0, nLayout, cams);
        }

        /// <summary>
        /// The layout struct is marshalled into unmanaged memory before the call. Here the board is
        /// the low word and the analog output the high word. The overload above passes output 0, so
        /// the high part is -1 and MakeLong sets 0xFFFF in the upper 16 bits; for example, board 1
        /// gives 0xFFFF0000.
        /// </summary>
        public void SetMultiLayout(short nBoard, short nAnalogOutput, short nLayout, object cams)
        {
            MULTIOUTCONFIG multiConfig = new MULTIOUTCONFIG();

            multiConfig.Size = (uint)Marshal.SizeOf(multiConfig);
            multiConfig.Layout = (uint)nLayout;
            // cams must be a short[]; any other type leaves CameraLayout null.
            multiConfig.CameraLayout = cams as short[];

            uint reserved = 0;
            int retServer = -1;

            if (CanExecuteRView(false))
            {
                int size = Marshal.SizeOf(typeof(MULTIOUTCONFIG));
                IntPtr data = Marshal.AllocHGlobal(size);
                try
                {
                    // A marshalling failure is only reported; the command is still sent with the
                    // buffer as allocated.
                    Marshal.StructureToPtr(multiConfig, data, true);
                }
                catch (Exception err)
                {
                    ErrorDebug.ShowException(err);
                }
                lock (RVCommandLock)
                {
                    RV_OutputCommand(mRVConn, (uint)RVOutputCommand.LAYOUT_MULTI, MakeLong((short)(nBoard - 1), (short)(nAnalogOutput - 1)), (uint)Marshal.SizeOf(multiConfig),
                        data, ref retServer, IntPtr.Zero, ref reserved);
                }
            }
        }

        /// <summary>
        /// Packs two 16-bit values into 32 bits. The low part is cast to ushort first, so a
        /// negative value does not fill the upper bits; the high part is shifted as an int.
        /// Example: MakeLong(2, 1) = 65538 (0x00010002).
        /// </summary>
        private uint MakeLong(short lowPart, short highPart)
        {
            return (uint)((ushort)lowPart | (highPart << 16));
        }

        /// <summary>
        /// Requires a logged-in connection. Unlike the other config setters, both a failed gate and
        /// a negative native return throw RecorderNotConnectedException, and the negative return
        /// carries its native code.
        /// </summary>
        public void SendActivEyeFrameData(int CameraNum, byte[] aefd)
        {
            int reserved = 0;
            int dataSize = 0;

            if (CanExecuteRView(true))
            {
                RetValue result;
                lock (RVCommandLock)
                {
                    result = RV_ConfigCommand(mRVConn, (uint)RVConfigCommand.CFG_SETACTIVEYEDATA, (uint)CameraNum, (uint)aefd.Length, aefd, ref reserved, null, ref dataSize);
                }

                if (result < 0)
                {
                    ErrorDebug.DebugMsg(string.Format("RVConfigCmd - SetActiveEyeData returned: {0}", result));
                    throw new RecorderNotConnectedException((int)result, "SendActivEyeFrameData RV_ConfigCommand failed");
                }
            }
            else
            {
                throw new RecorderNotConnectedException(0, "SendActivEyeFrameData CanExecuteRView failed");
            }
        }

        /// <summary>
        /// Sends a header followed directly by the payload in one buffer. TotalSizeOfThisStructure
        /// counts both parts, so a 100-byte payload gives SizeOf(header) + 100. The data array
        /// holds the serialized header bytes and then the payload. Failures are only logged.
        /// </summary>
        public void InsertSampleExtraData(int CameraNum, Guid Handle, bool StartInsertion, int DisplayTime, SampleExtraDataType ExtraDataType, byte[] SampleExtraData)
        {
            int reserved = 0;
            int dataSize = 0;
            RVInsertSampleExtraData extraDataHeader;

            if (CanExecuteRView(true))
            {
                extraDataHeader = new RVInsertSampleExtraData();
                extraDataHeader.TotalSizeOfThisStructure = (uint)(Marshal.SizeOf(extraDataHeader) + SampleExtraData.Length);
                extraDataHeader.InsertionHandle = Handle;
                extraDataHeader.SampleExtraDataSize = (uint)SampleExtraData.Length;
                extraDataHeader.SampleExtraDataType = (uint)ExtraDataType;
                extraDataHeader.StartInsertion = StartInsertion;
                extraDataHeader.DisplayTimeInSeconds = DisplayTime;

                byte[] headerData = Raw.Serialize(extraDataHeader);

                byte[] data = new byte[headerData.Length + SampleExtraData.Length];
                Array.Copy(headerData, data, headerData.Length);
                Array.Copy(SampleExtraData, 0, data, headerData.Length, SampleExtraData.Length);
                RetValue result;
                lock (RVCommandLock)
                {
                    result = RV_ConfigCommand(mRVConn, (uint)RVConfigCommand.CFG_INSERTSAMPLEEXTRADATA, (uint)CameraNum, (uint)data.Length, data, ref reserved, null, ref dataSize);
                }

                if (result < 0)
                {
                    ErrorDebug.DebugMsg(string.Format("RVConfigCmd - InsertSampleExtraData returned: {0}", result));
                }
            }
        }

        /// <summary>
        /// Protects the cached bias below, so concurrent callers query the recorder at most once
        /// per caching window.
        /// </summary>
        private object LocalTimeBiasLock = new object();

        /// <summary>
        /// Timer-thread records for the fallback recording path, keyed by recording guid. Entries
        /// are added by StartStopRecording and removed by StartStopRecordingDurationThread.
        /// </summary>
        internal IDictionary<Guid, StartStopInfo> _StartStopRecordings = new Dictionary<Guid, StartStopInfo>();

        private DateTime LastBiasCheck = DateTime.MinValue;
        private int LastBias = 0;

        /// <summary>
        /// Returns the recorder's local-minus-UTC offset in minutes, cached for five minutes. For
        /// example, recorder local 10:00 and UTC 15:00 give -300. A failed time read returns 0
        /// without touching the cache, while a failed gate caches 0 for the full window.
        /// </summary>
        public int GetRecorderLocalTimeBias()
        {
            lock (LocalTimeBiasLock)
            {
                if (LastBiasCheck != DateTime.MinValue)
                {
                    if (DateTime.Now.Subtract(LastBiasCheck) < TimeSpan.FromMinutes(5))
                    {
                        return LastBias;
                    }
                }

                int bias = 0;
                DateTime dtRecorderTime;
                DateTime dtRecorderTimeUtc;
                if (CanExecuteRView(false))
                {
                    // Each read switches the server's time mode and back, so the two reads are
                    // separate round trips. Rounding to whole minutes keeps the result whole when
                    // they land a few seconds apart; for example, -299.97 minutes becomes -300.
                    if (!GetRecorderTime(RecorderTimeType.LocalTime, out dtRecorderTime))
                    {
                        return 0;
                    }
                    if (!GetRecorderTime(RecorderTimeType.UtcTime, out dtRecorderTimeUtc))
                    {
                        return 0;
                    }

                    TimeSpan diff = dtRecorderTime.Subtract(dtRecorderTimeUtc);
                    bias = (int)Math.Round(diff.TotalMinutes, 0);
                }
                LastBias = bias;
                LastBiasCheck = DateTime.Now;
                return bias;
            }
        }
        /// <summary>
        /// Sends the name as UTF-16 without a terminator, so "Lobby" takes 10 bytes, and the same
        /// size is passed as both length arguments. A failed gate or a negative result is only
        /// logged.
        /// </summary>
        public void SetCameraName(int CameraNum, string CameraName)
        {
            if (CanExecuteRView(true))
            {
                UnicodeEncoding ue = new UnicodeEncoding();
                byte[] data = ue.GetBytes(CameraName);
                int reserved = 0;
                int dataSize = data.Length;
                RetValue result;
                lock (RVCommandLock)
                {
                    result = RV_ConfigCommand(mRVConn, (uint)RVConfigCommand.CFG_SETCAMERANAME, (uint)CameraNum, (uint)dataSize, data, ref dataSize, null, ref reserved);
                }

                if (result < 0)
                {
                    ErrorDebug.DebugMsg(string.Format("RVConfigCmd - SetCameraName number: {0} name: {1} returned {2}", CameraNum, CameraName, result));
                    return;
                }
            }
            else
            {
                ErrorDebug.DebugMsg("RVConfigCmd - SetCameraName RVIEW Not Logged In");
            }
        }

        #region interface IAudioServer

        // audio routines
        public void Init()
        {
        }

        /// <summary>
        /// Always null here; channel details come from GetAudioChannels instead.
        /// </summary>
        public AudioChannelInfo[] AudioChannelInfo
        {
            get { return null; }
        }

        /// <summary>
        /// Sends the option value directly as the command parameter without going through
        /// CanExecuteRView, so it relies on a connection that is already open. Failures are only
        /// logged.
        /// </summary>
        public void SetAudioRecordEnable(int channelNumber, AudioRecordOption value)
        {
            int reserved = 0;
            int dataSize = 0;

            RetValue result;
            lock (RVCommandLock)
            {
                result = RV_ConfigCommand(mRVConn, (uint)RVConfigCommand.CFG_SETAUDIORECORD, (uint)channelNumber, (uint)value, null, ref reserved, null, ref dataSize);
            }

            if (result < 0)
            {
                ErrorDebug.DebugMsg(string.Format("RVConfigCmd - SetAudioRecord channel: {0} returned: {1}", channelNumber, result));
                return;
            }
        }

        /// <summary>
        /// Queries the full channel list on every call and returns the first match. A missing
        /// channel or a failed query reads as AudioRecord_Off.
        /// </summary>
        public AudioRecordOption GetAudioRecordEnable(int channelNumber)
        {
            var channels = GetAudioChannels();
            foreach (RViewAudioChannel c in channels)
            {
                if (c.Number == channelNumber)
                {
                    //station found, return results
                    return c.RecordEnable;
                }
            }
            return AudioRecordOption.AudioRecord_Off;
        }

        /// <summary>
        /// Asks the recorder to start streaming the channel and returns a new audio client opened
        /// on the port it reports. The caller owns the returned object, which is separate from
        /// mAudioMonitor. Servers at version 1808 or later get the extended command. A negative
        /// result or an empty reply throws ExternalException carrying the native code.
        /// </summary>
        internal object RenderAudio(RViewAudioChannel channel)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            byte[] data = new byte[Marshal.SizeOf(typeof(RVAUDIOMONITORINFO))];
            int reserved = 0;
            int dataSize = Marshal.SizeOf(typeof(RVAUDIOMONITORINFO));

            RetValue result;
            if (mServerInfo.dwVersion >= 1808)
            {
                lock (RVCommandLock)
                {
                    result = RV_StreamCommand(mRVConn, (uint)RVStreamCommand.STREAM_AUDIOMONITOREX, (uint)channel.Number, (uint)AudioRecordOption.AudioRecord_OnAlways, null, ref reserved, data, ref dataSize);
                }
            }
            else
            {
                lock (RVCommandLock)
                {
                    result = RV_StreamCommand(mRVConn, (uint)RVStreamCommand.STREAM_AUDIOMONITOR, (uint)channel.Number, (uint)AudioRecordOption.AudioRecord_OnAlways, null, ref reserved, data, ref dataSize);
                }
            }
            if (result >= 0 && dataSize > 0)
            {
                RVAUDIOMONITORINFO info = Raw.Deserialize<RVAUDIOMONITORINFO>(data);
                // A reply with frequency 0 is treated as 11025 Hz at 16 bits, and compression 0
                // becomes 1. Other reported values pass through unchanged.
                if (info.Frequency == 0)
                {
                    info.Frequency = 11025;
                    info.BitsPerSample = 16;
                }
                if (info.Compression == 0)
                {
                    info.Compression = 1;    //PCM
                }

                var mon = new IntegralAudioRemote.CAudioRemoteClientClass();
                mon.InitFormat(info.Frequency, info.BitsPerSample, info.Compression);
                mon.Open(IPAddress, (ushort)info.PortNumber);

                return mon;
            }

            throw new ExternalException("RV_StreamCommand STREAM_AUDIOMONITOR on failed.", (int)result);
        }

        /// <summary>
        /// Sends the off command for the channel and throws ExternalException on a negative result.
        /// It does not touch any client returned by RenderAudio.
        /// </summary>
        internal void UnrenderAudio(RViewAudioChannel channel)
        {
            int reserved = 0;
            int reserved2 = 0;

            RetValue result;
            lock (RVCommandLock)
            {
                result = RV_StreamCommand(mRVConn, (uint)RVStreamCommand.STREAM_AUDIOMONITOR, (uint)channel.Number, (uint)AudioRecordOption.AudioRecord_Off, null, ref reserved, null, ref reserved2);
            }

            if (result < 0)
            {
                throw new ExternalException("RV_StreamCommand STREAM_AUDIOMONITOR off failed.", (int)result);
            }
        }

        /// <summary>
        /// Disabling closes the shared monitor and sends the off command, ignoring its result.
        /// Enabling requests stream details, creates mAudioMonitor only if none exists, then opens
        /// it on the reported port and starts it. InitFormat runs only when the client is created,
        /// so an existing client is reopened with its earlier format. A failed request returns
        /// without any error.
        /// </summary>
        public void SetAudioMonitorEnable(int channelNumber, bool value)
        {
            if (!value)
            {
                CloseAudioMonitor();
                int offReserved = 0;
                int offReserved2 = 0;
                lock (RVCommandLock)
                {
                    RV_StreamCommand(mRVConn, (uint)RVStreamCommand.STREAM_AUDIOMONITOR, (uint)channelNumber, (uint)AudioRecordOption.AudioRecord_Off, null, ref offReserved, null, ref offReserved2);
                }
                return;
            }
            byte[] data = new byte[Marshal.SizeOf(typeof(RVAUDIOMONITORINFO))];
            int reserved = 0;
            int dataSize = Marshal.SizeOf(typeof(RVAUDIOMONITORINFO));
            RetValue result;
            if (mServerInfo.dwVersion >= 1808)
            {
                lock (RVCommandLock)
                {
                    result = RV_StreamCommand(mRVConn, (uint)RVStreamCommand.STREAM_AUDIOMONITOREX, (uint)channelNumber, (uint)AudioRecordOption.AudioRecord_OnAlways, null, ref reserved, data, ref dataSize);
                }
            }
            else
            {
                lock (RVCommandLock)
                {
                    result = RV_StreamCommand(mRVConn, (uint)RVStreamCommand.STREAM_AUDIOMONITOR, (uint)channelNumber, (uint)AudioRecordOption.AudioRecord_OnAlways, null, ref reserved, data, ref dataSize);
                }
            }
            if (result >= 0 && dataSize > 0)
            {
                RVAUDIOMONITORINFO info = Raw.Deserialize<RVAUDIOMONITORINFO>(data);
                if (info.Frequency == 0)
                {
                    info.Frequency = 11025;
                    info.BitsPerSample = 16;
                }
                if (info.Compression == 0)
                {
                    info.Compression = 1;    //PCM
                }
                if (mAudioMonitor == null)
                {
                    mAudioMonitor = new IntegralAudioRemote.CAudioRemoteClientClass();
                    mAudioMonitor.InitFormat(info.Frequency, info.BitsPerSample, info.Compression);
                }
                if (mAudioMonitor != null)
                {
                    mAudioMonitor.Open(mIPAddress.ToString(), (ushort)info.PortNumber);
                    mAudioMonitor.Start(0);
                }
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Refreshes the channel list but always returns false; the monitor state is not read back.
        /// </summary>
        public bool GetAudioMonitorEnable(int channelNumber)
        {
            GetAudioChannels();
            return false;
        }

        /// <summary>
        /// Wraps the name in an RVAUDIONAME struct and sends its serialized bytes; errors are only
        /// logged.
        /// </summary>
        public void SetAudioChannelName(int channelNumber, string name)
        {
            RVAUDIONAME[] aName = new RVAUDIONAME[1];
            aName[0].Name = name;
            byte[] data = Integral.Common.Raw.Serialize(aName[0]);
            int reserved = 0;
            int dataSize = data.Length;
            RetValue result;
            lock (RVCommandLock)
            {
                result = RV_ConfigCommand(mRVConn, (uint)RVConfigCommand.CFG_SETAUDIONAME, (uint)channelNumber, (uint)dataSize, data, ref dataSize, null, ref reserved);
            }

            if (result < 0)
            {
                ErrorDebug.DebugMsg(string.Format("RVConfigCmd - SetAudioName channel: {0} name: {1} returned: {2}", channelNumber, name, result));
            }
        }

        /// <summary>
        /// Returns null when the channel is not found or when the channel query fails.
        /// </summary>
        public string GetAudioChannelName(int channelNumber)
        {
            var channels = GetAudioChannels();
            foreach (RViewAudioChannel c in channels)
            {
                if (c.Number == channelNumber)
                {
                    //station found, return results
                    return c.Name;
                }
            }
            return null;
        }

        /// <summary>
        /// Opens the connection first when there is no handle or no login. Open can throw, and that
        /// exception is outside the try block. A negative native result, or any exception inside
        /// the try, returns null.
        /// </summary>
        public IAudioAssociation GetAudioAssociation(int cameraNumber)
        {

            if (this.mRVConn == 0 || !this.mLoggedIn)
                this.Open();

            AudioAssociation aa = null;

            try
            {
                byte[] data = new byte[Marshal.SizeOf(typeof(RVAUDIOASSOCIATION))];
                int reserved = 0;
                int dataSize = data.Length;
                RetValue result;
                lock (RVCommandLock)
                {
                    result = RV_ConfigCommand(mRVConn, (uint)RVConfigCommand.CFG_GETAUDIOASSOCIATION, (uint)cameraNumber, 0, null, ref reserved, data, ref dataSize);
                }

                if (result >= 0)
                {
                    aa = new AudioAssociation();
                    RVAUDIOASSOCIATION[] assoc = new RVAUDIOASSOCIATION[1];
                    assoc[0] = Raw.Deserialize<RVAUDIOASSOCIATION>(data, 0, data.Length);
                    aa.ChannelNumber = assoc[0].AudioChannel;
                    aa.IPAddress = assoc[0].AudioServerIP;
                }
                else
                {
                    ErrorDebug.DebugMsg(string.Format("RVConfiCmd - GetAudioAssociation camera: {0} returned: {1}", cameraNumber, result));
                    return aa;
                }
            }
            catch (Exception) { return null; }
            return aa;
        }

        /// <summary>
        /// audioAssoc must be non-null; its channel and server address are serialized into one
        /// RVAUDIOASSOCIATION. Failures are only logged.
        /// </summary>
        public void SetAudioAssociation(int cameraNumber, IAudioAssociation audioAssoc)
        {
            var assoc = new RVAUDIOASSOCIATION[1];

            assoc[0].AudioChannel = audioAssoc.ChannelNumber;
            assoc[0].AudioServerIP = audioAssoc.IPAddress;

            byte[] data = Integral.Common.Raw.Serialize(assoc[0]);
            int reserved = 0;
            int dataSize = data.Length;

            RetValue result;
            lock (RVCommandLock)
            {
                result = RV_ConfigCommand(mRVConn, (uint)RVConfigCommand.CFG_SETAUDIOASSOCIATION, (uint)cameraNumber, (uint)dataSize, data, ref dataSize, null, ref reserved);
            }

            if (result < 0)
            {
                ErrorDebug.DebugMsg(string.Format("RVConfiCmd - SetAudioAssociation camera: {0} channel: {1} returned: {2}", cameraNumber, audioAssoc.ChannelNumber, result));
            }
        }

        /// <summary>
        /// This tells the recorder to update it's audiochannels by enumerating them
        /// in case one has been added.
        /// </summary>
        public void Update()
        {
            // The one-byte buffer is passed with a size of 0, and the result is only traced.
            int reserved = 0;
            int dataSize = 0;
            byte[] data = new byte[1];
            RetValue result;
            lock (RVCommandLock)
            {
                result = RV_ConfigCommand(mRVConn, (uint)RVConfigCommand.RVCONFIG_UPDATEAUDIOCHANNELS, 0, 0, data, ref dataSize, null, ref reserved);
            }
            Trace.WriteLine(GetType().ToString() + ".Update(): RV_ConfigCommand returned: " + result);
        }

        /// <summary>
        /// Reserves room for 128 RVAUDIOINFO records. The native call overwrites audioMax with the
        /// number of records it returns, and that number bounds the loop. Only a positive result is
        /// read, entries with empty names are skipped, and any exception yields whatever was
        /// collected so far.
        /// </summary>
        internal AudioChannelCollection GetAudioChannels()
        {

            AudioChannelCollection ac = new AudioChannelCollection();
            if (CanExecuteRView(true))
            {
                //get possible audio channels
                try
                {
                    int audioMax = 128;
                    int dataSize;
                    RVAUDIOINFO[] info = new RVAUDIOINFO[audioMax];
                    dataSize = audioMax * Marshal.SizeOf(typeof(RVAUDIOINFO));
                    byte[] data = new byte[dataSize];

                    RetValue result;
                    lock (RVCommandLock)
                    {
                        result = RV_ConfigCommand(mRVConn, (uint)RVConfigCommand.CFG_GETAUDIOCHANNELS, 0, 0, null, ref audioMax, data, ref dataSize);
                    }
                    if (result > 0)
                    {
                        if (audioMax > 0)
                        {
                            for (int i = 0; i < audioMax; i++)
                            {

                                info[i] = Raw.Deserialize<RVAUDIOINFO>(data, i);
                                if (!string.IsNullOrEmpty(info[i].Name))
                                {
                                    RViewAudioChannel audio = new RViewAudioChannel();
                                    audio.Name = info[i].Name;
                                    audio.Number = info[i].Number;
                                    // The raw record value maps to AudioRecordOption through
                                    // Enum.ToObject, which also accepts values the enum does not
                                    // name.
                                    audio.RecordEnable = (AudioRecordOption)Enum.ToObject(typeof(AudioRecordOption), info[i].Record);
                                    audio.Source = mOwner;

                                    ac.Add(audio);
                                }
                            }
                        }
                    }
                    else
                    {
                        ErrorDebug.DebugMsg(string.Format("RVConfiCmd - GetAudioChannels returned: {0}", result));
                    }
                }
                catch { }//probably not connected
            }
            return ac;
        }
        #endregion

        /// <summary>
        /// Fetches up to 128 camera records, and RV_GetCameraNames returns the count that replaces
        /// cameraMax. Any exception, including one from the data service query, is swallowed and
        /// leaves a partial collection.
        /// </summary>
        internal CameraCollection GetCameras()
        {
            CameraCollection cc = new CameraCollection();
            if (CanExecuteRView(true))
            {
                //ask for camera name list
                int cameraMax;
                try
                {
                    cameraMax = 128;
                    RVCAMERAINFO[] info = new RVCAMERAINFO[cameraMax];
                    byte[] data = new byte[cameraMax * Marshal.SizeOf(typeof(RVCAMERAINFO))];

                    lock (RVCommandLock)
                    {
                        cameraMax = RV_GetCameraNames(mRVConn, data, (uint)cameraMax);
                    }

                    if (cameraMax > 0)
                    {
                        // The maximum count is rebuilt from scratch on each successful query. It
                        // counts every slot whose name array is non-null and non-empty, whether
                        // the camera is detected or not.
                        mMaxCameraCount = 0;
                        var mscList = MultiStreamCameras;
                        var anyMsc = mscList.Any(df => df.Mode == MultiStreamMode.RViewChild);

                        for (int i = 0; i < cameraMax; i++)
                        {
                            info[i] = Raw.Deserialize<RVCAMERAINFO>(data, i);
                            if (info[i].Detected > 0)
                            {
                                RViewCamera cam = new RViewCamera();
                                // Only Detected == 1 copies the name. The bytes are decoded with
                                // the system default code page, and NUL characters at either end
                                // are trimmed. Other positive Detected values leave the camera's
                                // name unset.
                                if (info[i].Detected == 1)
                                {
                                    cam.Name = Encoding.Default.GetString(info[i].Name).Trim(new char[] { '\0' });
                                }
                                // A camera reported as "Unavailable" (compared case-insensitively)
                                // is left out of the collection but still counts toward
                                // mMaxCameraCount.
                                if (string.Compare(cam.Name, "Unavailable", true) != 0)
                                {
                                    cam.Number = info[i].CamNum;
                                    cam.Detected = info[i].Detected;
                                    cam.Source = Owner;
                                    cam.CameraID = cam.Number;
                                    cc.Add(cam);
                                }
                                if (anyMsc)
                                {
                                    // Data-service camera ids are one-based while camera numbers
                                    // here are zero-based, hence Number + 1. Stream ids run from 1
                                    // to the number of streams in use; for example, three streams
                                    // give {1, 2, 3}.
                                    var msc = mscList.FirstOrDefault(df => df.CameraId == cam.Number + 1);
                                    if (msc != null)
                                    {
                                        cam.IsMultiStream = true;
                                        cam.MultiStreamIds = new int[msc.StreamsInUse.Count];
                                        for (int j = 1; j <= msc.StreamsInUse.Count; ++j)
                                        {
                                            cam.MultiStreamIds[j - 1] = j;
                                        }
                                    }
                                }
                            }
                            if (info[i].Name != null && info[i].Name.Length > 0)
                            {
                                mMaxCameraCount++;
                            }
                        }
                    }
                    else
                    {
                        ErrorDebug.DebugMsg(string.Format("RV_GetCameraNames returned: {0}", cameraMax));
                    }
                }
                catch { }//probably not connected
            }
            return cc;
        }

        /// <summary>
        /// Tells the server whether to report times as UTC or as local time. RVSRV servers below
        /// version 1043 receive no command and report success. The same client text is sent in both
        /// modes, and success means RET_SUCCESS exactly.
        /// </summary>
        private bool SetRViewTimeType(RecorderTimeType timetype)
        {
            if (mServerInfo.wServerType == (ushort)RVServerType.SERVERTYPE_RVSRV &&
                mServerInfo.dwVersion < 1043)
            {
                // nothing to do...we always get local now
                return true;
            }

            bool retVal;
            if (timetype == RecorderTimeType.UtcTime)
            {
                lock (RVCommandLock)
                {
                    retVal = RV_SendConnectInfo(
                        mRVConn, 
                        (uint)RVConnectInformation.RVCONN_INFO_UTCTIME, 
                        1u, 
                        0u, 
                        0u, 
                        0u, 
                        "New Technology Client") == RetValue.RET_SUCCESS;
                }
            }
            else
            {
                lock (RVCommandLock)
                {
                    retVal = RV_SendConnectInfo(
                        mRVConn,
                        (uint)RVConnectInformation.RVCONN_INFO_LOCALTIME,
                        1u,
                        0u,
                        0u,
                        0u,
                        "New Technology Client") == RetValue.RET_SUCCESS;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Switches the server to the requested mode, reads its clock, then switches back to
        /// mRecorderTimeType. Any failure returns false with dtRecorder left at DateTime.MinValue,
        /// and a failed clock read returns before the mode is restored.
        /// </summary>
        internal bool GetRecorderTime(RecorderTimeType timetype, out DateTime dtRecorder)
        {
            dtRecorder = DateTime.MinValue;

            if (CanExecuteRView(false))
            {
                if (!SetRViewTimeType(timetype))
                {
                    return false;
                }

                SYSTEMTIME svrTime = new SYSTEMTIME();
                RetValue retValue;
                lock (RVCommandLock)
                {
                    retValue = RV_GetServerTime(mRVConn, ref svrTime);
                }
                if (retValue != 0)
                {
                    return false;
                }

                if (!SetRViewTimeType(mRecorderTimeType))
                {
                    return false;
                }

                dtRecorder = Integral.Time.SystemTime.ToDateTime(ref svrTime);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Per-session record for the fallback path. It holds the cameras, the alarm flag, the
        /// description and the per-camera start times returned by soft alarms, all of which are
        /// needed to stop the same session later.
        /// </summary>
        internal class POSCommandSessionData
        {
            public Guid guid;
            public uint[] cameras;
            public bool TDAlarm;
            public string description;
            public List<double> timeReturned;

            public POSCommandSessionData(Guid theGuid,  uint[] theCameras, bool theTDAlarm, string theDescription, List<double> theTimeReturned)
            {
                guid = theGuid;
                cameras = theCameras;
                TDAlarm = theTDAlarm;
                description = theDescription;
                timeReturned = theTimeReturned;
            }
        }

        /// <summary>
        /// Fallback recording path for servers without the thread-safe extended recording
        /// capability. It either sends one batch POS command, or on MasterControl sets a soft alarm per
        /// camera. A successful start launches a timer thread that stops the recording after
        /// Duration.
        /// </summary>
        internal RetValue StartStopRecording(Guid guid, bool bStart, TimeSpan Duration, uint[] Cams, uint[] OutCams, bool TDAlarm, string description, ref List<double> timeReturned)
        {
            // Buffer sizes are in bytes, four per uint, and the output list is capped at 128
            // entries. For example, three cameras give cCams = 12 and cOutCams = 12.
            RetValue retValue = RetValue.RET_SUCCESS;

            var iStart = bStart ? (uint)StartOrStopRecording.Start : (uint)StartOrStopRecording.Stop;
            var iAlarm = TDAlarm ? 1u : 0u;
            uint cOutCams = (uint)(Math.Min(128, OutCams.Length) * 4);
            uint cCams = (uint)(Cams.Length * 4);
            int reserved = 0;

            try
            {
                if (CanUsePOSCommand(TDAlarm))
                {
                    lock (RVCommandLock)
                    {
                        retValue = RV_POSCommand(mRVConn, iStart, iAlarm, cCams, Cams, ref reserved, OutCams, ref cOutCams);
                    }
                }
                else
                {
                    // On the soft-alarm path, a start appends each camera's returned start time to
                    // timeReturned in camera order, and a stop reads back the value at the same
                    // index. Cams and timeReturned must therefore line up one-to-one. Only the
                    // last camera's result remains in retValue.
                    for (int i = 0; i < Cams.Length; ++i)
                    {
                        uint frameCount = 0;
                        double dtRecorderTimeOfAlarmStart = 0;

                        if (iStart == (uint)StartOrStopRecording.Start)
                        {
                            lock (RVCommandLock)
                            {
                                retValue = RV_SetSoftAlarmEx(mRVConn, Cams[i], iStart, description, ref dtRecorderTimeOfAlarmStart, ref frameCount);
                            }
                            timeReturned.Add(dtRecorderTimeOfAlarmStart);
                        }
                        else
                        {
                            dtRecorderTimeOfAlarmStart = timeReturned[i];
                            lock (RVCommandLock)
                            {
                                retValue = RV_SetSoftAlarmEx(mRVConn, Cams[i], iStart, description, ref dtRecorderTimeOfAlarmStart, ref frameCount);
                            }
                        }
                    }
                    // After a stop the list is emptied, so a later start on the same list begins
                    // again at index 0.
                    if (iStart != (uint)StartOrStopRecording.Start)
                    {
                        timeReturned.Clear();
                    }
                }

                // Any non-negative result is normalised to 0, meaning success.
                if (retValue >= 0)
                {
                    retValue = 0;

                    // A successful start registers the session and starts a timer thread that
                    // stops the recording after Duration. A successful stop sets the session's
                    // event, so that thread exits without sending a second stop. A stop for an
                    // unknown guid is ignored.
                    if (iStart == (uint)StartOrStopRecording.Start)
                    {
                        StartStopInfo ss = new StartStopInfo();
                        ss.Cams = Cams;
                        ss.Duration = Duration;
                        ss.TDAlarm = TDAlarm;
                        ss.guid = guid;
                        ss.Event = new EventWaitHandle(false, EventResetMode.AutoReset);
                        ss.Description = description;
                        ss.TimeReturned = timeReturned;
                        Thread t = new Thread(StartStopRecordingDurationThread);
                        t.Start(ss);
                        _StartStopRecordings.Add(guid, ss);
                    }
                    else
                    {
                        try
                        {
                            StartStopInfo ss = _StartStopRecordings[guid];
                            ss.Event.Set();
                        }
                        catch { }
                    }

                    StringBuilder sb = new StringBuilder();

                    if (bStart)
                        sb.Append("StartRecord ");
                    else
                        sb.Append("StopRecord ");

                    if (TDAlarm)
                        sb.Append("   Alarm ");
                    else
                        sb.Append("NonAlarm ");

                    for (int i = 0; i < Math.Min(128, OutCams.Length); i++)
                    {
                        sb.Append(OutCams[i].ToString("x"));
                        sb.Append(" ");
                    }
                }

            }
            catch (Exception) { }

            return retValue;
        }

        /// <summary>
        /// Shared between StartStopRecording and the timer thread; Event is auto-reset and is set
        /// to cancel the timed stop.
        /// </summary>
        internal class StartStopInfo
        {
            public uint[] Cams;
            public TimeSpan Duration;
            public bool TDAlarm;
            public EventWaitHandle Event;
            public Guid guid;
            public string Description;
            public List<double> TimeReturned;
        }

        /// <summary>
        /// Runs on its own thread, one per fallback session. WaitOne returns true when an explicit
        /// stop sets the event and false when Duration elapses; only the elapsed case sends the
        /// stop, using the same POS or soft-alarm choice as the start. The session is removed from
        /// _StartStopRecordings in both cases, and any exception ends the thread silently.
        /// </summary>
        internal void StartStopRecordingDurationThread(object param)
        {
            StartStopInfo ss = (StartStopInfo)param;
            try
            {
                TimeSpan maxRecordingDuration = new TimeSpan(1, 0, 0);

                // Cap max recording duration at 1 hour to prevent infinite recording. 
                ss.Duration = (ss.Duration > maxRecordingDuration) ? maxRecordingDuration : ss.Duration;

                // For example, a 90-minute request is cut to 60 minutes, so the stop is sent after
                // one hour unless the event is set first.
                bool bTimedOut = ss.Event.WaitOne(ss.Duration, false);

                if (!bTimedOut)
                {
                    //time to stop stop recording
                    int reserved = 0;
                    // OutCams here is a fresh zeroed buffer sized to the camera list, with its
                    // byte size capped at 128 entries.
                    uint[] OutCams = new uint[ss.Cams.Length];
                    var cOutCams = (uint)(Math.Min(128, OutCams.Length) * 4);
                    var cCams = (uint)(ss.Cams.Length * 4);

                    if (CanUsePOSCommand(ss.TDAlarm))
                    {
                        lock (RVCommandLock)
                        {
                            RetValue retValue = RV_POSCommand(mRVConn, (uint)StartOrStopRecording.Stop, ss.TDAlarm ? (uint)1 : (uint)0, cCams, ss.Cams, ref reserved, OutCams, ref cOutCams);
                        }
                    }
                    else
                    {
                        uint frameCount = 0;
                        for (int i = 0; i < ss.Cams.Length; ++i)
                        {
                            // Each camera is stopped with the start time recorded for it at the
                            // same index when the session started.
                            var startTime = ss.TimeReturned[i];

                            lock (RVCommandLock)
                            {
                                RetValue retValue = RV_SetSoftAlarmEx(mRVConn, ss.Cams[i], 0, ss.Description, ref startTime, ref frameCount);
                            }
                        }
                        ss.TimeReturned.Clear();
                    }
                }

                //remove ss from startstoprecordings
                _StartStopRecordings.Remove(ss.guid);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// MasterControl servers older than version 1040 cannot take POS commands at all, and newer ones
        /// cannot take them for alarmed recordings. Those cases fall back to soft alarms per
        /// camera. All other server types use POS.
        /// </summary>
        internal bool CanUsePOSCommand(bool TDAlarm)
        {
            // For example, MasterControl at version 1050 without an alarm uses POS, while the same
            // server with an alarm, or one at version 1039, falls back to soft alarms.
            var bUsePosCommand = true;
            if (ServerType == ServerType.MasterControl)
            {
                if (RecorderVersion < 1040u)
                {
                    bUsePosCommand = false;
                }
                else if (TDAlarm)
                {
                    bUsePosCommand = false;
                }
            }

            return bUsePosCommand;
        }

        /// <summary>
        /// Payload handed to InjectionManager.Inject when a recording should carry its description
        /// as an overlay.
        /// </summary>
        internal class InjectSoftAlarmDescriptionInfo
        {
            public string Description;
            public TimeSpan Duration;
            public TimeSpan BeginRecordDelay;
            public Guid Guid;
            public CameraCollection Cameras;
        }

        /// <summary>
        /// Starts a recording session identified by guid. Servers without the RecordCameraEx
        /// capability go through StartStopRecording and have the session saved for StopRecording;
        /// all others get one RV_RecordCameraEx call. Returns the native result as an int, or -1 if
        /// building the camera arrays fails.
        /// </summary>
        internal int StartRecording(Guid guid, RecordCameraInfo CameraInfo)
        {
            RetValue retValue = RetValue.RET_SUCCESS;

            CameraCollection cameras = CameraInfo.Cameras;
            uint[] cams, OutCams;

            try
            {
                cams = new uint[cameras.Count];

                int i = 0;
                foreach (ICamera c in cameras)
                {
                    cams[i] = (uint)c.Number;
                    ++i;
                }

                // OutCams is a zeroed output buffer capped at 128 entries.
                OutCams = new uint[Math.Min(128, cameras.Count)];
                for (i = 0; i < OutCams.Length; ++i)
                {
                    OutCams[i] = 0;
                }
            } 
            catch(Exception)
            { 
                return -1;              
            }
            try
            {
                // An exception thrown inside this fallback branch is swallowed, and execution
                // continues to the extended call below.
                if (!IsRVFeatureSupported(this.mServerCapsEnum, AdvancedServerCapabilities.RecordCameraEx))
                {
                    var timeReturned = new List<double>();
                    retValue = StartStopRecording(
                        guid,
                        true,
                        CameraInfo.Duration,
                        cams,
                        OutCams,
                        CameraInfo.Alarmed,
                        CameraInfo.Description,
                        ref timeReturned);
                    if (retValue >= 0)
                    {
                        // Only successful starts are saved, so StopRecording returns
                        // RETVAL_ERR_BADARGUMENTS for a session that failed to start.
                        mPOSCommandSessionData.Add(new POSCommandSessionData(guid, cams, CameraInfo.Alarmed, CameraInfo.Description, timeReturned));
                    }
                    return (int)retValue;
                }
            }
            catch(Exception)
            {      
            }

            RECORDCAMERAEX recordCamera = new RECORDCAMERAEX();
            recordCamera.Size = Marshal.SizeOf(typeof(RECORDCAMERAEX));
            recordCamera.Alarmed = CameraInfo.Alarmed ? 1 : 0;
            // A 2-minute Duration gives DurationMS = 120000, and a 30-second PreAlarm gives 30.
            // TimeSpan.MaxValue is sent as -1 for both PreAlarm and PostAlarm.
            recordCamera.DurationMS = (uint)CameraInfo.Duration.TotalMilliseconds;
            recordCamera.BeginRecordingOffsetMS = (long)CameraInfo.BeginRecordDelay.TotalMilliseconds;
            // The struct carries a fixed 128-slot camera array, and CameraCount says how many of
            // the leading slots are used.
            recordCamera.Cameras = new uint[128];
            Array.Copy(cams, recordCamera.Cameras, cams.Length);
            recordCamera.CameraCount = cams.Length;
            recordCamera.GenerateEventOnManual = CameraInfo.GenerateEventOnManualRecord ? 1 : 0;
            recordCamera.PreAlarm = CameraInfo.PreAlarm == TimeSpan.MaxValue ? -1 : (int)(CameraInfo.PreAlarm.TotalSeconds);
            recordCamera.PostAlarm = CameraInfo.PostAlarm == TimeSpan.MaxValue ? -1 : (int)(CameraInfo.PostAlarm.TotalSeconds);
            recordCamera.RecordSpeed = (int)CameraInfo.Speed;

            // Use empty string for null description.
            var description = CameraInfo.Description ?? "";

            // Convert description to and unmanaged UTF16/unicode string. 
            IntPtr unmanagedString = Marshal.StringToHGlobalAuto(description);

            try
            {
                SYSTEMTIME st = new SYSTEMTIME();

                // Call complicated RV_RecordCameraEx command.
                lock (RVCommandLock)
                {
                    // The byte count includes the terminator. On Windows, where characters take
                    // two bytes, "Door" gives 2 × 5 = 10.
                    retValue = RV_RecordCameraEx(mRVConn, guid, ref recordCamera, unmanagedString, Marshal.SystemDefaultCharSize * (description.Length+1), ref st);
                }

                // Free unmanagedString ASAP. 
                Marshal.FreeHGlobal(unmanagedString);
                // Zeroing the pointer after the free keeps the catch block from freeing it a
                // second time.
                unmanagedString = IntPtr.Zero;

                if (retValue >= 0)
                {
                    if (CameraInfo.ShowDescriptionAsOverlay)
                    {
                        // Wait until specified start time, then inject overlays.
                        var injectSoftAlarmDescriptionInfo = new InjectSoftAlarmDescriptionInfo();
                        injectSoftAlarmDescriptionInfo.Guid = guid;
                        injectSoftAlarmDescriptionInfo.Duration = CameraInfo.Duration;
                        injectSoftAlarmDescriptionInfo.BeginRecordDelay = CameraInfo.BeginRecordDelay;
                        injectSoftAlarmDescriptionInfo.Cameras = CameraInfo.Cameras;
                        injectSoftAlarmDescriptionInfo.Description = CameraInfo.Description;
                        Injector.Inject(injectSoftAlarmDescriptionInfo);
                    }

                    StringBuilder sb = new StringBuilder();

                    sb.Append("StartRecord ");

                    if (CameraInfo.Alarmed)
                        sb.Append("   Alarm ");
                    else
                        sb.Append("NonAlarm ");

                    for (int i = 0; i < Math.Min(128, cameras.Count); i++)
                    {
                        sb.Append(OutCams[i].ToString("x"));
                        sb.Append(" ");
                    }
                }
            }
            catch (Exception)
            {
                if (unmanagedString != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(unmanagedString);
                }
            }
            return (int)retValue;
        }

        /// <summary>
        /// Defaults to RETVAL_ERR_BADARGUMENTS, which is returned when a fallback session has no
        /// saved record for guid. The fallback branch passes the saved start times by reference, so
        /// StartStopRecording can clear them.
        /// </summary>
        internal int StopRecording(Guid guid)
        {
            RetValue retValue = RetValue.RETVAL_ERR_BADARGUMENTS;

            SYSTEMTIME st = new SYSTEMTIME();

            try
            {
                if (!IsRVFeatureSupported(mServerCapsEnum, AdvancedServerCapabilities.RecordCameraEx))
                {
                    POSCommandSessionData posCommandSessionData = null;
                    foreach (POSCommandSessionData temp in mPOSCommandSessionData)
                    {
                        if (temp.guid == guid)
                        {
                            posCommandSessionData = temp;
                            break;
                        }
                    }

                    if (posCommandSessionData != null)
                    {
                        uint[] OutCams = new uint[posCommandSessionData.cameras.Length];
                        retValue = StartStopRecording(
                            guid,
                            false,
                            new TimeSpan(0),
                            posCommandSessionData.cameras,
                            OutCams,
                            posCommandSessionData.TDAlarm,
                            posCommandSessionData.description,
                            ref posCommandSessionData.timeReturned
                            );
                    }
                    return (int)retValue;
                }
            }
            catch(Exception)
            {                
            }
            try
            {
                lock (RVCommandLock)
                {
                    // Servers with RecordCameraEx end the session by guid; an exception leaves the
                    // default result in place.
                    retValue = RV_EndRecordCameraEx(mRVConn, guid, ref st);
                }
            }
            catch(Exception)
            { 
                // just ignore
            }
            return (int)retValue;
        }

        /// <summary>
        /// Reports progress in percent; setting cancel to true makes the result loops stop.
        /// </summary>
        internal delegate void SearchProgressCallback(StreamCollection collection, int progress, out bool cancel);

        /// <summary>
        /// Native progress hook for RV_CreateSearchEx. It converts the count to a percentage, so 3
        /// of 12 gives 25, and forwards it with a null collection. It returns 0 on every call.
        /// </summary>
        public int RV_SearchProgressCallback(uint dwProgress, uint dwTotal, IntPtr lpUser)
        {
            bool bCancel = false;

            double progress = ((double)dwProgress / (double)dwTotal) * 100;
            if (RVProgressCallback != null)
            {
                RVProgressCallback((StreamCollection)null, (int)progress, out bCancel);
            }

            return 0;
        }

        bool mSearchOpen;

        /// <summary>
        /// Runs a video search and an audio search over one time range and fills resultStreams
        /// through RetrieveVideoResults and RetrieveAudioResults. Empty input or a failed gate
        /// returns without touching resultStreams.
        /// </summary>
        internal void PerformSearch(DateTime startTime, DateTime endTime, StreamCollection inputStreams, StreamCollection resultStreams, SearchProgressCallback progressCallback)
        {
            if (inputStreams.Count == 0)
            {
                return;
            }
            if (!CanExecuteRView(true))
            {
                return;
            }
            // Any search left open by an earlier call is closed first, and failures here are
            // ignored.
            try
            {   //remove the last time we probably opened
                lock (RVCommandLock)
                {
                    RV_CloseSearch(mRVConn);
                }
            }
            catch
            { }
            try
            {   //remove the last time we probably opened
                lock (RVCommandLock)
                {
                    RV_CloseAudioSearch(mRVConn);
                }
            }
            catch
            { }
            mSearchOpen = false;

            RVProgressCallback = progressCallback;

            // convert start and ending times to recorder format
            SYSTEMTIME stBegin = ConvertTime(startTime);
            // ConvertTime returns SystemTime.MinValue after showing its message box for one server
            // version, and that ends the search before any native search call.
            if (stBegin == SystemTime.MinValue)
            {
                return;
            }
            SYSTEMTIME stEnd = ConvertTime(endTime);

            // The audio search takes FILETIME values in UTC directly, while the video search uses
            // the converted SYSTEMTIME values.
            long begin = startTime.ToFileTimeUtc();
            long end = endTime.ToFileTimeUtc();

            int videoResultsCount = 0;

            CameraCollection cameras = inputStreams.Cameras;
            if (cameras.Count > 0)
            {
                // The camera list is a 129-byte array: byte 0 holds the count 128, and camera n
                // sets byte n + 1 to 1. For example, cameras 0 and 5 set bytes 1 and 6. Camera
                // numbers of 128 or more are skipped.
                int cameraMax = 129;
                byte[] cameraList = new byte[cameraMax];
                cameraList[0] = (byte)(cameraMax - 1);
                foreach (IStream c in cameras)
                {
                    if (c.Number + 1 < cameraMax)
                    {
                        cameraList[c.Number + 1] = (byte)(1);
                    }
                }

                SearchType type = SearchType.SEARCHTYPE_NEW;

                uint reserved = 0;
                lock (RVCommandLock)
                {
                    // The native call returns the number of result entries, which are read later
                    // by index; a negative value is treated as no results.
                    videoResultsCount = (int)(RV_CreateSearchEx(mRVConn, type, ref stBegin, ref stEnd, cameraList, ref reserved, RV_SearchProgressCallback, IntPtr.Zero));
                }
            }

            int audioResultsCount = 0;

            AudioChannelCollection audio = inputStreams.AudioChannels;
            if (audio.Count > 0)
            {
                // Audio channels use a 128-byte array indexed directly by channel number, with no
                // count byte.
                uint audioMax = 128;
                byte[] audioList = new byte[audioMax];
                foreach (IStream c in audio)
                {
                    if (c.Number < audioMax)
                    {
                        audioList[c.Number] = (byte)(1);
                    }
                }
                int reserved = 0;

                // Servers at version 1808 or later get the v2 audio search.
                if (mServerInfo.dwVersion >= 1808)
                {
                    lock (RVCommandLock)
                    {
                        audioResultsCount = (int)RV_CreateAudioSearchv2(mRVConn, ref begin, ref end, audioMax, audioList, ref reserved, IntPtr.Zero, IntPtr.Zero);
                    }
                }
                else
                {
                    lock (RVCommandLock)
                    {
                        audioResultsCount = (int)RV_CreateAudioSearch(mRVConn, ref begin, ref end, audioMax, audioList, ref reserved, IntPtr.Zero, IntPtr.Zero);
                    }
                }
            }
            mSearchOpen = true; //need this to make sure we close socket

            // Both retrievals report progress against this combined count, so each result index is
            // scaled by the total of video and audio entries.
            int totalResultCount = videoResultsCount + audioResultsCount;
            if (videoResultsCount > 0)
            {
                RetrieveVideoResults(inputStreams, resultStreams, videoResultsCount, totalResultCount, progressCallback);
            }
            if (audioResultsCount > 0)
            {
                RetrieveAudioResults(inputStreams, resultStreams, audioResultsCount, totalResultCount, progressCallback);
            }
        }

        /// <summary>
        /// Reads each result entry by index and merges it into one seekable camera per camera
        /// number in resultStreams, widening its time range and summing its frame counts. Entries
        /// that fail or have no frames are skipped.
        /// </summary>
        private void RetrieveVideoResults(StreamCollection inputStreams, StreamCollection resultStreams, int resultCount, int totalResultCount, SearchProgressCallback progressCallback)
        {
            if (resultCount > 0)
            {
                RViewCamera camDetails = null;
                RviewSeekableCamera retCam = null;
                int currentCam = -1;
                bool cancel = false;

                StreamCollection progressStreamCollection = new StreamCollection();
                int lastReportedPercent = -1;
                var results = new Dictionary<int, SYSTEMTIME[]>();
                for (int i = 0; i < resultCount; ++i)
                {
                    SEARCHRESULT searchResult = new SEARCHRESULT();
                    RetValue returnValue;
                    lock (RVCommandLock)
                    {
                        returnValue = RV_GetSearchResults(mRVConn, (uint)i, ref searchResult);
                    }

                    if (returnValue == RetValue.RET_SUCCESS && searchResult.dwFrameCount > 0)
                    {
                        currentCam = searchResult.dwCamera;
                        int streamId = 0;
                        // Numbers above 128 are combined multi-stream ids, and FromCombinedId
                        // splits out the camera number. The last range is remembered per camera,
                        // so an entry that repeats that camera's previous begin and end is
                        // skipped.
                        if (currentCam > 128)
                        {
                            currentCam = MultiStreamSampleProviderBase.FromCombinedId(currentCam, out streamId);
                            SYSTEMTIME[] range = null;
                            if (results.TryGetValue(currentCam, out range) &&
                                range[0] == searchResult.BeginTime && range[1] == searchResult.EndTime)
                            {
                                continue;
                            }
                            results[currentCam] = new [] { searchResult.BeginTime, searchResult.EndTime };
                        }
                        camDetails = inputStreams.FindByNumberAndType(currentCam, StreamType.Video) as RViewCamera;

                        retCam = resultStreams.FindByNumberAndType(currentCam, StreamType.Video) as RviewSeekableCamera;

                        if (retCam == null)
                        {
                            // A new result starts with TimeStart at MaxValue and TimeEnd at
                            // MinValue, so the first merged entry sets both.
                            retCam = new RviewSeekableCamera(camDetails, RVConnection);
                            retCam.Source = Owner;
                            retCam.TimeStart = DateTime.MaxValue;
                            retCam.TimeEnd = DateTime.MinValue;

                            resultStreams.Add(retCam);
                        }

                        if (retCam != null)
                        {
                            ExtractSearchResult(ref retCam, searchResult);
                        }

                        if (progressCallback != null)
                        {
                            // For example, entry 5 of 20 total gives 25 percent. Streams
                            // accumulate in progressStreamCollection and are sent only when the
                            // rounded percentage changes, and a cancel from the callback ends the
                            // loop.
                            int progress = (int)Math.Round((((float)i / (float)totalResultCount) * 100));

                            progressStreamCollection.AddRange(resultStreams);

                            if (progress != lastReportedPercent)
                            {
                                progressCallback(progressStreamCollection, progress, out cancel);
                                progressStreamCollection.Clear();
                                lastReportedPercent = progress;
                            }
                            if (cancel)
                            {
                                break;
                            }
                        }
                    }
                }

                // Unless cancelled, any streams still waiting are delivered with a final report of
                // 100 percent.
                if (!cancel)
                {
                    if (progressStreamCollection.Count > 0)
                    {
                        progressCallback(progressStreamCollection, 100, out cancel);
                        progressStreamCollection.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Performs the same merge as the video loop but for audio channels, keyed by channel
        /// number. Any non-negative result is accepted, with no sample-count filter.
        /// </summary>
        private void RetrieveAudioResults(StreamCollection inputStreams, StreamCollection resultStreams, int resultCount, int totalResultCount, SearchProgressCallback progressCallback)
        {
            if (resultCount > 0)
            {
                RViewAudioChannel camDetails = null;
                RViewSeekableAudioChannel retCam = null;
                int currentCam = -1;
                bool cancel = false;

                StreamCollection progressStreamCollection = new StreamCollection();
                int lastReportedPercent = -1;

                for (int i = 0; i < resultCount; ++i)
                {
                    AUDIOSEARCHRESULT searchResult = new AUDIOSEARCHRESULT();
                    RetValue returnValue;
                    lock (RVCommandLock)
                    {
                        returnValue = RV_GetAudioSearchResult(mRVConn, (uint)i, ref searchResult);
                    }

                    if ((int)returnValue >= 0)
                    {
                        currentCam = searchResult.dwChannel;
                        camDetails = inputStreams.FindByNumberAndType(currentCam, StreamType.Audio) as RViewAudioChannel;
                        retCam = resultStreams.FindByNumberAndType(currentCam, StreamType.Audio) as RViewSeekableAudioChannel;

                        if (retCam == null)
                        {
                            retCam = new RViewSeekableAudioChannel(camDetails, RVConnection);
                            retCam.Source = Owner;
                            retCam.TimeStart = DateTime.MaxValue;
                            retCam.TimeEnd = DateTime.MinValue;

                            resultStreams.Add(retCam);
                        }

                        if (retCam != null)
                        {
                            ExtractSearchResult(ref retCam, searchResult);
                        }

                        if (progressCallback != null)
                        {
                            int progress = (int)Math.Round((((float)i / (float)totalResultCount) * 100));

                            progressStreamCollection.AddRange(resultStreams);

                            if (progress != lastReportedPercent)
                            {
                                progressCallback(progressStreamCollection, progress, out cancel);
                                progressStreamCollection.Clear();
                                lastReportedPercent = progress;
                            }
                            if (cancel)
                            {
                                break;
                            }
                        }
                    }
                }

                if (!cancel)
                {
                    if (progressStreamCollection.Count > 0)
                    {
                        progressCallback(progressStreamCollection, 100, out cancel);
                        progressStreamCollection.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Closes both searches and clears mSearchOpen. If the gate fails, the flag stays set, so
        /// Close still tries to close the searches later.
        /// </summary>
        internal void CloseSearch()
        {
            if (CanExecuteRView(true))
            {   //remove the last time we probably opened
                try
                {
                    lock (RVCommandLock)
                    {
                        RV_CloseSearch(mRVConn);
                    }
                }
                catch
                { }
                try
                {   //remove the last time we probably opened
                    lock (RVCommandLock)
                    {
                        RV_CloseAudioSearch(mRVConn);
                    }
                }
                catch
                { }
                mSearchOpen = false;
            }
        }

        /// <summary>
        /// Turns a recorder time into a DateTime. Other server types pass through unchanged. RVSRV
        /// below 1043 converts the value as local time to UTC, and newer RVSRV subtracts the bias;
        /// for example, bias -300 and 10:00 give 15:00.
        /// </summary>
        private DateTime ConvertTime(SYSTEMTIME time)
        {
            DateTime t = SystemTime.ToDateTime(ref time);
            if (mServerInfo.wServerType == (ushort)RVServerType.SERVERTYPE_RVSRV)
            {
                //All recorders used to be in GMT...don't use recorder-specific calls to make this work
                if (mServerInfo.dwVersion < 1043)
                {
                    t = t.ToUniversalTime();
                }
                else
                {
                    t = t.AddMinutes(-mRecorderTimeBias);
                }
            }

            return t;
        }

        /// <summary>
        /// Handles the opposite direction, for search requests, and adjusts only RVSRV servers
        /// below 1077. Below 1043 the time is converted to local time. Version 1058 shows a modal
        /// service-notification message box and returns SystemTime.MinValue. The rest add the bias,
        /// so 15:00 with bias -300 gives 10:00. All other servers get the time unchanged.
        /// </summary>
        private SYSTEMTIME ConvertTime(DateTime time)
        {
            SYSTEMTIME result;
            if (mServerInfo.wServerType == (ushort)RVServerType.SERVERTYPE_RVSRV && mServerInfo.dwVersion < 1077)
            {
                if (mServerInfo.dwVersion < 1043)
                {
                    DateTime localTime = time.ToLocalTime();
                    result = SystemTime.FromDateTime(localTime);
                }
                else if (mServerInfo.dwVersion == 1058)
                {
                    string text = string.Format("{0} {1}\r\n\r\n{2}\r\n{3}\r\n{4}", new object[]
					{
						Properties.Resources.NoVideoYetText4,
						Properties.Resources.Contact_ContactIntegralForFreeUpgrade,
						Properties.Resources.Company_Name,
						Properties.Resources.Company_WebSite,
						Properties.Resources.Company_Phone
					});
                    string caption = Properties.Resources.NoVideoYetText3;
                    MessageBoxButtons buttons = MessageBoxButtons.OK;
                    MessageBoxIcon icon = MessageBoxIcon.Hand;
                    MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1;
                    MessageBoxOptions options = MessageBoxOptions.ServiceNotification;
                    MessageBox.Show(text, caption, buttons, icon, defaultButton, options);
                    result = SystemTime.MinValue;
                }
                else
                {
                    DateTime time2 = time.AddMinutes((double)mRecorderTimeBias);
                    result = SystemTime.FromDateTime(time2);
                }
            }
            else
            {
                result = SystemTime.FromDateTime(time);
            }
            return result;
        }

        /// <summary>
        /// Widens the camera's span to include this result, converted through ConvertTime, adds its
        /// frame count and ORs in its trigger flags.
        /// </summary>
        private void ExtractSearchResult(ref RviewSeekableCamera camDetails, SEARCHRESULT searchResult)
        {
            var begin = ConvertTime(searchResult.BeginTime);
            if (begin < camDetails.TimeStart)
            {
                camDetails.TimeStart = begin;
            }
            var end = ConvertTime(searchResult.EndTime);
            if (end > camDetails.TimeEnd)
            {
                camDetails.TimeEnd = end;
            }
            camDetails.SampleCount += searchResult.dwFrameCount;
            camDetails.TriggerFlags |= searchResult.dwTriggerFlags;
            camDetails.Source = Owner;
        }

        /// <summary>
        /// FromFileTimeUtc throws for FILETIME values outside DateTime's range. Each bound is
        /// caught separately, so one bad bound keeps the other, and the sample count has already
        /// been added.
        /// </summary>
        private void ExtractSearchResult(ref RViewSeekableAudioChannel seekableAudioChannel, AUDIOSEARCHRESULT searchResult)
        {
            seekableAudioChannel.SampleCount += searchResult.dwSamples;
            try
            {
                DateTime b = DateTime.FromFileTimeUtc(searchResult.ftBegin);
                if (b < seekableAudioChannel.TimeStart)
                {
                    seekableAudioChannel.TimeStart = b;
                }
            }
            catch (Exception) { }
            try
            {
                DateTime e = DateTime.FromFileTimeUtc(searchResult.ftEnd);
                if (e > seekableAudioChannel.TimeEnd)
                {
                    seekableAudioChannel.TimeEnd = e;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// For move commands, the pan and tilt inputs are treated as 0–100 percent and scaled to
        /// sixteenths with integer division: 100 gives 16, 50 gives 8 and 5 gives 0. Other function
        /// types send the values unchanged. Returns -1 when the gate fails or an exception occurs,
        /// and the native result otherwise.
        /// </summary>
        internal int SendPTZCameraCommand(
            short FunctionType,
            short CameraNumber,
            short PanSpeedOrPreset,
            short TiltSpeed,
            short Reserved,
            short PTZFunction)
        {
            RetValue retValue = (RetValue)(-1);
            if (CanExecuteRView(true))
            {
                try
                {
                    RVPTZCommandPacket ptzCommand = new RVPTZCommandPacket();

                    ptzCommand.FunctionType = FunctionType;
                    ptzCommand.CameraAddress = CameraNumber;
                    if (FunctionType == (short)PTZFunctionType.PTZFT_MOVE)
                    {
                        //pan speed and tilt speed are 1-16
                        ptzCommand.PanSpeedOrPreset = Convert.ToInt16((PanSpeedOrPreset * 16) / 100);
                        ptzCommand.TiltSpeed = Convert.ToInt16((TiltSpeed * 16) / 100);
                    }
                    else
                    {
                        ptzCommand.PanSpeedOrPreset = PanSpeedOrPreset;
                        ptzCommand.TiltSpeed = TiltSpeed;
                    }
                
                    ptzCommand.Reserved = Reserved;
                    ptzCommand.PTZFunction = PTZFunction;

                    int flags = 100;
                    int PTZCommandSize = Marshal.SizeOf(ptzCommand);
               
                    lock (RVCommandLock)
                    {
                        retValue = RV_SendPTZCommand(mRVConn, flags, PTZCommandSize, 0, ref ptzCommand, null);
                    }
                }
                catch
                {
                    retValue = (RetValue)(-1);
                }
            }
            return (int)retValue;
        }

        /// <summary>
        /// Replaces the cache with a fresh list before querying, so on failure it stays an empty
        /// list rather than null and the callers below do not query again. Up to 128 records are
        /// read, and the native call overwrites ptzMax with the count returned.
        /// </summary>
        internal void GetDSPTZConfigInfo()
        {
            mPTZConfigInfo = new ArrayList();
            mPTZConfigInfo.Clear();

            if (CanExecuteRView(true))
            {
                //ask for PTZ config list
                int ptzMax;
                try
                {
                    ptzMax = 128;
                    PTZCONFIG[] info = new PTZCONFIG[ptzMax];
                    int size = ptzMax * Marshal.SizeOf(typeof(PTZCONFIG));
                    byte[] data = new byte[size];

                    RetValue result;
                    lock (RVCommandLock)
                    {
                        result = RV_ConfigCommand(mRVConn, (uint)RVConfigCommand.CFG_GETPTZCONFIG, 0, 0, null, ref ptzMax, data, ref size);
                    }

                    if (result > 0)
                    {
                        if (ptzMax > 0)
                        {
                            for (int i = 0; i < ptzMax; i++)
                            {
                                info[i] = Raw.Deserialize<PTZCONFIG>(data, i);

                                if (mServerInfo.wServerType == (ushort)RVServerType.SERVERTYPE_DSWIN
                                    && mServerInfo.dwVersion < 1024)
                                {
                                    // 0x7fff is 32767, the same value GetMaxPTZPreset returns for
                                    // RVSRV servers.
                                    info[i].dwNumPresets = 0x7fff;
                                }
                                mPTZConfigInfo.Add(info[i]);
                            }
                        }
                    }
                    else
                    {
                        ErrorDebug.DebugMsg(string.Format("RVConfigCmd - GetPTZConfig returned: {0}", result));
                    }
                }
                catch { }//probably not connected
            }
        }

        /// <summary>
        /// RVSRV servers always report PTZ as available. For other servers, config camera numbers
        /// are compared with CameraNumber + 1, so camera 0 matches a config for camera 1.
        /// </summary>
        internal bool GetPTZControlEnable(int CameraNumber)
        {
            if (mServerInfo.wServerType == (ushort)RVServerType.SERVERTYPE_RVSRV)
            {
                return true;
            }
            if (mPTZConfigInfo == null)
            {
                GetDSPTZConfigInfo();
            }
            if (mPTZConfigInfo != null)
            {
                foreach (PTZCONFIG config in mPTZConfigInfo)
                {
                    if (config.dwCamera == CameraNumber + 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// RVSRV servers report 32767 presets. Other servers return the preset count of the first
        /// config whose camera field equals CameraNumber as given, or 0 when none matches.
        /// </summary>
        internal int GetMaxPTZPreset(int CameraNumber)
        {
            int maxPreset = 0;
            if (mServerInfo.wServerType == (ushort)RVServerType.SERVERTYPE_RVSRV)
            {
                maxPreset = 32767;
            }
            else
            {
                if (mPTZConfigInfo == null)
                {
                    GetDSPTZConfigInfo();
                }
                if (mPTZConfigInfo != null)
                {
                    foreach (PTZCONFIG config in mPTZConfigInfo)
                    {
                        if (config.dwCamera == CameraNumber)
                        {
                            maxPreset = config.dwNumPresets;
                            break;
                        }
                    }
                }
            }
            return maxPreset;
        }

        /// <summary>
        /// Probes the camera by asking for a live frame at the FILETIME epoch, 1601-01-01 UTC.
        /// Codes ordered above RETVAL_LOST_SYNC are first normalised to success. Success, a
        /// too-small buffer, or codes ordered above RETVAL_FRAME_LOSS count as online; anything
        /// else, a failed gate or an exception gives false.
        /// </summary>
        internal bool IsCameraOnline(int pCameraNumber)
        {
            bool retVal = false;
            FRAMEINFO fi = new FRAMEINFO();
            SYSTEMTIME time = new SYSTEMTIME();
            DateTime zeroTime = DateTime.FromFileTimeUtc(0);
            time.wYear = (ushort)zeroTime.Year;
            time.wMonth = (ushort)zeroTime.Month;
            time.wDay = (ushort)zeroTime.Day;
            time.wHour = (ushort)zeroTime.Hour;
            time.wMinute = (ushort)zeroTime.Minute;
            time.wSecond = (ushort)zeroTime.Second;
            time.wMilliseconds = (ushort)zeroTime.Millisecond;

            try
            {
                if (CanExecuteRView(true))
                {
                    // set some decent large buffer size...this can return probably the largest 
                    // frame that we'll ever get back...no need to create such a large buffer
                    // initially...the function will tell us the size that we need to
                    byte[] frame = new byte[262144];
                    uint frameSize = (uint)frame.Length;

                    RetValue res;

                    lock (RVCommandLock)
                    {
                        RV_FRAMEREQUEST fr = new RV_FRAMEREQUEST();
                        fr.dwSize = (uint)Marshal.SizeOf(fr);
                        fr.dwFrameFlags = (uint)RVFrameFlags.RVFRAMEFLAG_BYTEOUT;
                        fr.dwFrameType = (uint)RVFrameTypes.RVFRAMETYPE_NONE;

                        res = RV_GetLiveFrameExInfo(mRVConn, (uint)pCameraNumber, 0, ref time, ref fi, frame, ref fr, ref frameSize);
                        if (res > RetValue.RETVAL_LOST_SYNC)
                        {
                            res = RetValue.RET_SUCCESS;
                        }
                    }

                    // RET_ERROR together with a requested size larger than the 256 KB buffer is
                    // reclassified as RET_BUFFERTOOSMALL and therefore counts as online.
                    if (res == RetValue.RET_ERROR &&
                        frameSize > frame.Length)
                    {
                        res = RetValue.RET_BUFFERTOOSMALL;
                    }

                    retVal = (res == RetValue.RET_SUCCESS
                        || res == RetValue.RET_BUFFERTOOSMALL
                        || res > RetValue.RETVAL_FRAME_LOSS);
                }
                else
                {
                    throw new RecorderNotConnectedException(0, "CanExecuteRView() failed");
                }
            }
            catch (Exception) { }

            return retVal;
        }

        /// <summary>
        /// Runs the whole connect sequence under SyncRoot: initialize the library, create the
        /// native connection, arm the socket-close listener, read server info, switch the server to
        /// UTC, cache the time bias, then optionally log in. Failures before login set
        /// Uninitialized and throw RecorderNotConnectedException. Those after the handle exists
        /// close it and run RV_Cleanup first. A login failure leaves the state at Connected.
        /// </summary>
        internal void Connect(bool login)
        {
            RetValue retValue = RetValue.RET_SUCCESS;
            int connId = 0;
            lock (SyncRoot)
            {
                // don't allow any further RVIEW commands until we're done here
                SetConnectionStatus(ConnectionState.Connecting);
                mLoggedIn = false;
                try
                {
                    lock (RVCommandLock)
                    {
                        retValue = RV_Init(1);
                    }
                }
                catch
                {
                    retValue = (RetValue)(-1);
                    SetConnectionStatus(ConnectionState.Uninitialized);
                    throw new RecorderNotConnectedException((int)retValue, "RV_Init(1) failed");
                }

                if (retValue != RetValue.RET_SUCCESS)
                {
                    ErrorDebug.DebugMsg("RV_Init returned " + retValue);
                    SetConnectionStatus(ConnectionState.Uninitialized);
                    throw new RecorderNotConnectedException((int)retValue, "RV_Init failed");
                }

                lock (RVCommandLock)
                {
                    retValue = RV_CreateConnectionEx(ref connId, IPAddress, 0, Port);
                }
                if (retValue != 0)
                {
                    ErrorDebug.DebugMsg("RV_CreateConnection returned " + retValue);

                    lock (RVCommandLock)
                    {
                        RV_Cleanup();
                    }
                    SetConnectionStatus(ConnectionState.Uninitialized);
                    throw new RecorderNotConnectedException((int)retValue, "RV_CreateConnection failed: " + retValue);
                }

                // The state becomes Connected as soon as the handle exists, so
                // CanExecuteRView(false) calls made below, such as the one in
                // GetRecorderLocalTimeBias, pass straight through instead of reopening.
                mRVConn = connId;

                SetConnectionStatus(ConnectionState.Connected);

                // Any listener left from an earlier connection is released before a new event is
                // created.
                CleanUpSocketListenThread();

                IntPtr winSock;
                lock (RVCommandLock)
                {
                    winSock = RV_GetSocket(mRVConn);
                }
                // A non-positive socket value arms no listener. Otherwise an auto-reset event is
                // bound to FD_CLOSE, and the listener is queued only if WSAEventSelect returns 0.
                if (winSock.ToInt32() <= 0)
                {
                    mWinEventSocketClosed = IntPtr.Zero;
                }
                else
                {
                    //Create an event that the OS will signal when the connection is closed -
                    // This will replace polling the connection periodically to see if it's
                    // still established.
                    mWinEventSocketClosed = CreateEvent(IntPtr.Zero, false, false, null);
                    int retWinEvent = WSAEventSelect(winSock, mWinEventSocketClosed, /* FD_CLOSE */32);

                    if (retWinEvent == 0)
                    {
                        // The listener gets a WeakReference, so a pending wait does not keep this
                        // connection from being garbage-collected.
                        ThreadPool.QueueUserWorkItem(new WaitCallback(SocketListenThread), new WeakReference(this));
                    }
                }

                lock (RVCommandLock)
                {
                    retValue = RV_GetServerInfo(mRVConn, ref mServerInfo);
                }
                if ((int)retValue < 0)
                {
                    lock (RVCommandLock)
                    {
                        RV_CloseConnection(mRVConn);
                        RV_Cleanup();
                    }
                    SetConnectionStatus(ConnectionState.Uninitialized);
                    throw new RecorderNotConnectedException((int)retValue, "RV_SendConnectInfo failed...likely wrong IP Port");
                }

                // Every connection is switched to UTC reporting; GetRecorderTime switches modes
                // temporarily and then restores mRecorderTimeType.
                if (!SetRViewTimeType(RecorderTimeType.UtcTime))
                {
                    lock (RVCommandLock)
                    {
                        RV_CloseConnection(mRVConn);
                        RV_Cleanup();
                    }
                    SetConnectionStatus(ConnectionState.Uninitialized);
                    throw new RecorderNotConnectedException((int)retValue, "RV_SendConnectInfo failed...likely wrong IP Port");
                }
                // Because the bias is cached for five minutes, a reconnect within that window
                // reuses the earlier value without querying the recorder.
                mRecorderTimeBias = GetRecorderLocalTimeBias();

                if (login)
                {
                    LoginUnchecked();
                }
            }
        }

        /// <summary>
        /// Logs in without going through the gate, so callers must already hold a connection. DSWIN
        /// servers use RV_Login, and all other types use RV_LoginNoAdmin. Success sets LoggedIn;
        /// failure sets Connected and throws RecorderNotConnectedException with the native code.
        /// </summary>
        private void LoginUnchecked()
        {
            RetValue retValue = RetValue.RET_SUCCESS;

            if (mLoggedIn)
            {
                return;
            }

            uint validUntil = 0;
            uint minutesUntilExpiration = 0;

            // Empty credentials only raise ConnectNoCredential; the login call below still runs
            // with the empty values.
            if ((Username == null || Username == string.Empty) && (Password == null || Password == string.Empty))
            {
                OnConnectNoCredential(EventArgs.Empty);
            }

            if (mServerInfo.wServerType == Convert.ToInt16(RVServerType.SERVERTYPE_DSWIN))
            {
                lock (RVCommandLock)
                {
                    retValue = RV_Login(mRVConn, Username, EncryptedPassword, ref mServerCaps, ref validUntil, ref minutesUntilExpiration);
                }
            }
            else
            {
                lock (RVCommandLock)
                {
                    retValue = RV_LoginNoAdmin(mRVConn, Username, EncryptedPassword, ref mServerCaps, ref validUntil, ref minutesUntilExpiration);
                }
            }

            if (retValue == RetValue.RET_SUCCESS)
            {
                // The advanced capability list is fetched only from servers that report the
                // capability-list bit. For other servers the array stays all zero, so the thread-safe
                // recording check fails and the POS fallback is used.
                if (IsRVFeatureSupported(mServerCaps, ServerCapabilities.ServerCapsEnum))
                {
                    uint nElements = (uint)mServerCapsEnum.Length;
                    lock (RVCommandLock)
                    {
                        RV_GetServerCapsEnums(mRVConn, mServerCapsEnum, ref nElements);
                    }
                }
                mLoggedIn = true;
                SetConnectionStatus(ConnectionState.LoggedIn);
            }
            else
            {
                mLoggedIn = false;
                SetConnectionStatus(ConnectionState.Connected);
                throw new RecorderNotConnectedException((int)retValue, "RV_Login failed. Login: " + Username);
            }
        }


        /// <summary>
        /// Updates the state under SyncRoot and returns early when it is unchanged, so the event
        /// fires only on transitions. The handler runs from a local copy of the delegate after the
        /// lock is released.
        /// </summary>
        private void SetConnectionStatus(ConnectionState state)
        {
            lock (SyncRoot)
            {
                if (ConnectionStatus != state)
                {
                    mConnectionStatus = state;
                }
                else
                {
                    return;
                }
            }
            EventHandler<ConnectionStateEventArgs> handler = this.ConnectionStatusChanged;
            if (handler != null)
            {
                handler(this, new ConnectionStateEventArgs(state));
            }
        }

        private void OnConnectNoCredential(EventArgs e)
        {
            if (this.ConnectNoCredential != null)
            {
                ConnectNoCredential(this, e);
            }
        }

        /// <summary>
        /// Thread-pool loop that waits on the close event in five-minute slices. On a timeout it
        /// pings the recorder and keeps waiting if the ping succeeds; a signaled event, a failed
        /// ping or a zero handle ends the loop. Between waits it holds only a weak reference, and
        /// it exits quietly when the connection is gone or its event handle has been cleared.
        /// </summary>
        private static void SocketListenThread(object state)
        {
            var weakRef = state as WeakReference;
            RViewConnection target = null;
            while (true)
            {
                if (weakRef == null || !weakRef.IsAlive) return;
                target = weakRef.Target as RViewConnection;
                IntPtr waitHandle = IntPtr.Zero;
                if (target != null)
                {
                    waitHandle = target.mWinEventSocketClosed;
                }
                // The strong reference is dropped before the long wait, so the connection can be
                // garbage-collected in the meantime.
                target = null;
                if (waitHandle == IntPtr.Zero) return;
                uint retWait = WaitForSingleObject(waitHandle, SOCKET_THREAD_TIMEOUT);
                if (weakRef.IsAlive)
                {
                    target = weakRef.Target as RViewConnection;
                }
                else
                {
                    target = null;
                }
                if (target == null) return;
                // Any result other than a timeout, including the event set by
                // CleanUpSocketListenThread, leaves the loop.
                if (retWait != WAIT_TIMEOUT) break;
                int rvConn = target.mRVConn;
                if (rvConn <= 0) break;
                RetValue retValue;
                lock (target.RVCommandLock)
                {
                    // Before assuming that the connection is closed, test the connection
                    //  by pinging it.
                    retValue = RV_Ping(rvConn);
                    if (retValue == RetValue.RET_SUCCESS)
                    {
                        continue;
                    }
                }
                break;
            }
            // Only an active state is changed to Disconnected. A Close in progress has already set
            // Disconnecting, so the listener leaves the final state to Close.
            if (target.ConnectionStatus == ConnectionState.Connecting ||
                target.ConnectionStatus == ConnectionState.Connected ||
                target.ConnectionStatus == ConnectionState.LoggedIn)
            {
                target.SetConnectionStatus(ConnectionState.Disconnected);
                target.mLoggedIn = false;
            }
        }

        /// <summary>
        /// The 10 ms pause gives the listener a chance to return from its wait before the handle is
        /// closed. Clearing the field means the listener and later calls see no handle.
        /// </summary>
        private void CleanUpSocketListenThread()
        {
            if (mWinEventSocketClosed != IntPtr.Zero)
            {
                SetEvent(mWinEventSocketClosed);

                Thread.Sleep(10);
                CloseHandle(mWinEventSocketClosed);
                mWinEventSocketClosed = IntPtr.Zero;
                
                // The monitor thread may still be running but it will cancel when it tries to
                // access the weak ref to this object
                // or reads the event handle.
            }            
        }

        /// <summary>
        /// Gate used before most commands. LoggedIn passes. Connected passes, logging in first when
        /// a login is required. Uninitialized or Disconnected triggers Open(loginRequired), while
        /// Connecting and Disconnecting return false. A RecorderNotConnectedException from
        /// connecting or logging in becomes false, but other exceptions propagate.
        /// </summary>
        private bool CanExecuteRView(bool loginRequired)
        {
            lock (SyncRoot)
            {
                try
                {
                    switch (ConnectionStatus)
                    {
                        case ConnectionState.LoggedIn:
                            return true;
                        case ConnectionState.Connected:
                            if (loginRequired)
                            {
                                Login();
                                return true;
                            }
                            else
                            {
                                return true;
                            }
                        case ConnectionState.Uninitialized:
                        case ConnectionState.Disconnected:
                            Open(loginRequired);
                            return true;
                        default:
                            return false;
                    }
                }
                catch (RecorderNotConnectedException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Bit test against the login capability mask; any shared bit counts as supported.
        /// </summary>
        private bool IsRVFeatureSupported(uint serverCaps, ServerCapabilities feature)
        {
            if ((serverCaps & (uint)feature) != 0)
                return true;

            return false;
        }

        /// <summary>
        /// Membership test: the feature is supported when any entry of the capability list equals
        /// its code.
        /// </summary>
        private bool IsRVFeatureSupported(uint[] serverCaps, AdvancedServerCapabilities feature)
        {
            foreach (uint cap in serverCaps)
            {
                if (cap == (uint)feature)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Replaces any existing connection with a fresh logged-in one and registers it for alarm
        /// events. Motion cameras owned by this source are packed into four 32-bit masks, where
        /// camera n sets bit n % 32 of word n / 32; for example, camera 37 sets bit 5 of word 1
        /// (value 32). Returns -1 if the login did not reach LoggedIn, and Connect failures throw.
        /// </summary>
        internal RetValue SetAlarmManagementConnection(RecorderEventType eventTypes, IEnumerable<RViewCamera> motionCameras)
        {
            if (mRVConn != 0)
            {
                Close();
            }
            mRVConn = 0;
            Connect(true);
            if (ConnectionStatus == ConnectionState.LoggedIn)
            {
                int[] connectInfo = new int[4];

                if (motionCameras != null)
                {
                    foreach (RViewCamera c in motionCameras)
                    {
                        if (c != null && c.Source == Owner && c.Number / 32 >= 0 && c.Number / 32 < 128)
                        {
                            connectInfo[c.Number / 32] |= 1 << (c.Number % 32);
                        }
                    }
                }

                ALARMCONNECTINFO connectInfo2 = new ALARMCONNECTINFO();
                connectInfo2.dwSize = Marshal.SizeOf(typeof(ALARMCONNECTINFO));
                connectInfo2.dwKey = 0;
                connectInfo2.dwEventTypeMask = (int)eventTypes;
                connectInfo2.dwMotionInputs1 = connectInfo[0];
                connectInfo2.dwMotionInputs2 = connectInfo[1];
                connectInfo2.dwMotionInputs3 = connectInfo[2];
                connectInfo2.dwMotionInputs4 = connectInfo[3];
                return RV_SetAlarmManagementConnectionEx(mRVConn, ref connectInfo2);
            }
            return (RetValue)(-1);
        }

        /// <summary>
        /// Returns a new collection on each call holding the same lazily created notification
        /// channel, so all callers share one RviewDataChannel instance. Owner must be an
        /// RViewSource.
        /// </summary>
        internal DataChannelCollection GetDataChannels()
        {
            DataChannelCollection retVal;
            lock (SyncRoot)
            {
                retVal = new DataChannelCollection();
                RViewSource rvSource = (RViewSource)Owner;
                if (_dataChannel == null)
                    _dataChannel = new RviewDataChannel(rvSource, Properties.Resources.RecorderNotifications, 0, rvSource.DataChannelTypes[(int)DefaultDataChannelType.Notification]);
                retVal.Add(_dataChannel);
            }
            return retVal;
        }

        /// <summary>
        /// Incremented with Interlocked, so each polled item gets a distinct, increasing id even
        /// when several threads poll at once.
        /// </summary>
        long _transactionId;
        RviewDataChannel _dataChannel = null;

        /// <summary>
        /// Checks once for a pending alarm event, but only when logged in and when the channel
        /// belongs to this source; otherwise, or when nothing is pending, it returns null. The
        /// standard offset sent is the negated standard bias, or the daylight bias while DST is
        /// active, and the bias itself is also negated.
        /// </summary>
        internal DataTransactionItem PollForSingleEvent(IDataChannel channel)
        {
            DataTransactionItem retVal = null;

            if (channel == null) return null;

            if (this.Owner != channel.Source)
            {
                return null;
            }

            if (ConnectionStatus == ConnectionState.LoggedIn)
            {
                ALARMEVENT alarmEvent = new ALARMEVENT();

                // These 2048 bytes receive the event-specific payload that ExtractAlarmEvent
                // decodes according to the event type and the reported size.
                byte[] misc = new byte[2048];
                RetValue result = RV_CheckAlarmManagementConnectionEx(mRVConn, ref alarmEvent, misc, (uint)misc.Length);
                if (result != RetValue.RET_SUCCESS)
                {
                    // no events
                    return null;
                }

                var de = ExtractAlarmEvent(alarmEvent, misc);
                var text = GenerateAlarmText(de);
                var standard = -alarmEvent.nStandardBias;
                if (alarmEvent.bDSTActive == 1)
                    standard = alarmEvent.nDaylightBias;
                retVal = new DataTransactionItem(
                    channel,
                    Interlocked.Increment(ref _transactionId),
                    DateTime.UtcNow,
                    standard, -alarmEvent.nBias,
                    text,
                    false,
                    de);
            }
            return retVal;
        }

        /// <summary>
        /// Performs the same single check as PollForSingleEvent but wraps the result in an array.
        /// The array holds at most one item and is empty, not null, when nothing applies.
        /// </summary>
        internal DataTransactionItem[] PollForAlarmEvents(IDataChannel channel)
        {
            List<DataTransactionItem> retVal = new List<DataTransactionItem>();

            if (channel == null) return retVal.ToArray();
            if (this.Owner != channel.Source)
            {
                return retVal.ToArray();
            }

            if (ConnectionStatus == ConnectionState.LoggedIn)
            {
                ALARMEVENT alarmEvent = new ALARMEVENT();

                byte[] misc = new byte[2048];
                RetValue result = RV_CheckAlarmManagementConnectionEx(mRVConn, ref alarmEvent, misc, (uint)misc.Length);
                if (result != RetValue.RET_SUCCESS)
                {
                    // no events
                    return retVal.ToArray();
                }

                var de = ExtractAlarmEvent(alarmEvent, misc);
                var text = GenerateAlarmText(de);
                var standard = -alarmEvent.nStandardBias;
                if (alarmEvent.bDSTActive == 1)
                    standard = alarmEvent.nDaylightBias;
               DataTransactionItem item = new DataTransactionItem(
                    channel,
                    Interlocked.Increment(ref _transactionId),
                    DateTime.UtcNow,
                    standard, -alarmEvent.nBias,
                    text,
                    false,
                    de);
                retVal.Add(item);
            }
            return retVal.ToArray();
        }

        /// <summary>
        /// Flattens an alarm event into string fields used by GenerateAlarmText and stored with the
        /// transaction item. Typed payloads are decoded only when dwDataSize exactly equals that
        /// payload's struct size, except for analytics, which is decoded regardless. Otherwise only
        /// the common fields are present.
        /// </summary>
        private Dictionary<string, string> ExtractAlarmEvent(ALARMEVENT alarmEvent, byte[] misc)
        {
            var retVal = new Dictionary<string, string>();

            RecorderEventType recorderEventType = RecorderEventType.Unknown;

            //If dwEventType is an int, the decimal values of the enumerations used to test
            // dwEventType would track waaay outside the 0-32 range. (bitmasks)
            if (alarmEvent.dwEventType >= 0 && alarmEvent.dwEventType < 32)
            {
                // The event type is a bit index, so 3 becomes flag 8. An index outside 0–31, or a
                // flag with no named member, becomes Unknown.
                recorderEventType = (RecorderEventType)(1 << alarmEvent.dwEventType);
            }
            if (!Enum.IsDefined(typeof(RecorderEventType), recorderEventType))
            {
                recorderEventType = RecorderEventType.Unknown;
            }
            retVal.Add("RecorderEventType", recorderEventType.ToString());

            retVal.Add("Alarmed", alarmEvent.bActive == 0 ? Boolean.FalseString : Boolean.TrueString);
            // Active events carry StartTime and ended events carry EndTime, both in the sortable
            // "u" format.
            if (alarmEvent.bActive != 0)
            {
                retVal.Add("StartTime", Integral.Time.SystemTime.ToDateTime(ref alarmEvent.stBegin).ToString("u"));
            }
            else
            {
                retVal.Add("EndTime", Integral.Time.SystemTime.ToDateTime(ref alarmEvent.stEnd).ToString("u"));
            }

            retVal.Add("Bias", alarmEvent.nBias.ToString());
            // StandardBias is stored negated, the same value PollForSingleEvent passes as the
            // standard offset outside DST.
            retVal.Add("StandardBias", (-alarmEvent.nStandardBias).ToString());
            retVal.Add("DaylightBias", alarmEvent.nDaylightBias.ToString());
            retVal.Add("DSTActive", alarmEvent.bDSTActive == 0 ? Boolean.FalseString : Boolean.TrueString);

            // frame count applies to all events
            retVal.Add("FrameCount", alarmEvent.dwFrameCount.ToString());

            if (alarmEvent.dwTrigger > 0)
            {
                retVal.Add("Trigger", alarmEvent.dwTrigger.ToString());
            }
            if (recorderEventType == RecorderEventType.Trigger)
            {
                if (!retVal.ContainsKey("Trigger"))
                {
                    retVal.Add("Trigger", alarmEvent.dwTrigger.ToString());
                }

                // MasterControl reports cameras one-based, so the value is decremented. Other server
                // types have the camera number taken from the trigger number.
                if (ServerType == ServerType.MasterControl)
                {
                    if (alarmEvent.dwCamera > 0)
                        alarmEvent.dwCamera--; // adjust for RVIEW Win index
                }

                if (ServerType != ServerType.MasterControl)
                    alarmEvent.dwCamera = alarmEvent.dwTrigger;

                // The camera lookup uses this source's streams, and the name and number are added
                // only when a video stream with that number exists.
                var sCam = Owner.Streams.FindByNumberAndType(alarmEvent.dwCamera, StreamType.Video) as ICamera;
                if (sCam != null)
                {
                    retVal.Add("CameraName", sCam.Name);
                    retVal.Add("CameraNumber", sCam.Number.ToString());
                }
            }

            switch (recorderEventType)
            {
                case RecorderEventType.Motion:
                    if (alarmEvent.dwDataSize == (Marshal.SizeOf(typeof(AMEVENTEX_MOTIONDATA))))
                    {
                        var data = Raw.Deserialize<AMEVENTEX_MOTIONDATA>(misc);
                        if (ServerType == ServerType.MasterControl)
                        {
                            if (data.dwCameraNumber > 0)
                                data.dwCameraNumber--; // adjust for RVIEW Win index
                        }
                        // Payload camera numbers override the ones taken from the trigger, but
                        // only when this source has that video stream; EventID is added even when
                        // it does not.
                        if (Owner.Streams.FindByNumberAndType(data.dwCameraNumber, StreamType.Video) != null)
                        {
                            if (retVal.ContainsKey("CameraName"))
                            {
                                retVal["CameraName"] = data.CameraName;
                            }
                            else
                            {
                                retVal.Add("CameraName", data.CameraName);
                            }
                            if (retVal.ContainsKey("CameraNumber"))
                            {
                                retVal["CameraNumber"] = data.dwCameraNumber.ToString();
                            }
                            else
                            {
                                retVal.Add("CameraNumber", data.dwCameraNumber.ToString());
                            }
                        }
                        retVal["EventID"] = data.i64EventID.ToString("D");
                    }
                    break;
                case RecorderEventType.HardAlarm:
                    if (alarmEvent.dwDataSize == (Marshal.SizeOf(typeof(AMEVENTEX_HARDALARMDATA))))
                    {
                        var data = Raw.Deserialize<AMEVENTEX_HARDALARMDATA>(misc);
                        if (ServerType == ServerType.MasterControl)
                        {
                            if (data.dwCameraNumber > 0)
                                data.dwCameraNumber--; // adjust for RVIEW Win index
                        }
                        if (Owner.Streams.FindByNumberAndType(data.dwCameraNumber, StreamType.Video) != null)
                        {
                            if (retVal.ContainsKey("CameraName"))
                            {
                                retVal["CameraName"] = data.CameraName;
                            }
                            else
                            {
                                retVal.Add("CameraName", data.CameraName);
                            }
                            if (retVal.ContainsKey("CameraNumber"))
                            {
                                retVal["CameraNumber"] = data.dwCameraNumber.ToString();
                            }
                            else
                            {
                                retVal.Add("CameraNumber", data.dwCameraNumber.ToString());
                            }
                        }
                        retVal.Add("EventID", data.i64EventID.ToString("D"));
                        retVal.Add("AlarmNumber", data.dwAlarmNumber.ToString());
                        retVal.Add("AlarmName", data.AlarmName);
                    }
                    break;
                case RecorderEventType.SoftAlarm:
                    if (alarmEvent.dwDataSize == (Marshal.SizeOf(typeof(AMEVENTEX_SOFTALARMDATA))))
                    {
                        var data = Raw.Deserialize<AMEVENTEX_SOFTALARMDATA>(misc);
                        if (ServerType == ServerType.MasterControl)
                        {
                            if (data.dwCameraNumber > 0)
                                data.dwCameraNumber--; // adjust for RVIEW Win index
                        }
                        if (Owner.Streams.FindByNumberAndType(data.dwCameraNumber, StreamType.Video) != null)
                        {
                            if (retVal.ContainsKey("CameraName"))
                            {
                                retVal["CameraName"] = data.CameraName;
                            }
                            else
                            {
                                retVal.Add("CameraName", data.CameraName);
                            }
                            if (retVal.ContainsKey("CameraNumber"))
                            {
                                retVal["CameraNumber"] = data.dwCameraNumber.ToString();
                            }
                            else
                            {
                                retVal.Add("CameraNumber", data.dwCameraNumber.ToString());
                            }
                        }
                        retVal.Add("EventID", data.i64EventID.ToString("D"));
                        retVal.Add("AlarmName", data.AlarmName);
                    }
                    break;

                case RecorderEventType.Trigger:
                    if (alarmEvent.dwDataSize == (Marshal.SizeOf(typeof(AMEVENTEX_HARDTRIGGERDATA))))
                    {
                        var data = Raw.Deserialize<AMEVENTEX_HARDTRIGGERDATA>(misc);
                        retVal.Add("EventID", data.i64EventID.ToString("D"));
                        retVal.Add("AlarmNumber", data.dwAlarmNumber.ToString());
                        retVal.Add("AlarmName", data.AlarmName);
                    }
                    break;

                case RecorderEventType.VideoLoss:
                    if (alarmEvent.dwDataSize == (Marshal.SizeOf(typeof(AMEVENTEX_VIDEOLOSSDATA))))
                    {
                        var data = Raw.Deserialize<AMEVENTEX_VIDEOLOSSDATA>(misc);
                        if (ServerType == ServerType.MasterControl)
                        {
                            if (data.dwCameraNumber > 0)
                                data.dwCameraNumber--; // adjust for RVIEW Win index
                        }
                        if (Owner.Streams.FindByNumberAndType(data.dwCameraNumber, StreamType.Video) != null)
                        {
                            if (retVal.ContainsKey("CameraName"))
                            {
                                retVal["CameraName"] = data.CameraName;
                            }
                            else
                            {
                                retVal.Add("CameraName", data.CameraName);
                            }
                            if (retVal.ContainsKey("CameraNumber"))
                            {
                                retVal["CameraNumber"] = data.dwCameraNumber.ToString();
                            }
                            else
                            {
                                retVal.Add("CameraNumber", data.dwCameraNumber.ToString());
                            }
                        }
                        retVal.Add("EventID", data.i64EventID.ToString("D"));
                        // bVideoLoss 0 means scene loss, which GenerateAlarmText reports as "Scene
                        // loss".
                        retVal.Add("VideoSceneLoss", data.bVideoLoss == 0 ? "scene" : "video");
                    }
                    break;
                case RecorderEventType.Manual:
                    if (alarmEvent.dwDataSize == (Marshal.SizeOf(typeof(AMEVENTEX_ALARMGUIDDATA))))
                    {
                        var data = Raw.Deserialize<AMEVENTEX_ALARMGUIDDATA>(misc);
                        if (ServerType == ServerType.MasterControl)
                        {
                            if (data.dwCameraNumber > 0)
                                data.dwCameraNumber--; // adjust for RVIEW Win index
                        }
                        if (Owner.Streams.FindByNumberAndType(data.dwCameraNumber, StreamType.Video) != null)
                        {
                            if (retVal.ContainsKey("CameraName"))
                            {
                                retVal["CameraName"] = data.CameraName;
                            }
                            else
                            {
                                retVal.Add("CameraName", data.CameraName);
                            }
                            if (retVal.ContainsKey("CameraNumber"))
                            {
                                retVal["CameraNumber"] = data.dwCameraNumber.ToString();
                            }
                            else
                            {
                                retVal.Add("CameraNumber", data.dwCameraNumber.ToString());
                            }
                        }
                        // Manual events carry a guid instead of a numeric id, formatted with
                        // hyphens.
                        retVal.Add("EventID", data.guid.ToString("D"));
                        retVal.Add("AlarmName", data.AlarmName);
                    }
                    break;
                case RecorderEventType.Analytics:
                    // Bytes past the analytics struct are read as ASCII text up to the first zero
                    // byte, or to dwDataSize when no zero follows. For example, extra bytes
                    // "Zone1" followed by 0 give ExtraData "Zone1".
                    int nAnalyticDataSize = Marshal.SizeOf(typeof(AMEVENTEX_ANALYTICDATA));
                    int nExtraDataSizeBytes = alarmEvent.dwDataSize - nAnalyticDataSize;

                    var analyticsData = Raw.Deserialize<AMEVENTEX_ANALYTICDATA>(misc);

                    if (nExtraDataSizeBytes > 0)
                    {
                        int foundIndex = Array.FindIndex(misc, nAnalyticDataSize, x => (x==0));
                        string extraInfoText = Encoding.ASCII.GetString(misc, nAnalyticDataSize, foundIndex>=0?foundIndex-nAnalyticDataSize:nExtraDataSizeBytes);
                        retVal["ExtraData"] = extraInfoText;
                    }

                    if (ServerType == ServerType.MasterControl)
                    {
                        if (analyticsData.dwCameraNumber > 0)
                            analyticsData.dwCameraNumber--; // adjust for RVIEW Win index
                    }
                    if (Owner.Streams.FindByNumberAndType(analyticsData.dwCameraNumber, StreamType.Video) != null)
                    {
                        if (retVal.ContainsKey("CameraName"))
                        {
                            retVal["CameraName"] = analyticsData.CameraName;
                        }
                        else
                        {
                            retVal.Add("CameraName", analyticsData.CameraName);
                        }
                        if (retVal.ContainsKey("CameraNumber"))
                        {
                            retVal["CameraNumber"] = analyticsData.dwCameraNumber.ToString();
                        }
                        else
                        {
                            retVal.Add("CameraNumber", analyticsData.dwCameraNumber.ToString());
                        }
                    }
                    retVal.Add("EventID", analyticsData.i64EventID.ToString("D"));

                    // Enum.ToObject accepts codes that have no named member, in which case
                    // ToString gives the number.
                    eAnalyticsType at = (eAnalyticsType)Enum.ToObject(typeof(eAnalyticsType), analyticsData.dwAnalyticType);

                    retVal.Add("AnalyticType", at.ToString());
                    break;
                default:
                    if (recorderEventType == RecorderEventType.Serial)
                    {
                        // Search for two consecutive zeros - which would indicate end of string
                        // This is overkill as serial data is not ASCII but a byte string
                        int nLastCharacterIndex = misc.Length;
                        // For example, bytes 65, 0, 0, 0 find the pair at index 1, so two bytes
                        // are decoded as UTF-16 and give "A". With no pair, the whole 2048-byte
                        // buffer is decoded.
                        for (int nIndex = 0; nIndex < misc.Length-1; nIndex++)
                        {
                            if (misc[nIndex] == 0 && misc[nIndex+1] == 0)
                            {
                                nLastCharacterIndex = nIndex+1;
                                break;
                            }
                        }

                        retVal.Add("SerialText", Encoding.Unicode.GetString(misc, 0, nLastCharacterIndex));
                    }
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Builds one sentence from the fields in this order: event name, optional serial text,
        /// alarm name or number, occurred or ended, trigger input, then camera. For example, a
        /// Trigger event with AlarmName "Door", Alarmed true, Trigger "2" and CameraName "Lobby"
        /// gives "Trigger 'Door' occurred on Trigger Input '3' for Camera 'Lobby'". Null or empty
        /// input returns an empty string.
        /// </summary>
        private static string GenerateAlarmText(IDictionary<string, string> fieldValues)
        {
            if (fieldValues == null)
                return string.Empty;
            if (fieldValues.Count <= 0)
                return string.Empty;

            StringBuilder sb = new StringBuilder();

            // An Alarmed value that fails to parse becomes false, because TryParse writes false on
            // failure; only an absent key keeps the default of true.
            bool alarmState = true;
            if (fieldValues.ContainsKey("Alarmed"))
            {
                Boolean.TryParse(fieldValues["Alarmed"], out alarmState);
            }

            if (fieldValues.ContainsKey("RecorderEventType"))
            {
                // Scene loss and analytics types replace the generic event-type name in the text.
                if (fieldValues.ContainsKey("VideoSceneLoss") && fieldValues["VideoSceneLoss"] == "scene")
                {
                    sb.Append("Scene loss");
                }
                else if (fieldValues.ContainsKey("AnalyticType"))
                {
                    sb.AppendFormat("{0}", fieldValues["AnalyticType"]);
                }
                else
                {
                    sb.AppendFormat("{0}", fieldValues["RecorderEventType"]);
                }
            }
            else
            {
                sb.Append("Unknown event");
            }

            if (fieldValues.ContainsKey("SerialText"))
            {
                sb.AppendFormat(" text '{0}'", fieldValues["SerialText"]);
            }

            if (fieldValues.ContainsKey("AlarmName"))
            {
                sb.AppendFormat(" '{0}'", fieldValues["AlarmName"]);
            }
            else if (fieldValues.ContainsKey("AlarmNumber"))
            {
                sb.AppendFormat(" '{0}'", fieldValues["AlarmNumber"]);
            }

            sb.Append(alarmState ? " occurred on" : " ended on");
            if (fieldValues.ContainsKey("Trigger"))
            {
                string textValue = fieldValues["Trigger"];
                int number;
                // Trigger numbers are shown one-based, and non-numeric text is shown as is.
                if (Int32.TryParse(textValue, out number))
                {
                    // adjust to 1-based on front panel
                    textValue = (number + 1).ToString();
                }
                sb.AppendFormat(" Trigger Input '{0}' for", textValue);
            }
            if (fieldValues.ContainsKey("CameraName"))
            {
                sb.AppendFormat(" Camera '{0}'", fieldValues["CameraName"]);
            }
            else if (fieldValues.ContainsKey("CameraNumber"))
            {
                sb.AppendFormat(" Camera '{0}'", fieldValues["CameraNumber"]);
            }
            else
            {
                sb.Append(" an unknown camera");
            }
            return sb.ToString();
        }        

        /// <summary>
        /// Raw server-type codes from RVSERVERINFO.wServerType, compared after casts throughout the
        /// class.
        /// </summary>
        private enum RVServerType : int
        {
            SERVERTYPE_RVSRV = 0,
            SERVERTYPE_DVALIN = 1,
            SERVERTYPE_DVAWIN = 2,
            SERVERTYPE_DSWIN = 3,
        }

        /// <summary>
        /// Command codes for RV_StreamCommand; the EX monitor command is used for servers at
        /// version 1808 or later.
        /// </summary>
        private enum RVStreamCommand : int
        {
            STREAM_AUDIOCHANNELS = 1,
            STREAM_AUDIOMONITOR = 2,
            STREAM_AUDIOMONITOREX = 3,
        }

        /// <summary>
        /// Values passed as the start/stop argument of RV_POSCommand and RV_SetSoftAlarmEx in
        /// StartStopRecording.
        /// </summary>
        private enum StartOrStopRecording : uint
        {
            Start = 1u,
            Stop = 2u,
        }
    }
}
