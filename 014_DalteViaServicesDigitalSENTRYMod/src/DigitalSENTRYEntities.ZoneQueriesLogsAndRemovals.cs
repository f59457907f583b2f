/*
 * Exposes stored procedures as typed methods on the Entity Framework context. Each method turns
 * its C# arguments into ObjectParameter objects and runs the procedure through the underlying
 * ObjectContext. Queries that return rows use the generic ExecuteFunction and hand back an
 * ObjectResult of a result type or of nullable ints. Logging, ignore-list and removal calls use
 * the non-generic overload and return the integer count the command reports. No state is kept
 * between calls beyond the context itself, and every method builds fresh parameters and executes
 * at once. A null argument is never dropped: it becomes a typed parameter with no value, so the
 * procedure still receives every parameter it declares.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;

namespace DalteViaServices.DigitalSENTRYModel
{
    internal partial class DigitalSENTRYEntities : DbContext
    {
        /// <summary>
        /// Looks up video files for up to sixteen camera slots inside a time window given as two
        /// strings. The strings are passed through unchanged and no DateTime parsing happens here,
        /// so their format has to be one the procedure can read.
        /// </summary>
        public virtual ObjectResult<sp_getVideoFiles2_Result> sp_getVideoFiles2(string pCamera1, string pCamera2, string pCamera3, string pCamera4, string pCamera5, string pCamera6, string pCamera7, string pCamera8, string pCamera9, string pCamera10, string pCamera11, string pCamera12, string pCamera13, string pCamera14, string pCamera15, string pCamera16, string pStartTime, string pEndTime)
        {
            // Each camera slot follows the same rule: a non-null name is sent as its value, and a
            // null one as an empty parameter typed string, so the database receives a NULL. For
            // example, a call with "Lobby" in pCamera1 and null in the other fifteen slots sends
            // one valued parameter and fifteen typed NULLs, so eighteen parameters go out on every
            // call.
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
    
            // The time bounds use the same null handling as the camera slots, so a null start or
            // end reaches the procedure as a string-typed NULL rather than being omitted.
            var pStartTimeParameter = pStartTime != null ?
                new ObjectParameter("pStartTime", pStartTime) :
                new ObjectParameter("pStartTime", typeof(string));
    
            var pEndTimeParameter = pEndTime != null ?
                new ObjectParameter("pEndTime", pEndTime) :
                new ObjectParameter("pEndTime", typeof(string));
    
            // The DbContext is cast to IObjectContextAdapter because ExecuteFunction lives on
            // ObjectContext, not on DbContext. The names given to the ObjectParameter objects must
            // match the parameter names of the function import in the model, or the call fails at
            // runtime. The returned ObjectResult streams rows and can be enumerated only once, so
            // a caller that needs the rows twice must copy them first, for example with ToList.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_getVideoFiles2_Result>("sp_getVideoFiles2", pCamera1Parameter, pCamera2Parameter, pCamera3Parameter, pCamera4Parameter, pCamera5Parameter, pCamera6Parameter, pCamera7Parameter, pCamera8Parameter, pCamera9Parameter, pCamera10Parameter, pCamera11Parameter, pCamera12Parameter, pCamera13Parameter, pCamera14Parameter, pCamera15Parameter, pCamera16Parameter, pStartTimeParameter, pEndTimeParameter);
        }
    
        /// <summary>
        /// Runs a procedure that takes no parameters and materializes each returned row as
        /// sp_GetVideoInputDevice_Result.
        /// </summary>
        public virtual ObjectResult<sp_GetVideoInputDevice_Result> sp_GetVideoInputDevice()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetVideoInputDevice_Result>("sp_GetVideoInputDevice");
        }
    
        /// <summary>
        /// Like the other parameterless reads in this class, nothing but the procedure name is
        /// sent, and the rows come back typed as sp_GetVideoInputDeviceTypes_Result.
        /// </summary>
        public virtual ObjectResult<sp_GetVideoInputDeviceTypes_Result> sp_GetVideoInputDeviceTypes()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetVideoInputDeviceTypes_Result>("sp_GetVideoInputDeviceTypes");
        }
    
        public virtual ObjectResult<sp_GetVisibleCameras_Result> sp_GetVisibleCameras()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetVisibleCameras_Result>("sp_GetVisibleCameras");
        }
    
        /// <summary>
        /// Reads rows for one zone. The argument is nullable, so a caller can pass no zone, and
        /// that reaches the procedure as an int-typed NULL.
        /// </summary>
        public virtual ObjectResult<sp_GetZoneAlarmSchedule_Result> sp_GetZoneAlarmSchedule(Nullable<int> zoneID)
        {
            // HasValue decides between the two constructors. With 5, the parameter carries the
            // boxed int 5. With null, it carries only its type, int, and the value sent is NULL.
            // Passing the Nullable<int> itself works because a Nullable with a value boxes to its
            // underlying int.
            var zoneIDParameter = zoneID.HasValue ?
                new ObjectParameter("ZoneID", zoneID) :
                new ObjectParameter("ZoneID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetZoneAlarmSchedule_Result>("sp_GetZoneAlarmSchedule", zoneIDParameter);
        }
    
        /// <summary>
        /// Parameterless counterpart of sp_GetZoneAlarmSchedule that returns rows typed
        /// sp_GetZoneAlarmScheduleDefault_Result.
        /// </summary>
        public virtual ObjectResult<sp_GetZoneAlarmScheduleDefault_Result> sp_GetZoneAlarmScheduleDefault()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetZoneAlarmScheduleDefault_Result>("sp_GetZoneAlarmScheduleDefault");
        }
    
        /// <summary>
        /// Same ZoneID parameter pattern as sp_GetZoneAlarmSchedule, returning rows typed
        /// sp_GetZoneCameraAssignment_Result.
        /// </summary>
        public virtual ObjectResult<sp_GetZoneCameraAssignment_Result> sp_GetZoneCameraAssignment(Nullable<int> zoneID)
        {
            var zoneIDParameter = zoneID.HasValue ?
                new ObjectParameter("ZoneID", zoneID) :
                new ObjectParameter("ZoneID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetZoneCameraAssignment_Result>("sp_GetZoneCameraAssignment", zoneIDParameter);
        }
    
        /// <summary>
        /// Returns a single column of nullable ints rather than a result type, so each element of
        /// the ObjectResult is one int? taken from that column. A database NULL in the column comes
        /// back as a null element, and an empty result set gives an empty sequence, so a caller
        /// taking FirstOrDefault gets null in both cases.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> sp_GetZoneDigitalConfig(Nullable<int> zoneID)
        {
            var zoneIDParameter = zoneID.HasValue ?
                new ObjectParameter("ZoneID", zoneID) :
                new ObjectParameter("ZoneID", typeof(int));
    
            // The type argument is Nullable<int> so that a NULL column value can be represented;
            // materializing NULL into a plain int would fail.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("sp_GetZoneDigitalConfig", zoneIDParameter);
        }
    
        /// <summary>
        /// ZoneID is sent the same way here, and the results are materialized as
        /// sp_GetZoneSerialConfig_Result rows.
        /// </summary>
        public virtual ObjectResult<sp_GetZoneSerialConfig_Result> sp_GetZoneSerialConfig(Nullable<int> zoneID)
        {
            var zoneIDParameter = zoneID.HasValue ?
                new ObjectParameter("ZoneID", zoneID) :
                new ObjectParameter("ZoneID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetZoneSerialConfig_Result>("sp_GetZoneSerialConfig", zoneIDParameter);
        }
    
        /// <summary>
        /// Parameterless read whose rows are materialized as sp_GetZoneSummary_Result.
        /// </summary>
        public virtual ObjectResult<sp_GetZoneSummary_Result> sp_GetZoneSummary()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetZoneSummary_Result>("sp_GetZoneSummary");
        }
    
        /// <summary>
        /// This method and the next two differ only in procedure name and result type. Each sends
        /// ZoneID either as a value or as an int-typed NULL.
        /// </summary>
        public virtual ObjectResult<sp_GetZoneVideoAnalyticsConfig_Result> sp_GetZoneVideoAnalyticsConfig(Nullable<int> zoneID)
        {
            var zoneIDParameter = zoneID.HasValue ?
                new ObjectParameter("ZoneID", zoneID) :
                new ObjectParameter("ZoneID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetZoneVideoAnalyticsConfig_Result>("sp_GetZoneVideoAnalyticsConfig", zoneIDParameter);
        }
    
        public virtual ObjectResult<sp_GetZoneVideoLossConfig_Result> sp_GetZoneVideoLossConfig(Nullable<int> zoneID)
        {
            var zoneIDParameter = zoneID.HasValue ?
                new ObjectParameter("ZoneID", zoneID) :
                new ObjectParameter("ZoneID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetZoneVideoLossConfig_Result>("sp_GetZoneVideoLossConfig", zoneIDParameter);
        }
    
        public virtual ObjectResult<sp_GetZoneVideoMotionConfig_Result> sp_GetZoneVideoMotionConfig(Nullable<int> zoneID)
        {
            var zoneIDParameter = zoneID.HasValue ?
                new ObjectParameter("ZoneID", zoneID) :
                new ObjectParameter("ZoneID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetZoneVideoMotionConfig_Result>("sp_GetZoneVideoMotionConfig", zoneIDParameter);
        }
    
        /// <summary>
        /// Sends three nullable int arguments and an address string, and returns a one-column
        /// result of nullable ints. Any of the four left null is still sent as a typed NULL, so the
        /// procedure sees all four parameters on every call.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> sp_HasErrorMessages(Nullable<int> critical, Nullable<int> warning, Nullable<int> info, string iPAddress)
        {
            var criticalParameter = critical.HasValue ?
                new ObjectParameter("Critical", critical) :
                new ObjectParameter("Critical", typeof(int));
    
            var warningParameter = warning.HasValue ?
                new ObjectParameter("Warning", warning) :
                new ObjectParameter("Warning", typeof(int));
    
            var infoParameter = info.HasValue ?
                new ObjectParameter("Info", info) :
                new ObjectParameter("Info", typeof(int));
    
            // The address is the only reference-type argument here, so it is checked against null
            // rather than with HasValue, and its typed fallback is string.
            var iPAddressParameter = iPAddress != null ?
                new ObjectParameter("IPAddress", iPAddress) :
                new ObjectParameter("IPAddress", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("sp_HasErrorMessages", criticalParameter, warningParameter, infoParameter, iPAddressParameter);
        }
    
        /// <summary>
        /// Uses the non-generic ExecuteFunction, so the int returned is the count of affected rows
        /// that the command reports, not a column value selected by the procedure. With SQL Server
        /// that count is -1 when the procedure sets NOCOUNT ON.
        /// </summary>
        public virtual int sp_IsAdministratorAccount(string userName)
        {
            var userNameParameter = userName != null ?
                new ObjectParameter("UserName", userName) :
                new ObjectParameter("UserName", typeof(string));
    
            // No type argument is given, so nothing is materialized: the procedure runs and only
            // its command-level row count comes back.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_IsAdministratorAccount", userNameParameter);
        }
    
        /// <summary>
        /// Same non-generic form as sp_IsAdministratorAccount, so the returned int is again a
        /// rows-affected count. A null role name is sent as a string-typed NULL.
        /// </summary>
        public virtual int sp_IsAMemberOf(string roleName)
        {
            var roleNameParameter = roleName != null ?
                new ObjectParameter("RoleName", roleName) :
                new ObjectParameter("RoleName", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_IsAMemberOf", roleNameParameter);
        }
    
        /// <summary>
        /// Unlike the two methods above, this one uses the generic overload and returns the
        /// procedure's selected column as nullable ints, so the answer has to be read from the
        /// enumerated result.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> sp_IsEnabledUserAccount(string userName)
        {
            var userNameParameter = userName != null ?
                new ObjectParameter("UserName", userName) :
                new ObjectParameter("UserName", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("sp_IsEnabledUserAccount", userNameParameter);
        }
    
        /// <summary>
        /// Sends two nullable ints and the caller's address string. Each null becomes a typed NULL
        /// of int or string, and the int returned is the reported rows-affected count.
        /// </summary>
        public virtual int sp_LogCameraPTZSetPreset(Nullable<int> presetNumber, Nullable<int> cameraID, string userIP)
        {
            var presetNumberParameter = presetNumber.HasValue ?
                new ObjectParameter("PresetNumber", presetNumber) :
                new ObjectParameter("PresetNumber", typeof(int));
    
            var cameraIDParameter = cameraID.HasValue ?
                new ObjectParameter("CameraID", cameraID) :
                new ObjectParameter("CameraID", typeof(int));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_LogCameraPTZSetPreset", presetNumberParameter, cameraIDParameter, userIPParameter);
        }
    
        /// <summary>
        /// Sends the device id and the caller's address. The parameter name must stay
        /// VideoInputDeviceId to match the function import.
        /// </summary>
        public virtual int sp_LogDigitalInputChange(Nullable<int> videoInputDeviceId, string userIP)
        {
            var videoInputDeviceIdParameter = videoInputDeviceId.HasValue ?
                new ObjectParameter("VideoInputDeviceId", videoInputDeviceId) :
                new ObjectParameter("VideoInputDeviceId", typeof(int));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_LogDigitalInputChange", videoInputDeviceIdParameter, userIPParameter);
        }
    
        /// <summary>
        /// All three arguments are strings, each sent as its value or as a string-typed NULL, in
        /// the order maker id, address, description.
        /// </summary>
        public virtual int sp_LogMakerChecker(string makerUserID, string iPAddress, string operationDesc)
        {
            var makerUserIDParameter = makerUserID != null ?
                new ObjectParameter("MakerUserID", makerUserID) :
                new ObjectParameter("MakerUserID", typeof(string));
    
            var iPAddressParameter = iPAddress != null ?
                new ObjectParameter("IPAddress", iPAddress) :
                new ObjectParameter("IPAddress", typeof(string));
    
            var operationDescParameter = operationDesc != null ?
                new ObjectParameter("OperationDesc", operationDesc) :
                new ObjectParameter("OperationDesc", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_LogMakerChecker", makerUserIDParameter, iPAddressParameter, operationDescParameter);
        }
    
        /// <summary>
        /// Mixes a nullable bool, a date carried as a string and two more strings. The date is
        /// passed through as text, so no DateTime conversion or culture formatting happens in this
        /// method.
        /// </summary>
        public virtual int sp_LogManualRecording(Nullable<bool> recordOn, string recordDate, string cameraName, string userIP)
        {
            // A null recordOn reaches the procedure as a bool-typed NULL, which is distinct from
            // false; true and false are sent as boxed bools.
            var recordOnParameter = recordOn.HasValue ?
                new ObjectParameter("RecordOn", recordOn) :
                new ObjectParameter("RecordOn", typeof(bool));
    
            var recordDateParameter = recordDate != null ?
                new ObjectParameter("RecordDate", recordDate) :
                new ObjectParameter("RecordDate", typeof(string));
    
            var cameraNameParameter = cameraName != null ?
                new ObjectParameter("CameraName", cameraName) :
                new ObjectParameter("CameraName", typeof(string));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_LogManualRecording", recordOnParameter, recordDateParameter, cameraNameParameter, userIPParameter);
        }
    
        /// <summary>
        /// Unlike sp_LogManualRecording, the time range here uses Nullable&lt;DateTime&gt;, so
        /// values arrive as dates rather than text, and a missing bound is sent as a DateTime-typed
        /// NULL.
        /// </summary>
        public virtual int sp_LogRecordedVideo(string userName, string userIP, string szInputMask, Nullable<int> iComputerId, Nullable<System.DateTime> startDate, Nullable<System.DateTime> endDate)
        {
            var userNameParameter = userName != null ?
                new ObjectParameter("UserName", userName) :
                new ObjectParameter("UserName", typeof(string));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // szInputMask and iComputerId keep their prefixed names both as C# arguments and as
            // parameter names, and the parameter names must match the function import exactly.
            var szInputMaskParameter = szInputMask != null ?
                new ObjectParameter("szInputMask", szInputMask) :
                new ObjectParameter("szInputMask", typeof(string));
    
            var iComputerIdParameter = iComputerId.HasValue ?
                new ObjectParameter("iComputerId", iComputerId) :
                new ObjectParameter("iComputerId", typeof(int));
    
            // Both date bounds are checked separately, so a call with only startDate set sends a
            // real start and a DateTime-typed NULL end.
            var startDateParameter = startDate.HasValue ?
                new ObjectParameter("StartDate", startDate) :
                new ObjectParameter("StartDate", typeof(System.DateTime));
    
            var endDateParameter = endDate.HasValue ?
                new ObjectParameter("EndDate", endDate) :
                new ObjectParameter("EndDate", typeof(System.DateTime));
    
            // The six parameters are passed in the same order they were built, and the count
            // returned is the one the command reports for affected rows.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_LogRecordedVideo", userNameParameter, userIPParameter, szInputMaskParameter, iComputerIdParameter, startDateParameter, endDateParameter);
        }
    
        /// <summary>
        /// Takes the same three arguments, with the same parameter names, as sp_MessageIgnoreDelete
        /// below. A null code is sent as an int-typed NULL.
        /// </summary>
        public virtual int sp_MessageIgnoreAdd(string iPAddress, string computerName, Nullable<int> code)
        {
            var iPAddressParameter = iPAddress != null ?
                new ObjectParameter("IPAddress", iPAddress) :
                new ObjectParameter("IPAddress", typeof(string));
    
            var computerNameParameter = computerName != null ?
                new ObjectParameter("ComputerName", computerName) :
                new ObjectParameter("ComputerName", typeof(string));
    
            var codeParameter = code.HasValue ?
                new ObjectParameter("Code", code) :
                new ObjectParameter("Code", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_MessageIgnoreAdd", iPAddressParameter, computerNameParameter, codeParameter);
        }
    
        /// <summary>
        /// Mirror of sp_MessageIgnoreAdd with the same parameter set; only the procedure name
        /// differs.
        /// </summary>
        public virtual int sp_MessageIgnoreDelete(string iPAddress, string computerName, Nullable<int> code)
        {
            var iPAddressParameter = iPAddress != null ?
                new ObjectParameter("IPAddress", iPAddress) :
                new ObjectParameter("IPAddress", typeof(string));
    
            var computerNameParameter = computerName != null ?
                new ObjectParameter("ComputerName", computerName) :
                new ObjectParameter("ComputerName", typeof(string));
    
            var codeParameter = code.HasValue ?
                new ObjectParameter("Code", code) :
                new ObjectParameter("Code", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_MessageIgnoreDelete", iPAddressParameter, computerNameParameter, codeParameter);
        }
    
        /// <summary>
        /// The ObjectParameter name here is ZoneId, spelled as the function import declares it,
        /// unlike the ZoneID used by the zone reads above. The result is one column of nullable
        /// ints.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> sp_NumberOfEventsForZone(Nullable<int> zoneId)
        {
            var zoneIdParameter = zoneId.HasValue ?
                new ObjectParameter("ZoneId", zoneId) :
                new ObjectParameter("ZoneId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("sp_NumberOfEventsForZone", zoneIdParameter);
        }
    
        /// <summary>
        /// Returns nullable ints for one SerialID. As with sp_GetZoneDigitalConfig, an empty result
        /// and a NULL value both surface as null from FirstOrDefault.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> sp_NumPTZCamerasOnPort(Nullable<int> serialID)
        {
            var serialIDParameter = serialID.HasValue ?
                new ObjectParameter("SerialID", serialID) :
                new ObjectParameter("SerialID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("sp_NumPTZCamerasOnPort", serialIDParameter);
        }
    
        /// <summary>
        /// Takes three nullable ints and the caller's address string. Each is sent even when null,
        /// so a call with only newRate set still passes VideoDeviceInputId and InputNumber as
        /// int-typed NULLs.
        /// </summary>
        public virtual int sp_ProcessVideoInputDeviceFastRate(Nullable<int> videoDeviceInputId, Nullable<int> inputNumber, Nullable<int> newRate, string userTCPIP)
        {
            var videoDeviceInputIdParameter = videoDeviceInputId.HasValue ?
                new ObjectParameter("VideoDeviceInputId", videoDeviceInputId) :
                new ObjectParameter("VideoDeviceInputId", typeof(int));
    
            var inputNumberParameter = inputNumber.HasValue ?
                new ObjectParameter("InputNumber", inputNumber) :
                new ObjectParameter("InputNumber", typeof(int));
    
            var newRateParameter = newRate.HasValue ?
                new ObjectParameter("NewRate", newRate) :
                new ObjectParameter("NewRate", typeof(int));
    
            var userTCPIPParameter = userTCPIP != null ?
                new ObjectParameter("UserTCPIP", userTCPIP) :
                new ObjectParameter("UserTCPIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_ProcessVideoInputDeviceFastRate", videoDeviceInputIdParameter, inputNumberParameter, newRateParameter, userTCPIPParameter);
        }
    
        /// <summary>
        /// Combines a nullable camera id, a nullable bool and the caller's address. The int and
        /// bool fallbacks keep the parameter types fixed when values are absent.
        /// </summary>
        public virtual int sp_PTZTourActive(Nullable<int> pCameraId, Nullable<bool> pActive, string userIP)
        {
            var pCameraIdParameter = pCameraId.HasValue ?
                new ObjectParameter("pCameraId", pCameraId) :
                new ObjectParameter("pCameraId", typeof(int));
    
            var pActiveParameter = pActive.HasValue ?
                new ObjectParameter("pActive", pActive) :
                new ObjectParameter("pActive", typeof(bool));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_PTZTourActive", pCameraIdParameter, pActiveParameter, userIPParameter);
        }
    
        /// <summary>
        /// Sends only ComputerID and returns the rows-affected count the command reports. A null id
        /// is sent as an int-typed NULL.
        /// </summary>
        public virtual int sp_RemoveCameraFromGroup(Nullable<int> computerID)
        {
            var computerIDParameter = computerID.HasValue ?
                new ObjectParameter("ComputerID", computerID) :
                new ObjectParameter("ComputerID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_RemoveCameraFromGroup", computerIDParameter);
        }
    
        /// <summary>
        /// Takes a user name and runs the procedure. As with the other non-generic calls, the int
        /// is the row count the command reports as changed, which depends on the procedure's own
        /// statements.
        /// </summary>
        public virtual int sp_RemoveUserAccountInfo(string userName)
        {
            var userNameParameter = userName != null ?
                new ObjectParameter("UserName", userName) :
                new ObjectParameter("UserName", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_RemoveUserAccountInfo", userNameParameter);
        }
    
        /// <summary>
        /// Same shape as sp_RemoveUserAccountInfo: one string parameter named UserName, sent as a
        /// value or a string-typed NULL and executed at once.
        /// </summary>
        public virtual int sp_RemoveUserConnection(string userName)
        {
            var userNameParameter = userName != null ?
                new ObjectParameter("UserName", userName) :
                new ObjectParameter("UserName", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_RemoveUserConnection", userNameParameter);
        }
    }
}
