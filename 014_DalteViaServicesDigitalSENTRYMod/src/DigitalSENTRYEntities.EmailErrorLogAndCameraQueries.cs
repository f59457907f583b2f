#pragma warning disable 1591

namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Linq;
    
    internal partial class DigitalSENTRYEntities : DbContext
    {
        /// <summary>
        /// Sends six values to the procedure; every argument is nullable, so a caller can leave out
        /// a code, time or type and the database still receives all six parameters, with nulls for
        /// the missing ones.
        /// </summary>
        public virtual int sp_EmailError(Nullable<int> errCode, string errText, string errSource, Nullable<System.DateTime> errDateTime, Nullable<int> errType, string emailServer)
        {
            // A null errCode still produces a parameter named ErrCode, built from typeof(int) with
            // no value, so the procedure gets a database null rather than a missing parameter; for
            // example errCode = null and errType = 3 sends ErrCode as null and ErrType as 3. Every
            // nullable argument in this class follows the same pattern.
            var errCodeParam = errCode.HasValue ?
                new ObjectParameter("ErrCode", errCode) :
                new ObjectParameter("ErrCode", typeof(int));
    
            // Strings are only tested against null, so an empty string is passed through as an
            // empty value and is not turned into a database null.
            var errTextParam = errText != null ?
                new ObjectParameter("ErrText", errText) :
                new ObjectParameter("ErrText", typeof(string));
    
            var errSourceParam = errSource != null ?
                new ObjectParameter("ErrSource", errSource) :
                new ObjectParameter("ErrSource", typeof(string));
    
            // The DateTime is sent as given, with no conversion to or from UTC in this method, so
            // the caller's choice of clock is what gets stored.
            var errDateTimeParam = errDateTime.HasValue ?
                new ObjectParameter("ErrDateTime", errDateTime) :
                new ObjectParameter("ErrDateTime", typeof(System.DateTime));
    
            var errTypeParam = errType.HasValue ?
                new ObjectParameter("ErrType", errType) :
                new ObjectParameter("ErrType", typeof(int));
    
            var emailServerParam = emailServer != null ?
                new ObjectParameter("EmailServer", emailServer) :
                new ObjectParameter("EmailServer", typeof(string));
    
            // The ObjectParameter names are matched against the function import's parameter names
            // in the model. The int returned is the affected-row count from execution, not a value
            // selected by the procedure.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_EmailError", errCodeParam, errTextParam, errSourceParam, errDateTimeParam, errTypeParam, emailServerParam);
        }
    
        /// <summary>
        /// Takes three independent flags. Passing null for one sends a database null for that flag
        /// rather than false, and the procedure may treat the two differently.
        /// </summary>
        public virtual int sp_EmailProcessAccounts(Nullable<bool> pInfo, Nullable<bool> pWarning, Nullable<bool> pCritical)
        {
            var pInfoParam = pInfo.HasValue ?
                new ObjectParameter("pInfo", pInfo) :
                new ObjectParameter("pInfo", typeof(bool));
    
            var pWarningParam = pWarning.HasValue ?
                new ObjectParameter("pWarning", pWarning) :
                new ObjectParameter("pWarning", typeof(bool));
    
            var pCriticalParam = pCritical.HasValue ?
                new ObjectParameter("pCritical", pCritical) :
                new ObjectParameter("pCritical", typeof(bool));
    
            // Only the execution count comes back; nothing the procedure selects reaches the
            // caller through this method.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_EmailProcessAccounts", pInfoParam, pWarningParam, pCriticalParam);
        }
    
        /// <summary>
        /// All five message fields are plain strings forwarded unchanged, and no address or server
        /// value is checked here before it reaches the procedure.
        /// </summary>
        public virtual int sp_EmailSendMsg(string smtpServerAddr, string toEmailAddress, string subject, string from, string body)
        {
            var smtpServerAddrParam = smtpServerAddr != null ?
                new ObjectParameter("SmtpServerAddr", smtpServerAddr) :
                new ObjectParameter("SmtpServerAddr", typeof(string));
    
            var toEmailAddressParam = toEmailAddress != null ?
                new ObjectParameter("ToEmailAddress", toEmailAddress) :
                new ObjectParameter("ToEmailAddress", typeof(string));
    
            var subjectParam = subject != null ?
                new ObjectParameter("Subject", subject) :
                new ObjectParameter("Subject", typeof(string));
    
            var fromParam = from != null ?
                new ObjectParameter("From", from) :
                new ObjectParameter("From", typeof(string));
    
            var bodyParam = body != null ?
                new ObjectParameter("Body", body) :
                new ObjectParameter("Body", typeof(string));
    
            // Parameters are bound by name. Subject and from are both strings, so a call site that
            // swaps them still compiles but sends the sender as the subject.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_EmailSendMsg", smtpServerAddrParam, toEmailAddressParam, subjectParam, fromParam, bodyParam);
        }
    
        /// <summary>
        /// A null enable sends a database null instead of true or false, so callers who want a
        /// definite change should pass a value.
        /// </summary>
        public virtual int sp_EnableUserAccount(string userName, Nullable<bool> enable)
        {
            var userNameParam = userName != null ?
                new ObjectParameter("UserName", userName) :
                new ObjectParameter("UserName", typeof(string));
    
            var enableParam = enable.HasValue ?
                new ObjectParameter("enable", enable) :
                new ObjectParameter("enable", typeof(bool));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_EnableUserAccount", userNameParam, enableParam);
        }
    
        public virtual int sp_EndSession(string userID, string iPAddress, Nullable<bool> @interface)
        {
            var userIDParam = userID != null ?
                new ObjectParameter("UserID", userID) :
                new ObjectParameter("UserID", typeof(string));
    
            var iPAddressParam = iPAddress != null ?
                new ObjectParameter("IPAddress", iPAddress) :
                new ObjectParameter("IPAddress", typeof(string));
    
            var interfaceParam = @interface.HasValue ?
                new ObjectParameter("Interface", @interface) :
                new ObjectParameter("Interface", typeof(bool));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_EndSession", userIDParam, iPAddressParam, interfaceParam);
        }
    
        /// <summary>
        /// None of the seven values is required by this method. A call with only errorLogID and
        /// acknowledged set still sends the time, computer, user, comment and response, each as a
        /// database null.
        /// </summary>
        public virtual int sp_ErrorLog_update(Nullable<int> errorLogID, Nullable<bool> acknowledged, Nullable<System.DateTime> acknowledgeTime, string acknowledgeComputer, string acknowledgeUser, string acknowledgeComment, Nullable<byte> acknowledgedResponse)
        {
            var errorLogIDParam = errorLogID.HasValue ?
                new ObjectParameter("ErrorLogID", errorLogID) :
                new ObjectParameter("ErrorLogID", typeof(int));
    
            var acknowledgedParam = acknowledged.HasValue ?
                new ObjectParameter("Acknowledged", acknowledged) :
                new ObjectParameter("Acknowledged", typeof(bool));
    
            var acknowledgeTimeParam = acknowledgeTime.HasValue ?
                new ObjectParameter("AcknowledgeTime", acknowledgeTime) :
                new ObjectParameter("AcknowledgeTime", typeof(System.DateTime));
    
            var acknowledgeComputerParam = acknowledgeComputer != null ?
                new ObjectParameter("AcknowledgeComputer", acknowledgeComputer) :
                new ObjectParameter("AcknowledgeComputer", typeof(string));
    
            var acknowledgeUserParam = acknowledgeUser != null ?
                new ObjectParameter("AcknowledgeUser", acknowledgeUser) :
                new ObjectParameter("AcknowledgeUser", typeof(string));
    
            var acknowledgeCommentParam = acknowledgeComment != null ?
                new ObjectParameter("AcknowledgeComment", acknowledgeComment) :
                new ObjectParameter("AcknowledgeComment", typeof(string));
    
            // acknowledgedResponse is a byte, so any value the caller holds must fit in 0 to 255
            // before it can be passed in.
            var acknowledgedResponseParam = acknowledgedResponse.HasValue ?
                new ObjectParameter("AcknowledgedResponse", acknowledgedResponse) :
                new ObjectParameter("AcknowledgedResponse", typeof(byte));
    
            // The returned count depends on whether the procedure reports row counts; if the
            // procedure switches counting off, the provider reports -1.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_ErrorLog_update", errorLogIDParam, acknowledgedParam, acknowledgeTimeParam, acknowledgeComputerParam, acknowledgeUserParam, acknowledgeCommentParam, acknowledgedResponseParam);
        }
    
        /// <summary>
        /// Parameterless procedures like this one still go through ExecuteFunction, with an empty
        /// parameter list, and all of their effect happens inside the database.
        /// </summary>
        public virtual int sp_ErrorLogAge()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_ErrorLogAge");
        }
    
        public virtual int sp_FixCameraGroups()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_FixCameraGroups");
        }
    
        public virtual int sp_FixZoneCameras()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_FixZoneCameras");
        }
    
        /// <summary>
        /// Returns rows mapped to sp_FllogByUsrObj_Result. A null usrObjName is sent as a database
        /// null, not as an empty string.
        /// </summary>
        public virtual ObjectResult<sp_FllogByUsrObj_Result> sp_FllogByUsrObj(string usrObjName)
        {
            var usrObjNameParam = usrObjName != null ?
                new ObjectParameter("UsrObjName", usrObjName) :
                new ObjectParameter("UsrObjName", typeof(string));
    
            // The ObjectResult reads from the database as it is enumerated and can be enumerated
            // only once. Callers that need the rows twice should copy them, for example with
            // ToList, before the context is disposed.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_FllogByUsrObj_Result>("sp_FllogByUsrObj", usrObjNameParam);
        }
    
        /// <summary>
        /// Five string fields are passed as given. A null in any of them becomes a database null
        /// for that value, while an empty string stays empty.
        /// </summary>
        public virtual int sp_FLLogWrite(string type, string username, string iPAddress, string objectDesc, string changeDesc)
        {
            var typeParam = type != null ?
                new ObjectParameter("Type", type) :
                new ObjectParameter("Type", typeof(string));
    
            var usernameParam = username != null ?
                new ObjectParameter("Username", username) :
                new ObjectParameter("Username", typeof(string));
    
            var iPAddressParam = iPAddress != null ?
                new ObjectParameter("IPAddress", iPAddress) :
                new ObjectParameter("IPAddress", typeof(string));
    
            var objectDescParam = objectDesc != null ?
                new ObjectParameter("ObjectDesc", objectDesc) :
                new ObjectParameter("ObjectDesc", typeof(string));
    
            var changeDescParam = changeDesc != null ?
                new ObjectParameter("ChangeDesc", changeDesc) :
                new ObjectParameter("ChangeDesc", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_FLLogWrite", typeParam, usernameParam, iPAddressParam, objectDescParam, changeDescParam);
        }
    
        public virtual int sp_ForceAdjustContinuous()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_ForceAdjustContinuous");
        }
    
        /// <summary>
        /// The generic ExecuteFunction maps each returned column to the result class by name, so
        /// the procedure's column names and the class's property names must stay in step.
        /// </summary>
        public virtual ObjectResult<sp_GetActiveAlertEmail_Result> sp_GetActiveAlertEmail()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetActiveAlertEmail_Result>("sp_GetActiveAlertEmail");
        }
    
        /// <summary>
        /// A null videoInputDeviceId is sent as a database null, and what that selects is decided
        /// by the procedure, not here.
        /// </summary>
        public virtual ObjectResult<sp_GetActiveCameras_Result> sp_GetActiveCameras(Nullable<int> videoInputDeviceId)
        {
            var videoInputDeviceIdParam = videoInputDeviceId.HasValue ?
                new ObjectParameter("VideoInputDeviceId", videoInputDeviceId) :
                new ObjectParameter("VideoInputDeviceId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetActiveCameras_Result>("sp_GetActiveCameras", videoInputDeviceIdParam);
        }
    
        public virtual ObjectResult<sp_GetActivityTypes_Result> sp_GetActivityTypes()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetActivityTypes_Result>("sp_GetActivityTypes");
        }
    
        public virtual ObjectResult<sp_GetActivityUsers_Result> sp_GetActivityUsers()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetActivityUsers_Result>("sp_GetActivityUsers");
        }
    
        public virtual int sp_GetAdminCount()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_GetAdminCount");
        }
    
        public virtual ObjectResult<sp_GetAllIPCameras_Result> sp_GetAllIPCameras()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetAllIPCameras_Result>("sp_GetAllIPCameras");
        }
    
        public virtual ObjectResult<sp_GetAllIPIXPresets_Result> sp_GetAllIPIXPresets()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetAllIPIXPresets_Result>("sp_GetAllIPIXPresets");
        }
    
        public virtual ObjectResult<sp_GetAllPTZTours_Result> sp_GetAllPTZTours()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetAllPTZTours_Result>("sp_GetAllPTZTours");
        }
    
        public virtual ObjectResult<sp_GetAnalyticsScheduleDefault_Result> sp_GetAnalyticsScheduleDefault()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetAnalyticsScheduleDefault_Result>("sp_GetAnalyticsScheduleDefault");
        }
    
        /// <summary>
        /// Returns a sequence of nullable ints from the single column returned. A caller wanting
        /// one value usually takes the first element, which is null both when no row comes back and
        /// when the column holds null.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> sp_GetArchiveDeviceMaintenanceMode()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("sp_GetArchiveDeviceMaintenanceMode");
        }
    
        public virtual ObjectResult<Nullable<int>> sp_GetArchiveDeviceReservedForRestore()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("sp_GetArchiveDeviceReservedForRestore");
        }
    
        public virtual ObjectResult<sp_GetArchiveDevices_Result> sp_GetArchiveDevices()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetArchiveDevices_Result>("sp_GetArchiveDevices");
        }
    
        public virtual ObjectResult<sp_GetArchiveRestoreLocation_Result> sp_GetArchiveRestoreLocation()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetArchiveRestoreLocation_Result>("sp_GetArchiveRestoreLocation");
        }
    
        /// <summary>
        /// userID is a string, so it is passed exactly as given, with no trimming or case change.
        /// </summary>
        public virtual ObjectResult<sp_GetAssignedCameras_Result> sp_GetAssignedCameras(string userID)
        {
            var userIDParam = userID != null ?
                new ObjectParameter("UserID", userID) :
                new ObjectParameter("UserID", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetAssignedCameras_Result>("sp_GetAssignedCameras", userIDParam);
        }
    
        public virtual ObjectResult<sp_GetAvailableDigitalInputPoints_Result> sp_GetAvailableDigitalInputPoints()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetAvailableDigitalInputPoints_Result>("sp_GetAvailableDigitalInputPoints");
        }
    
        public virtual ObjectResult<sp_GetBoardInputData_Result> sp_GetBoardInputData(Nullable<int> computerID)
        {
            var computerIDParam = computerID.HasValue ?
                new ObjectParameter("ComputerID", computerID) :
                new ObjectParameter("ComputerID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetBoardInputData_Result>("sp_GetBoardInputData", computerIDParam);
        }
    
        public virtual ObjectResult<sp_GetCameraActive_Result> sp_GetCameraActive(Nullable<int> computerID)
        {
            var computerIDParam = computerID.HasValue ?
                new ObjectParameter("ComputerID", computerID) :
                new ObjectParameter("ComputerID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetCameraActive_Result>("sp_GetCameraActive", computerIDParam);
        }
    
        public virtual ObjectResult<sp_GetCameraAnalyticsStorageSchedule_Result> sp_GetCameraAnalyticsStorageSchedule(Nullable<int> cameraID)
        {
            var cameraIDParam = cameraID.HasValue ?
                new ObjectParameter("CameraID", cameraID) :
                new ObjectParameter("CameraID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetCameraAnalyticsStorageSchedule_Result>("sp_GetCameraAnalyticsStorageSchedule", cameraIDParam);
        }
    
        /// <summary>
        /// Unlike the lookups that return result classes, this one yields plain strings, one per
        /// returned row.
        /// </summary>
        public virtual ObjectResult<string> sp_GetCameraAssignmentType(string userID)
        {
            var userIDParam = userID != null ?
                new ObjectParameter("UserID", userID) :
                new ObjectParameter("UserID", typeof(string));
    
            // With FirstOrDefault, an empty result and a null column both come back as null, so
            // the two cases cannot be told apart afterwards.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("sp_GetCameraAssignmentType", userIDParam);
        }
    
        public virtual ObjectResult<sp_GetCameraContinuousStorageSchedule_Result> sp_GetCameraContinuousStorageSchedule(Nullable<int> cameraID)
        {
            var cameraIDParam = cameraID.HasValue ?
                new ObjectParameter("CameraID", cameraID) :
                new ObjectParameter("CameraID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetCameraContinuousStorageSchedule_Result>("sp_GetCameraContinuousStorageSchedule", cameraIDParam);
        }
    
        public virtual ObjectResult<sp_GetCameraGroupAudio_Result> sp_GetCameraGroupAudio()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetCameraGroupAudio_Result>("sp_GetCameraGroupAudio");
        }
    
        public virtual ObjectResult<sp_GetCameraGroups_Result> sp_GetCameraGroups()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetCameraGroups_Result>("sp_GetCameraGroups");
        }
    
        /// <summary>
        /// The camera is identified by a port-name string rather than by a numeric ID, unlike the
        /// neighbouring camera lookups.
        /// </summary>
        public virtual ObjectResult<sp_GetCameraInputDetail_Result> sp_GetCameraInputDetail(string cameraPortName)
        {
            var cameraPortNameParam = cameraPortName != null ?
                new ObjectParameter("CameraPortName", cameraPortName) :
                new ObjectParameter("CameraPortName", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetCameraInputDetail_Result>("sp_GetCameraInputDetail", cameraPortNameParam);
        }
    
        public virtual ObjectResult<sp_GetCameraInputSummary_Result> sp_GetCameraInputSummary(Nullable<int> computerID)
        {
            var computerIDParam = computerID.HasValue ?
                new ObjectParameter("ComputerID", computerID) :
                new ObjectParameter("ComputerID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetCameraInputSummary_Result>("sp_GetCameraInputSummary", computerIDParam);
        }
    
        public virtual ObjectResult<sp_GetCameraMotionStorageSchedule_Result> sp_GetCameraMotionStorageSchedule(Nullable<int> cameraID)
        {
            var cameraIDParam = cameraID.HasValue ?
                new ObjectParameter("CameraID", cameraID) :
                new ObjectParameter("CameraID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetCameraMotionStorageSchedule_Result>("sp_GetCameraMotionStorageSchedule", cameraIDParam);
        }
    
        public virtual ObjectResult<sp_GetCameraOSDSettings_Result> sp_GetCameraOSDSettings(Nullable<int> cameraId)
        {
            var cameraIdParam = cameraId.HasValue ?
                new ObjectParameter("CameraId", cameraId) :
                new ObjectParameter("CameraId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetCameraOSDSettings_Result>("sp_GetCameraOSDSettings", cameraIdParam);
        }
    
        public virtual ObjectResult<sp_GetCameraSummaryForCamera_Result> sp_GetCameraSummaryForCamera(Nullable<int> cameraID)
        {
            var cameraIDParam = cameraID.HasValue ?
                new ObjectParameter("CameraID", cameraID) :
                new ObjectParameter("CameraID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetCameraSummaryForCamera_Result>("sp_GetCameraSummaryForCamera", cameraIDParam);
        }
    
        /// <summary>
        /// Takes start and end times and dates as four separate nullable ints, each sent on its
        /// own. Supplying only startDate and endDate leaves both time bounds as database nulls, and
        /// how the integers are read is up to the procedure.
        /// </summary>
        public virtual ObjectResult<sp_GetCameraUsage_Result> sp_GetCameraUsage(Nullable<int> startTime, Nullable<int> endTime, Nullable<int> startDate, Nullable<int> endDate)
        {
            var startTimeParam = startTime.HasValue ?
                new ObjectParameter("StartTime", startTime) :
                new ObjectParameter("StartTime", typeof(int));
    
            var endTimeParam = endTime.HasValue ?
                new ObjectParameter("EndTime", endTime) :
                new ObjectParameter("EndTime", typeof(int));
    
            var startDateParam = startDate.HasValue ?
                new ObjectParameter("StartDate", startDate) :
                new ObjectParameter("StartDate", typeof(int));
    
            var endDateParam = endDate.HasValue ?
                new ObjectParameter("EndDate", endDate) :
                new ObjectParameter("EndDate", typeof(int));
    
            // The four parameters are bound by name, so swapping the StartTime and StartDate
            // values at a call site compiles but sends a different range.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetCameraUsage_Result>("sp_GetCameraUsage", startTimeParam, endTimeParam, startDateParam, endDateParam);
        }
    
        public virtual ObjectResult<sp_GetComputers_Result> sp_GetComputers()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetComputers_Result>("sp_GetComputers");
        }
    
        public virtual ObjectResult<sp_GetConfigParms_Result> sp_GetConfigParms()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetConfigParms_Result>("sp_GetConfigParms");
        }
    
        /// <summary>
        /// Like the other scalar readers, this returns a sequence rather than a single int, and the
        /// caller must enumerate it to get the value.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> sp_GetContinuousHours()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("sp_GetContinuousHours");
        }
    
        /// <summary>
        /// With byte as the element type, each returned value is either null or in the range 0 to
        /// 255.
        /// </summary>
        public virtual ObjectResult<Nullable<byte>> sp_GetContinuousPercentDefault()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<byte>>("sp_GetContinuousPercentDefault");
        }
    
        /// <summary>
        /// Rows stream from an open reader while the result is enumerated, and the context's
        /// connection stays in use until enumeration ends or the result is disposed.
        /// </summary>
        public virtual ObjectResult<sp_GetContinuousScheduleDefault_Result> sp_GetContinuousScheduleDefault()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetContinuousScheduleDefault_Result>("sp_GetContinuousScheduleDefault");
        }
    }
}
