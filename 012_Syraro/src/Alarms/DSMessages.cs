/*
 * Polls each connected recorder system's database on a background thread for uncleared zone alarms
 * and unacknowledged error-log messages, and raises DsErrorEvent with one alarm list item for each
 * event id not seen before. Per-address DSConnection entries in _connMap hold the SQL connection,
 * the ids already raised (Guids) and zone camera info. The poll thread and the alarm page's clear
 * button share these entries under three locks. On a clear, DsErrorAcknowledged finds the owning
 * entry by event id, writes the clearance back to the database and forgets the id. Polling begins
 * with StartGettingDSErrorMessages, and StopGettingDSErrorMessages (also run by Dispose) ends the
 * thread, closes connections and empties the map.
 */
namespace Syraro.Alarms
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;

    using ObraNia.Sources;
    using Integral.Common.Net;
    using Integral.Common.Persistence;

    using Syraro.Properties;

    /// <summary>
    /// Construction hooks into App.IntegralApplication.MainPage, so an instance can only be built
    /// once that page exists; the poll thread is created here but runs only after
    /// StartGettingDSErrorMessages.
    /// </summary>
    public class DSMessages : IDisposable
    {
        /// <summary>
        /// Handlers are called from the poll thread, not the UI thread, so anything touching WPF
        /// controls has to be marshalled through a dispatcher.
        /// </summary>
        public delegate void DSErrorHandler(AlarmListItem alarmItem);

        /// <summary>
        /// The unacknowledge interval.
        /// </summary>
        private const int UNACKNOWLEDGE_INTERVAL = 30;

        /// <summary>
        /// Formatted with the DNS-resolved system address and followed by the EventArchive2
        /// EventId, e.g. address A and event 42 give "ZoneAlarm:A:42"; AcknowledgeDsZoneMessage
        /// strips this prefix to get the number back.
        /// </summary>
        private const string ZONE_EVENT_ID_PREFIX = "ZoneAlarm:{0}:";
        /// <summary>
        /// Same scheme for error-log messages, e.g. address A and ErrorLogId 9 give
        /// "DSMessages:A:9"; the numeric id is also kept as the Guids value, so acknowledgement
        /// doesn't parse it out of the text.
        /// </summary>
        private const string DS_EVENT_ID_PREFIX = "DSMessages:{0}:";

        /// <summary>
        /// Guards adding, removing and enumerating _connMap entries; FindDsConnectionByErrorGuid
        /// takes it before _connGuidLock.
        /// </summary>
        private readonly object _connMapLock = new object();
        /// <summary>
        /// Guards the ZoneInfo dictionary of each DSConnection.
        /// </summary>
        private readonly object _connZoneLock = new object();
        /// <summary>
        /// Guards the Guids dictionary of each DSConnection, which maps raised event ids to their
        /// ErrorLogId (0 for zone alarms).
        /// </summary>
        private readonly object _connGuidLock = new object();

        /// <summary>
        /// Raised once for each event id the first time a poll sees it.
        /// </summary>
        public event DSErrorHandler DsErrorEvent;

        private Thread _thread;
        /// <summary>
        /// Set by StopGettingDSErrorMessages and checked by the worker loop and the pause loop;
        /// reset to false at the end of the stop so a later start isn't cancelled at once.
        /// </summary>
        private bool _cancelThread;
        /// <summary>
        /// Keyed by system.IpAddress exactly as given, while event ids embed the DNS-resolved
        /// address, so the two can differ for a host name.
        /// </summary>
        private Dictionary<string, DSConnection> _connMap;
        /// <summary>
        /// Cuts the pause between passes short; PauseThreadExecution clears it whenever it returns.
        /// </summary>
        private bool _forceRequery;

        public DSMessages()
        {
            this._connMap = new Dictionary<string, DSConnection>();
            // A background thread doesn't keep the process alive, so shutting down without a stop
            // doesn't hang.
            this._thread = new Thread(this.StartBackgroundWorker);
            this._thread.Name = "DSMessages";
            this._thread.IsBackground = true;
            this._cancelThread = false;
            this._forceRequery = false;
            this.Init();
        }

        /// <summary>
        /// If the main page has already loaded, the handler runs now; otherwise it waits for the
        /// Loaded event.
        /// </summary>
        private void Init()
        {
            if (App.IntegralApplication.MainPage.IsLoaded) { this.MainPage_Loaded(null, null); }
            else { App.IntegralApplication.MainPage.Loaded += this.MainPage_Loaded; }
        }

        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Unhooking first means the clear-button subscription below is made once even if
            // Loaded fires again; when called directly from Init the removal is a harmless no-op.
            App.IntegralApplication.MainPage.Loaded -= this.MainPage_Loaded;
            App.IntegralApplication.AlarmPage.ClearButtonClicked += this.DsErrorAcknowledged;
        }

        public void StartGettingDSErrorMessages()
        {
            // A second start while the poll thread is running does nothing.
            if (this._thread.IsAlive) { return; }

            // A thread that has ended or been aborted by a stop cannot be started again, so a
            // start after a stop polls on a new one.
            if ((this._thread.ThreadState & System.Threading.ThreadState.Unstarted) == 0)
            {
                this._thread = new Thread(this.StartBackgroundWorker);
                this._thread.Name = "DSMessages";
                this._thread.IsBackground = true;
            }

            this._thread.Start();
        }

        public DSConnection GetDSConnectionByEventId(string eventId)
        {
            // Returns null when no connection has recorded this event id.
            return this.FindDsConnectionByErrorGuid(eventId);
        }

        public void ForceRequery()
        {
            // The pause loop reads this flag once per second, so the next pass starts within about
            // a second.
            this._forceRequery = true;
        }

        /// <summary>
        /// Drops the connection of every system from the cache's DS list, along with the event ids
        /// recorded on it, then starts a new pass at once if anything was dropped.
        /// </summary>
        public void ForceRepost()
        {
            var shouldForceRequery = false;

            // The worker iterates a copy so it doesn't hold the shared cache collection during the
            // loop.
            var systems = IntegralApplication.CreateThreadSafeCopy(LocalCache.Instance.Systems)
                .DSOnly(true);

            foreach (var system in systems)
            {
                this.RemoveConnection(system.IpAddress);
                shouldForceRequery = true;
            }

            if (shouldForceRequery)
            {
                this.ForceRequery();
            }
        }

        /// <summary>
        /// Asks the worker to end, waits up to ten seconds in 20 ms steps so a pass blocked in a
        /// database call can finish, aborts it if it is still running, then closes every SQL
        /// connection and empties the map.
        /// </summary>
        public void StopGettingDSErrorMessages()
        {
            if (this._thread.IsAlive) { this._cancelThread = true; }
            var timeoutTime = DateTime.Now.AddSeconds(10);

            // this should kind of dance around any blocking db calls
            while (this._thread.IsAlive && DateTime.Now <= timeoutTime)
            {
                Thread.Sleep(20);
            }

            // Only reached when the thread ignored the cancel flag past the deadline, typically
            // while blocked in a query.
            if (this._thread.IsAlive) { this._thread.Abort(); }

            try
            {
                // An exception from one Close ends this loop and is only traced; the map is still
                // cleared below.
                lock (this._connMapLock)
                {
                    foreach (string ip in this._connMap.Keys)
                    {
                        if (this._connMap[ip].SqlConnection != null) { this._connMap[ip].SqlConnection.Close(); }
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("Exception in DSMessages thread at StopGettingDSErrorMessages() [" + e.Message + "]");
            }

            lock (this._connMapLock)
            {
                this._connMap.Clear();
            }

            // Without this reset a restarted worker would see the old cancel request and exit at
            // once.
            this._cancelThread = false;
        }

        /// <summary>
        /// Each pass copies the DS systems, drops entries for disconnected ones, skips those
        /// ShouldContinueChecking rejects, polls the rest, and on zone-check passes also looks for
        /// motion and analytics zones; then it pauses.
        /// </summary>
        private void StartBackgroundWorker()
        {
            // MinValue makes the first pass a zone-check pass.
            DateTime lastTime = DateTime.MinValue;

            while (!this._cancelThread)
            {
                try
                {
                    var motion = false;
                    var analytics = false;

                    // Example: last zone check at 10:00:00, now 10:00:31, 31 ≥ 30 gives true.
                    // Since the pause itself lasts up to 30 seconds, an unforced pass usually
                    // qualifies, while a pass started early by ForceRequery usually doesn't.
                    bool checkingZones = lastTime == DateTime.MinValue || DateTime.Now.Subtract(lastTime).TotalSeconds >= UNACKNOWLEDGE_INTERVAL;

                    var systems = IntegralApplication.CreateThreadSafeCopy(LocalCache.Instance.Systems)
                        .DSOnly();

                    foreach (var system in systems)
                    {
                        if (!system.IsConnected)
                        {
                            // Lets a disconnected system's entry be rebuilt by ConnectToSystem
                            // when it reconnects.
                            CheckRemoveConnection(system);
                            continue;
                        }

                        if (!ShouldContinueChecking(system))
                        {
                            continue;
                        }

                        this.CheckForNewMessages(system);

                        if (this._cancelThread)
                        {
                            break;
                        }

                        if (!checkingZones)
                        {
                            continue;
                        }

                        // Once any system reports a zone of a type, later systems in this pass
                        // aren't queried for that type.
                        if (!motion) motion = CheckZones(system, RecorderEventType.Motion);
                        if (!analytics) analytics = CheckZones(system, RecorderEventType.Analytics);
                    }


                    // The flags change only on zone-check passes; a pass cut short by a cancel
                    // still publishes whatever it found before the break.
                    if (checkingZones)
                    {
                        this.HasMotionZones = motion;
                        this.HasAnalyticZones = analytics;

                        lastTime = DateTime.Now;
                    }
                }
                catch (Exception e)
                {
                    // A failure ends only the current pass; the loop pauses and tries again.
                    System.Diagnostics.Trace.WriteLine("Exception in DSMessages thread at StartBackgroundWorker() [" + e.Message + "]");
                }

                this.PauseThreadExecution();
            }
        }
        #region Connection
        /// <summary>
        /// Removes the connection from the 'connection map' if the connection is not valid.   this update is necessary because during
        /// the bootup process the ip may be index 127.0.0.1 which refers to the local ip.  but we don't know who is who until
        /// after the login process, so the connection state of the server gets correctly updated later but the _connMap contains
        /// a connection that connects incorrectly to the new system. 
        /// </summary>
        /// <param name="system">current session</param>
        private void CheckRemoveConnection(IIntegralSystem system)
        {
            // Removes the entry only when the disconnected system's name equals the name cached on
            // it; no entry, or an entry with no cached system, is left alone. RemoveConnection
            // takes this lock again, which Monitor allows on the same thread.
            lock (this._connMapLock)
            {
                var ip = system.IpAddress;

                if (!this._connMap.ContainsKey(ip))
                {
                    return;
                }

                var conn = this._connMap[ip];

                var cacheSystem = conn.IntegralSystem;
                if (cacheSystem == null)
                {
                    return;
                }

                if (system.Name == cacheSystem.Name)
                {
                    RemoveConnection(ip);
                }
            }
        }
        #endregion Connection
        /// <summary>
        /// Static gate used by the worker before polling a system; all four checks below must pass,
        /// and the last decides between zone alarms and error messages.
        /// </summary>
        public static bool ShouldContinueChecking(IIntegralSystem system)
        {
            var dvrSys = system.DvrSystem;

            // Local MDVR/MIAS not in use?  DVR not logged in?  no point in pummeling localhost...
            if (dvrSys == null)
            {
                return false;
            }

            // Not sure, looks like if jpeg export is running we don't want to check for new messages
            if (LocalCache.Instance.AlarmPopup.JPEGExportEnabled)
            {
                return false;
            }

            // Client rights don't allow access to Alarms Page, no point to get alarms...
            if (!dvrSys.UserRights.HasRight(dvrSys, UserRightList.AlarmActivity))
            {
                return false;
            }

            // Need either Zone or DSErr logs.   check settings.  
            if (LocalCache.Instance.AlarmPopup.ShowZoneAlarms)
            {
                return true;
            }

            // With zone alarms off, this holds only if error alarms are on and the user may see at
            // least one message level, the same condition under which GetErrorMessagesCommand
            // returns a command rather than null.
            return LocalCache.Instance.AlarmPopup.ShowDsErrorAlarms &&
                   (dvrSys.UserRights.HasRight(dvrSys, UserRightList.CriticalMessage) ||
                    dvrSys.UserRights.HasRight(dvrSys, UserRightList.WarningMessage) ||
                    dvrSys.UserRights.HasRight(dvrSys, UserRightList.InformationalMessage));
        }

        /// <summary>
        /// Runs when the alarm page's clear button fires. Items whose id no connection knows are
        /// ignored; otherwise the database is updated unless the item is already cleared, and the
        /// id is forgotten either way, so an uncleared row would be raised again as new on the next
        /// poll.
        /// </summary>
        public void DsErrorAcknowledged(AlarmListItem item)
        {
            var connection = this.FindDsConnectionByErrorGuid(item.EventID);

            if (connection == null) { return; }

            // Other AlarmListItem kinds only have their id forgotten below.
            if (item is ZoneAlarmItem)
            {
                if (!item.AlreadyCleared)
                {
                    this.AcknowledgeDsZoneMessage(item as ZoneAlarmItem, connection);
                }
            }
            else if (item is DSErrorAlarmitem)
            {
                if (!item.AlreadyCleared)
                {
                    this.AcknowledgeDsErrorMessage(item as DSErrorAlarmitem, connection);
                }
            }

            lock (this._connGuidLock)
            {
                connection.Guids.Remove(item.EventID);
            }

            lock (this._connZoneLock)
            {
                connection.ZoneInfo.Remove(item.EventID);
            }
        }

        /// <summary>
        /// Needs the AlarmClearer right on the item's DVR system. Marks the EventArchive2 row
        /// cleared with the current UTC time and the SQL login, and when the item has a note also
        /// appends it to the stored description.
        /// </summary>
        private void AcknowledgeDsZoneMessage(ZoneAlarmItem zoneAlarmItem, DSConnection connection)
        {
            try
            {
                if (zoneAlarmItem == null) return;

                var dvr = connection.IntegralSystem.DvrSystem;
                if (dvr == null || !dvr.UserRights.HasRight(dvr, UserRightList.AlarmClearer)) return;

                SqlConnection dbConn = this.ConnectToSystem(connection.IntegralSystem);
                if (dbConn == null) throw new Exception("Attempted to connect to system " + connection.IntegralSystem.IpAddress + " but failed HARD");
                if (dbConn.State != System.Data.ConnectionState.Open) return;

                // ISNULL turns a NULL description into an empty one before the space and note are
                // added, so "" + " " + "door open" trims to "door open".
                var clearText = "EventDescription = LTRIM(RTRIM(((SELECT ISNULL(EventDescription, '') FROM EventArchive2 \r\n                                    WHERE EventId = @EventId) + ' ' + @Note)))";


                // {0} becomes the comma and {1} the description clause when a note exists; both
                // are empty otherwise.
                String sql =
                    "UPDATE\tEventArchive2\r\n                        SET \tEventCleared = GETUTCDATE(),\r\n\t\t                        ClearanceUser = SYSTEM_USER{0}\r\n                                {1}\r\n                        WHERE\tEventId = @EventId";

                if (zoneAlarmItem.NoteExists)
                {
                    sql = string.Format(sql, ",", clearText);
                }
                else
                    sql = string.Format(sql, string.Empty, string.Empty);

                SqlCommand dbComm = dbConn.CreateCommand();
                dbComm.CommandType = CommandType.Text;
                dbComm.CommandText = sql;

                // The prefix removed here must match the one used to build the id, so it is made
                // from the same address as in CheckZoneAlarms: the system's address, DNS-resolved
                // when it resolves. Otherwise the rest is not numeric and Convert.ToInt32 throws.
                var resolvedIpAddress = NetworkUtility.DnsResolve(connection.IntegralSystem.IpAddress);
                // Example: id "ZoneAlarm:A:42" with prefix "ZoneAlarm:A:" leaves "42".
                string eventId = zoneAlarmItem.EventID.Replace(GetFormattedZoneEventIdPrefix(resolvedIpAddress != null ? resolvedIpAddress.ToString() : connection.IntegralSystem.IpAddress), string.Empty);

                // A remainder that isn't a number makes Convert.ToInt32 throw; the catch below
                // traces it and nothing is written.
                dbComm.Parameters.Add("EventId", SqlDbType.Int).Value = Convert.ToInt32(eventId);

                if (zoneAlarmItem.NoteExists)
                {
                    dbComm.Parameters.Add("Note", SqlDbType.VarChar).Value = zoneAlarmItem.Note ?? string.Empty;
                }

                dbComm.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Trace.WriteLine("Exception in DSMessages thread at AcknowledgeDsZoneMessage() [" + e.Message + "]  connection: " + connection.Connection.ServerIP);
            }
        }

        /// <summary>
        /// Linear scan over every connection and its recorded ids; returns the first connection
        /// holding the id, or null.
        /// </summary>
        private DSConnection FindDsConnectionByErrorGuid(string guid)
        {
            lock (this._connMapLock)
            {
                lock (this._connGuidLock)
                {
                    return this._connMap.Values
                        .FirstOrDefault(con => con.Guids.Keys.Any(key => key == guid));
                }
            }
        }

        /// <summary>
        /// A missing address is a no-op; the entry is removed and its connection wrapper disposed,
        /// and any exception is traced rather than thrown.
        /// </summary>
        private void RemoveConnection(string ipAddress)
        {
            try
            {
                DSConnection con;
                if (!this._connMap.TryGetValue(ipAddress, out con))
                {
                    return;
                }

                lock (this._connMapLock)
                {
                    this._connMap.Remove(ipAddress);
                    con.Connection.Dispose();
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("Exception in DSMessages thread at RemoveConnection() [" + e.Message + "]   at ip address: " + ipAddress);
            }
        }

        /// <summary>
        /// Sleeps in one-second steps, up to UNACKNOWLEDGE_INTERVAL of them, leaving early on
        /// cancel or ForceRequery. A ForceRequery made during a pass makes this return at once, so
        /// the next pass follows immediately.
        /// </summary>
        private void PauseThreadExecution()
        {
            int seconds = 0;
            while (seconds != UNACKNOWLEDGE_INTERVAL && !this._cancelThread && !this._forceRequery)
            {
                Thread.Sleep(1000);
                seconds++;
            }

            this._forceRequery = false;
        }

        /// <summary>
        /// Returns true if at least one active zone assignment has a motion (or analytics)
        /// configuration; SELECT TOP 1 1 means any single row is enough. Disconnected systems,
        /// unknown event types, missing connections and errors all give false.
        /// </summary>
        private bool CheckZones(IIntegralSystem system, RecorderEventType eventType)
        {
            try
            {
                if (!system.IsConnected) { return false; }

                SqlConnection dbConn = this.ConnectToSystem(system);
                if (dbConn == null) { return false; }

                SqlCommand command;

                switch (eventType)
                {
                    case RecorderEventType.Analytics:
                        if (!IntegralApplication.CheckDBVersion(system.DvrSystem, "7.3.0.0")) { return false; }
                        command = new SqlCommand(@"
                                SELECT TOP 1 1
                                FROM ZoneVideoAnalyticsConfig a INNER JOIN
                                ZoneAssignment b ON a.ZoneId = b.ZoneId
                                WHERE b.Active = 1", dbConn);
                        break;
                    case RecorderEventType.Motion:
                        command = new SqlCommand(@"
                        SELECT TOP 1 1
                        FROM ZoneVideoMotionConfig a INNER JOIN
                        ZoneAssignment b ON a.ZoneId = b.ZoneId
                        WHERE b.Active = 1", dbConn);
                        break;
                    default:
                        return false;
                }

                using (var reader = command.ExecuteReader())
                {
                    if (reader != null && reader.Read())
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("Exception in DSMessages thread at CheckZones() [" + e.Message + "] system: [" + system.IpAddress + "] user: [" + system.Username + "] ");
            }

            return false;
        }

        /// <summary>
        /// Reads up to 500 uncleared EventArchive2 rows, newest StartDisplayTime first, left-joined
        /// to their zone. Each row becomes a ZoneAlarmItem; ids not yet recorded are added to Guids
        /// and ZoneInfo and raised, while recorded ones are skipped apart from the restoration
        /// update.
        /// </summary>
        private void CheckZoneAlarms(IIntegralSystem system)
        {
            try
            {
                SqlConnection dbConn = this.ConnectToSystem(system);

                if (dbConn == null)
                {
                    throw new Exception("Attempted to connect to system " + system.IpAddress + " but failed");
                }

                var dsSystem = system.DvrSystem;

                if (dsSystem == null) { return; }

                IRecorder recorder = null;

                // Items take the first recorder as their Source, so a system with no recorders
                // produces no zone alarms.
                if (dsSystem.Recorders.Count > 0) { recorder = dsSystem.Recorders[0]; }

                if (recorder == null) { return; }

                var sql = @"
                    SELECT  TOP 500 ea.EventId, ea.EventTypeId, ea.EventTime, ea.ResetTime, ea.StartDisplayTime, ea.EndDisplayTime,
                            ea.ClearanceUser, ea.EventDescription, ea.IntegralNote, za.ZoneId, za.ZoneName, za.Description AS ZoneDescription,
                            za.ReportRestoration
                    FROM    EventArchive2 ea LEFT JOIN 
                            ZoneAssignment za ON ea.ZoneId = za.ZoneId
                    WHERE   EventCleared is NULL ORDER BY StartDisplayTime DESC";

                using (DataTable data = DatabaseHelper.GetDataTable(sql, dbConn))
                {
                    // Load zone alarms and messages from System
                    foreach (DataRow row in data.Rows)
                    {
                        var alarmListItem = new ZoneAlarmItem();

                        // The LEFT JOIN gives NULL zone columns for a row whose zone is gone;
                        // DBNull prints as empty, so the name is just "Zone:".
                        alarmListItem.AlarmName = "Zone: " + row["ZoneName"].ToString().Trim();
                        alarmListItem.CameraName = "No Camera";
                        alarmListItem.Description = row["EventDescription"].ToString().Trim();
                        alarmListItem.StartTime = DateTime.Parse(row["StartDisplayTime"].ToString());
                        alarmListItem.OriginalEndTime = DateTime.Parse(row["EndDisplayTime"].ToString());
                        alarmListItem.EndTime = alarmListItem.OriginalEndTime;
                        alarmListItem.EventType = row["EventTypeId"].ToString();
                        alarmListItem.FrameCount = "0";
                        alarmListItem.AllowClear = true;
                        // A bit column prints as "True" or "False"; NULL prints as empty and
                        // counts as false.
                        alarmListItem.ReportRestoration = row["ReportRestoration"].ToString() == bool.TrueString;

                        String ipAddress = system.IpAddress;
                        IPAddress resolvedIPAddress = NetworkUtility.DnsResolve(ipAddress);

                        if (resolvedIPAddress != null)
                        {
                            ipAddress = resolvedIPAddress.ToString();
                        }

                        // Example: system address resolving to A and EventId 42 give
                        // "ZoneAlarm:A:42"; an address that doesn't resolve is used as given.
                        alarmListItem.EventID = GetFormattedZoneEventId(ipAddress, row["EventId"].ToString());

                        // The entry exists here because ConnectToSystem returns non-null only
                        // after the address is in _connMap.
                        var alarmExists = this._connMap[system.IpAddress].Guids.ContainsKey(alarmListItem.EventID);

                        Func<AlarmListItem, bool> matchesEvent;

                        // For an already-raised restoration alarm, the item in the alarm list is
                        // replaced on the UI thread when it still has no EndTime and the database
                        // now holds a later end time. A new restoration alarm starts with EndTime
                        // null, which is what that check looks for.
                        if (alarmListItem.ReportRestoration)
                        {
                            if (alarmExists)
                            {
                                matchesEvent = (zoneItem) => zoneItem.EventID == alarmListItem.EventID;
                                var matchingEvents = App.IntegralApplication.AlarmList.Where(matchesEvent);
                                var matchingEvent = matchingEvents.FirstOrDefault() as ZoneAlarmItem;

                                if (matchingEvent != null && matchingEvent.EndTime == null && matchingEvent.OriginalEndTime < alarmListItem.OriginalEndTime)
                                {
                                    // BeginInvoke queues the update on the main page's dispatcher
                                    // instead of changing the list from the poll thread.
                                    App.IntegralApplication.MainPage.Dispatcher.BeginInvoke(
                                        new Action(() => App.IntegralApplication.AlarmList.AddModifyAlarmItem(alarmListItem)));
                                }
                            }
                            else
                            {
                                alarmListItem.EndTime = null;
                            }
                        }

                        // A description that is a single control character counts as empty.
                        if (alarmListItem.Description.Length == 1 && Char.IsControl(alarmListItem.Description[0]))
                        {
                            alarmListItem.Description = String.Empty;
                        }

                        // Fallback order: event description, then the zone's description, then a
                        // resource text when the row still has a zone. Example: an empty event
                        // text in a zone described "Rear door" gives "Rear door".
                        if (String.IsNullOrEmpty(alarmListItem.Description))
                        {
                            alarmListItem.Description = Convert.ToString(row["ZoneDescription"]);
                        }

                        alarmListItem.Description = alarmListItem.Description.Trim();

                        if (String.IsNullOrEmpty(alarmListItem.Description) && row["ZoneId"] != DBNull.Value)
                        {
                            alarmListItem.Description = Resources.DsMessages_ZoneAlarm;
                        }

                        // For the "Soft Alarms" zone, compared case-insensitively, the camera name
                        // is the description up to the first " :", e.g. "Lobby : input 3" gives
                        // "Lobby". Cameras assigned to the zone replace this below.
                        if (string.Compare(row["ZoneName"].ToString(), "Soft Alarms", true) == 0)
                        {
                            int tmpIndex = alarmListItem.Description.IndexOf(" :");

                            if (tmpIndex >= 0)
                            {
                                alarmListItem.CameraName = alarmListItem.Description.Substring(0, tmpIndex);
                            }
                        }

                        // A row whose zone is gone has a NULL ZoneId and so no associated cameras.
                        var associatedCameras = row["ZoneId"] == DBNull.Value
                            ? new List<ICamera>()
                            : GetAssociatedCameras(system, Convert.ToInt32(row["ZoneId"].ToString()));

                        // Assigned cameras are joined with ", ", e.g. "Cam1, Cam2".
                        if (associatedCameras.Count > 0)
                        {
                            alarmListItem.CameraName = "";

                            for (int i = 0; i < associatedCameras.Count; i++)
                            {
                                alarmListItem.CameraName += associatedCameras[i].Name;

                                if (i != associatedCameras.Count - 1) alarmListItem.CameraName += ", ";
                            }
                        }

                        alarmListItem.Source = recorder;

                        // Zone ids are recorded with the value 0; only unseen ids reach the event
                        // below.
                        if (!alarmExists)
                        {
                            lock (_connGuidLock) { this._connMap[system.IpAddress].Guids.Add(alarmListItem.EventID, 0); }
                            lock (_connZoneLock) { this._connMap[system.IpAddress].ZoneInfo.Add(alarmListItem.EventID, new ZoneInfo(associatedCameras)); }
                            // The cached system is what acknowledgement and CheckRemoveConnection
                            // read later.
                            this._connMap[system.IpAddress].IntegralSystem = system;
                        }
                        else
                        {
                            continue;
                        }

                        this.OnDSErrorEvent(alarmListItem);
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("Exception in DSMessages thread at CheckZoneAlarms() [" + e.Message + "] system: [" + system.IpAddress + "] user: [" + system.Username + "] ");
            }
        }
        #region Event ID
        /// <summary>
        /// Gets the formatted zone event identifier prefix.
        /// </summary>
        /// <param name="ipAddress">The ip address.</param>
        /// <returns>The formatted zone event identifier prefix.</returns>
        public static string GetFormattedZoneEventIdPrefix(string ipAddress)
        {
            // The prefix is the full id with an empty EventId, e.g. "ZoneAlarm:A:".
            return GetFormattedZoneEventId(ipAddress, string.Empty);
        }

        /// <summary>
        /// Gets the formatted zone event identifier.
        /// </summary>
        /// <param name="ipAddress">The ip address.</param>
        /// <param name="errorLogId">The error log id.</param>
        /// <returns>The formatted zone event identifier.</returns>
        public static string GetFormattedZoneEventId(string ipAddress, string errorLogId)
        {
            // The address fills the {0} slot of the template.
            var prefix = string.Format(ZONE_EVENT_ID_PREFIX, ipAddress);
            return prefix + errorLogId;
        }

        /// <summary>
        /// Gets the formatted ds event identifier prefix.
        /// </summary>
        /// <param name="ipAddress">The ip address.</param>
        /// <returns>The formatted ds event identifier prefix.</returns>
        public static string GetFormattedDsEventIdPrefix(string ipAddress)
        {
            // The prefix is the full id with an empty ErrorLogId, e.g. "DSMessages:A:".
            return GetFormattedDsEventId(ipAddress, string.Empty);
        }

        /// <summary>
        /// Gets the formatted ds event identifier.
        /// </summary>
        /// <param name="ipAddress">The ip address.</param>
        /// <param name="errorLogId">The error log id.</param>
        /// <returns>The formatted ds event identifier.</returns>
        public static string GetFormattedDsEventId(string ipAddress, string errorLogId)
        {
            // The address fills the {0} slot of the template.
            var prefix = string.Format(DS_EVENT_ID_PREFIX, ipAddress);
            return prefix + errorLogId;
        }
        #endregion Event ID
        /// <summary>
        /// Maps each CameraId assigned to the zone through the DVR system's GetCameraByNumber,
        /// skipping ids it doesn't know. A closed connection gives an empty list, and on an
        /// exception the cameras found so far are returned.
        /// </summary>
        private List<ICamera> GetAssociatedCameras(IIntegralSystem system, int zoneId)
        {
            List<ICamera> cameras = new List<ICamera>();

            try
            {
                SqlConnection dbConn = this.ConnectToSystem(system);

                if (dbConn == null) { throw new Exception("Attempted to connect to system " + system.IpAddress + " but failed HARD"); }

                if (dbConn.State != System.Data.ConnectionState.Open) { return cameras; }

                SqlCommand command = new SqlCommand(@"
                    SELECT  ca.CameraId
                    FROM    CameraAssignment ca, ZoneAssignment za INNER JOIN ZoneCameraAssignment zca ON za.ZoneId = zca.ZoneId
                    WHERE	ca.CameraId = zca.CameraId AND za.ZoneId = @ZoneId", dbConn);
                command.Parameters.Add("ZoneId", SqlDbType.Int).Value = zoneId;

                SqlDataReader data = command.ExecuteReader();

                using (data)
                {
                    while (data != null && data.Read())
                    {
                        var cameraId = Convert.ToInt32(data["CameraId"].ToString());

                        var cam = system.DvrSystem.GetCameraByNumber(cameraId);

                        if (cam != null) { cameras.Add(cam); }
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("Exception in DSMessages thread at GetAssociatedCameras() [" + e.Message + "] system: [" + system.IpAddress + "] user: [" + system.Username + "] ");
            }

            return cameras;
        }

        /// <summary>
        /// Either or both checks run per system, zone alarms first, as the alarm popup settings
        /// allow.
        /// </summary>
        private void CheckForNewMessages(IIntegralSystem system)
        {
            if (LocalCache.Instance.AlarmPopup.ShowZoneAlarms)
            {
                this.CheckZoneAlarms(system);
            }

            if (LocalCache.Instance.AlarmPopup.ShowDsErrorAlarms)
            {
                this.CheckDsAlarms(system);
            }
        }

        /// <summary>
        /// Runs sp_GetUnAckErrorMessages and turns each row into a DSErrorAlarmitem. New
        /// ErrorLogIds are recorded in Guids and ZoneInfo and raised, while rows already recorded
        /// are not raised again.
        /// </summary>
        private void CheckDsAlarms(IIntegralSystem system)
        {
            if (system == null) { return; }

            try
            {
                SqlConnection dbConn = this.ConnectToSystem(system);

                if (dbConn == null) { throw new Exception("Attempted to connect to system " + system.IpAddress + " but failed HARD"); }

                var dvr = system.DvrSystem;

                // Null when there is no DVR system or the user holds none of the three message
                // rights; then nothing is read.
                SqlCommand command = GetErrorMessagesCommand(dvr, dbConn);

                if (command == null || dbConn.State != System.Data.ConnectionState.Open) { return; }

                // Load DS error alarms and messages from System
                using (DataTable dbSysMessages = DatabaseHelper.GetDataTable(command))
                {
                    foreach (DataRow row in dbSysMessages.Rows)
                    {
                        var alarmItem = new DSErrorAlarmitem();

                        alarmItem.AlarmName = string.Empty;
                        alarmItem.CameraName = string.Empty;
                        alarmItem.Description = row["ErrorText"].ToString();
                        alarmItem.StartTime = DateTime.Parse(row["LastErrorTime"].ToString());
                        // Error messages are single points in time, so the end equals the start.
                        alarmItem.EndTime = alarmItem.StartTime;
                        var errorType = Convert.ToString(row["Type"]);
                        // Maps the level code in the Type column to a name, e.g. "1" to "Warning".
                        alarmItem.EventType = GetDsErrorEventType(errorType);
                        alarmItem.FrameCount = "0";

                        var errorLogId = row["ErrorLogId"].ToString();
                        var ipAddress = system.IpAddress;
                        var resolvedIpAddress = NetworkUtility.DnsResolve(ipAddress);

                        if (resolvedIpAddress != null)
                        {
                            ipAddress = resolvedIpAddress.ToString();
                        }
                        
                        alarmItem.EventID = GetFormattedDsEventId(ipAddress, errorLogId);
                        alarmItem.Source = system.DvrSystem.Recorders[0];

                        var willCreateNewMessage = true;

                        // Duplicates are found by the numeric ErrorLogId in the values, not by the
                        // id text, so a row isn't raised twice even if the address resolves
                        // differently between passes.
                        if (this._connMap[system.IpAddress].Guids.ContainsValue(int.Parse(errorLogId)))
                        {
                            willCreateNewMessage = false;
                        }
                        else
                        {
                            lock (_connGuidLock)
                            {
                                this._connMap[system.IpAddress].Guids.Add(alarmItem.EventID, int.Parse(errorLogId));
                            }

                            lock (_connZoneLock)
                            {
                                // Error items have no zone cameras, so only the type's default
                                // value is stored.
                                this._connMap[system.IpAddress].ZoneInfo.Add(alarmItem.EventID, default(ZoneInfo));
                            }
                        }

                        // Runs for seen and unseen rows alike, though only new items are raised.
                        PopulateCameraNameFromSource(alarmItem);
                        this._connMap[system.IpAddress].IntegralSystem = system;

                        if (willCreateNewMessage)
                        {
                            this.OnDSErrorEvent(alarmItem);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("Exception in DSMessages thread at CheckDsAlarms() [" + e.Message + "] system: [" + system.IpAddress + "] user: [" + system.Username + "] ");
            }
        }

        /// <summary>
        /// Finds "camera id " in the description regardless of case, reads the number after it up
        /// to the next space or the end, and names the item after the first camera with that id on
        /// any recorder of the DVR system.
        /// </summary>
        private static void PopulateCameraNameFromSource(DSErrorAlarmitem dsErrorItem)
        {
            if (dsErrorItem.Source == null) { return; }

            // Dig camera id from desc...
            const string pattern = "camera id ";
            string desc = dsErrorItem.Description;
            Int32 startpos = desc.ToLower().IndexOf(pattern);

            if (startpos < 0) { return; }

            startpos += pattern.Length;
            Int32 endpos = desc.IndexOf(" ", startpos);

            if (endpos < 0) { endpos = desc.Length; }

            // Example: "Video loss on camera id 7 detected" gives "7"; "camera id 7," gives "7,"
            // which fails to parse and leaves the name unchanged.
            String idstring = desc.Substring(startpos, endpos - startpos);
            Int32 camid;

            if (!Int32.TryParse(idstring, out camid)) { return; }

            if (dsErrorItem.Source is IRecorder recorder)
            {
                // Find is used only to stop at the first recorder with a match; its result is
                // discarded.
                recorder.DVRSystem.Recorders.Find(src =>
                {
                    ICamera cam = src.Cameras.Find(camera => camera.CameraID == camid);

                    if (cam == null) { return false; }

                    dsErrorItem.CameraName = cam.Name;

                    return true;
                });
            }
        }

        /// <summary>
        /// "0", "1" and "2" are the level codes passed by GetErrorMessagesCommand; any other value
        /// is returned unchanged.
        /// </summary>
        private static string GetDsErrorEventType(string eventType)
        {
            switch (eventType)
            {
                case "0":
                    return "Information";
                case "1":
                    return "Warning";
                case "2":
                    return "Critical";
            }

            return eventType;
        }

        /// <summary>
        /// Starts at ErrorLogId 0 and asks for 50 rows. Each level the user has no right to see is
        /// set to NULL. With none of the three rights there is no command, and nothing is asked.
        /// </summary>
        private static SqlCommand GetErrorMessagesCommand(IDVRSystem dvr, SqlConnection dbConn)
        {
            if (dvr == null) return null;

            SqlCommand command = dbConn.CreateCommand();
            command.CommandText = "sp_GetUnAckErrorMessages";
            // The values are the level codes the procedure filters on.
            command.Parameters.Add(new SqlParameter("Critical", "2"));
            command.Parameters.Add(new SqlParameter("Warning", "1"));
            command.Parameters.Add(new SqlParameter("Info", "0"));
            command.Parameters.Add(new SqlParameter("StartID", "0"));
            command.Parameters.Add(new SqlParameter("NumToGet", "50"));
            command.CommandType = CommandType.StoredProcedure;

            bool critical = dvr.UserRights.HasRight(dvr, UserRightList.CriticalMessage);
            bool warning = dvr.UserRights.HasRight(dvr, UserRightList.WarningMessage);
            bool info = dvr.UserRights.HasRight(dvr, UserRightList.InformationalMessage);

            if (!critical && !warning && !info) return null;

            // Example: with only the warning right, Critical and Info are NULL and Warning stays
            // "1".
            if (!critical) command.Parameters["Critical"].Value = DBNull.Value;
            if (!warning) command.Parameters["Warning"].Value = DBNull.Value;
            if (!info) command.Parameters["Info"].Value = DBNull.Value;

            return command;
        }

        /// <summary>
        /// Needs the AlarmClearer right. Reads the ErrorLogId recorded for the item's id, so it has
        /// to run before DsErrorAcknowledged removes that id, which the caller's order ensures; an
        /// unknown id throws and is traced here.
        /// </summary>
        private void AcknowledgeDsErrorMessage(DSErrorAlarmitem dsAlarmItem, DSConnection connection)
        {
            try
            {
                if (dsAlarmItem == null || connection == null) return;

                var dvr = connection.IntegralSystem.DvrSystem;
                if (dvr == null || !dvr.UserRights.HasRight(dvr, UserRightList.AlarmClearer)) return;

                var errorId = connection.Guids[dsAlarmItem.EventID];

                SqlConnection dbConn = this.ConnectToSystem(connection.IntegralSystem);
                if (dbConn == null) { throw new Exception("Attempted to connect to system " + connection.IntegralSystem.IpAddress + " but failed HARD"); }
                if (dbConn.State != System.Data.ConnectionState.Open) { return; }

                // The system's Name is sent as the acknowledging computer.
                AcknowledgeDsErrorMessage(dbConn, errorId, connection.IntegralSystem.Name);

                if (dsAlarmItem.NoteExists)
                {
                    // The note is written only after the acknowledgement itself succeeded.
                    UpdateAcknowledgementComment(dbConn, errorId, dsAlarmItem.Note);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("Exception in DSMessages thread at AcknowledgeDsErrorMessage() [" + e.Message + "]");
            }
        }

        /// <summary>
        /// Replaces the row's AcknowledgeComment with the note.
        /// </summary>
        private static void UpdateAcknowledgementComment(SqlConnection dbConn, int errorId, string alarmNote)
        {
            SqlCommand comm = dbConn.CreateCommand();
            comm.CommandType = CommandType.Text;
            comm.CommandText = "UPDATE ErrorLog SET AcknowledgeComment = @AlarmNote WHERE ErrorLogId = @ErrorLogId";

            comm.Parameters.Add("AlarmNote", SqlDbType.VarChar).Value = alarmNote;
            comm.Parameters.Add("ErrorLogId", SqlDbType.Int).Value = errorId;

            comm.ExecuteNonQuery();
            comm.Dispose();
        }

        /// <summary>
        /// Passing the same id as both low and high bound acknowledges that single ErrorLogId.
        /// </summary>
        private static void AcknowledgeDsErrorMessage(SqlConnection dbConn, int errorId, string name)
        {
            SqlCommand comm = dbConn.CreateCommand();
            comm.CommandText = "sp_AckErrorMessage";
            comm.Parameters.Add(new SqlParameter("LowErrorId", errorId));
            comm.Parameters.Add(new SqlParameter("HighErrorId", errorId));
            comm.Parameters.Add(new SqlParameter("AckComputer", name));
            comm.CommandType = CommandType.StoredProcedure;
            comm.ExecuteNonQuery();
            comm.Dispose();
        }

        /// <summary>
        /// Returns the connection cached for the address, opening it first when it isn't open.
        /// Otherwise builds a new DSConnection, stores it under the address and returns its SQL
        /// connection. Any failure is traced and gives null.
        /// </summary>
        private SqlConnection ConnectToSystem(IIntegralSystem system)
        {
            try
            {
                if (this._connMap.ContainsKey(system.IpAddress))
                {
                    SqlConnection childDBConn = this._connMap[system.IpAddress].SqlConnection;

                    if (childDBConn.State != System.Data.ConnectionState.Open) { childDBConn.Open(); }

                    return childDBConn;
                }

                var newConnection = new DSConnection();

                try
                {
                    newConnection.Connection = new dalteVia.clsMyConnection(system.UseWindowsAuth);

                    // With Windows authentication and a DVR system, the DVR's address and
                    // credentials are used; otherwise the system's own.
                    var dvrSys = system.UseWindowsAuth ? system.DvrSystem : null;

                    if (dvrSys != null)
                    {
                        newConnection.Connection.ServerIP = dvrSys.IPAddress;
                        newConnection.Connection.UserName = dvrSys.Username;
                        newConnection.Connection.Password = dvrSys.Password;
                    }
                    else
                    {
                        newConnection.Connection.ServerIP = system.IpAddress;
                        newConnection.Connection.UserName = system.Username;
                        newConnection.Connection.Password = system.Password;
                    }

                    // Add throws if the address is already present; that lands in the catch below,
                    // which disposes the new wrapper.
                    lock (_connMapLock) { this._connMap.Add(system.IpAddress, newConnection); }

                    return newConnection.SqlConnection;
                }
                catch (Exception ee)
                {
                    Trace.WriteLine("Exception in DSMessages thread at RemoveConnection() [" + ee.Message + "] system: [" + system.IpAddress + "] user: [" + system.Username + "] ");
                    if (newConnection.Connection != null) { newConnection.Connection.Dispose(); }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("Exception in DSMessages thread at ConnectToSystem() [" + e.Message + "] system: [" + system.IpAddress + "] user: [" + system.Username + "] ");
            }

            return null;
        }

        private void OnDSErrorEvent(AlarmListItem alarmItem)
        {
            // The local copy keeps a handler removed between the null check and the call from
            // causing a null reference.
            var handler = this.DsErrorEvent;

            if (handler != null) { handler(alarmItem); }
        }

        /// <summary>
        /// Set only by the worker after a zone-check pass; false until the first one finishes.
        /// </summary>
        public bool HasMotionZones { get; protected set; }
        public bool HasAnalyticZones { get; protected set; }

        /// <summary>
        /// Dispose(false) returns at once, so finalization neither stops the thread nor touches
        /// connections.
        /// </summary>
        ~DSMessages() { this.Dispose(false); }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool disposed;

        /// <summary>
        /// If calling this directly, make sure you're eventually detaching all of the threads
        /// unless you really want the performance hit and / or get deadlocked.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Only an explicit Dispose stops polling, and only the first time.
            if (!disposing || disposed)
            {
                return;
            }

            StopGettingDSErrorMessages();
            disposed = true;
        }
    }
}
