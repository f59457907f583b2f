/*
 * Exposes database stored procedures and table-valued functions as methods on the Entity Framework
 * context. Each method wraps its arguments in ObjectParameter objects and passes them to the
 * ObjectContext underneath the DbContext. Procedures run through ExecuteFunction, which returns
 * either an affected-row count or an ObjectResult of result rows. Table-valued functions are built
 * as Entity SQL queries through CreateQuery and returned as IQueryable, so callers can add more
 * LINQ before anything reaches the database. Every argument follows the same pattern: a value
 * becomes a valued parameter, and null becomes a type-only parameter, so the database still
 * receives a typed null.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Linq;

namespace DalteViaServices.DigitalSENTRYModel
{
    internal partial class DigitalSENTRYEntities : DbContext
    {
        /// <summary>
        /// Runs the as_UpdateRestoreRequest procedure at once and blocks until the database
        /// answers. The int is the affected-row count that ExecuteFunction reports. Either argument
        /// may be null. For example, videoFilename null with restoreStatus 2 sends a typed null
        /// string and the integer 2.
        /// </summary>
        public virtual int as_UpdateRestoreRequest(string videoFilename, Nullable<int> restoreStatus)
        {
            // A null filename gives nothing to infer a type from, so the type-only constructor is
            // used. The parameter still declares a string type, and the procedure receives a
            // database null instead of a missing argument.
            var videoFilenameParameter = videoFilename != null ?
                new ObjectParameter("VideoFilename", videoFilename) :
                new ObjectParameter("VideoFilename", typeof(string));
    
            // HasValue chooses the branch. In the valued case the nullable is boxed as a plain
            // int, so the parameter's type is inferred as int from the value.
            var restoreStatusParameter = restoreStatus.HasValue ?
                new ObjectParameter("RestoreStatus", restoreStatus) :
                new ObjectParameter("RestoreStatus", typeof(int));
    
            // The function name must match a function import in the model, and each
            // ObjectParameter name must match that import's declared parameter. The cast through
            // IObjectContextAdapter reaches the ObjectContext that this DbContext wraps.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("as_UpdateRestoreRequest", videoFilenameParameter, restoreStatusParameter);
        }
    
        /// <summary>
        /// Takes three parameters, and each may be null independently. For example, requestorName
        /// set, requestTime null and requestStatus 1 sends a string, a typed DateTime null and the
        /// integer 1.
        /// </summary>
        public virtual int as_UpdateRestoreRequestBatch(string requestorName, Nullable<System.DateTime> requestTime, Nullable<int> requestStatus)
        {
            var requestorNameParameter = requestorName != null ?
                new ObjectParameter("RequestorName", requestorName) :
                new ObjectParameter("RequestorName", typeof(string));
    
            // A null requestTime is sent as a database null, not as DateTime.MinValue, so the
            // procedure can tell an absent time from a real one.
            var requestTimeParameter = requestTime.HasValue ?
                new ObjectParameter("RequestTime", requestTime) :
                new ObjectParameter("RequestTime", typeof(System.DateTime));
    
            var requestStatusParameter = requestStatus.HasValue ?
                new ObjectParameter("RequestStatus", requestStatus) :
                new ObjectParameter("RequestStatus", typeof(int));
    
            // The parameters are passed in the order RequestorName, RequestTime, RequestStatus.
            // They are matched to the procedure by name, not only by position.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("as_UpdateRestoreRequestBatch", requestorNameParameter, requestTimeParameter, requestStatusParameter);
        }
    
        /// <summary>
        /// Same shape as as_UpdateRestoreRequest: a filename string plus a nullable int. The second
        /// value is sent as RestoreFlag, not RestoreStatus, so the two procedures cannot share
        /// parameter objects.
        /// </summary>
        public virtual int as_UpdateRestoreVideoArchiveFilePath(string videoFilename, Nullable<int> restoreFlag)
        {
            var videoFilenameParameter = videoFilename != null ?
                new ObjectParameter("VideoFilename", videoFilename) :
                new ObjectParameter("VideoFilename", typeof(string));
    
            // The flag is an int, not a bool. Any integer, such as 0, 1 or 5, is passed through
            // unchanged, and what it means is decided by the procedure.
            var restoreFlagParameter = restoreFlag.HasValue ?
                new ObjectParameter("RestoreFlag", restoreFlag) :
                new ObjectParameter("RestoreFlag", typeof(int));
    
            // The count returned is whatever ExecuteFunction reports for this procedure. Nothing
            // here checks it, so callers that need to confirm an update must inspect it
            // themselves.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("as_UpdateRestoreVideoArchiveFilePath", videoFilenameParameter, restoreFlagParameter);
        }
    
        /// <summary>
        /// Has no parameters, so its whole effect is decided inside the procedure. ExecuteFunction
        /// is called with only the function name and no parameter array.
        /// </summary>
        public virtual int ds_ClearAllEvents()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("ds_ClearAllEvents");
        }
    
        /// <summary>
        /// The event time arrives as a string, not a DateTime, so no conversion or format check
        /// happens here. The text reaches the procedure exactly as given, and any parsing is left
        /// to the database.
        /// </summary>
        public virtual int ds_ClearEvent(string eventTime, string zoneName)
        {
            var eventTimeParameter = eventTime != null ?
                new ObjectParameter("EventTime", eventTime) :
                new ObjectParameter("EventTime", typeof(string));
    
            // Together with EventTime, ZoneName forms the pair sent to the procedure. A null for
            // either side becomes a typed string null.
            var zoneNameParameter = zoneName != null ?
                new ObjectParameter("ZoneName", zoneName) :
                new ObjectParameter("ZoneName", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("ds_ClearEvent", eventTimeParameter, zoneNameParameter);
        }
    
        /// <summary>
        /// Returns an ObjectResult, which reads rows from an open data reader and can be enumerated
        /// only once. Call ToList first if the rows are needed more than once, or before running
        /// another command on the same connection.
        /// </summary>
        public virtual ObjectResult<ds_GetCompleteEventsFromTime_Result> ds_GetCompleteEventsFromTime(Nullable<System.DateTime> endDate)
        {
            // A null endDate sends a typed DateTime null, so the procedure sees a database null
            // rather than a default date.
            var endDateParameter = endDate.HasValue ?
                new ObjectParameter("EndDate", endDate) :
                new ObjectParameter("EndDate", typeof(System.DateTime));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ds_GetCompleteEventsFromTime_Result>("ds_GetCompleteEventsFromTime", endDateParameter);
        }
    
        /// <summary>
        /// Takes no arguments and returns rows typed as ds_getConfigParms_Result. The rows are
        /// materialised from the procedure's result set when the ObjectResult is enumerated.
        /// </summary>
        public virtual ObjectResult<ds_getConfigParms_Result> ds_getConfigParms()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ds_getConfigParms_Result>("ds_getConfigParms");
        }
    
        /// <summary>
        /// Both integers are passed through unchecked. For example, sortBy 1 and numOfRows 50
        /// become SortBy = 1 and NumOfRows = 50, and null for either becomes a typed int null. How
        /// the values order or limit the rows is decided inside the procedure.
        /// </summary>
        public virtual ObjectResult<ds_getCurrentEvents_Result> ds_getCurrentEvents(Nullable<int> sortBy, Nullable<int> numOfRows)
        {
            var sortByParameter = sortBy.HasValue ?
                new ObjectParameter("SortBy", sortBy) :
                new ObjectParameter("SortBy", typeof(int));
    
            var numOfRowsParameter = numOfRows.HasValue ?
                new ObjectParameter("NumOfRows", numOfRows) :
                new ObjectParameter("NumOfRows", typeof(int));
    
            // The generic ExecuteFunction overload maps each row of the result set onto
            // ds_getCurrentEvents_Result by column name.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ds_getCurrentEvents_Result>("ds_getCurrentEvents", sortByParameter, numOfRowsParameter);
        }
    
        /// <summary>
        /// Uses the same EventTime and ZoneName string parameter pair as ds_ClearEvent. Here the
        /// pair is sent to a procedure that returns rows typed as ds_getEventDetail_Result, instead
        /// of a row count.
        /// </summary>
        public virtual ObjectResult<ds_getEventDetail_Result> ds_getEventDetail(string eventTime, string zoneName)
        {
            var eventTimeParameter = eventTime != null ?
                new ObjectParameter("EventTime", eventTime) :
                new ObjectParameter("EventTime", typeof(string));
    
            var zoneNameParameter = zoneName != null ?
                new ObjectParameter("ZoneName", zoneName) :
                new ObjectParameter("ZoneName", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ds_getEventDetail_Result>("ds_getEventDetail", eventTimeParameter, zoneNameParameter);
        }
    
        /// <summary>
        /// All four arguments are strings, including both dates, so date formatting is the caller's
        /// task and no DateTime conversion happens here. For example, passing only a zone and
        /// leaving the others null sends three typed string nulls.
        /// </summary>
        public virtual ObjectResult<ds_GetEventsbyTimeZone_Result> ds_GetEventsbyTimeZone(string zone, string startDate, string endDate, string eventDescription)
        {
            var zoneParameter = zone != null ?
                new ObjectParameter("Zone", zone) :
                new ObjectParameter("Zone", typeof(string));
    
            var startDateParameter = startDate != null ?
                new ObjectParameter("StartDate", startDate) :
                new ObjectParameter("StartDate", typeof(string));
    
            var endDateParameter = endDate != null ?
                new ObjectParameter("EndDate", endDate) :
                new ObjectParameter("EndDate", typeof(string));
    
            var eventDescriptionParameter = eventDescription != null ?
                new ObjectParameter("EventDescription", eventDescription) :
                new ObjectParameter("EventDescription", typeof(string));
    
            // The four parameters are passed in the order Zone, StartDate, EndDate,
            // EventDescription, matching the method signature.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ds_GetEventsbyTimeZone_Result>("ds_GetEventsbyTimeZone", zoneParameter, startDateParameter, endDateParameter, eventDescriptionParameter);
        }
    
        /// <summary>
        /// Sends three strings to the ds_UpgradeDatabase procedure and returns the count
        /// ExecuteFunction reports. The version strings and script name are passed unchanged, and
        /// nothing here validates or compares them.
        /// </summary>
        public virtual int ds_UpgradeDatabase(string upgradeFrom, string upgradeTo, string scriptName)
        {
            var upgradeFromParameter = upgradeFrom != null ?
                new ObjectParameter("UpgradeFrom", upgradeFrom) :
                new ObjectParameter("UpgradeFrom", typeof(string));
    
            var upgradeToParameter = upgradeTo != null ?
                new ObjectParameter("UpgradeTo", upgradeTo) :
                new ObjectParameter("UpgradeTo", typeof(string));
    
            var scriptNameParameter = scriptName != null ?
                new ObjectParameter("ScriptName", scriptName) :
                new ObjectParameter("ScriptName", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("ds_UpgradeDatabase", upgradeFromParameter, upgradeToParameter, scriptNameParameter);
        }
    
        /// <summary>
        /// The DbFunction attribute maps this method to the store function, so it can also appear
        /// inside a LINQ to Entities query. In that case the call is translated instead of run.
        /// When called directly, the body builds the Entity SQL query below.
        /// </summary>
        [DbFunction("DigitalSENTRYEntities", "f_ActivityByDates")]
        public virtual IQueryable<f_ActivityByDates_Result> f_ActivityByDates(Nullable<System.DateTime> beginTime, Nullable<System.DateTime> endTime, Nullable<int> queryType, string queryData, string queryData2, Nullable<int> queryFilter)
        {
            // BeginTime and EndTime are nullable. A null bound becomes a typed DateTime null in
            // the query rather than a default value.
            var beginTimeParameter = beginTime.HasValue ?
                new ObjectParameter("BeginTime", beginTime) :
                new ObjectParameter("BeginTime", typeof(System.DateTime));
    
            var endTimeParameter = endTime.HasValue ?
                new ObjectParameter("EndTime", endTime) :
                new ObjectParameter("EndTime", typeof(System.DateTime));
    
            var queryTypeParameter = queryType.HasValue ?
                new ObjectParameter("QueryType", queryType) :
                new ObjectParameter("QueryType", typeof(int));
    
            // QueryData and QueryData2 are two separate string slots. Either may be null on its
            // own, and each becomes a typed string null.
            var queryDataParameter = queryData != null ?
                new ObjectParameter("QueryData", queryData) :
                new ObjectParameter("QueryData", typeof(string));
    
            var queryData2Parameter = queryData2 != null ?
                new ObjectParameter("QueryData2", queryData2) :
                new ObjectParameter("QueryData2", typeof(string));
    
            var queryFilterParameter = queryFilter.HasValue ?
                new ObjectParameter("QueryFilter", queryFilter) :
                new ObjectParameter("QueryFilter", typeof(int));
    
            // The Entity SQL names each parameter with an @ prefix, and every name must match one
            // ObjectParameter passed after it. No query is sent until the returned IQueryable is
            // enumerated, so LINQ operators added by callers become part of the same database
            // query.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<f_ActivityByDates_Result>("[DigitalSENTRYEntities].[f_ActivityByDates](@BeginTime, @EndTime, @QueryType, @QueryData, @QueryData2, @QueryFilter)", beginTimeParameter, endTimeParameter, queryTypeParameter, queryDataParameter, queryData2Parameter, queryFilterParameter);
        }
    
        /// <summary>
        /// Yields one nullable long column per row rather than an entity type, so callers receive
        /// values such as 42 or null directly. The parameter order is BeginTime, EndTime,
        /// ObjectActiv, ObjectUser, Filter, QueryType. In f_ActivityByDates, QueryType comes third,
        /// so arguments cannot be copied between the two calls by position.
        /// </summary>
        [DbFunction("DigitalSENTRYEntities", "f_ActivityByDatesActivity2")]
        public virtual IQueryable<Nullable<long>> f_ActivityByDatesActivity2(Nullable<System.DateTime> beginTime, Nullable<System.DateTime> endTime, string objectActiv, string objectUser, Nullable<int> filter, Nullable<int> queryType)
        {
            var beginTimeParameter = beginTime.HasValue ?
                new ObjectParameter("BeginTime", beginTime) :
                new ObjectParameter("BeginTime", typeof(System.DateTime));
    
            var endTimeParameter = endTime.HasValue ?
                new ObjectParameter("EndTime", endTime) :
                new ObjectParameter("EndTime", typeof(System.DateTime));
    
            var objectActivParameter = objectActiv != null ?
                new ObjectParameter("ObjectActiv", objectActiv) :
                new ObjectParameter("ObjectActiv", typeof(string));
    
            var objectUserParameter = objectUser != null ?
                new ObjectParameter("ObjectUser", objectUser) :
                new ObjectParameter("ObjectUser", typeof(string));
    
            var filterParameter = filter.HasValue ?
                new ObjectParameter("Filter", filter) :
                new ObjectParameter("Filter", typeof(int));
    
            var queryTypeParameter = queryType.HasValue ?
                new ObjectParameter("QueryType", queryType) :
                new ObjectParameter("QueryType", typeof(int));
    
            // Each @name in the query text must match an ObjectParameter above. Renaming one side
            // without the other breaks the query when it is executed.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<long>>("[DigitalSENTRYEntities].[f_ActivityByDatesActivity2](@BeginTime, @EndTime, @ObjectActiv, @ObjectUser, @Filter, @QueryType)", beginTimeParameter, endTimeParameter, objectActivParameter, objectUserParameter, filterParameter, queryTypeParameter);
        }
    
        /// <summary>
        /// The narrowest of the activity functions: only the time range and an int filter. It
        /// returns nullable longs like f_ActivityByDatesActivity2.
        /// </summary>
        [DbFunction("DigitalSENTRYEntities", "f_ActivityByDatesDetail")]
        public virtual IQueryable<Nullable<long>> f_ActivityByDatesDetail(Nullable<System.DateTime> beginTime, Nullable<System.DateTime> endTime, Nullable<int> filter)
        {
            var beginTimeParameter = beginTime.HasValue ?
                new ObjectParameter("BeginTime", beginTime) :
                new ObjectParameter("BeginTime", typeof(System.DateTime));
    
            var endTimeParameter = endTime.HasValue ?
                new ObjectParameter("EndTime", endTime) :
                new ObjectParameter("EndTime", typeof(System.DateTime));
    
            // A null filter is sent as a typed int null, and how the function treats it is decided
            // in the database.
            var filterParameter = filter.HasValue ?
                new ObjectParameter("Filter", filter) :
                new ObjectParameter("Filter", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<long>>("[DigitalSENTRYEntities].[f_ActivityByDatesDetail](@BeginTime, @EndTime, @Filter)", beginTimeParameter, endTimeParameter, filterParameter);
        }
    
        /// <summary>
        /// Adds an ObjectDesc string to the time range and filter. The result is a column of
        /// nullable longs.
        /// </summary>
        [DbFunction("DigitalSENTRYEntities", "f_ActivityByDatesObject")]
        public virtual IQueryable<Nullable<long>> f_ActivityByDatesObject(Nullable<System.DateTime> beginTime, Nullable<System.DateTime> endTime, string objectDesc, Nullable<int> filter)
        {
            var beginTimeParameter = beginTime.HasValue ?
                new ObjectParameter("BeginTime", beginTime) :
                new ObjectParameter("BeginTime", typeof(System.DateTime));
    
            var endTimeParameter = endTime.HasValue ?
                new ObjectParameter("EndTime", endTime) :
                new ObjectParameter("EndTime", typeof(System.DateTime));
    
            var objectDescParameter = objectDesc != null ?
                new ObjectParameter("ObjectDesc", objectDesc) :
                new ObjectParameter("ObjectDesc", typeof(string));
    
            var filterParameter = filter.HasValue ?
                new ObjectParameter("Filter", filter) :
                new ObjectParameter("Filter", typeof(int));
    
            // The Entity SQL argument order BeginTime, EndTime, ObjectDesc, Filter follows the
            // method signature.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<long>>("[DigitalSENTRYEntities].[f_ActivityByDatesObject](@BeginTime, @EndTime, @ObjectDesc, @Filter)", beginTimeParameter, endTimeParameter, objectDescParameter, filterParameter);
        }
    
        /// <summary>
        /// Returns rows typed as f_ClearedAlarms_Result for a time range and an optional user
        /// filter string. A null userFilter becomes a typed string null.
        /// </summary>
        [DbFunction("DigitalSENTRYEntities", "f_ClearedAlarms")]
        public virtual IQueryable<f_ClearedAlarms_Result> f_ClearedAlarms(Nullable<System.DateTime> beginTime, Nullable<System.DateTime> endTime, string userFilter)
        {
            var beginTimeParameter = beginTime.HasValue ?
                new ObjectParameter("BeginTime", beginTime) :
                new ObjectParameter("BeginTime", typeof(System.DateTime));
    
            var endTimeParameter = endTime.HasValue ?
                new ObjectParameter("EndTime", endTime) :
                new ObjectParameter("EndTime", typeof(System.DateTime));
    
            var userFilterParameter = userFilter != null ?
                new ObjectParameter("UserFilter", userFilter) :
                new ObjectParameter("UserFilter", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<f_ClearedAlarms_Result>("[DigitalSENTRYEntities].[f_ClearedAlarms](@BeginTime, @EndTime, @UserFilter)", beginTimeParameter, endTimeParameter, userFilterParameter);
        }
    
        /// <summary>
        /// Takes a start and end DateTime and returns rows typed as f_dbg_GetAudioRows_Result. The
        /// call is deferred like the other table-valued functions until enumeration.
        /// </summary>
        [DbFunction("DigitalSENTRYEntities", "f_dbg_GetAudioRows")]
        public virtual IQueryable<f_dbg_GetAudioRows_Result> f_dbg_GetAudioRows(Nullable<System.DateTime> startDateTime, Nullable<System.DateTime> endDateTime)
        {
            var startDateTimeParameter = startDateTime.HasValue ?
                new ObjectParameter("StartDateTime", startDateTime) :
                new ObjectParameter("StartDateTime", typeof(System.DateTime));
    
            var endDateTimeParameter = endDateTime.HasValue ?
                new ObjectParameter("EndDateTime", endDateTime) :
                new ObjectParameter("EndDateTime", typeof(System.DateTime));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<f_dbg_GetAudioRows_Result>("[DigitalSENTRYEntities].[f_dbg_GetAudioRows](@StartDateTime, @EndDateTime)", startDateTimeParameter, endDateTimeParameter);
        }
    
        /// <summary>
        /// Same signature as f_dbg_GetAudioRows, but it targets f_dbg_GetVideoRows and returns that
        /// function's row type.
        /// </summary>
        [DbFunction("DigitalSENTRYEntities", "f_dbg_GetVideoRows")]
        public virtual IQueryable<f_dbg_GetVideoRows_Result> f_dbg_GetVideoRows(Nullable<System.DateTime> startDateTime, Nullable<System.DateTime> endDateTime)
        {
            var startDateTimeParameter = startDateTime.HasValue ?
                new ObjectParameter("StartDateTime", startDateTime) :
                new ObjectParameter("StartDateTime", typeof(System.DateTime));
    
            var endDateTimeParameter = endDateTime.HasValue ?
                new ObjectParameter("EndDateTime", endDateTime) :
                new ObjectParameter("EndDateTime", typeof(System.DateTime));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<f_dbg_GetVideoRows_Result>("[DigitalSENTRYEntities].[f_dbg_GetVideoRows](@StartDateTime, @EndDateTime)", startDateTimeParameter, endDateTimeParameter);
        }
    
        /// <summary>
        /// Takes sixteen camera strings by position, then start and end times as strings, and a
        /// current time as a DateTime. Any camera slot left null is sent as a typed string null.
        /// For example, with three cameras, pCamera1 to pCamera3 carry values and pCamera4 to
        /// pCamera16 are typed nulls.
        /// </summary>
        [DbFunction("DigitalSENTRYEntities", "f_GetVideoOld")]
        public virtual IQueryable<f_GetVideoOld_Result> f_GetVideoOld(string pCamera1, string pCamera2, string pCamera3, string pCamera4, string pCamera5, string pCamera6, string pCamera7, string pCamera8, string pCamera9, string pCamera10, string pCamera11, string pCamera12, string pCamera13, string pCamera14, string pCamera15, string pCamera16, string pStartTime, string pEndTime, Nullable<System.DateTime> curTime)
        {
            var pCamera1Parameter = pCamera1 != null ?
                new ObjectParameter("pCamera1", pCamera1) :
                new ObjectParameter("pCamera1", typeof(string));
    
            var pCamera2Parameter = pCamera2 != null ?
                new ObjectParameter("pCamera2", pCamera2) :
                new ObjectParameter("pCamera2", typeof(string));
    
            var pCamera3Parameter = pCamera3 != null ?
                new ObjectParameter("pCamera3", pCamera3) :
                new ObjectParameter("pCamera3", typeof(string));
    
            var pCamera4Parameter = pCamera4 != null ?
                new ObjectParameter("pCamera4", pCamera4) :
                new ObjectParameter("pCamera4", typeof(string));
    
            var pCamera5Parameter = pCamera5 != null ?
                new ObjectParameter("pCamera5", pCamera5) :
                new ObjectParameter("pCamera5", typeof(string));
    
            var pCamera6Parameter = pCamera6 != null ?
                new ObjectParameter("pCamera6", pCamera6) :
                new ObjectParameter("pCamera6", typeof(string));
    
            var pCamera7Parameter = pCamera7 != null ?
                new ObjectParameter("pCamera7", pCamera7) :
                new ObjectParameter("pCamera7", typeof(string));
    
            var pCamera8Parameter = pCamera8 != null ?
                new ObjectParameter("pCamera8", pCamera8) :
                new ObjectParameter("pCamera8", typeof(string));
    
            var pCamera9Parameter = pCamera9 != null ?
                new ObjectParameter("pCamera9", pCamera9) :
                new ObjectParameter("pCamera9", typeof(string));
    
            var pCamera10Parameter = pCamera10 != null ?
                new ObjectParameter("pCamera10", pCamera10) :
                new ObjectParameter("pCamera10", typeof(string));
    
            var pCamera11Parameter = pCamera11 != null ?
                new ObjectParameter("pCamera11", pCamera11) :
                new ObjectParameter("pCamera11", typeof(string));
    
            var pCamera12Parameter = pCamera12 != null ?
                new ObjectParameter("pCamera12", pCamera12) :
                new ObjectParameter("pCamera12", typeof(string));
    
            var pCamera13Parameter = pCamera13 != null ?
                new ObjectParameter("pCamera13", pCamera13) :
                new ObjectParameter("pCamera13", typeof(string));
    
            var pCamera14Parameter = pCamera14 != null ?
                new ObjectParameter("pCamera14", pCamera14) :
                new ObjectParameter("pCamera14", typeof(string));
    
            var pCamera15Parameter = pCamera15 != null ?
                new ObjectParameter("pCamera15", pCamera15) :
                new ObjectParameter("pCamera15", typeof(string));
    
            var pCamera16Parameter = pCamera16 != null ?
                new ObjectParameter("pCamera16", pCamera16) :
                new ObjectParameter("pCamera16", typeof(string));
    
            // Unlike curTime, the start and end times are strings, so they are passed without any
            // conversion or format check.
            var pStartTimeParameter = pStartTime != null ?
                new ObjectParameter("pStartTime", pStartTime) :
                new ObjectParameter("pStartTime", typeof(string));
    
            var pEndTimeParameter = pEndTime != null ?
                new ObjectParameter("pEndTime", pEndTime) :
                new ObjectParameter("pEndTime", typeof(string));
    
            // curTime is the only DateTime among the nineteen parameters. A null sends a typed
            // DateTime null.
            var curTimeParameter = curTime.HasValue ?
                new ObjectParameter("curTime", curTime) :
                new ObjectParameter("curTime", typeof(System.DateTime));
    
            // The Entity SQL lists all nineteen parameters in declaration order. Changing the
            // camera slots requires editing the signature, the parameter objects, this string and
            // the argument list together, or the names will no longer match.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<f_GetVideoOld_Result>("[DigitalSENTRYEntities].[f_GetVideoOld](@pCamera1, @pCamera2, @pCamera3, @pCamera4, @pCamera5, @pCamera6, @pCamera7, @pCamera8, @pCamera9, @pCamera10, @pCamera11, @pCamera12, @pCamera13, @pCamera14, @pCamera15, @pCamera16, @pStartTime, @pEndTime, @curTime)", pCamera1Parameter, pCamera2Parameter, pCamera3Parameter, pCamera4Parameter, pCamera5Parameter, pCamera6Parameter, pCamera7Parameter, pCamera8Parameter, pCamera9Parameter, pCamera10Parameter, pCamera11Parameter, pCamera12Parameter, pCamera13Parameter, pCamera14Parameter, pCamera15Parameter, pCamera16Parameter, pStartTimeParameter, pEndTimeParameter, curTimeParameter);
        }
    
        /// <summary>
        /// Takes a nullable camera id and a nullable bool. For example, cameraId 7 with motion null
        /// sends the integer 7 and a typed bool null.
        /// </summary>
        [DbFunction("DigitalSENTRYEntities", "f_TwentyFourSevenScheduleByCamera2")]
        public virtual IQueryable<f_TwentyFourSevenScheduleByCamera2_Result> f_TwentyFourSevenScheduleByCamera2(Nullable<int> cameraId, Nullable<bool> motion)
        {
            var cameraIdParameter = cameraId.HasValue ?
                new ObjectParameter("CameraId", cameraId) :
                new ObjectParameter("CameraId", typeof(int));
    
            // The parameter name is lowercase motion. It must stay identical to @motion in the
            // query text below.
            var motionParameter = motion.HasValue ?
                new ObjectParameter("motion", motion) :
                new ObjectParameter("motion", typeof(bool));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<f_TwentyFourSevenScheduleByCamera2_Result>("[DigitalSENTRYEntities].[f_TwentyFourSevenScheduleByCamera2](@CameraId, @motion)", cameraIdParameter, motionParameter);
        }
    
        /// <summary>
        /// Takes a single nullable zone id. A null becomes a typed int null, and the rows come back
        /// as f_TwentyFourSevenScheduleByZone2_Result.
        /// </summary>
        [DbFunction("DigitalSENTRYEntities", "f_TwentyFourSevenScheduleByZone2")]
        public virtual IQueryable<f_TwentyFourSevenScheduleByZone2_Result> f_TwentyFourSevenScheduleByZone2(Nullable<int> zoneId)
        {
            var zoneIdParameter = zoneId.HasValue ?
                new ObjectParameter("ZoneId", zoneId) :
                new ObjectParameter("ZoneId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<f_TwentyFourSevenScheduleByZone2_Result>("[DigitalSENTRYEntities].[f_TwentyFourSevenScheduleByZone2](@ZoneId)", zoneIdParameter);
        }
    
        /// <summary>
        /// Takes no arguments and yields nullable booleans. Reading it with FirstOrDefault returns
        /// null both when the function yields a null value and when it yields no rows, so those two
        /// cases cannot be told apart that way.
        /// </summary>
        [DbFunction("DigitalSENTRYEntities", "f_AllSameVIDType")]
        public virtual IQueryable<Nullable<bool>> f_AllSameVIDType()
        {
            // Even with no arguments, the Entity SQL invocation keeps its empty parentheses, and
            // CreateQuery is called without any parameter objects.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<bool>>("[DigitalSENTRYEntities].[f_AllSameVIDType]()");
        }
    }
}
