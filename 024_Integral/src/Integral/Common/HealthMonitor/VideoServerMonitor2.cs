/*
 * Keeps an in-memory table of the local video server's cameras and turns its alarm events into
 * text notifications. Start fills the table with one synchronous CheckVideoServer pass, then
 * starts a background thread whose loop re-polls the camera list every CheckVideoInterval and
 * polls a separate alarm connection, reconnecting it after failures; Stop signals monitorShutdown
 * and joins that thread. Each poll merges several sources into activeCameraTable: camera names
 * from the video server, IP-camera and enabled flags from DatabaseHelper, and, when the server
 * lacks a camera-status capability, statuses probed here. It raises VideoServerCameraListChanged
 * when anything differs. Alarm events are filtered through registry exclusions, may set a camera's
 * status in the same table, and are raised through AlarmEvent.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Threading;

using Integral.ErrorHandler;
using Integral.Time;
using Microsoft.Win32;
using Integral.RViewPasswordHelpers;


namespace Integral.Common.HealthMonitor
{
    ///<summary>
    /// Monitors the cameras and alarm events of the local video server.
    ///</summary>
    public class VideoServerMonitor2 : IDisposable
    {
        #region Constants

        /// <summary>
        /// Milliseconds between camera-list polls in RunCheckVideoServer; the initial poll made by
        /// Start is separate from this timer.
        /// </summary>
        private const int CheckVideoInterval = 10000;
        /// <summary>
        /// Milliseconds RunCheckVideoServer waits before trying again to open a missing alarm
        /// connection.
        /// </summary>
        private const int AlarmReconnectionInterval = 5000;
        /// <summary>
        /// Milliseconds Stop waits for the polling thread to leave its loop before aborting it.
        /// </summary>
        private const int ThreadCloseWaitTime = 2000;

        #endregion
        #region Data Members

        /// <summary>
        /// Thread running the video server monitor logic.
        /// </summary>
        private Thread videoCheckThread;

        /// <summary>
        /// Default port for both the poll connection and the alarm connection. ConnectToServer
        /// reads it on every attempt, so a change through VAUListenPort only affects connections
        /// opened afterwards.
        /// </summary>
        private int vauListenPort = 18772;
        /// <summary>
        /// The video server is always reached on the loopback address; ConnectToServer passes this
        /// to RV_CreateConnectionEx.
        /// </summary>
        private string ipAddress = "127.0.0.1";
        /// <summary>
        /// Handle of the connection used for camera-list polling and live-frame probes. 0 means not
        /// connected, and CheckVideoServer reconnects whenever it finds 0.
        /// </summary>
        private int hPollConnection;
        /// <summary>
        /// Capability bits returned by the poll login. GetInfoFromDB tests them to decide whether
        /// to probe camera status itself and which live-frame call to use.
        /// </summary>
        private uint serverCaps;
        private uint userCaps;
        /// <summary>
        /// Written by the poll login, or filled from the database by GetSoftwareVersion while still
        /// 0. GetSoftwareVersion reads it as major in bits 8 and up, minor in bits 4-7 and patch in
        /// bits 0-3.
        /// </summary>
        private uint serverVersion;
        /// <summary>
        /// Whole days between now and the oldest recorded video. It is refreshed on each poll that
        /// reaches GetInfoFromDB and stays 0 until then.
        /// </summary>
        private int daysOfVideoOnDisk;

        /// <summary>
        /// When IsHandlingType last reread the registry exclusions; DateTime.MinValue forces a
        /// reread on the next call.
        /// </summary>
        private DateTime lastExclusionCheck;
        /// <summary>
        /// Names of RemoteViewHelper.EventType members whose registry value is not "0".
        /// IsHandlingType creates the list on first use.
        /// </summary>
        private List<string> eventTypeExclusions;

        /// <summary>
        /// Cameras keyed by 1-based camera number, which is the server's number plus one. The table
        /// is null until Start runs, so every public query needs Start first. The polling pass and
        /// alarm handling write to it while callers of the public methods read it from their own
        /// threads.
        /// </summary>
        private ConcurrentDictionary<int, CameraDatum> activeCameraTable;

        ///<summary>
        /// Synchronization event triggered when monitor should cease.
        ///</summary>
        private ManualResetEvent monitorShutdown;

        #endregion
        #region Events

        /// <summary>
        /// Raised with a one-line text description for each trigger, motion, loss, serial or soft
        /// alarm that passes the exclusion filter. Handlers run on the monitor thread.
        /// </summary>
        public event AlarmEventHandler AlarmEvent;

        /// <summary>
        /// Raised at most once per poll, when a camera was added, removed or changed. It runs on
        /// whichever thread ran CheckVideoServer: the caller of Start for the first pass, the
        /// monitor thread afterwards.
        /// </summary>
        public event VideoServerCameraListChangedEventHandler VideoServerCameraListChanged;

        #endregion
        #region Public Properties

        public int VAUListenPort
        {
            get { return vauListenPort; }
            set { vauListenPort = value; }
        }

        #endregion
        #region Construction and Destruction

        /// <summary>
        /// Trace.AutoFlush is process-wide, so once a monitor exists every trace write in the
        /// process is flushed immediately. RV_Init is called here, before any connection is
        /// created.
        /// </summary>
        public VideoServerMonitor2()
        {
            Trace.AutoFlush = true;
            WriteTrace("Initializing monitor.");
            RemoteViewHelper.RV_Init(1);
        }

        /// <summary>
        /// Disposing stops the polling thread exactly as Stop does; if the monitor was never
        /// started, only the trace line is written.
        /// </summary>
        public void Dispose()
        {
            WriteTrace("Disposing monitor...");
            Stop();
        }

        #endregion
        #region Start and Stop

        /// <summary>
        /// Start can be called repeatedly. It stops any running thread, discards the old table and
        /// runs one poll on the caller's thread, so the table is filled before Start returns.
        /// </summary>
        public void Start()
        {
            WriteTrace("Starting monitor...");

            // Allow a potentially running check video thread to stop.
            Stop();

            // New (and empty) camera table.
            WriteTrace("Creating new active camera table.");
            // Replacing the table drops every camera, so the first poll below reports all of them
            // as new and raises VideoServerCameraListChanged if any are found.
            activeCameraTable = new ConcurrentDictionary<int, CameraDatum>();

            // Get the first round of details from the video server.
            WriteTrace("Getting initial update from the video server.");
            // There is no try block around this poll, so an exception from it reaches the caller
            // of Start and no thread is started.
            CheckVideoServer();

            // Start thread that keeps things updated.
            WriteTrace("Starting the video server check thread.");
            // A fresh, unsignalled event is needed for each run. Stop set the previous one, and
            // reusing it would make the new loop exit at once.
            monitorShutdown = new ManualResetEvent(false);
            videoCheckThread = new Thread(RunCheckVideoServer);
            // As a background thread it does not keep the process alive if Stop is never called.
            videoCheckThread.IsBackground = true;
            videoCheckThread.Start();

            WriteTrace("Monitor started.");
        }

        /// <summary>
        /// Does nothing unless a thread was started. Setting monitorShutdown makes the loop
        /// condition false on its next pass; a thread still running after ThreadCloseWaitTime is
        /// aborted, and the finally block in RunCheckVideoServer then closes the alarm connection.
        /// </summary>
        public void Stop()
        {
            if (videoCheckThread != null)
            {
                WriteTrace("Stopping monitor...");

                if (monitorShutdown != null)
                {
                    monitorShutdown.Set();
                }

                // Be gracious... but don't wait forever.
                if (!videoCheckThread.Join(ThreadCloseWaitTime))
                {
                    WriteTrace("Aborting thread.");
                    videoCheckThread.Abort();
                }

                videoCheckThread = null;
            }
        }

        #endregion
        #region Misc

        ///<summary>
        /// Provide current list on camera and associated details.
        ///</summary>
        public void GetEnabledCameras(out int[] cameraNumbers)
        {
            // The array is sized from a count taken by enumerating the table, then filled with the
            // keys in dictionary order, which is not sorted by camera number.
            cameraNumbers = new int[GetNumOfCameras()];
            activeCameraTable.Keys.CopyTo(cameraNumbers, 0);
        }

        ///<summary>
        /// Provides the status of a given camera.
        ///</summary>
        public CameraInfo GetCameraInfo(int cameraNumber)
        {
            // Numbers not in the table give null; the keys are 1-based server numbers plus one.
            if (!activeCameraTable.ContainsKey(cameraNumber))
            {
                return null;
            }

            return activeCameraTable[cameraNumber].CameraInformation;
        }

        ///<summary>
        /// Provide number of camera currently being monitored.
        ///</summary>
        public int GetNumOfCameras()
        {
            // Counts by enumerating the concurrent dictionary.
            return activeCameraTable.Skip(0).Count();
        }

        ///<summary>
        /// Provides video server software version, as string.
        ///</summary>
        public string GetSoftwareVersion()
        {
            // 0 means neither a login nor an earlier call supplied a version, so the database is
            // asked. Any nonzero value is reused as is.
            if (serverVersion == 0)
            {
                try
                {
                    string vsVersion = DatabaseHelper.GetSoftwareVersion();
                    if (vsVersion != String.Empty)
                    {
                        string[] splits = vsVersion.Split(new char[] { '.' });
                        if (splits.Length >= 3)
                        {
                            // Example: "5.3.2" packs to (5<<8)|(3<<4)|2 = 0x532. Parts after the
                            // third are ignored. With fewer than three parts serverVersion stays
                            // 0, and a non-numeric part throws into the catch below, so the result
                            // is "0.0.0" and the next call tries the database again.
                            serverVersion = (uint.Parse(splits[0]) << 8) | (uint.Parse(splits[1]) << 4) | (uint.Parse(splits[2]) & 0x0F);
                        }
                    }
                }
                catch (Exception exception)
                {
                    WriteTrace(exception.ToString());
                    HealthMonitorLogger.Write(MessageSeverity.Error, (int)ErrorID.VideoServerMonitorException, "Error retrieving software version from database: " + exception.Message);
                }
            }

            // Unpacks the same layout: 0x532 gives "5.3.2". The masks limit the first field to
            // 0-255 and the other two to 0-15.
            return string.Format("{0}.{1}.{2}", ((serverVersion >> 8) & 0xFF), ((serverVersion >> 4) & 0x0F), (serverVersion & 0x0F));
        }

        ///<summary>
        /// Provides number of days of video on disk. Returns how many days we are able to retain.
        ///</summary>
        public int GetDaysOfVideoOnDisk()
        {
            // Value from the most recent poll that reached GetInfoFromDB.
            return daysOfVideoOnDisk;
        }
        #endregion
        #region Primary Logic

        ///<summary>
        /// Main loop of the video server monitor.
        ///</summary>
        private void RunCheckVideoServer()
        {
            // The alarm connection state exists only on this thread and its handle is closed in
            // the finally block, so the alarm connection does not outlive the loop.
            AlarmConnectionEventState alarmConnectionState = new AlarmConnectionEventState();
            try
            {
                // Both stopwatches start now. The first camera poll on this thread waits more than
                // CheckVideoInterval, because Start has just polled.
                System.Diagnostics.Stopwatch checkVideoStopwatch = new System.Diagnostics.Stopwatch();
                checkVideoStopwatch.Start();

                System.Diagnostics.Stopwatch alarmReconnectionStopwatch = new System.Diagnostics.Stopwatch();
                alarmReconnectionStopwatch.Start();

                // Starts false, so the first pass checks the alarm connection at once. Afterwards
                // it is true only while there is no alarm connection, which limits reconnect
                // attempts to one per AlarmReconnectionInterval.
                bool alarmReconnect = false;

                // WaitOne(0) tests the event without blocking, so Stop's Set ends the loop at the
                // top of the next pass.
                while (!monitorShutdown.WaitOne(0))
                {
                    if (checkVideoStopwatch.ElapsedMilliseconds > CheckVideoInterval)
                    {
                        checkVideoStopwatch.Reset();
                        // The stopwatch restarts after the poll, so the interval runs from the end
                        // of one poll to the start of the next. A poll taking 3 s means the next
                        // one begins about 13 s after the previous one began.
                        CheckVideoServer();
                        checkVideoStopwatch.Restart();
                    }

                    // While connected this runs on every pass; while disconnected, only once the
                    // stopwatch passes AlarmReconnectionInterval.
                    if (!alarmReconnect || alarmReconnectionStopwatch.ElapsedMilliseconds > AlarmReconnectionInterval)
                    {
                        alarmReconnectionStopwatch.Reset();
                        CheckAlarmConnection(alarmConnectionState);
                        alarmReconnectionStopwatch.Restart();
                    }

                    // FYI:  After this, if alarm connection is valid, no delay is forced.
                    if (alarmReconnect = (alarmConnectionState.AlarmConnectionHandle == 0))
                    {
                        WriteTrace("No alarm event connection, waiting " + AlarmReconnectionInterval + " seconds before next check...");
                    }
                }

                WriteTrace("CheckVideoServerAsync stopped.");
            }
            catch (Exception exception)
            {
                // Any exception ends the loop for good. The thread is not restarted, so polling
                // and alarms stop until Start is called again.
                WriteTrace(exception.ToString());
                HealthMonitorLogger.Write(MessageSeverity.Error, (int)ErrorID.VideoServerMonitorException, "Error in check video server task: " + exception.Message);
            }
            finally
            {
                // Runs on normal exit, after a caught exception, and when Stop aborts the thread.
                if (alarmConnectionState.AlarmConnectionHandle != 0)
                {
                    RemoteViewHelper.RV_CloseConnection(alarmConnectionState.AlarmConnectionHandle);
                    alarmConnectionState.AlarmConnectionHandle = 0;
                }
            }

            WriteTrace("CheckVideoServerAsync task exited.");
        }

        ///<summary>
        /// Main function that communicates to the local video server using the RemoteView API.
        ///</summary>
        private void CheckVideoServer()
        {
            // The poll connection is opened here whenever it is missing. A failed attempt leaves
            // 0, and the pass then goes straight to the Unknown marking at the end.
            if (hPollConnection == 0)
            {
                hPollConnection = ConnectToServer(
                    out serverCaps, 
                    out userCaps, 
                    out serverVersion);
            }

            if (hPollConnection != 0)
            {
                bool haveChanges = false;

	            // The buffer holds at most 128 CAMERANAMES_W records. The call's return value
	            // replaces numberOfCameras and is used as the count of filled records.
	            int numberOfCameras = 128;
	            int nameDataLength = numberOfCameras * Marshal.SizeOf(typeof(RemoteViewHelper.CAMERANAMES_W));
                byte[] namesData = new byte[nameDataLength];

                numberOfCameras = RemoteViewHelper.RV_GetCameraNamesW(hPollConnection, namesData, (uint) numberOfCameras);
                // A zero or negative count is treated as a lost connection in the else branch, not
                // as a server with no cameras.
                if (numberOfCameras > 0)
                {
                    // GetInfoFromDB also refreshes daysOfVideoOnDisk and may probe IP cameras over
                    // hPollConnection.
                    Dictionary<int, CameraInfo> updateTable = GetInfoFromDB(numberOfCameras, namesData);

                    // Update any known cameras.
                    foreach (int updateCameraNumber in updateTable.Keys)
                    {
                        // Check if already know active camera.
                        if (!activeCameraTable.ContainsKey(updateCameraNumber))
                        {
                            // If not in active table, add it and indicate a change.
                            if (activeCameraTable.TryAdd(updateCameraNumber, new CameraDatum(updateTable[updateCameraNumber])))
                            {
                                haveChanges = true;
                                WriteTrace("+++ Video check, new camera {0}: {1} {2} {3}",
                                    updateCameraNumber,
                                    updateTable[updateCameraNumber].Name,
                                    updateTable[updateCameraNumber].IPAddress,
                                    Enum.GetName(typeof(CameraStatus), updateTable[updateCameraNumber].Status)
                                );
                            }
                            else
                            {
                                // TryAdd fails here only if the key was added between the
                                // ContainsKey check and this call. The camera is logged and
                                // skipped.
                                WriteTrace("Failed to add camera: " + updateCameraNumber);
                            }
                        }
                        else  if (activeCameraTable[updateCameraNumber].UpdatedByAlarm)
                        {
                            // Status may have get stomped by alarm, as we don't distinguish between states... specifically "recording" vs. "unknown". Fix if needed.
                            // Quirky case to handle... for example "camera missing" status.
                            if (activeCameraTable[updateCameraNumber].CameraInformation.Status == CameraStatus.Unknown)
                            {
                                // Entries marked UpdatedByAlarm keep their status unless it is
                                // Unknown; then name, address and status are all taken from the
                                // poll. Example: a camera set to NoSignal by a loss event stays
                                // NoSignal even if this poll reports Recording.
                                activeCameraTable[updateCameraNumber].CameraInformation.Name = updateTable[updateCameraNumber].Name;
                                activeCameraTable[updateCameraNumber].CameraInformation.IPAddress = updateTable[updateCameraNumber].IPAddress;
                                activeCameraTable[updateCameraNumber].CameraInformation.Status = updateTable[updateCameraNumber].Status;
                                
                                haveChanges = true;
                            }
                        }
                        else
                        {
                            // Update with all latest for camera.

                            // Name
                            if (activeCameraTable[updateCameraNumber].CameraInformation.Name != updateTable[updateCameraNumber].Name)
                            {
                                // Each field is compared before it is written, so haveChanges is
                                // set only when a value actually differs.
                                activeCameraTable[updateCameraNumber].CameraInformation.Name = updateTable[updateCameraNumber].Name;
                                haveChanges = true;
                            }

                            // IP Address
                            if (activeCameraTable[updateCameraNumber].CameraInformation.IPAddress != updateTable[updateCameraNumber].IPAddress)
                            {
                                activeCameraTable[updateCameraNumber].CameraInformation.IPAddress = updateTable[updateCameraNumber].IPAddress;
                                haveChanges = true;
                            }

                            // Status
                            if (activeCameraTable[updateCameraNumber].CameraInformation.Status != updateTable[updateCameraNumber].Status)
                            {
                                activeCameraTable[updateCameraNumber].CameraInformation.Status = updateTable[updateCameraNumber].Status;
                                haveChanges = true;
                            }
                        }
                    }

                    // Check if any active cameras are not in update video server list.
                    {
                        // Keys are copied into an array first so that TryRemove does not run while
                        // the dictionary itself is being enumerated.
                        int[] keys = new int[activeCameraTable.Skip(0).Count()];
                        activeCameraTable.Keys.CopyTo(keys, 0);
                        for (int keyNumber = 0; keyNumber < keys.Length; keyNumber++)
                        {
                            int updateCameraNumber = keys[keyNumber];

                            // A camera is missing from updateTable when the server did not report
                            // it as detected or its IP camera record is inactive; either way it is
                            // removed.
                            if (!updateTable.ContainsKey(updateCameraNumber))
                            {
                                // If not in update video server list, remove it.
                                CameraDatum droppedCamera;
                                if (activeCameraTable.TryRemove(updateCameraNumber, out droppedCamera))
                                {
                                    haveChanges = true;
                                    WriteTrace("Video check, removed camera {0}: {1} {2} {3}",
                                        updateCameraNumber,
                                        droppedCamera.CameraInformation.Name,
                                        droppedCamera.CameraInformation.IPAddress,
                                        Enum.GetName(typeof(CameraStatus), droppedCamera.CameraInformation.Status)
                                        );
                                }
                                else
                                {
                                    WriteTrace("Failed to remove camera: " + updateCameraNumber);
                                }
                            }
                        }

                        // One notification covers every add, update and removal in this pass.
                        // Status changes made by the Unknown marking below or by alarm handling do
                        // not raise it.
                        if (haveChanges && VideoServerCameraListChanged != null)
                        {
                            VideoServerCameraListChanged();
                        }
                    }
                }
                else
                {
                    // Closing the handle and setting it to 0 makes the next pass reconnect. The
                    // block below then marks every camera Unknown.
                    RemoteViewHelper.RV_CloseConnection(hPollConnection);
                    hPollConnection = 0;

                    WriteTrace("Lost connection to local VAU, port " + VAUListenPort);
                    HealthMonitorLogger.Write(MessageSeverity.Warning, (int)ErrorID.HMRVConnectionProblem, "Lost connection to local VAU, port " + VAUListenPort);
                }
            }

            // Also reached when the connection attempt at the top failed. Cameras stay in the
            // table with status Unknown rather than being removed.
            if (hPollConnection == 0)
            {
                // If no connection to video server, cameras are in unknown state.
                WriteTrace("*** No connection to video server, defaulting all cameras to unknown status.");
                foreach(int updateCameraNumber in activeCameraTable.Keys)
                {
                    activeCameraTable[updateCameraNumber].CameraInformation.Status = CameraStatus.Unknown;
                }
            }
        }

        // Alarm (event) connection might have more recent camera state information, so check it now.
        private void CheckAlarmConnection(AlarmConnectionEventState state)
        {
            // Ensure there is an event (alarm) connection.
            if (state.AlarmConnectionHandle == 0)
            {
                // Each attempt opens its own connection. Its caps and version go into state and
                // are kept separate from the poll's serverCaps and serverVersion.
                WriteTrace("Alarm connecting to server...");
                uint alarmServerCaps, alarmUserCaps, alarmServerVersion;
                state.AlarmConnectionHandle = 
                    ConnectToServer(
                        out alarmServerCaps, 
                        out alarmUserCaps, 
                        out alarmServerVersion);
                state.ServerCaps = alarmServerCaps;
                state.UserCaps = alarmUserCaps;
                state.ServerVersion = alarmServerVersion;
                if (state.AlarmConnectionHandle != 0)
                {
                    WriteTrace("Alarm valid connection.");

                    // Registers for the event types from GetAlarmEventTypeMask, with all bits set
                    // in the four motion input fields.
                    RemoteViewHelper.ALARMCONNECTINFO alarmConnectionInfo = new RemoteViewHelper.ALARMCONNECTINFO()
                    {
                        dwSize = Marshal.SizeOf(typeof(RemoteViewHelper.ALARMCONNECTINFO)),
                        dwFlags = 0,
                        dwKey = 0,
                        dwEventTypeMask = GetAlarmEventTypeMask(),
                        dwMotionInputs1 = -1,
                        dwMotionInputs2 = -1,
                        dwMotionInputs3 = -1,
                        dwMotionInputs4 = -1
                    };

                    WriteTrace("Set alarm management connection...");
                    int lastError = RemoteViewHelper.RV_SetAlarmManagementConnectionEx(state.AlarmConnectionHandle, ref alarmConnectionInfo);
                    // Nonzero means failure. The connection is discarded, and RunCheckVideoServer
                    // retries after AlarmReconnectionInterval.
                    if (lastError != 0)
                    {
                        WriteTrace("Set alarm management connection failed.");
                        RemoteViewHelper.RV_CloseConnection(state.AlarmConnectionHandle);
                        state.AlarmConnectionHandle = 0;

                        WriteTrace("Error (" + lastError + ") setting alarm connection to local VAU port " + VAUListenPort);
                        HealthMonitorLogger.Write(MessageSeverity.Warning, (int)ErrorID.HMRVConnectionProblem, "Error (" + lastError + ") setting alarm connection to local VAU port " + VAUListenPort);
                    }
                    else
                    {
                        WriteTrace("Set alarm management connection.");
                    }
                }
                else
                {
                    WriteTrace("Alarm invalid connection.");
                }
            }

            // Poll for data on existing alarm (event) connection.
            if (state.AlarmConnectionHandle != 0)
            {
                // CheckedTime marks when this check began, so after the call the elapsed time
                // shows how quickly the server answered.
                state.CheckedTime = DateTime.Now;

                RemoteViewHelper.AMEVENT eventBuffer = state.EventBuffer;
                // state.EventBuffer is copied into a local because ref needs a variable, and
                // copied back afterwards so state keeps the latest event. MiscBuffer carries the
                // event's extra data, which HandleAlarmEvent decodes according to the event type.
                int lastError = RemoteViewHelper.RV_CheckAlarmManagementConnectionEx(state.AlarmConnectionHandle, ref eventBuffer, state.MiscBuffer, (uint) state.MiscBuffer.Length);

                state.EventBuffer = eventBuffer;

                // 0 means an event arrived, -2 is handled as a timeout, and any other code drops
                // the connection.
                if (lastError == 0)
                {
                    HandleAlarmEvent(eventBuffer, state.MiscBuffer);
                }
                else if (lastError == -2)
                {
                    // A timeout reported within two seconds means the connection is gone.
                    if (DateTime.Now - state.CheckedTime < TimeSpan.FromSeconds(2.0))
                    {
                        // A -2 that arrives 2 seconds or more after CheckedTime is an ordinary
                        // timeout: the connection is kept and no event is handled.
                        RemoteViewHelper.RV_CloseConnection(state.AlarmConnectionHandle);
                        state.AlarmConnectionHandle = 0;

                        WriteTrace("Lost alarm connection to local VAU port " + VAUListenPort);
                        HealthMonitorLogger.Write(MessageSeverity.Warning, (int)ErrorID.HMRVConnectionProblem, "Lost alarm connection to local VAU port " + VAUListenPort);
                    }
                }
                else
                {
                    // Any other return code closes the connection, and the next pass reconnects.
                    WriteTrace("Alarm connection problem.");
                    RemoteViewHelper.RV_CloseConnection(state.AlarmConnectionHandle);
                    state.AlarmConnectionHandle = 0;

                    WriteTrace("Lost alarm connection to local VAU port " + VAUListenPort);
                    HealthMonitorLogger.Write(MessageSeverity.Warning, (int)ErrorID.HMRVConnectionProblem, "Lost alarm connection to local VAU port " + VAUListenPort);
                }
            }
        }

        ///<summary>
        /// Encapsulation of logic to establish a connection to the local video server.
        ///</summary>
        private int ConnectToServer(out uint serverCaps, out uint userCaps, out uint serverVersion)
        {
            // The outputs are zeroed first so that every failure path returns zero caps and
            // version along with handle 0.
            serverCaps = 0;
            userCaps = 0;
            serverVersion = 0;

            WriteTrace("RemoteViewHelper creating connection...");
            int hConnection = 0;
	        // Each call returns 0 on success. Every failure after the connection is created closes
	        // it. The method returns either a logged-in handle or 0.
	        if (RemoteViewHelper.RV_CreateConnectionEx(ref hConnection, ipAddress, 0, VAUListenPort) == 0)
            {
                WriteTrace("RemoteViewHelper sending connect info...");
                if (RemoteViewHelper.RV_SendConnectInfo(hConnection, 3u, 1u, 0u, 0u, 0u, "HealthMonitor") == 0)
                {
                    WriteTrace("RemoteViewHelper Generating credentials...");
                    byte[] randomBytes = new byte[4];
                    using (RNGCryptoServiceProvider random = new RNGCryptoServiceProvider())
                    {
                        random.GetBytes(randomBytes);
                    }
                    // A fresh password for each connection: "!" followed by a non-negative number.
                    // Masking with int.MaxValue clears the sign bit, so bytes that read as -5 give
                    // 2147483643.
                    string password = "!" + (BitConverter.ToInt32(randomBytes, 0) & int.MaxValue);

                    // The salt is the current UTC FILETIME as 16 uppercase hex digits, so it
                    // differs on each connection. clsPassword.EncodePassword turns password and
                    // salt into the bytes passed to RV_LoginNoAdmin.
                    string salt = (DateTime.UtcNow.ToFileTime()).ToString("X16");
			        byte[] saltedPassword;
                    clsPassword.EncodePassword(password, salt, out saltedPassword);

                    WriteTrace("RemoteViewHelper logging in...");
                    // A successful login fills the caps and version outputs through their refs.
                    if (RemoteViewHelper.RV_LoginNoAdmin(hConnection, password, saltedPassword, ref serverCaps, ref userCaps, ref serverVersion) != 0)
                    {
                        WriteTrace("RemoteViewHelper failed login.");
                        RemoteViewHelper.RV_CloseConnection(hConnection);
                        hConnection = 0;
                    }
                    else
                    {
                        WriteTrace("RemoteViewHelper logged in.");
                    }
                }
                else
                {
                    WriteTrace("RemoteViewHelper failed to send connect info.");
                    RemoteViewHelper.RV_CloseConnection(hConnection);
                    hConnection = 0;
                }
            }
            else
            {
                WriteTrace("RemoteViewHelper failed to create connection.");
                hConnection = 0;
            }

            return hConnection;
        }

        /// <summary>
        /// Builds the camera set for one poll. It starts from the name records returned by the
        /// server, adds IP addresses and removes inactive IP cameras using database data, and
        /// probes statuses where needed. The keys are 1-based, matching activeCameraTable.
        /// </summary>
        private Dictionary<int, CameraInfo> GetInfoFromDB(int numCameras, byte[] rvCams)
        {
            Dictionary<int, CameraInfo> videoServerCameraState = new Dictionary<int, CameraInfo>();

            for (int i = 0; i < numCameras; i++)
            {
                // RawDeserialize takes record i from the flat buffer, starting at byte offset i
                // times the record size.
                RemoteViewHelper.CAMERANAMES_W aCam = (RemoteViewHelper.CAMERANAMES_W) RawDeserialize(rvCams, typeof(RemoteViewHelper.CAMERANAMES_W), i, Marshal.SizeOf(typeof(RemoteViewHelper.CAMERANAMES_W)));
                // Undetected entries are skipped, so CheckVideoServer removes them from the active
                // table.
                if (aCam.bDetected > 0)
                {
                    // The server's camera numbers are raised by one, so dwCameraNumber 0 becomes
                    // key 1. The name is decoded as UTF-16 with NUL padding trimmed, and the
                    // server's status value is cast directly to CameraStatus.
                    videoServerCameraState[aCam.dwCameraNumber + 1] = new CameraInfo()
                    {
                        Name = System.Text.Encoding.Unicode.GetString(aCam.szCameraName).Trim(new char[] { '\0' }),
                        Status = (CameraStatus)aCam.CameraStatus
                    };
                }
            }

            List<bool> cameraEnabled = 
                DatabaseHelper.GetCameraActive();

            List<IPCameraInfo> ipCameras = 
                DatabaseHelper.GetIPCameras();

            DateTime oldestVideoDateTime =
                DatabaseHelper.GetOldestVideoDateTime();

            var countSpan = DateTime.Now - oldestVideoDateTime;
            // Truncated to whole days: 3.9 days gives 3.
            daysOfVideoOnDisk = (int)(countSpan.TotalDays);

            // Integrate IP cameras and refine with DB state.
            foreach (IPCameraInfo ipCamera in ipCameras)
            {
                // IP camera records only affect cameras the server reported. Active ones get their
                // address; inactive ones are dropped from the result, and so from the active
                // table.
                if (videoServerCameraState.ContainsKey(ipCamera.CameraNumber))
                {
                    if (ipCamera.Active)
                    {
                        videoServerCameraState[ipCamera.CameraNumber].IPAddress = ipCamera.IPAddress;
                    }
                    else
                    {
                        videoServerCameraState.Remove(ipCamera.CameraNumber);
                    }
                }
            }

            //
            // Discovery loop to determine status.
            //

            if ((serverCaps & RemoteViewHelper.ServerCapsExCameraStatus) != RemoteViewHelper.ServerCapsExCameraStatus)
            {
                // Statuses are worked out here only when the server lacks the camera-status
                // capability; otherwise the statuses from the name records stand. cameraEnabled is
                // 0-based, so cameraEnabled[2] describes camera key 3.
                for (int cameraNumber = 0; cameraNumber < cameraEnabled.Count; cameraNumber++)
                {
                    int cameraIndex = cameraNumber + 1;

                    if (videoServerCameraState.ContainsKey(cameraIndex))
                    {
                        // Cameras whose address reads "Analog" get Recording when enabled in the
                        // database and Disabled otherwise, with no probe.
                        if (videoServerCameraState[cameraIndex].IPAddress == "Analog")
                        {
                            videoServerCameraState[cameraIndex].Status = 
                                cameraEnabled[cameraNumber] ? CameraStatus.Recording : CameraStatus.Disabled;
                            string cameraStatus = Enum.GetName(typeof(CameraStatus), videoServerCameraState[cameraIndex].Status);
                            WriteTrace("+++ Updated Analog camera {0} status: {1}", videoServerCameraState[cameraIndex].Name, cameraStatus);
                        }
                        else
                        {
                            bool fStaleCameraStatePresent = false;
                            // A status from the previous pass other than Unknown is reused without
                            // probing. A camera is therefore probed only while its status is
                            // Unknown, for example after a lost connection marked every camera
                            // Unknown.
                            if (activeCameraTable.ContainsKey(cameraIndex))
                            {
                                CameraStatus state;
                                if ((state = activeCameraTable[cameraIndex].CameraInformation.Status) != CameraStatus.Unknown)
                                {
                                    fStaleCameraStatePresent = true;
                                    videoServerCameraState[cameraIndex].Status = state;
                                    string cameraStatus = Enum.GetName(typeof(CameraStatus), videoServerCameraState[cameraIndex].Status);
                                    WriteTrace("*** Stale IP camera {0} status: {1}", videoServerCameraState[cameraIndex].Name, cameraStatus);
                                }
                            }

                            if (!fStaleCameraStatePresent)
                            {
                                // Since the DB doesn't keep status anymore, check if it is connected
                                DateTime epoch = DateTime.FromFileTimeUtc(0);
                                SYSTEMTIME actualTime = new Integral.Time.SYSTEMTIME()
                                {
                                    wYear = (ushort)epoch.Year,
                                    wMonth = (ushort)epoch.Month,
                                    wDay = (ushort)epoch.Day,
                                    wHour = (ushort)epoch.Hour,
                                    wMinute = (ushort)epoch.Minute,
                                    wSecond = (ushort)epoch.Second,
                                    wMilliseconds = (ushort)epoch.Millisecond
                                };

                                RemoteViewHelper.FRAMEINFO frameInfo = new RemoteViewHelper.FRAMEINFO();
                                byte[] frameData = new byte[262144];

                                // The probe uses the 0-based cameraNumber, while the result is
                                // stored under the 1-based cameraIndex.
                                if ((serverCaps & RemoteViewHelper.ServerCapsExFrameRequest) == RemoteViewHelper.ServerCapsExFrameRequest)
                                {
                                    WriteTrace("IP Camera " + videoServerCameraState[cameraIndex].IPAddress + " status pending, grabbing frame.");

                                    RemoteViewHelper.RV_FRAMEREQUEST frameRequest = new RemoteViewHelper.RV_FRAMEREQUEST()
                                    {
                                        dwSize = (uint) Marshal.SizeOf(typeof(RemoteViewHelper.RV_FRAMEREQUEST)),
                                        dwFrameType = RemoteViewHelper.FrameTypeUnknown,
                                        dwFrameFlags = RemoteViewHelper.FrameRequestAll
                                    };

                                    int error = RemoteViewHelper.RV_GetLiveFrameEx(
                                        hPollConnection, 
                                        (uint) cameraNumber, 
                                        0u, 
                                        ref actualTime, 
                                        ref frameInfo, 
                                        frameData, 
                                        ref frameRequest);
                                    // Return codes at or above RetMaxError count as success.
                                    // RetLiveFrameNoVideo means NoSignal, and anything else means
                                    // Unknown.
                                    if (error >= RemoteViewHelper.RetMaxError)
                                    {
                                        // Camera is connected and working
                                        videoServerCameraState[cameraIndex].Status = CameraStatus.Recording;
                                        string cameraStatus = Enum.GetName(typeof(CameraStatus), videoServerCameraState[cameraIndex].Status);
                                        WriteTrace("+++ Updated IP camera {0} status: {1}", videoServerCameraState[cameraIndex].Name, cameraStatus);
                                    }
                                    else if (error == RemoteViewHelper.RetLiveFrameNoVideo)
                                    {
                                        // Camera is not connected
                                        videoServerCameraState[cameraIndex].Status = CameraStatus.NoSignal;
                                        string cameraStatus = Enum.GetName(typeof(CameraStatus), videoServerCameraState[cameraIndex].Status);
                                        WriteTrace("*** Lost IP camera {0} status: {1}", videoServerCameraState[cameraIndex].Name, cameraStatus);
                                    }
                                    else
                                    {
                                        // Something unexpected happened
                                        videoServerCameraState[cameraIndex].Status = CameraStatus.Unknown;
                                        string cameraStatus = Enum.GetName(typeof(CameraStatus), videoServerCameraState[cameraIndex].Status);
                                        WriteTrace("*** Error IP camera {0} status: {1} RV_GetLiveFrameEx Error: {2}", videoServerCameraState[cameraIndex].Name, cameraStatus, error);
                                    }
                                }
                                else
                                {
                                    WriteTrace("IP Camera " + videoServerCameraState[cameraIndex].IPAddress + " status pending, frame grab unsupported.");

                                    // Without the frame-request capability, a successful call with
                                    // dwFrameType 0 means NoSignal, any other frame type means
                                    // Recording, and an error means Unknown.
                                    int error = RemoteViewHelper.RV_GetLiveFrame(hPollConnection, (uint) cameraNumber, 0u, ref actualTime, ref frameInfo, frameData);
                                    if (error >= RemoteViewHelper.RetMaxError)
                                    {
                                        if (frameInfo.dwFrameType == 0u)
                                        {
                                            videoServerCameraState[cameraIndex].Status = CameraStatus.NoSignal;
                                        }
                                        else
                                        {
                                            videoServerCameraState[cameraIndex].Status = CameraStatus.Recording;
                                        }
                                    }
                                    else
                                    {
                                        videoServerCameraState[cameraIndex].Status = CameraStatus.Unknown;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return videoServerCameraState;
        }

        /// <summary>
        /// Copies size bytes, starting at offset index times size, into unmanaged memory and
        /// marshals them into destType. Example: index 2 and size 100 read bytes 200-299, so the
        /// array must hold at least (index+1) times size bytes or Marshal.Copy throws.
        /// </summary>
        private static object RawDeserialize(byte[] rawdatas, Type destType, int index, int size)
        {
            IntPtr buffer = Marshal.AllocHGlobal(size);
            Marshal.Copy(rawdatas, index * size, buffer, size);

            object obj = Marshal.PtrToStructure(buffer, destType);
            Marshal.FreeHGlobal(buffer);

            return obj;
        }

        /// <summary>
        /// A fixed mask, placed in ALARMCONNECTINFO.dwEventTypeMask when the alarm connection is
        /// set up.
        /// </summary>
        private int GetAlarmEventTypeMask()
        {
            return 127;
        }

        /// <summary>
        /// Returns false for event types listed as excluded. The list is reread from the registry
        /// on the first call and then at most every 30 seconds.
        /// </summary>
        private bool IsHandlingType(RemoteViewHelper.EventType type)
        {
            if (eventTypeExclusions == null)
            {
                eventTypeExclusions = new List<string>();
                lastExclusionCheck = DateTime.MinValue;
            }

            // Check the registry every so often to see if exclusions exist.
            if (lastExclusionCheck == DateTime.MinValue || DateTime.Now.Subtract(lastExclusionCheck).TotalSeconds >= 30.0)
            {
                try
                {
                    // Looks first at the key under the native registry view, then at the same key
                    // under the Wow6432Node path.
                    RegistryKey eventTypeExclusionsKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Zenvito Technologies, Inc.\Health Monitor\EventTypeExclusions", false);
                    if (eventTypeExclusionsKey == null)
                    {
                        // Fallback to 32-bit key location.
                        eventTypeExclusionsKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Zenvito Technologies, Inc.\Health Monitor\EventTypeExclusions", false);
                    }

                    // If neither key exists, the list keeps its previous contents, which are empty
                    // on first use.
                    if (eventTypeExclusionsKey != null)
                    {
                        using (RegistryKey key = eventTypeExclusionsKey)
                        {
                            eventTypeExclusions.Clear();
                            foreach (string eventTypeID in Enum.GetNames(typeof(RemoteViewHelper.EventType)))
                            {
                                // Each value is named after an EventType member. A missing value
                                // defaults to "0" and leaves the type handled; any other value
                                // excludes it, so a value "1" named Motion drops motion events.
                                if (Convert.ToString(key.GetValue(eventTypeID, "0")) != "0")
                                {
                                    eventTypeExclusions.Add(eventTypeID);
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }

                // Updated even after an exception, so a failed registry read is retried no sooner
                // than 30 seconds later, and the old list stays in force until then.
                lastExclusionCheck = DateTime.Now;
            }

            return !eventTypeExclusions.Contains(type.ToString());
        }

        private void HandleAlarmEvent(RemoteViewHelper.AMEVENT eventBuffer, byte[] miscBuffer)
        {
            // Handle unknown only for filtering
            RemoteViewHelper.EventType eventType = RemoteViewHelper.EventType.UNDEFINED;
            // dwEventType values the enum does not define stay UNDEFINED, skip the filter and
            // match no case below, so they are dropped.
            if (Enum.IsDefined(typeof(RemoteViewHelper.EventType), eventBuffer.dwEventType))
            {
                eventType = (RemoteViewHelper.EventType) eventBuffer.dwEventType;

                if (!IsHandlingType(eventType))
                {
                    return;
                }
            }

            switch (eventType)
            {
            case RemoteViewHelper.EventType.Trigger:
                if (eventBuffer.bActive != 0)
                {
                    // Trigger points and camera numbers are reported 1-based in alarm text.
                    FireAlarmEvent("Trigger alarm, point: " + (eventBuffer.dwTrigger + 1) + ", ID: " + eventBuffer.dwMisc);
                }
                break;
            case RemoteViewHelper.EventType.Motion:
                if (eventBuffer.bActive != 0)
                {
                    // For motion events miscBuffer is decoded from offset 0 as motion data, to get
                    // the camera name.
                    RemoteViewHelper.AMEVENTEX_MOTIONDATA motionData = (RemoteViewHelper.AMEVENTEX_MOTIONDATA) RawDeserialize(miscBuffer, typeof(RemoteViewHelper.AMEVENTEX_MOTIONDATA), 0, Marshal.SizeOf(typeof(RemoteViewHelper.AMEVENTEX_MOTIONDATA)));
                    string cameraName = System.Text.Encoding.Unicode.GetString(motionData.CameraName).Trim(new char[] { '\0' });

                    FireAlarmEvent("Motion alarm, camera: " + (eventBuffer.dwCamera + 1) + " (" + cameraName + ")");
                }
                break;
            // Only Loss acts on an inactive event, and then it raises no alarm. The other
            // types ignore inactive events.
            case RemoteViewHelper.EventType.Loss:
                // Inactive means camera state back to normal.
                if (eventBuffer.bActive == 0)
                {
                    // If camera state known in monitor.
                    if (activeCameraTable.ContainsKey(eventBuffer.dwCamera + 1))
                    {
                        // A camera in the table goes back to Recording through UpdateAlarmStatus.
                        // A camera not in the table is ignored, and an inactive loss raises no
                        // alarm either way.
                        activeCameraTable[eventBuffer.dwCamera + 1].UpdateAlarmStatus(CameraStatus.Recording);
                        WriteTrace("Loss event is no longer active, so camera " + (eventBuffer.dwCamera + 1) + " assumed recording.");
                    }
                }
                else
                {
                    // bVideoLoss 0 means scene loss and nonzero means no signal. The alarm below
                    // is raised even when the camera is not in the table.
                    RemoteViewHelper.AMEVENTEX_VIDEOLOSSDATA lossData = (RemoteViewHelper.AMEVENTEX_VIDEOLOSSDATA)RawDeserialize(miscBuffer, typeof(RemoteViewHelper.AMEVENTEX_VIDEOLOSSDATA), 0, Marshal.SizeOf(typeof(RemoteViewHelper.AMEVENTEX_VIDEOLOSSDATA)));
                    // If camera state known in monitor.
                    if (activeCameraTable.ContainsKey(eventBuffer.dwCamera + 1))
                    {
                        if (lossData.bVideoLoss == 0)
                        {
                            activeCameraTable[eventBuffer.dwCamera + 1].UpdateAlarmStatus(CameraStatus.SceneLoss);
                            WriteTrace("*** Scene loss on camera " + (eventBuffer.dwCamera + 1));
                        }
                        else
                        {
                            activeCameraTable[eventBuffer.dwCamera + 1].UpdateAlarmStatus(CameraStatus.NoSignal);
                            WriteTrace("*** No signal on camera " + (eventBuffer.dwCamera + 1));
                        }
                    }

                    string cameraName = System.Text.Encoding.Unicode.GetString(lossData.CameraName).Trim(new char[] { '\0' });
                    if (lossData.bVideoLoss == 0)
                    {
                        FireAlarmEvent("Video loss alarm (scene loss), camera: " + (eventBuffer.dwCamera + 1) + " (" + cameraName + ")");
                    }
                    else
                    {
                        FireAlarmEvent("Video loss alarm (no signal), camera: " + (eventBuffer.dwCamera + 1) + " (" + cameraName + ")");
                    }
                }
                break;
            case RemoteViewHelper.EventType.Serial:
                if (eventBuffer.bActive != 0)
                {
                    // The whole misc buffer is decoded as UTF-16 and its NUL padding trimmed.
                    string serialData = System.Text.Encoding.Unicode.GetString(miscBuffer).Trim(new char[] { '\0' });
                    FireAlarmEvent("Serial port alarm, ID: " + eventBuffer.dwMisc + ", data: \"" + serialData + "\"");
                }
                break;
            case RemoteViewHelper.EventType.SoftAlarm:
                if (eventBuffer.bActive != 0)
                {
                    RemoteViewHelper.AMEVENTEX_SOFTALARMDATA alarmInfo = (RemoteViewHelper.AMEVENTEX_SOFTALARMDATA)RawDeserialize(miscBuffer, typeof(RemoteViewHelper.AMEVENTEX_SOFTALARMDATA), 0, Marshal.SizeOf(typeof(RemoteViewHelper.AMEVENTEX_SOFTALARMDATA)));
                    string cameraName = System.Text.Encoding.Unicode.GetString(alarmInfo.CameraName).Trim(new char[] { '\0' });
                    string alarmName = System.Text.Encoding.Unicode.GetString(alarmInfo.AlarmName).Trim(new char[] { '\0' });
                    FireAlarmEvent("Soft alarm (" + alarmName + "), camera: " + (eventBuffer.dwCamera + 1) + " (" + cameraName + ")");
                }
                break;
            }
        }

        // Handles the basics of firing an event.
        private void FireAlarmEvent(string Message)
        {
            // Without subscribers, nothing happens.
            if (AlarmEvent != null)
            {
                AlarmEvent(Message);
            }
        }

        #endregion
        #region Utility Functions

        ///<summary>
        /// Common output with identifying prefix.
        ///</summary>
        private void WriteTrace(string message, params object[] args)
        {
            // Every message goes through String.Format, even when no arguments are passed.
            Trace.WriteLine("VideoServerMonitor: " + String.Format(message, args));
        }
        #endregion
    }
}
