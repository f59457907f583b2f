/*
 * Searches alarms for one system and time range on a background thread and exposes one page of
 * results. The public QueryAlarms checks the request, clears the result list and queues the
 * worker. The worker reloads _alarmCache from the database only when the cache is invalid or the
 * time range or system changed, then filters the cached zone and system alarms into _alarms,
 * honouring ResultsOffset and MaxResults. NoMoreResults and MoreResultsAvailable are raised while
 * filtering, and AlarmsReceived marks the end of a search by clearing _isSearching. Callers should
 * read Alarms after AlarmsReceived, because the getter returns an empty list while a search runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using Integral.Common.Persistence;
using dalteVia;

namespace Syraro.Alarms.Searcher
{
    /// <summary>
    /// Runs one search at a time: _isSearching blocks new requests and hides the result list until
    /// the running search ends.
    /// </summary>
    internal class AlarmCompiler
    {
       /// <summary>
       /// Every zone and system alarm read for the last time range and system, sorted; each request
       /// filters this list again without touching the database.
       /// </summary>
       private List<AlarmBase> _alarmCache;
       /// <summary>
       /// Starts false, so the first search always reads the database; it stays false after a
       /// failed read.
       /// </summary>
       private bool _isCacheValid;
       /// <summary>
       /// The page produced by the last search; it is cleared when a request is accepted and filled
       /// on the worker thread.
       /// </summary>
       private List<AlarmBase> _alarms;
       /// <summary>
       /// Copy of the filter from the last completed search, compared with the current one to
       /// decide whether the cache must be reloaded.
       /// </summary>
       private AlarmFilter _preAlarmFilter;
       private AlarmFilter _curAlarmFilter;
       /// <summary>
       /// Volatile because it is set on the caller's thread and cleared on the pool thread that
       /// runs the search.
       /// </summary>
       private volatile bool _isSearching;
       /// <summary>
       /// Only holds a connection while the cache is being loaded; DBDisconnect disposes it and
       /// sets it back to null.
       /// </summary>
       private clsMyConnection _dbCon;
       private IIntegralSystem _preDsSystem;
       private IIntegralSystem _curDsSystem;

       /// <summary>
       /// These three events are raised on the thread pool thread that runs the search, except for
       /// a rejected request, which raises AlarmsReceived on the caller's thread.
       /// </summary>
       public event EventHandler NoMoreResults;
       public event EventHandler MoreResultsAvailable;
       public event EventHandler AlarmsReceived;

        public AlarmCompiler()
        {
            _alarmCache = new List<AlarmBase>();
            _alarms = new List<AlarmBase>();
            _preAlarmFilter = new AlarmFilter();
            _curAlarmFilter = new AlarmFilter();
            _isSearching = false;
            _dbCon = null;
            _preDsSystem = null;
            _curDsSystem = null;
        }

        public List<AlarmBase> Alarms
        {
          get
          {
             // While a search is running an empty list is returned
             var copy = new List<AlarmBase>();
             if (!_isSearching)
                copy = _alarms;
             return copy;
          }
        }

        public bool IsSearching
        {
           get { return _isSearching; }
        }

        /// <summary>
        /// Starts a background search for the alarms that match the filter.
        /// </summary>
        public void QueryAlarms(IIntegralSystem dsSystem, AlarmFilter filter)
        {
           // A rejected request still raises AlarmsReceived so listeners are not left waiting. When
           // another search is running, that search raises it when it ends.
           if (_isSearching || dsSystem == null || filter == null || !filter.IsValid)
           {
              if (!_isSearching)
                 FireAlarmsReceived();
              return;
           }

           // The flag is set before the work is queued, so a second call made before the worker
           // starts is rejected.
           _isSearching = true;
           _alarms.Clear();
           _curDsSystem = dsSystem;
           // The caller's filter object is stored as is, so changes the caller makes during the
           // search are seen by the worker.
           _curAlarmFilter = filter;

           ThreadPool.QueueUserWorkItem(obj => QueryAlarms());
        }

        /// <summary>
        /// Ends the search and notifies listeners that the alarms
        /// have been received.
        /// </summary>
        protected void FireAlarmsReceived()
        {
           // Clearing the flag before raising the event lets a handler start a new search or read
           // Alarms straight away.
           _isSearching = false;
           if (AlarmsReceived != null)
              AlarmsReceived(this, EventArgs.Empty);
        }

        /// <summary>
        /// Queries the alarms specified in the filter,
        /// notifications are sent as they become available.
        /// </summary>
        protected void QueryAlarms()
        {
            // The cache is reused only if the last read succeeded, the system is the same object
            // and the start and end times match; AlarmFilter.Equals ignores kind, zone, severity,
            // text and paging, so changing those only refilters.
            bool isFilterReset = !_isCacheValid || (!_curAlarmFilter.Equals(_preAlarmFilter)) ||
               _curDsSystem != _preDsSystem;
            if (isFilterReset)
                QueryForAlarmCache();
            FetchFilteredAlarms();
            // Records this search's filter and system only after filtering, so the next request
            // compares against the range that is actually cached.
            SetPreviousStates();
            FireAlarmsReceived();
        }

        /// <summary>
        /// Fires an event that indicates that more results are available. This can
        /// be used as an indicator that there is more data to fetch.
        /// </summary>
        private void FireMoreResultsAvailable()
        {
            if (MoreResultsAvailable != null)
                MoreResultsAvailable(this, EventArgs.Empty);
        }

        /// <summary>
        /// Fires an event that indicates that there is no more alarm 
        /// results available.
        /// </summary>
        private void FireNoMoreResults()
        {
            if (NoMoreResults != null)
                NoMoreResults(this, EventArgs.Empty);
        }


        /// <summary>
        /// Moves over the cache of alarms to fetch the ones that match the
        /// filter.
        /// </summary>
        protected void FetchFilteredAlarms()
        {
            int alarmsTraversed = 0;
            foreach (AlarmBase alarm in _alarmCache)
            {
                if (AlarmPassesFilter(alarm, _curAlarmFilter))
                {
                    // The first ResultsOffset matches are counted and skipped. Example with offset
                    // 2 and MaxResults 3: matches one and two are skipped (count 0 to 2), matches
                    // three to five are added (count 3 to 5), and the sixth match sees 5 - 2 = 3
                    // >= 3.
                    if (_curAlarmFilter.ResultsOffset > alarmsTraversed)
                    {
                        alarmsTraversed++;
                        continue;
                    }

                    //We found to many results, we want to let the caller know about this - but its not a requirement to
                    // process the remaining records.
                    if ((alarmsTraversed - _curAlarmFilter.ResultsOffset) >=  _curAlarmFilter.MaxResults)
                    {
                        FireMoreResultsAvailable();
                        break;
                    }

                    alarmsTraversed++;
                    _alarms.Add(alarm);
                }
            }

            // A short page means the cache held no further matches. When exactly MaxResults alarms
            // match, neither NoMoreResults nor MoreResultsAvailable is raised.
            if (_alarms.Count < _curAlarmFilter.MaxResults) FireNoMoreResults();
        }

       /// <summary>
       /// Test to see whether the alarm passes the filter
       /// </summary>
       protected bool AlarmPassesFilter(AlarmBase alarm, AlarmFilter filter)
        {
           bool passesFilter = true;
           // Kind.All is compared by equality, not as a bit mask, so any zone or system alarm
           // passes this step; an alarm of any other type skips both branches and only meets the
           // text test.
           if (alarm is ZoneAlarm)
           {
              ZoneAlarm zoneAlarm = alarm as ZoneAlarm;
              if (filter.AlarmKind == AlarmFilter.Kind.Zone ||
                 filter.AlarmKind == AlarmFilter.Kind.All)
              {
                 if (passesFilter && filter.AlarmKind == AlarmFilter.Kind.Zone)
                 {
                    // We want the specified zone alarm
                    passesFilter = passesFilter && zoneAlarm.ZoneId == filter.ZoneId;
                 }
              }
              else
              {
                 passesFilter = false;
              }
           }
           else if (alarm is SystemAlarm)
           {
              SystemAlarm sysAlarm = alarm as SystemAlarm;
              if (filter.AlarmKind == AlarmFilter.Kind.System ||
                 filter.AlarmKind == AlarmFilter.Kind.All)
              {
                 // Severity must match exactly, so one System filter selects a single severity
                 // even though the values are distinct bits.
                 if (filter.AlarmKind == AlarmFilter.Kind.System)
                 {
                    // We want the specified system alarm
                    passesFilter = passesFilter && sysAlarm.AlarmSeverity == filter.AlarmSeverity;
                 }
              }
              else
              {
                 passesFilter = false;
              }
           }

           // An empty Text skips the text test, so the alarm passes on kind, zone and severity
           // alone.
           if (passesFilter && !string.IsNullOrEmpty(filter.Text))
           {
              // Lets search the required strings.
              if (filter.AlarmTextFilter == AlarmFilter.TextFilter.Any)
              {
                 passesFilter = Contains(alarm.AcknowledgeComment, filter.Text) ||
                                Contains(alarm.AcknowledgeUser, filter.Text) ||
                                Contains(alarm.Description, filter.Text);
              }
              else
              {
                 // Each flag set in AlarmTextFilter adds a field to search, and the first field
                 // that contains the text decides; for example Description plus AcknowledgeUser
                 // (value 5) searches the user, then the description.
                 bool passFilter = false;
                 if (!passFilter &&
                     (filter.AlarmTextFilter & AlarmFilter.TextFilter.AcknowledgeComment) ==
                     AlarmFilter.TextFilter.AcknowledgeComment)
                    passFilter = Contains(alarm.AcknowledgeComment, filter.Text);
                 
                 if (!passFilter &&
                     (filter.AlarmTextFilter & AlarmFilter.TextFilter.AcknowledgeUser) ==
                     AlarmFilter.TextFilter.AcknowledgeUser)
                    passFilter = Contains(alarm.AcknowledgeUser, filter.Text);

                 if (!passFilter &&
                    (filter.AlarmTextFilter & AlarmFilter.TextFilter.Description) ==
                    AlarmFilter.TextFilter.Description)
                    passFilter = Contains(alarm.Description, filter.Text);

                 passesFilter = passFilter;
              }
           }

           return passesFilter;
        }

       protected bool Contains(string text, string value)
        {
           // Case-insensitive ordinal match. text must not be null; the queries store empty
           // strings for database nulls.
           return text.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
        }

       /// <summary>
        /// Queries alarms from the database for the specified alarm filter.
        /// </summary>
        protected void QueryForAlarmCache()
        {
            _alarmCache.Clear();
            _isCacheValid = false;
            // DBConnect disposes any earlier connection first, and the same command is reused for
            // both queries.
            SqlCommand command = DBConnect();

            if(command != null)
            {
                bool zonesRead = QueryZoneAlarms(command);
                bool systemsRead = QuerySystemAlarms(command);
                // Sort uses the ordering that AlarmBase defines, mixing zone and system alarms in
                // one sequence.
                _alarmCache.Sort();        
                // A failed read leaves the cache invalid, so a retry reads the database again.
                _isCacheValid = zonesRead && systemsRead;
            }

            // Runs even when no command was created, so any connection DBConnect opened is
            // released.
            DBDisconnect();
        }

        /// <summary>
        /// Queries the database for Zone related alarms and adds them to the
        /// alarm cache. False when the read failed.
        /// </summary>
        private bool QueryZoneAlarms(SqlCommand sqlCommand)
        {
           #region SQTL zone query

            // Both comparisons are strict, so only events that start and end inside the range are
            // read; an event that overlaps either end is left out.
            string sql =
@"
SELECT ea.EventId, ea.StartDisplayTime as StartTime, ea.EndDisplayTime as EndTime, ea.ClearanceUser,
    ea.EventCleared, za.ZoneName, za.Description AS ZoneDescription, ea.EventDescription, ea.ZoneId
FROM    EventArchive2 ea LEFT JOIN ZoneAssignment za ON ea.ZoneId = za.ZoneId
WHERE   ea.StartDisplayTime > @startTime AND ea.EndDisplayTime < @endTime";
          #endregion 
            // The command is shared with the system query, so the parameters are cleared before
            // being added again under the same names.
            sqlCommand.Parameters.Clear();
            // Filter times are local and are sent as UTC; values read back are turned into local
            // time below.
            sqlCommand.Parameters.Add("@startTime", SqlDbType.DateTime).Value = _curAlarmFilter.StartTime.ToUniversalTime();
            sqlCommand.Parameters.Add("@endTime", SqlDbType.DateTime).Value = _curAlarmFilter.EndTime.ToUniversalTime();
            sqlCommand.CommandText = sql;
            sqlCommand.CommandType = CommandType.Text;
            DataSet ds = _dbCon.GetDataSet(sqlCommand, true);

           if (ds != null && ds.Tables.Count > 0)
           {
              foreach (DataRow dr in ds.Tables[0].Rows)
              {
                 int zoneId = Convert.ToInt32(dr["ZoneId"]);

                 // Database nulls become DateTime.MinValue, and null strings below become empty
                 // strings, so Contains never receives null.
                 DateTime startTime = Convert.ToDateTime(dr["StartTime"] == DBNull.Value ? DateTime.MinValue : dr["StartTime"]);
                 DateTime endTime = Convert.ToDateTime(dr["EndTime"] == DBNull.Value ? DateTime.MinValue : dr["EndTime"]);
                 DateTime acknowledgeTime = Convert.ToDateTime(dr["EventCleared"] == DBNull.Value ? DateTime.MinValue : dr["EventCleared"]);

                 string zoneName = Convert.ToString(dr["ZoneName"] == DBNull.Value ? string.Empty : dr["ZoneName"].ToString().Trim());
                 string zoneDescription = Convert.ToString(dr["ZoneDescription"] == DBNull.Value ? string.Empty : dr["ZoneDescription"].ToString().Trim());
                 string description = Convert.ToString(dr["EventDescription"] == DBNull.Value ? string.Empty : dr["EventDescription"].ToString().Trim());
                 string acknowledgeUser = Convert.ToString(dr["ClearanceUser"] == DBNull.Value ? string.Empty : dr["ClearanceUser"].ToString().Trim());

                 var alarm = new ZoneAlarm();

                 if (!string.IsNullOrEmpty(description))
                 {
                    // A leading control character is dropped and the rest trimmed again; a value
                    // made only of that character becomes empty.
                    if (char.IsControl(description, 0))
                        description = description.Remove(0, 1).Trim();
                 }

                 alarm.AcknowledgeTime = acknowledgeTime.ToLocalTime();
                 alarm.AcknowledgeUser = acknowledgeUser;
                 alarm.AlarmSystem = _curDsSystem;
                 // For zone alarms the event text is stored as the acknowledge comment and the
                 // zone's description as Description, so text filters on Description search the
                 // zone description.
                 alarm.AcknowledgeComment = description;
                 alarm.Description = zoneDescription;
                 alarm.EndTime = endTime.ToLocalTime();
                 alarm.Name = zoneName;
                 alarm.StartTime = startTime.ToLocalTime();
                 alarm.ZoneId = zoneId;
                 _alarmCache.Add(alarm);
              }
           }
           return ds != null;
        }

        /// <summary>
        /// Queries the database for system related alarms and adds them 
        /// to the alarm cache. False when the read failed.
        /// </summary>
        private bool QuerySystemAlarms(SqlCommand sqlCommand)
        {
            #region SQTL system query

            // Unacknowledged rows have no AcknowledgeTime, so ISNULL compares their LastErrorTime
            // with the end of the range instead.
            string sql =
                                 @"
SELECT el.ErrorLogID, el.LastErrorTime, el.AcknowledgeTime, el.Type, el.AcknowledgeUser, el.Text, el.AcknowledgeComment, null
FROM ErrorLog el
WHERE el.LastErrorTime >= @startTime AND ISNULL(el.AcknowledgeTime, el.LastErrorTime) <= @endTime";
            #endregion 
            sqlCommand.Parameters.Clear();
            sqlCommand.Parameters.Add("@startTime", SqlDbType.DateTime).Value = _curAlarmFilter.StartTime.ToUniversalTime();
            sqlCommand.Parameters.Add("@endTime", SqlDbType.DateTime).Value = _curAlarmFilter.EndTime.ToUniversalTime();
            sqlCommand.CommandText = sql;
            sqlCommand.CommandType = CommandType.Text;
            DataSet ds = _dbCon.GetDataSet(sqlCommand, true);

           if (ds != null && ds.Tables.Count > 0)
           {
              foreach (DataRow dr in ds.Tables[0].Rows)
              {
                 DateTime startTime = Convert.ToDateTime(dr["LastErrorTime"] == DBNull.Value ? DateTime.MinValue : dr["LastErrorTime"]);
                 DateTime endTime = Convert.ToDateTime(dr["LastErrorTime"] == DBNull.Value ? DateTime.MinValue : dr["LastErrorTime"]);
                 DateTime acknowledgeTime = Convert.ToDateTime(dr["AcknowledgeTime"] == DBNull.Value ? DateTime.MinValue : dr["AcknowledgeTime"]);
                 string alarmSeverity =
                    Convert.ToString(dr["Type"] == DBNull.Value ? string.Empty : dr["Type"].ToString().Trim());
                 string description = Convert.ToString(dr["Text"] == DBNull.Value ? string.Empty : dr["Text"].ToString().Trim());
                 string acknowledgeComment =
                    Convert.ToString(dr["AcknowledgeComment"] == DBNull.Value ? string.Empty : dr["AcknowledgeComment"].ToString().Trim());
                 string acknowledgeUser =
                    Convert.ToString(dr["AcknowledgeUser"] == DBNull.Value ? string.Empty : dr["AcknowledgeUser"].ToString().Trim());

                 var alarm = new SystemAlarm();

                 alarm.AcknowledgeComment = acknowledgeComment;
                 alarm.AcknowledgeTime = acknowledgeTime.ToLocalTime();
                 alarm.AcknowledgeUser = acknowledgeUser;
                 alarm.AlarmSystem = _curDsSystem;
                 alarm.Description = description;
                 alarm.EndTime = endTime.ToLocalTime();
                 alarm.StartTime = startTime.ToLocalTime();
                 alarm.AlarmSeverity = AlarmFilter.Severity.Unknown;
                 // The trimmed Type text maps "0", "1" and "2" to Information, Warning and
                 // Critical; any other value, including an empty one from a null, stays Unknown.
                 switch (alarmSeverity)
                 {
                     case "0":
                         alarm.AlarmSeverity = AlarmFilter.Severity.Information;
                         break;
                         case "1":
                         alarm.AlarmSeverity = AlarmFilter.Severity.Warning;
                         break;
                         case "2":
                         alarm.AlarmSeverity = AlarmFilter.Severity.Critical;
                         break;

                 }
                 // The alarm's name is the severity's enum name, for example "Warning".
                 alarm.Name = alarm.AlarmSeverity.ToString();
                 _alarmCache.Add(alarm);
              }
           }
           return ds != null;
        }

        /// <summary>
        /// Opens a connection to the database.
        /// </summary>
        /// <returns>An active connection or null if 
        /// a connection could not be established.</returns>
        private SqlCommand DBConnect()
        {
            DBDisconnect();
            // The connection settings come from _curDsSystem, which QueryAlarms has already
            // checked is not null.
            _dbCon = new clsMyConnection(_curDsSystem.UseWindowsAuth);
            _dbCon.UserName = _curDsSystem.Username;
            _dbCon.Password = _curDsSystem.Password;
            _dbCon.ServerIP = _curDsSystem.IpAddress;
            return _dbCon.CreateSqlCommand();
        }

        /// <summary>
        /// Closes the connection to the database
        /// </summary>
        private void DBDisconnect()
        {
            if (_dbCon != null)
            {
                _dbCon.Dispose();
                _dbCon = null;
            }
        }

       private void SetPreviousStates()
       {
          _preDsSystem = _curDsSystem;
          // A copy is stored because _curAlarmFilter is the caller's object; if the caller later
          // changes its times, Equals still sees the difference and the cache is reloaded.
          _preAlarmFilter = _curAlarmFilter.Copy();
       }
    }
}
