/*
 * Maps C# calls onto database stored procedures through the Entity Framework ObjectContext behind
 * this DbContext, and suppresses warning CS1591 about public members lacking XML comments. Each
 * method turns its arguments into named ObjectParameter objects and passes them, in order, to
 * ExecuteFunction together with the procedure's function-import name. A null argument still
 * produces a parameter, built from the CLR type instead of a value, so the procedure receives a
 * typed database NULL rather than losing the parameter. Methods returning int run the command at
 * once and hand back the row count from the provider. Methods returning ObjectResult<T> hand back
 * a sequence that can be enumerated only once. The methods share no state beyond the context
 * itself, and none depends on another having been called first.
 */
#pragma warning disable 1591

namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;
    
    internal partial class DigitalSENTRYEntities : DbContext
    {
        /// <summary>
        /// The caller creates and owns rETURN_VALUE and passes it straight through, so its Value is
        /// filled by the procedure. Because the non-generic ExecuteFunction completes the command
        /// before returning, that value can be read as soon as this method returns.
        /// </summary>
        public virtual int sp_ZoneVidMotionConfig_insert(Nullable<int> cameraId, Nullable<int> zoneId, ObjectParameter rETURN_VALUE)
        {
            // A nullable argument selects one of two constructors: with a value, e.g. cameraId =
            // 7, the parameter carries 7; with null, the typeof(int) form gives a typed parameter
            // that is sent as NULL.
            var cameraIdParameter = cameraId.HasValue ?
                new ObjectParameter("CameraId", cameraId) :
                new ObjectParameter("CameraId", typeof(int));
    
            // The name string must match the parameter name declared for this function import;
            // renaming it here alone breaks the mapping at run time.
            var zoneIdParameter = zoneId.HasValue ?
                new ObjectParameter("ZoneId", zoneId) :
                new ObjectParameter("ZoneId", typeof(int));
    
            // DbContext exposes its ObjectContext only through the explicitly implemented
            // IObjectContextAdapter, which is why the cast is needed. The returned int is the
            // affected-row count; when the procedure turns row counts off, ADO.NET reports -1.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_ZoneVidMotionConfig_insert", cameraIdParameter, zoneIdParameter, rETURN_VALUE);
        }
    
        /// <summary>
        /// Guid? follows the same rule as int?: an empty Guid? becomes a typed NULL, not
        /// Guid.Empty.
        /// </summary>
        public virtual int spDeleteDMSByID(Nullable<System.Guid> dMSIDToDelete, string userIP)
        {
            var dMSIDToDeleteParameter = dMSIDToDelete.HasValue ?
                new ObjectParameter("DMSIDToDelete", dMSIDToDelete) :
                new ObjectParameter("DMSIDToDelete", typeof(System.Guid));
    
            // Reference-type arguments are tested against null, not emptiness, so an empty string
            // is sent as an empty string while only null becomes a database NULL.
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // Parameters are passed in the order the function import declares them, and the result
            // is the affected-row count.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("spDeleteDMSByID", dMSIDToDeleteParameter, userIPParameter);
        }
    
        /// <summary>
        /// Any of the six filters may be null; each one becomes a typed NULL, and the procedure
        /// decides what a missing filter means.
        /// </summary>
        public virtual ObjectResult<spGetAlarmInfo_Result> spGetAlarmInfo(Nullable<System.DateTime> beginDateTime, Nullable<System.DateTime> endDateTime, string cameraFilter, string userName, string userIPAddr, Nullable<int> computerId)
        {
            // Both DateTime bounds are sent as supplied, without any conversion or range checks on
            // this side.
            var beginDateTimeParameter = beginDateTime.HasValue ?
                new ObjectParameter("BeginDateTime", beginDateTime) :
                new ObjectParameter("BeginDateTime", typeof(System.DateTime));
    
            var endDateTimeParameter = endDateTime.HasValue ?
                new ObjectParameter("EndDateTime", endDateTime) :
                new ObjectParameter("EndDateTime", typeof(System.DateTime));
    
            // Strings such as cameraFilter are forwarded unchanged, so any formatting the
            // procedure expects must already be applied by the caller.
            var cameraFilterParameter = cameraFilter != null ?
                new ObjectParameter("CameraFilter", cameraFilter) :
                new ObjectParameter("CameraFilter", typeof(string));
    
            var userNameParameter = userName != null ?
                new ObjectParameter("UserName", userName) :
                new ObjectParameter("UserName", typeof(string));
    
            var userIPAddrParameter = userIPAddr != null ?
                new ObjectParameter("UserIPAddr", userIPAddr) :
                new ObjectParameter("UserIPAddr", typeof(string));
    
            var computerIdParameter = computerId.HasValue ?
                new ObjectParameter("ComputerId", computerId) :
                new ObjectParameter("ComputerId", typeof(int));
    
            // The generic ExecuteFunction maps each returned row onto spGetAlarmInfo_Result by
            // column name. The ObjectResult can be enumerated only once, so a caller that needs
            // the rows twice should copy them, for example with ToList().
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<spGetAlarmInfo_Result>("spGetAlarmInfo", beginDateTimeParameter, endDateTimeParameter, cameraFilterParameter, userNameParameter, userIPAddrParameter, computerIdParameter);
        }
    
        /// <summary>
        /// With no parameters, the procedure name is the only thing passed, and each call runs the
        /// query again.
        /// </summary>
        public virtual ObjectResult<spGetCompressionTypes_Result> spGetCompressionTypes()
        {
            // Rows are read from the database as the ObjectResult is enumerated, so the result
            // should be consumed or disposed before the context is disposed.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<spGetCompressionTypes_Result>("spGetCompressionTypes");
        }
    
        /// <summary>
        /// Returns rows typed as spGetDBScriptLog_Result, the read side of what spLogDBScript
        /// writes through this same context.
        /// </summary>
        public virtual ObjectResult<spGetDBScriptLog_Result> spGetDBScriptLog()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<spGetDBScriptLog_Result>("spGetDBScriptLog");
        }
    
        /// <summary>
        /// The same single-enumeration rule applies to spGetEasyEvidenceCameras_Result rows.
        /// </summary>
        public virtual ObjectResult<spGetEasyEvidenceCameras_Result> spGetEasyEvidenceCameras()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<spGetEasyEvidenceCameras_Result>("spGetEasyEvidenceCameras");
        }
    
        /// <summary>
        /// Takes one int? camera identifier and returns the affected-row count from
        /// spIPPTZDeleteType.
        /// </summary>
        public virtual int spIPPTZDeleteType(Nullable<int> cameraID)
        {
            var cameraIDParameter = cameraID.HasValue ?
                new ObjectParameter("CameraID", cameraID) :
                new ObjectParameter("CameraID", typeof(int));
    
            // Calling this with null still executes the procedure, passing CameraID as NULL.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("spIPPTZDeleteType", cameraIDParameter);
        }
    
        /// <summary>
        /// The short? arguments limit PTZTypeID, EncoderPtzAddress and EncoderPtzProtocol to
        /// -32,768..32,767, so callers holding larger int values must convert them before calling.
        /// </summary>
        public virtual int spIPPTZSetType(Nullable<int> cameraID, Nullable<short> pTZTypeID, string userIP, Nullable<short> encoderPtzAddress, Nullable<short> encoderPtzProtocol)
        {
            var cameraIDParameter = cameraID.HasValue ?
                new ObjectParameter("CameraID", cameraID) :
                new ObjectParameter("CameraID", typeof(int));
    
            // The typeof(short) fallback keeps the NULL typed as a 16-bit integer, matching the
            // value branch.
            var pTZTypeIDParameter = pTZTypeID.HasValue ?
                new ObjectParameter("PTZTypeID", pTZTypeID) :
                new ObjectParameter("PTZTypeID", typeof(short));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // Each nullable is handled on its own, so a call with encoderPtzAddress = 3 and
            // encoderPtzProtocol = null sends 3 and NULL.
            var encoderPtzAddressParameter = encoderPtzAddress.HasValue ?
                new ObjectParameter("EncoderPtzAddress", encoderPtzAddress) :
                new ObjectParameter("EncoderPtzAddress", typeof(short));
    
            var encoderPtzProtocolParameter = encoderPtzProtocol.HasValue ?
                new ObjectParameter("EncoderPtzProtocol", encoderPtzProtocol) :
                new ObjectParameter("EncoderPtzProtocol", typeof(short));
    
            // All five parameters go to spIPPTZSetType in declaration order, and the affected-row
            // count comes back.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("spIPPTZSetType", cameraIDParameter, pTZTypeIDParameter, userIPParameter, encoderPtzAddressParameter, encoderPtzProtocolParameter);
        }
    
        /// <summary>
        /// Two DateTime? values and two strings are forwarded; a null in any of them becomes a
        /// typed NULL rather than a default date or an empty string.
        /// </summary>
        public virtual int spLogDBScript(Nullable<System.DateTime> scriptDateTime, Nullable<System.DateTime> scriptBuildDateTime, string newDBVersion, string scriptDescription)
        {
            var scriptDateTimeParameter = scriptDateTime.HasValue ?
                new ObjectParameter("ScriptDateTime", scriptDateTime) :
                new ObjectParameter("ScriptDateTime", typeof(System.DateTime));
    
            var scriptBuildDateTimeParameter = scriptBuildDateTime.HasValue ?
                new ObjectParameter("ScriptBuildDateTime", scriptBuildDateTime) :
                new ObjectParameter("ScriptBuildDateTime", typeof(System.DateTime));
    
            var newDBVersionParameter = newDBVersion != null ?
                new ObjectParameter("NewDBVersion", newDBVersion) :
                new ObjectParameter("NewDBVersion", typeof(string));
    
            var scriptDescriptionParameter = scriptDescription != null ?
                new ObjectParameter("ScriptDescription", scriptDescription) :
                new ObjectParameter("ScriptDescription", typeof(string));
    
            // The int result is the provider's row count, not a value chosen by the procedure.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("spLogDBScript", scriptDateTimeParameter, scriptBuildDateTimeParameter, newDBVersionParameter, scriptDescriptionParameter);
        }
    
        /// <summary>
        /// All three arguments are strings, so each is checked only for null; passing the same
        /// value for userID and newUserID still executes the procedure.
        /// </summary>
        public virtual int spUserRenamed(string userID, string newUserID, string userIP)
        {
            var userIDParameter = userID != null ?
                new ObjectParameter("UserID", userID) :
                new ObjectParameter("UserID", typeof(string));
    
            var newUserIDParameter = newUserID != null ?
                new ObjectParameter("NewUserID", newUserID) :
                new ObjectParameter("NewUserID", typeof(string));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // Returns the affected-row count from spUserRenamed.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("spUserRenamed", userIDParameter, newUserIDParameter, userIPParameter);
        }
    
        /// <summary>
        /// Sends a single ZoneId and returns a row count rather than a result set, so anything the
        /// procedure selects is not surfaced here.
        /// </summary>
        public virtual int spZoneEmailCameraCheck(Nullable<int> zoneId)
        {
            var zoneIdParameter = zoneId.HasValue ?
                new ObjectParameter("ZoneId", zoneId) :
                new ObjectParameter("ZoneId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("spZoneEmailCameraCheck", zoneIdParameter);
        }
    
        /// <summary>
        /// The name and path are forwarded as two separate strings; nothing here joins them or
        /// checks them against the file system.
        /// </summary>
        public virtual int ss_delOldestFile(string szFileName, string szFilePath)
        {
            var szFileNameParameter = szFileName != null ?
                new ObjectParameter("szFileName", szFileName) :
                new ObjectParameter("szFileName", typeof(string));
    
            var szFilePathParameter = szFilePath != null ?
                new ObjectParameter("szFilePath", szFilePath) :
                new ObjectParameter("szFilePath", typeof(string));
    
            // The int result counts affected rows; the call itself has no effect on disk, only in
            // the database.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("ss_delOldestFile", szFileNameParameter, szFilePathParameter);
        }
    
        /// <summary>
        /// Returns ss_GetActiveAlertEmail_Result rows with no filter arguments.
        /// </summary>
        public virtual ObjectResult<ss_GetActiveAlertEmail_Result> ss_GetActiveAlertEmail()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ss_GetActiveAlertEmail_Result>("ss_GetActiveAlertEmail");
        }
    
        /// <summary>
        /// Returns ss_getAudioFiles_Result rows; each enumeration of a new call runs the procedure
        /// again.
        /// </summary>
        public virtual ObjectResult<ss_getAudioFiles_Result> ss_getAudioFiles()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ss_getAudioFiles_Result>("ss_getAudioFiles");
        }
    
        /// <summary>
        /// Returns one ss_GetComputers_Result per row that the procedure selects.
        /// </summary>
        public virtual ObjectResult<ss_GetComputers_Result> ss_GetComputers()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ss_GetComputers_Result>("ss_GetComputers");
        }
    
        /// <summary>
        /// The zoneId filter is optional at this level: null still runs the procedure, passing
        /// ZoneId as NULL.
        /// </summary>
        public virtual ObjectResult<ss_getEmailAssignment_Result> ss_getEmailAssignment(Nullable<int> zoneId)
        {
            var zoneIdParameter = zoneId.HasValue ?
                new ObjectParameter("ZoneId", zoneId) :
                new ObjectParameter("ZoneId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ss_getEmailAssignment_Result>("ss_getEmailAssignment", zoneIdParameter);
        }
    
        /// <summary>
        /// Uses the same ZoneId parameter shape as ss_getEmailAssignment but maps rows to a
        /// different result type.
        /// </summary>
        public virtual ObjectResult<ss_getEmailCameraInfo_Result> ss_getEmailCameraInfo(Nullable<int> zoneId)
        {
            var zoneIdParameter = zoneId.HasValue ?
                new ObjectParameter("ZoneId", zoneId) :
                new ObjectParameter("ZoneId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ss_getEmailCameraInfo_Result>("ss_getEmailCameraInfo", zoneIdParameter);
        }
    
        /// <summary>
        /// Takes no arguments and returns ss_getEmailComputers_Result rows.
        /// </summary>
        public virtual ObjectResult<ss_getEmailComputers_Result> ss_getEmailComputers()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ss_getEmailComputers_Result>("ss_getEmailComputers");
        }
    
        /// <summary>
        /// Returns ss_getEmailConfig_Result rows; a caller expecting one configuration row must
        /// pick it from the sequence itself.
        /// </summary>
        public virtual ObjectResult<ss_getEmailConfig_Result> ss_getEmailConfig()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ss_getEmailConfig_Result>("ss_getEmailConfig");
        }
    
        /// <summary>
        /// ZoneId is built exactly as in the other zone queries, so the same int? value can be used
        /// across them.
        /// </summary>
        public virtual ObjectResult<ss_getEmailImageInfo_Result> ss_getEmailImageInfo(Nullable<int> zoneId)
        {
            var zoneIdParameter = zoneId.HasValue ?
                new ObjectParameter("ZoneId", zoneId) :
                new ObjectParameter("ZoneId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ss_getEmailImageInfo_Result>("ss_getEmailImageInfo", zoneIdParameter);
        }
    
        /// <summary>
        /// Unlike the zone-keyed queries, this one is keyed by an EventId parameter.
        /// </summary>
        public virtual ObjectResult<ss_getEmailZoneInfo_Result> ss_getEmailZoneInfo(Nullable<int> eventId)
        {
            var eventIdParameter = eventId.HasValue ?
                new ObjectParameter("EventId", eventId) :
                new ObjectParameter("EventId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ss_getEmailZoneInfo_Result>("ss_getEmailZoneInfo", eventIdParameter);
        }
    
        /// <summary>
        /// short? month and day are forwarded without range checks; for example, nMonth = 2 and
        /// nDay = 30 reach the procedure unchanged.
        /// </summary>
        public virtual ObjectResult<ss_getLocalFiles_Result> ss_getLocalFiles(Nullable<short> nMonth, Nullable<short> nDay)
        {
            var nMonthParameter = nMonth.HasValue ?
                new ObjectParameter("nMonth", nMonth) :
                new ObjectParameter("nMonth", typeof(short));
    
            // With nDay = null, only the day becomes a typed NULL while nMonth keeps its value.
            var nDayParameter = nDay.HasValue ?
                new ObjectParameter("nDay", nDay) :
                new ObjectParameter("nDay", typeof(short));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ss_getLocalFiles_Result>("ss_getLocalFiles", nMonthParameter, nDayParameter);
        }
    
        public virtual ObjectResult<ss_getOldestFiles_Result> ss_getOldestFiles()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ss_getOldestFiles_Result>("ss_getOldestFiles");
        }
    
        /// <summary>
        /// byte? limits byDeleteType to 0..255; null sends a NULL typed as byte.
        /// </summary>
        public virtual ObjectResult<ss_getOldestFiles2_Result> ss_getOldestFiles2(Nullable<byte> byDeleteType)
        {
            var byDeleteTypeParameter = byDeleteType.HasValue ?
                new ObjectParameter("byDeleteType", byDeleteType) :
                new ObjectParameter("byDeleteType", typeof(byte));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ss_getOldestFiles2_Result>("ss_getOldestFiles2", byDeleteTypeParameter);
        }
    
        /// <summary>
        /// Adds a szDrive string in front of the same month and day pair used by ss_getLocalFiles.
        /// </summary>
        public virtual ObjectResult<ss_getRemoteFiles_Result> ss_getRemoteFiles(string szDrive, Nullable<short> nMonth, Nullable<short> nDay)
        {
            var szDriveParameter = szDrive != null ?
                new ObjectParameter("szDrive", szDrive) :
                new ObjectParameter("szDrive", typeof(string));
    
            var nMonthParameter = nMonth.HasValue ?
                new ObjectParameter("nMonth", nMonth) :
                new ObjectParameter("nMonth", typeof(short));
    
            var nDayParameter = nDay.HasValue ?
                new ObjectParameter("nDay", nDay) :
                new ObjectParameter("nDay", typeof(short));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ss_getRemoteFiles_Result>("ss_getRemoteFiles", szDriveParameter, nMonthParameter, nDayParameter);
        }
    
        /// <summary>
        /// The result is a sequence of int? values taken from the procedure's single returned
        /// column, so a caller wanting one value reads it with FirstOrDefault(); an empty sequence
        /// then gives null.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> ss_getSerialAlarmType(Nullable<int> iComputerId, Nullable<int> iComPort, string szInput)
        {
            var iComputerIdParameter = iComputerId.HasValue ?
                new ObjectParameter("iComputerId", iComputerId) :
                new ObjectParameter("iComputerId", typeof(int));
    
            var iComPortParameter = iComPort.HasValue ?
                new ObjectParameter("iComPort", iComPort) :
                new ObjectParameter("iComPort", typeof(int));
    
            var szInputParameter = szInput != null ?
                new ObjectParameter("szInput", szInput) :
                new ObjectParameter("szInput", typeof(string));
    
            // A row whose value is database NULL comes back as a null int? element, which differs
            // from an empty sequence.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("ss_getSerialAlarmType", iComputerIdParameter, iComPortParameter, szInputParameter);
        }
    
        /// <summary>
        /// Returns ss_getStorageLocations_Result rows with no filter.
        /// </summary>
        public virtual ObjectResult<ss_getStorageLocations_Result> ss_getStorageLocations()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ss_getStorageLocations_Result>("ss_getStorageLocations");
        }
    
        /// <summary>
        /// The sizes use long? because values such as 3,000,000,000 exceed int's 2,147,483,647
        /// maximum.
        /// </summary>
        public virtual int ss_initializeStorageLocation(string drive, Nullable<long> total, Nullable<long> unused)
        {
            var driveParameter = drive != null ?
                new ObjectParameter("drive", drive) :
                new ObjectParameter("drive", typeof(string));
    
            // A null total or unused sends a NULL typed as long, not zero.
            var totalParameter = total.HasValue ?
                new ObjectParameter("total", total) :
                new ObjectParameter("total", typeof(long));
    
            var unusedParameter = unused.HasValue ?
                new ObjectParameter("unused", unused) :
                new ObjectParameter("unused", typeof(long));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("ss_initializeStorageLocation", driveParameter, totalParameter, unusedParameter);
        }
    
        /// <summary>
        /// Returns the procedure's single int column as a sequence of int? values, read the same
        /// way as ss_getSerialAlarmType.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> ss_insertDigitalInputAlarm(Nullable<int> iComputerId, Nullable<int> iTrigger)
        {
            var iComputerIdParameter = iComputerId.HasValue ?
                new ObjectParameter("iComputerId", iComputerId) :
                new ObjectParameter("iComputerId", typeof(int));
    
            var iTriggerParameter = iTrigger.HasValue ?
                new ObjectParameter("iTrigger", iTrigger) :
                new ObjectParameter("iTrigger", typeof(int));
    
            // The procedure runs when ExecuteFunction is called, but the rows are read only when
            // the result is enumerated, so the caller should enumerate it.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("ss_insertDigitalInputAlarm", iComputerIdParameter, iTriggerParameter);
        }
    
        /// <summary>
        /// The four arguments map to iZoneId, iTypeId, dtEvent and szDescription in that order, and
        /// rows come back as ss_insertEvent_Result.
        /// </summary>
        public virtual ObjectResult<ss_insertEvent_Result> ss_insertEvent(Nullable<int> iZoneId, Nullable<int> iTypeId, Nullable<System.DateTime> dtEvent, string szDescription)
        {
            var iZoneIdParameter = iZoneId.HasValue ?
                new ObjectParameter("iZoneId", iZoneId) :
                new ObjectParameter("iZoneId", typeof(int));
    
            var iTypeIdParameter = iTypeId.HasValue ?
                new ObjectParameter("iTypeId", iTypeId) :
                new ObjectParameter("iTypeId", typeof(int));
    
            var dtEventParameter = dtEvent.HasValue ?
                new ObjectParameter("dtEvent", dtEvent) :
                new ObjectParameter("dtEvent", typeof(System.DateTime));
    
            var szDescriptionParameter = szDescription != null ?
                new ObjectParameter("szDescription", szDescription) :
                new ObjectParameter("szDescription", typeof(string));
    
            // The ObjectResult carries whatever rows the procedure selects after its work, and it
            // must be enumerated once to read them.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ss_insertEvent_Result>("ss_insertEvent", iZoneIdParameter, iTypeIdParameter, dtEventParameter, szDescriptionParameter);
        }
    
        /// <summary>
        /// Has the same three parameters as ss_getSerialAlarmType, so one set of caller values can
        /// be passed to both.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> ss_insertSerialAlarm(Nullable<int> iComputerId, Nullable<int> iComPort, string szInput)
        {
            var iComputerIdParameter = iComputerId.HasValue ?
                new ObjectParameter("iComputerId", iComputerId) :
                new ObjectParameter("iComputerId", typeof(int));
    
            var iComPortParameter = iComPort.HasValue ?
                new ObjectParameter("iComPort", iComPort) :
                new ObjectParameter("iComPort", typeof(int));
    
            var szInputParameter = szInput != null ?
                new ObjectParameter("szInput", szInput) :
                new ObjectParameter("szInput", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("ss_insertSerialAlarm", iComputerIdParameter, iComPortParameter, szInputParameter);
        }
    
        /// <summary>
        /// Sends a computer id and a camera number and returns an int? sequence like the other
        /// alarm calls.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> ss_insertVideoAnalyticsAlarm(Nullable<int> iComputerId, Nullable<int> iCamera)
        {
            var iComputerIdParameter = iComputerId.HasValue ?
                new ObjectParameter("iComputerId", iComputerId) :
                new ObjectParameter("iComputerId", typeof(int));
    
            var iCameraParameter = iCamera.HasValue ?
                new ObjectParameter("iCamera", iCamera) :
                new ObjectParameter("iCamera", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("ss_insertVideoAnalyticsAlarm", iComputerIdParameter, iCameraParameter);
        }
    
        /// <summary>
        /// Same parameter shape and return type as ss_insertVideoAnalyticsAlarm, aimed at a
        /// different procedure name.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> ss_insertVideoLossAlarm(Nullable<int> iComputerId, Nullable<int> iCamera)
        {
            var iComputerIdParameter = iComputerId.HasValue ?
                new ObjectParameter("iComputerId", iComputerId) :
                new ObjectParameter("iComputerId", typeof(int));
    
            var iCameraParameter = iCamera.HasValue ?
                new ObjectParameter("iCamera", iCamera) :
                new ObjectParameter("iCamera", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("ss_insertVideoLossAlarm", iComputerIdParameter, iCameraParameter);
        }
    
        /// <summary>
        /// Same parameter shape again; only the procedure name in the ExecuteFunction call differs.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> ss_insertVideoMotionAlarm(Nullable<int> iComputerId, Nullable<int> iCamera)
        {
            var iComputerIdParameter = iComputerId.HasValue ?
                new ObjectParameter("iComputerId", iComputerId) :
                new ObjectParameter("iComputerId", typeof(int));
    
            var iCameraParameter = iCamera.HasValue ?
                new ObjectParameter("iCamera", iCamera) :
                new ObjectParameter("iCamera", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("ss_insertVideoMotionAlarm", iComputerIdParameter, iCameraParameter);
        }
    
        /// <summary>
        /// ComputerId and dtEndingAfter are both optional here; either may be null and is then sent
        /// as a typed NULL.
        /// </summary>
        public virtual ObjectResult<ss_recoverEvents_Result> ss_recoverEvents(Nullable<int> computerId, Nullable<System.DateTime> dtEndingAfter)
        {
            var computerIdParameter = computerId.HasValue ?
                new ObjectParameter("ComputerId", computerId) :
                new ObjectParameter("ComputerId", typeof(int));
    
            var dtEndingAfterParameter = dtEndingAfter.HasValue ?
                new ObjectParameter("dtEndingAfter", dtEndingAfter) :
                new ObjectParameter("dtEndingAfter", typeof(System.DateTime));
    
            // Rows map to ss_recoverEvents_Result and can be read only once, like every
            // ObjectResult returned by this context.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ss_recoverEvents_Result>("ss_recoverEvents", computerIdParameter, dtEndingAfterParameter);
        }
    }
}
