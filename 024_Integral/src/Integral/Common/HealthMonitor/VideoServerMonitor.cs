/*
 * Watches the local video server over its client library and keeps a thread-safe, one-based map of
 * detected cameras with name, IP address and status, which callers read through the public
 * getters. A one-shot timer runs CheckVideoServer every 15 seconds on a persistent poll
 * connection: it fetches camera names, enriches and filters them from the database in
 * GetInfoFromDB, then merges the result into CameraList and raises VideoServerCameraListChanged
 * when cameras appear or vanish. A separate background thread holds its own alarm connection,
 * turns incoming alarm events into text through AlarmEvent, and updates camera status on
 * video-loss events. Both threads share CameraList and guard it with lock(CameraList).
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.ServiceProcess;
using System.Management;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Data.SqlClient;
using System.Security.Principal;
using Integral.Common.Utility;
using Integral.Common.SystemMonitor;
using System.Net;
using Integral.RViewPasswordHelpers;

namespace Integral.Common.HealthMonitor
{
    public class VideoServerMonitor
    {
        #region Variables

        /// <summary>
        /// Because the timer is re-armed as a one-shot at the end of each poll, this is the gap
        /// between the end of one poll and the start of the next, so polls never overlap.
        /// </summary>
        private const int PollTimerInterval = 15 * 1000; // 15 seconds
        /// <summary>
        /// Pause the alarm thread takes after a failed connect or a dropped alarm connection before
        /// it tries again.
        /// </summary>
        private const int AlarmReconnectionInterval = 5 * 1000; // 5 seconds

        private Timer PollTimer;
        /// <summary>
        /// Handle of the poll connection, or 0 when none is open. Only CheckVideoServer and
        /// GetInfoFromDB use it, and both run on the timer path.
        /// </summary>
        private int hPollConnection = 0;
        /// <summary>
        /// Keyed by one-based camera number (server number + 1). It is also the lock object shared
        /// by the poll thread, the alarm thread and the public getters.
        /// </summary>
        private Dictionary<int, CameraInfo> CameraList = new Dictionary<int, CameraInfo>();
        private string IPAddress = "127.0.0.1";
        /// <summary>
        /// Filled by the poll connection's login and read in GetInfoFromDB to choose how camera
        /// status is worked out.
        /// </summary>
        private uint ServerCaps = 0;
        private uint UserCaps = 0;
        /// <summary>
        /// Set by the poll login and reused by GetSoftwareVersion as a cache: the database is
        /// queried only while it is still 0.
        /// </summary>
        private uint ServerVersion = 0;
        /// <summary>
        /// Whole days since the oldest recorded video, refreshed on each poll that reaches
        /// GetInfoFromDB without an exception.
        /// </summary>
        private int DaysOfVideoOnDisk = 0;

        #endregion Variables

        #region Events

        /// <summary>
        /// Raised on the alarm thread with a one-line text description of each reported alarm.
        /// </summary>
        public event AlarmEventHandler AlarmEvent;
        /// <summary>
        /// Raised on the timer thread (or the constructing thread for the first poll) only when
        /// cameras are added or removed, not when a name, address or status changes.
        /// </summary>
        public event VideoServerCameraListChangedEventHandler VideoServerCameraListChanged;

        #endregion Events

        #region Constructor

        public VideoServerMonitor()
        {
            // Library initialisation must come before the first ConnectToServer, which the
            // synchronous poll below triggers.
            RemoteViewHelper.RV_Init(1); // socket send and receive timeout 1 second

            // The timer is created disabled and must exist before CheckVideoServer runs, because
            // every poll ends by calling PollTimer.Change to schedule the next one.
            this.PollTimer = new Timer(CheckVideoServer, null, Timeout.Infinite, Timeout.Infinite);
            // The first poll runs synchronously, so when the server is reachable the camera list
            // is filled before the constructor returns.
            CheckVideoServer(null);

            // thread to listen for alarms
            System.Threading.Thread alarmThread = new System.Threading.Thread(AlarmConnectionThread);
            // Background thread, so its endless loop does not keep the process alive.
            alarmThread.IsBackground = true;
            alarmThread.Start();
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Returns a snapshot of the current camera numbers copied under the lock; later polls do
        /// not change the returned array.
        /// </summary>
        public void GetEnabledCameras(out int[] CameraNumbers)
        {
            lock (this.CameraList)
            {
                CameraNumbers = new int[this.CameraList.Count];
                this.CameraList.Keys.CopyTo(CameraNumbers, 0);
            }
        }

        /// <summary>
        /// Returns null for an unknown number. Otherwise it returns the same CameraInfo instance
        /// that later polls and alarm events update in place.
        /// </summary>
        public CameraInfo GetCameraInfo(int CameraNumber)
        {
            CameraInfo camInfo = null;

            lock (this.CameraList)
            {
                if (this.CameraList.ContainsKey(CameraNumber))
                {
                    camInfo = this.CameraList[CameraNumber];
                }
            }

            return camInfo;
        }

        public int GetNumOfCameras()
        {
            int num = 0;
            lock (this.CameraList)
            {
                num = this.CameraList.Count;
            }

            return num;
        }

        /// <summary>
        /// Builds the version string from ServerVersion, which packs major into bits 8–15, minor
        /// into bits 4–7 and patch into bits 0–3. When login supplied no version, the database
        /// string is parsed once and the result cached. If parsing fails or yields fewer than three
        /// parts, it stays 0 and "0.0.0" is returned.
        /// </summary>
        public String GetSoftwareVersion()
        {
            if (this.ServerVersion == 0)
            {
                try
                {
                    String dbVersion = DatabaseHelper.GetSoftwareVersion();
                    if (dbVersion != String.Empty)
                    {
                        String[] Ver = dbVersion.Split('.');
                        if (Ver.Length >= 3)
                        {
                            // Example: "5.2.3" gives (5 << 8) | (2 << 4) | 3 = 0x523 = 1315.
                            this.ServerVersion = (UInt32.Parse(Ver[0]) << 8) |
                                                  (UInt32.Parse(Ver[1]) << 4) |
                                                  (UInt32.Parse(Ver[2]) & 0xF);
                        }
                    }
                }
                catch (Exception ex)
                {
                    //log the error
                    HealthMonitorLogger.Write(ErrorHandler.MessageSeverity.Warning, 6015, "Error retrieving software version from database: " + ex.Message);
                }
            }
            // Unpacks the three fields again: 0x523 gives "5.2.3".
            return ((this.ServerVersion >> 8) & 0xFF) + "." + ((this.ServerVersion >> 4) & 0xF) + "." + ((this.ServerVersion) & 0xF);
        }

        public int GetDaysOfVideoOnDisk()
        {
            return this.DaysOfVideoOnDisk;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Opens and logs in a connection to the address in IPAddress and returns its handle, or 0
        /// if any step fails; a half-open handle is closed before 0 is returned. Both
        /// CheckVideoServer and the alarm thread call it, each getting its own connection. The out
        /// values are zeroed first, so a failure before login leaves them 0.
        /// </summary>
        private int ConnectToServer(out uint ServerCaps, out uint UserCaps, out uint ServerVersion)
        {
            int hConnection = 0;
            ServerCaps = 0;
            UserCaps = 0;
            ServerVersion = 0;

            int rc = RemoteViewHelper.RV_CreateConnectionEx(ref hConnection, this.IPAddress, 0, 18772);
            if (0 == rc)
            {
                rc = RemoteViewHelper.RV_SendConnectInfo(hConnection, 3u, 1u, 0, 0, 0, "HealthMonitor");
                if (0 == rc)
                {
                    Random rnd = new Random();
                    // Each login uses a fresh name: "!" followed by a random non-negative integer.
                    string username = "!" + rnd.Next().ToString();
                    // Session ID is the current UTC file time written as 16 uppercase hex digits.
                    // It is fed with the username into the password encoding.
                    string SessionID = DateTime.UtcNow.ToFileTime().ToString("X16");
                    byte[] EncodedPassword;
                    clsPassword.EncodePassword(username, SessionID, out EncodedPassword);
                    rc = RemoteViewHelper.RV_LoginNoAdmin(hConnection, username, EncodedPassword, ref ServerCaps, ref UserCaps, ref ServerVersion);
                    if (rc != 0) // login failed, close connection
                    {
                        RemoteViewHelper.RV_CloseConnection(hConnection);
                        hConnection = 0;
                    }
                }
                else // SendConnectInfo failed, could not connect, close connection
                {
                    RemoteViewHelper.RV_CloseConnection(hConnection);
                    hConnection = 0;
                }
            }
            else
                hConnection = 0;

            return hConnection;
        }

        /// <summary>
        /// Timer callback and first-poll entry. It reconnects if needed, reads up to 128 camera
        /// records, drops undetected cameras, lets GetInfoFromDB adjust the list, and merges it
        /// into CameraList under the lock. On a failed read or no connection, every camera is
        /// marked Unknown. It always re-arms the timer.
        /// </summary>
        private void CheckVideoServer(object state)
        {
            // A lost or never-made poll connection is retried on every tick, and the login
            // refreshes ServerCaps, UserCaps and ServerVersion.
            if (this.hPollConnection == 0)
            {
                this.hPollConnection = ConnectToServer(out this.ServerCaps, out this.UserCaps, out this.ServerVersion);
            }

            if (this.hPollConnection != 0)
            {
                bool listHasChanged = false;
                Dictionary<int, CameraInfo> newCamList = new Dictionary<int, CameraInfo>();
                int BufferSize = 128;
                // The buffer holds 128 CAMERANAMES_W records laid end to end. BufferSize is reused
                // to carry the returned record count.
                byte[] CameraNames = new byte[BufferSize * Marshal.SizeOf(typeof(RemoteViewHelper.CAMERANAMES_W))];
                BufferSize = RemoteViewHelper.RV_GetCameraNamesW(this.hPollConnection, CameraNames, (uint)BufferSize);
                // A count of 0 or less is treated as a broken connection, handled in the else
                // branch.
                if (BufferSize > 0)
                {
                    for (int i = 0; i < BufferSize; i++)
                    {
                        RemoteViewHelper.CAMERANAMES_W cameraInfo = (RemoteViewHelper.CAMERANAMES_W)RawDeserialize(CameraNames, typeof(RemoteViewHelper.CAMERANAMES_W), i, Marshal.SizeOf(typeof(RemoteViewHelper.CAMERANAMES_W)));
                        // Only cameras the server reports as detected enter the new list.
                        if (cameraInfo.bDetected > 0) // camera is present, add to camera list, attach IP address to it
                        {
                            CameraInfo tempCameraInfo = (new CameraInfo() { Name = System.Text.Encoding.Unicode.GetString(cameraInfo.szCameraName).Trim(new char[1]), Status = (CameraStatus)cameraInfo.CameraStatus });
                            // Server camera numbers start at 0, while list keys start at 1: server
                            // camera 0 becomes key 1.
                            newCamList.Add(cameraInfo.dwCameraNumber + 1, tempCameraInfo);
                        }
                    }
                    // Runs before the merge and outside the lock. It may drop inactive IP cameras
                    // and set statuses, and it reads CameraList under its own short lock.
                    GetInfoFromDB(newCamList);

                    lock (this.CameraList)
                    {
                        foreach (var key in newCamList.Keys)
                        {
                            if (!this.CameraList.ContainsKey(key))
                            {
                                this.CameraList.Add(key, newCamList[key]);
                                listHasChanged = true;
                            }
                            else
                            {
                                // Existing entries are updated field by field in place, so
                                // references handed out by GetCameraInfo see the new values. These
                                // updates do not set listHasChanged.
                                if (this.CameraList[key].Name != newCamList[key].Name)
                                {
                                    this.CameraList[key].Name = newCamList[key].Name;
                                }
                                if (this.CameraList[key].IPAddress != newCamList[key].IPAddress)
                                {
                                    this.CameraList[key].IPAddress = newCamList[key].IPAddress;
                                }
                                if (this.CameraList[key].Status != newCamList[key].Status)
                                {
                                    this.CameraList[key].Status = newCamList[key].Status;
                                }
                            }
                        }

                        // Keys are copied first because removing from a Dictionary while
                        // enumerating its Keys would throw.
                        int[] oldKeys = new int[this.CameraList.Count];
                        this.CameraList.Keys.CopyTo(oldKeys, 0);
                        foreach (var oldKey in oldKeys)
                        {
                            if (!newCamList.ContainsKey(oldKey))
                            {
                                this.CameraList.Remove(oldKey);
                                listHasChanged = true;
                            }
                        }
                    }

                    newCamList.Clear();

                    // The event fires after the lock is released, so handlers can call the getters
                    // without blocking the merge.
                    if (listHasChanged && VideoServerCameraListChanged != null)
                    {
                        VideoServerCameraListChanged();
                    }
                }
                else // error getting camera names, connection probably broke, close it
                {
                    RemoteViewHelper.RV_CloseConnection(this.hPollConnection);
                    this.hPollConnection = 0;
                    HealthMonitorLogger.Write(ErrorHandler.MessageSeverity.Error, 6017, "Lost connection to local VAU, port 18772");
                }
            }

            // Covers both a failed reconnect and a connection just closed above. Statuses become
            // Unknown, but the cameras stay in the list.
            if (this.hPollConnection == 0)
            {
                // if connection to the server is down, set all camera's status to unknown
                lock (this.CameraList)
                {
                    // Only properties of the stored objects change, not the dictionary itself, so
                    // enumerating Keys while assigning is allowed.
                    foreach (var key in CameraList.Keys)
                    {
                        this.CameraList[key].Status = CameraStatus.Unknown;
                    }
                }
            }

            // Re-arming as a one-shot at the end means the next poll starts 15 seconds after this
            // one finishes, however long it took.
            PollTimer.Change(PollTimerInterval, Timeout.Infinite);
        }

        /// <summary>
        /// Enriches the freshly read camera list from the database. It updates DaysOfVideoOnDisk,
        /// gives active IP cameras their address and removes inactive ones, and, when the
        /// capability bit tested below is clear, works out a status for each camera. Any exception
        /// is logged and leaves the list as far as it got.
        /// </summary>
        private void GetInfoFromDB(Dictionary<int, CameraInfo> camList)
        {
            try
            {
                List<bool> camActiveList = DatabaseHelper.GetCameraActive();
                List<IPCameraInfo> ipCameraList = DatabaseHelper.GetIPCameras();
                DateTime oldestVideoDT = DatabaseHelper.GetOldestVideoDateTime();

                // The cast truncates: oldest video 3.7 days ago gives 3.
                TimeSpan ts = DateTime.Now - oldestVideoDT;
                this.DaysOfVideoOnDisk = (int)ts.TotalDays;

                // IP cameras that the server did not report are ignored. Those the database marks
                // inactive are removed, so the merge then drops them from CameraList too.
                foreach (var ipCamera in ipCameraList)
                {
                    if (camList.ContainsKey(ipCamera.CameraNumber))
                    {
                        if (ipCamera.Active)
                        {
                            camList[ipCamera.CameraNumber].IPAddress = ipCamera.IPAddress;
                        }
                        else
                        {
                            camList.Remove(ipCamera.CameraNumber);
                        }
                    }
                }

                // server can report camera status
                if ((this.ServerCaps & 0x40000000u) != 0x40000000u)
                {
                    // camActiveList is zero-based by server camera number, so index camNum matches
                    // key camNum + 1 and is passed as camNum to the frame calls.
                    for (int camNum = 0; camNum < camActiveList.Count; camNum++)
                    {
                        if (camList.ContainsKey(camNum + 1))
                        {
                            if (camList[camNum + 1].IPAddress == "Analog")
                            {
                                // For cameras marked "Analog" the database flag alone decides:
                                // active gives Recording, inactive gives NoSignal.
                                camList[camNum + 1].Status = camActiveList[camNum] ? CameraStatus.Recording : CameraStatus.NoSignal;
                            }
                            else
                            {
                                bool skipCheck = false;

                                // using the local server's alarm connection allows us to get the status without a new server connection
                                lock (this.CameraList)
                                {
                                    // A known status already in CameraList, for example one set by
                                    // a video-loss alarm, is reused instead of asking the server
                                    // for a frame. Only Unknown cameras are queried, which after a
                                    // lost connection means all of them.
                                    if (this.CameraList.ContainsKey(camNum + 1) && this.CameraList[camNum + 1].Status != CameraStatus.Unknown)
                                    {
                                        skipCheck = true;
                                        camList[camNum + 1].Status = this.CameraList[camNum + 1].Status;
                                    }
                                }

                                // if we didn't have it, we need to check with the server
                                if (!skipCheck)
                                {
                                    Integral.Time.SYSTEMTIME dt = new Integral.Time.SYSTEMTIME();
                                    // Every field of the request time is taken from file time 0,
                                    // the file-time epoch.
                                    DateTime dtZero = DateTime.FromFileTimeUtc(0);
                                    dt.wYear = (UInt16)dtZero.Year;
                                    dt.wMonth = (UInt16)dtZero.Month;
                                    dt.wDay = (UInt16)dtZero.Day;
                                    dt.wHour = (UInt16)dtZero.Hour;
                                    dt.wMinute = (UInt16)dtZero.Minute;
                                    dt.wSecond = (UInt16)dtZero.Second;
                                    dt.wMilliseconds = (UInt16)dtZero.Millisecond;
                                    RemoteViewHelper.FRAMEINFO frameInfo = new RemoteViewHelper.FRAMEINFO();
                                    // Frame data is read into a fresh 0x40000-byte buffer for each
                                    // queried camera.
                                    byte[] frameData = new byte[0x40000]; // 256Kb

                                    // server can extend frame requests
                                    if ((this.ServerCaps & 0x10000000u) == 0x10000000u)
                                    {
                                        RemoteViewHelper.RV_FRAMEREQUEST frameReq = new RemoteViewHelper.RV_FRAMEREQUEST();
                                        // dwSize must hold the marshalled size of the request
                                        // structure.
                                        frameReq.dwSize = (UInt32)Marshal.SizeOf(frameReq);
                                        frameReq.dwFrameType = 6u;
                                        frameReq.dwFrameFlags = 1u;
                                        
                                        int FrameSize = RemoteViewHelper.RV_GetLiveFrameEx(this.hPollConnection, (uint)camNum, 0, ref dt, ref frameInfo, frameData, ref frameReq);
                                        // With the extended request the returned size alone
                                        // decides: 9 or more gives Recording, exactly 5 gives
                                        // NoSignal, and anything else gives Unknown.
                                        if (FrameSize >= 9)
                                        {
                                            camList[camNum + 1].Status = CameraStatus.Recording;
                                        } // end if frame is good
                                        else if (FrameSize == 5) // no camera
                                        {
                                            camList[camNum + 1].Status = CameraStatus.NoSignal;
                                        }// else unknown
                                        else
                                        {
                                            camList[camNum + 1].Status = CameraStatus.Unknown;
                                        }
                                    } // end new frame request
                                    else
                                    {
                                        int FrameSize = RemoteViewHelper.RV_GetLiveFrame(this.hPollConnection, (uint)camNum, 0, ref dt, ref frameInfo, frameData);
                                        if (FrameSize >= 9)  // frame size includes a header which is 9 bytes long
                                        {
                                            // With the plain request a full-size frame is split by
                                            // its type: 0 gives NoSignal, any other type gives
                                            // Recording.
                                            if (frameInfo.dwFrameType == 0) // Frame Type 0 is No Signal frame
                                            {
                                                camList[camNum + 1].Status = CameraStatus.NoSignal;
                                            }
                                            else
                                            {
                                                camList[camNum + 1].Status = CameraStatus.Recording;
                                            }
                                        } // end if frame is good
                                        else
                                        {
                                            camList[camNum + 1].Status = CameraStatus.Unknown;
                                        }
                                    } // end old frame request
                                } // end if we didn't have it
                            } // end if camera is an IP camera
                        } // end if it has a valid camera in that camera number
                    } // end cam loop
                } // end if can't report camera status directly
            } // end try
            catch (Exception ex)
            {
                //log the error
                HealthMonitorLogger.Write(ErrorHandler.MessageSeverity.Warning, 6015, "Error retrieving camera information from database: " + ex.Message);
            } // end catch
        }

        /// <summary>
        /// Copies the index-th block of size bytes from rawdatas into unmanaged memory and marshals
        /// it into destType. Example: index 2 with size 100 reads bytes 200–299. The temporary
        /// block is freed before the structure is returned.
        /// </summary>
        private static object RawDeserialize(byte[] rawdatas, Type destType, int index, int size)
        {
            IntPtr pObj = Marshal.AllocHGlobal(size);
            Marshal.Copy(rawdatas, ((index) * size), pObj, size);
            object obj = Marshal.PtrToStructure(pObj, destType);
            Marshal.FreeHGlobal(pObj);
            return obj;
        }

        #endregion Private Methods

        #region AlarmThread
        /// <summary>
        /// Returns 127, which sets bits 0 through 6 to request all seven event types.
        /// </summary>
        private int GetAlarmEventTypeMask()
        {
            int mask = 0;
            mask = 127; // one bit for each event type 0 to 6
            return mask;
        }

        /// <summary>
        /// Runs forever on its own background thread with its own connection, kept apart from the
        /// poll connection. It connects, registers for alarm management, and waits for one event
        /// per pass, passing each received event to HandleAlarmEvent. Any failure closes the
        /// connection, logs it, and sleeps AlarmReconnectionInterval before reconnecting.
        /// </summary>
        private void AlarmConnectionThread()
        {
            int hConnectionAlarm = 0;
            int rvResult;
            RemoteViewHelper.AMEVENT eventBuffer = new RemoteViewHelper.AMEVENT();
            Byte[] miscBuffer = new Byte[2048];

            while (true)
            {
                if (hConnectionAlarm == 0)
                {
                    uint ServerCaps, UserCaps, ServerVersion;
                    // The capabilities from this login are discarded. GetInfoFromDB relies only on
                    // those stored by the poll connection.
                    hConnectionAlarm = ConnectToServer(out ServerCaps, out UserCaps, out ServerVersion);
                    if (hConnectionAlarm != 0)
                    {
                        RemoteViewHelper.ALARMCONNECTINFO request = new RemoteViewHelper.ALARMCONNECTINFO();
                        // dwSize must hold the marshalled structure size. The four motion-input
                        // masks of -1 set every bit.
                        request.dwSize = Marshal.SizeOf(request);
                        request.dwFlags = 0;  // no more than one channel
                        request.dwKey = 0;
                        request.dwEventTypeMask = this.GetAlarmEventTypeMask();
                        request.dwMotionInputs1 = -1;
                        request.dwMotionInputs2 = -1;
                        request.dwMotionInputs3 = -1;
                        request.dwMotionInputs4 = -1;
                        rvResult = RemoteViewHelper.RV_SetAlarmManagementConnectionEx(hConnectionAlarm, ref request);
                        if (rvResult != 0)
                        {
                            RemoteViewHelper.RV_CloseConnection(hConnectionAlarm);
                            hConnectionAlarm = 0;

                            HealthMonitorLogger.Write(ErrorHandler.MessageSeverity.Error, 6017, "Error (" + rvResult + ") setting alarm connection to local VAU port 18772");
                        }
                    }
                } // end if connection to server is down

                if (hConnectionAlarm != 0)
                {
                    DateTime startTime = DateTime.Now;
                    // The same eventBuffer and miscBuffer are reused on every pass.
                    // HandleAlarmEvent gets eventBuffer as a copy, while miscBuffer is the same
                    // array.
                    rvResult = RemoteViewHelper.RV_CheckAlarmManagementConnectionEx(hConnectionAlarm, ref eventBuffer, miscBuffer, (uint)miscBuffer.Length);
                    if (rvResult == 0)
                    {
                        this.HandleAlarmEvent(eventBuffer, miscBuffer);
                    }
                    else if (rvResult == -2) // RV_ETIMEDOUT
                    {
                        // A timeout that returns in under two seconds is treated as a dropped
                        // connection. One that took longer only means no event arrived, so the
                        // loop waits again on the same connection.
                        if (DateTime.Now - startTime < TimeSpan.FromSeconds(2))
                        {
                            RemoteViewHelper.RV_CloseConnection(hConnectionAlarm);
                            hConnectionAlarm = 0;

                            HealthMonitorLogger.Write(ErrorHandler.MessageSeverity.Error, 6017, "Lost alarm connection to local VAU port 18772");
                        }
                    }
                    else
                    {
                        RemoteViewHelper.RV_CloseConnection(hConnectionAlarm);
                        hConnectionAlarm = 0;

                        HealthMonitorLogger.Write(ErrorHandler.MessageSeverity.Error, 6017, "Lost alarm connection to local VAU port 18772");
                    }
                } // end if connection to server exists

                if (hConnectionAlarm == 0)
                {
                    // The sleep happens only while disconnected. A live connection loops straight
                    // back into the next blocking check.
                    Thread.Sleep(AlarmReconnectionInterval);
                }
            } // end loop
        } // end thread

        /// <summary>
        /// Time of the last registry read of exclusions; DateTime.MinValue forces a read on the
        /// next call.
        /// </summary>
        DateTime LastExclusionCheck { get; set; }
        /// <summary>
        /// Names of EventType members switched off in the registry; null until IsHandlingType first
        /// runs.
        /// </summary>
        List<string> EventTypeExclusions { get; set; }
        /// <summary>
        /// Reports whether an event type is not excluded. Exclusions are reloaded from the registry
        /// at most every 30 seconds and matched against the type name. If the key is absent or
        /// reading throws, the previous list is kept, and the timestamp still advances, so the next
        /// attempt waits another 30 seconds.
        /// </summary>
        private bool IsHandlingType(RemoteViewHelper.EventType type)
        {
            if (this.EventTypeExclusions == null)
            {
                this.EventTypeExclusions = new List<string>();
                this.LastExclusionCheck = DateTime.MinValue;
            }

            if ((this.LastExclusionCheck == DateTime.MinValue) ||
                (DateTime.Now.Subtract(this.LastExclusionCheck).TotalSeconds >= 30))
            {
                try
                {
                    // The exclusions key is looked up under HKLM at the native path first, then
                    // under the Wow6432Node path.
                    RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Zenvito Technologies, Inc.\Health Monitor\EventTypeExclusions", false);
                    if (rk == null)
                    {
                        rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Zenvito Technologies, Inc.\Health Monitor\EventTypeExclusions", false);
                    }

                    if (rk != null)
                    {
                        using (RegistryKey localRK = rk)
                        {
                            this.EventTypeExclusions.Clear();
                            var typeNames = Enum.GetNames(typeof(RemoteViewHelper.EventType));
                            foreach (var typeName in typeNames)
                            {
                                // Each EventType member name is read as a value. A missing value
                                // defaults to "0", and any value whose text is not "0" excludes
                                // that type.
                                var r = rk.GetValue(typeName, "0");
                                if (Convert.ToString(r) != "0")
                                {
                                    this.EventTypeExclusions.Add(typeName);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Something bad happened -- but we can't really do anything about it.
                }

                this.LastExclusionCheck = DateTime.Now;
            }

            return !this.EventTypeExclusions.Contains(type.ToString());
        }

        /// <summary>
        /// Turns one alarm event into a status change and/or an AlarmEvent message. Camera numbers
        /// are shown and keyed one-based (dwCamera + 1). Excluded types are dropped. Types missing
        /// from EventType skip the exclusion check but match no case, so they produce nothing.
        /// </summary>
        private void HandleAlarmEvent(RemoteViewHelper.AMEVENT eventBuffer, byte[] miscBuffer)
        {
            bool ignoreAlarmEvent = false;
            if (Enum.IsDefined(typeof(RemoteViewHelper.EventType), eventBuffer.dwEventType))
            {
                RemoteViewHelper.EventType type = (RemoteViewHelper.EventType)eventBuffer.dwEventType;
                if (!this.IsHandlingType(type))
                {
                    ignoreAlarmEvent = true;
                }
            }

            if (!ignoreAlarmEvent)
            {
                switch (eventBuffer.dwEventType)
                {
                    case (int)RemoteViewHelper.EventType.ET_POINTALARM:
                        {
                            // For point, motion, serial-port, soft and digital-point events, only
                            // the active edge is reported; inactive events return silently.
                            if (eventBuffer.bActive == 0)
                                return;
                            FireAlarmEvent("Trigger alarm, point: " + (eventBuffer.dwTrigger + 1) + ", ID: " + eventBuffer.dwMisc);
                        } break;
                    case (int)RemoteViewHelper.EventType.ET_MOTIONALARM:
                        {
                            if (eventBuffer.bActive == 0)
                                return;
                            // The event-specific structure is marshalled from the start of
                            // miscBuffer.
                            RemoteViewHelper.AMEVENTEX_MOTIONDATA motionData = (RemoteViewHelper.AMEVENTEX_MOTIONDATA)RawDeserialize(miscBuffer, typeof(RemoteViewHelper.AMEVENTEX_MOTIONDATA), 0, Marshal.SizeOf(typeof(RemoteViewHelper.AMEVENTEX_MOTIONDATA)));
                            String cameraName = System.Text.Encoding.Unicode.GetString(motionData.CameraName).Trim(new char[1]);
                            FireAlarmEvent("Motion alarm, camera: " + (eventBuffer.dwCamera + 1) + " (" + cameraName + ")");
                        } break;
                    case (int)RemoteViewHelper.EventType.ET_VIDEOINPUTLOSS:
                        {
                            // Video loss updates status both ways. Active loss sets SceneLoss when
                            // bVideoLoss is 0 and NoSignal otherwise, and the inactive edge sets
                            // Recording; a message is sent only on the active edge. GetInfoFromDB
                            // later reuses these statuses instead of polling frames.
                            if (eventBuffer.bActive != 0)
                            {
                                RemoteViewHelper.AMEVENTEX_VIDEOLOSSDATA videoLossInput = (RemoteViewHelper.AMEVENTEX_VIDEOLOSSDATA)RawDeserialize(miscBuffer, typeof(RemoteViewHelper.AMEVENTEX_VIDEOLOSSDATA), 0, Marshal.SizeOf(typeof(RemoteViewHelper.AMEVENTEX_VIDEOLOSSDATA)));
                                lock (this.CameraList)
                                {
                                    if (this.CameraList.ContainsKey((int)eventBuffer.dwCamera + 1))
                                    {
                                        if (videoLossInput.bVideoLoss == 0)
                                            this.CameraList[(int)eventBuffer.dwCamera + 1].Status = CameraStatus.SceneLoss;
                                        else
                                            this.CameraList[(int)eventBuffer.dwCamera + 1].Status = CameraStatus.NoSignal;
                                    }
                                }
                                String cameraName = System.Text.Encoding.Unicode.GetString(videoLossInput.CameraName).Trim(new char[1]);
                                if (videoLossInput.bVideoLoss == 0)
                                    FireAlarmEvent("Video loss alarm (scene loss), camera: " + (eventBuffer.dwCamera + 1) + " (" + cameraName + ")");
                                else
                                    FireAlarmEvent("Video loss alarm (no signal), camera: " + (eventBuffer.dwCamera + 1) + " (" + cameraName + ")");
                            }
                            else
                            {
                                lock (this.CameraList)
                                {
                                    if (this.CameraList.ContainsKey((int)eventBuffer.dwCamera + 1))
                                    {
                                        this.CameraList[(int)eventBuffer.dwCamera + 1].Status = CameraStatus.Recording;
                                    }
                                }
                            }
                        } break;
                    case (int)RemoteViewHelper.EventType.ET_COMPORTALARM:
                        {
                            if (eventBuffer.bActive == 0)
                                return;
                            // The whole 2048-byte buffer is decoded as UTF-16 with NUL characters
                            // trimmed from both ends.
                            string strData = Encoding.Unicode.GetString(miscBuffer).Trim(new char[1]);
                            FireAlarmEvent("Serial port alarm, ID: " + eventBuffer.dwMisc + ", data: \"" + strData + "\"");
                        } break;
                    case (int)RemoteViewHelper.EventType.ET_SOFTALARM:
                        {
                            if (eventBuffer.bActive == 0)
                                return;
                            RemoteViewHelper.AMEVENTEX_SOFTALARMDATA alarmData = (RemoteViewHelper.AMEVENTEX_SOFTALARMDATA)RawDeserialize(miscBuffer, typeof(RemoteViewHelper.AMEVENTEX_SOFTALARMDATA), 0, Marshal.SizeOf(typeof(RemoteViewHelper.AMEVENTEX_SOFTALARMDATA)));
                            String cameraName = System.Text.Encoding.Unicode.GetString(alarmData.CameraName).Trim(new char[1]);
                            String alarmName = System.Text.Encoding.Unicode.GetString(alarmData.AlarmName).Trim(new char[1]);
                            FireAlarmEvent("Soft alarm (" + alarmName + "), camera: " + (eventBuffer.dwCamera + 1) + " (" + cameraName + ")");
                        } break;
                    // Digital point events produce no message in either state.
                    case (int)RemoteViewHelper.EventType.ET_DIGITALPOINT:
                        {
                            if (eventBuffer.bActive == 0)
                                return;
                        } break;
                }
            }
        }

        /// <summary>
        /// Handlers run synchronously on the calling thread, which here is the alarm thread, so a
        /// slow handler delays the next alarm check.
        /// </summary>
        private void FireAlarmEvent(string Message)
        {
            if (AlarmEvent != null)
            {
                AlarmEvent(Message);
            }
        }
        #endregion AlarmThread
	}
}
