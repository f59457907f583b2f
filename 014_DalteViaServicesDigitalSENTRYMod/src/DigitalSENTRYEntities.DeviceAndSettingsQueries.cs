namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.Objects.DataClasses;
    
    using System.Data.SqlClient;
    using DalteViaServices.DigitalSENTRYModel;
    using DalteViaServices;

    internal partial class DigitalSENTRYEntities : DbContext
    {
        /// <summary>
        /// The function name string has to match the function import name in the model exactly, or
        /// ExecuteFunction throws. Renaming a procedure means changing both the model and this
        /// string.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> sp_GetCoviCams()
        {
            // ObjectContext can only be reached through the explicit IObjectContextAdapter
            // interface, so the cast is needed. The returned ObjectResult can be enumerated only
            // once, and a second pass throws InvalidOperationException, so callers that need the
            // rows twice must copy them into a list first.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("sp_GetCoviCams");
        }
    
        /// <summary>
        /// The multiplier comes back as a string with no parsing here. Callers that need a number
        /// must parse it and handle a null or malformed value.
        /// </summary>
        public virtual ObjectResult<string> sp_GetDefaultFrameSizeMultiplier()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("sp_GetDefaultFrameSizeMultiplier");
        }
    
        public virtual ObjectResult<sp_GetDigitalInputDevice_Result> sp_GetDigitalInputDevice(Nullable<int> deviceNumber, Nullable<int> computerID)
        {
            // A null deviceNumber still gets a parameter, built from typeof(int) so it keeps its
            // type and goes to the procedure as a database NULL. Leaving the parameter out instead
            // would make the call no longer match the function import. Every nullable argument in
            // this class follows the same rule.
            var deviceNumberParameter = deviceNumber.HasValue ?
                new ObjectParameter("DeviceNumber", deviceNumber) :
                new ObjectParameter("DeviceNumber", typeof(int));
    
            var computerIDParameter = computerID.HasValue ?
                new ObjectParameter("ComputerID", computerID) :
                new ObjectParameter("ComputerID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetDigitalInputDevice_Result>("sp_GetDigitalInputDevice", deviceNumberParameter, computerIDParameter);
        }
    
        public virtual ObjectResult<sp_GetDigitalInputDeviceTypes_Result> sp_GetDigitalInputDeviceTypes()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetDigitalInputDeviceTypes_Result>("sp_GetDigitalInputDeviceTypes");
        }
    
        public virtual ObjectResult<sp_GetDigitalInputPoints_Result> sp_GetDigitalInputPoints(Nullable<int> digitalInputDeviceID)
        {
            var digitalInputDeviceIDParameter = digitalInputDeviceID.HasValue ?
                new ObjectParameter("DigitalInputDeviceID", digitalInputDeviceID) :
                new ObjectParameter("DigitalInputDeviceID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetDigitalInputPoints_Result>("sp_GetDigitalInputPoints", digitalInputDeviceIDParameter);
        }
    
        public virtual ObjectResult<sp_GetDSRoles_Result> sp_GetDSRoles()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetDSRoles_Result>("sp_GetDSRoles");
        }
    
        public virtual ObjectResult<sp_GetEmailAccounts_Result> sp_GetEmailAccounts()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetEmailAccounts_Result>("sp_GetEmailAccounts");
        }
    
        public virtual ObjectResult<sp_GetEmailAccountsForZone_Result> sp_GetEmailAccountsForZone(Nullable<int> zoneID)
        {
            var zoneIDParameter = zoneID.HasValue ?
                new ObjectParameter("ZoneID", zoneID) :
                new ObjectParameter("ZoneID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetEmailAccountsForZone_Result>("sp_GetEmailAccountsForZone", zoneIDParameter);
        }
    
        public virtual ObjectResult<sp_GetEmailConfig_Result> sp_GetEmailConfig()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetEmailConfig_Result>("sp_GetEmailConfig");
        }
    
        public virtual ObjectResult<sp_GetEmailImagesForZone_Result> sp_GetEmailImagesForZone(Nullable<int> zoneID)
        {
            var zoneIDParameter = zoneID.HasValue ?
                new ObjectParameter("ZoneID", zoneID) :
                new ObjectParameter("ZoneID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetEmailImagesForZone_Result>("sp_GetEmailImagesForZone", zoneIDParameter);
        }
    
        public virtual ObjectResult<sp_GetEncoderPTZInfo_Result> sp_GetEncoderPTZInfo(Nullable<int> cameraID)
        {
            var cameraIDParameter = cameraID.HasValue ?
                new ObjectParameter("CameraID", cameraID) :
                new ObjectParameter("CameraID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetEncoderPTZInfo_Result>("sp_GetEncoderPTZInfo", cameraIDParameter);
        }
    
        public virtual ObjectResult<sp_getEndOfLineChar_Result> sp_getEndOfLineChar()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_getEndOfLineChar_Result>("sp_getEndOfLineChar");
        }
    
        public virtual ObjectResult<sp_GetFastStorageRates_Result> sp_GetFastStorageRates()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetFastStorageRates_Result>("sp_GetFastStorageRates");
        }
    
        public virtual ObjectResult<sp_GetIPCameras_Result> sp_GetIPCameras()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetIPCameras_Result>("sp_GetIPCameras");
        }
    
        public virtual ObjectResult<sp_GetIPCameraTypes_Result> sp_GetIPCameraTypes()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetIPCameraTypes_Result>("sp_GetIPCameraTypes");
        }
    
        public virtual ObjectResult<sp_GetIPIXData_Result> sp_GetIPIXData()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetIPIXData_Result>("sp_GetIPIXData");
        }
    
        public virtual ObjectResult<sp_GetIPIXPresets_Result> sp_GetIPIXPresets()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetIPIXPresets_Result>("sp_GetIPIXPresets");
        }
    
        public virtual ObjectResult<sp_GetIPIXPresetsForCamera_Result> sp_GetIPIXPresetsForCamera(Nullable<int> cameraID)
        {
            var cameraIDParameter = cameraID.HasValue ?
                new ObjectParameter("CameraID", cameraID) :
                new ObjectParameter("CameraID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetIPIXPresetsForCamera_Result>("sp_GetIPIXPresetsForCamera", cameraIDParameter);
        }
    
        /// <summary>
        /// The result is a column of nullable shorts, so the caller must allow for both an empty
        /// result and a row whose value is null.
        /// </summary>
        public virtual ObjectResult<Nullable<short>> sp_GetLicenseData(Nullable<int> computerID, string licenseKey)
        {
            var computerIDParameter = computerID.HasValue ?
                new ObjectParameter("ComputerID", computerID) :
                new ObjectParameter("ComputerID", typeof(int));
    
            // A null licenseKey is sent as a typed string NULL. Only null is mapped this way, so
            // an empty string is sent as it is.
            var licenseKeyParameter = licenseKey != null ?
                new ObjectParameter("LicenseKey", licenseKey) :
                new ObjectParameter("LicenseKey", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<short>>("sp_GetLicenseData", computerIDParameter, licenseKeyParameter);
        }
    
        public virtual ObjectResult<sp_GetLicenseData2_Result> sp_GetLicenseData2(Nullable<int> computerID)
        {
            var computerIDParameter = computerID.HasValue ?
                new ObjectParameter("ComputerID", computerID) :
                new ObjectParameter("ComputerID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetLicenseData2_Result>("sp_GetLicenseData2", computerIDParameter);
        }
    
        /// <summary>
        /// Scalar imports return one value per row. If the procedure returns no rows the result is
        /// empty, and FirstOrDefault then yields null rather than zero.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> sp_GetMaxFailedLogins()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("sp_GetMaxFailedLogins");
        }
    
        public virtual ObjectResult<sp_GetMotionScheduleDefault_Result> sp_GetMotionScheduleDefault()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetMotionScheduleDefault_Result>("sp_GetMotionScheduleDefault");
        }
    
        /// <summary>
        /// The parameter name here is "CameraId", not "CameraID" as in other methods. The spelling
        /// must match the function import.
        /// </summary>
        public virtual ObjectResult<sp_GetNewCameraName_Result> sp_GetNewCameraName(Nullable<int> cameraId)
        {
            var cameraIdParameter = cameraId.HasValue ?
                new ObjectParameter("CameraId", cameraId) :
                new ObjectParameter("CameraId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetNewCameraName_Result>("sp_GetNewCameraName", cameraIdParameter);
        }
    
        /// <summary>
        /// The parameter names "szComputerId" and "szUser" must match the names in the function
        /// import, because ObjectParameter values are bound by name.
        /// </summary>
        public virtual ObjectResult<sp_GetNonUserCameras_Result> sp_GetNonUserCameras(Nullable<int> szComputerId, string szUser)
        {
            var szComputerIdParameter = szComputerId.HasValue ?
                new ObjectParameter("szComputerId", szComputerId) :
                new ObjectParameter("szComputerId", typeof(int));
    
            var szUserParameter = szUser != null ?
                new ObjectParameter("szUser", szUser) :
                new ObjectParameter("szUser", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetNonUserCameras_Result>("sp_GetNonUserCameras", szComputerIdParameter, szUserParameter);
        }
    
        public virtual ObjectResult<sp_GetOldestVideo_Result> sp_GetOldestVideo()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetOldestVideo_Result>("sp_GetOldestVideo");
        }
    
        /// <summary>
        /// The DateTime is nullable because the procedure may return a NULL value. An empty result
        /// set gives no elements at all.
        /// </summary>
        public virtual ObjectResult<Nullable<System.DateTime>> sp_GetOldestVideoDateTime()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<System.DateTime>>("sp_GetOldestVideoDateTime");
        }
    
        /// <summary>
        /// computerId is sent under the name "ComputerId". A null id is passed as a typed NULL and
        /// is not replaced with a default.
        /// </summary>
        public virtual ObjectResult<Nullable<System.DateTime>> sp_GetOldestVideoDateTimeByVAU(Nullable<int> computerId)
        {
            var computerIdParameter = computerId.HasValue ?
                new ObjectParameter("ComputerId", computerId) :
                new ObjectParameter("ComputerId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<System.DateTime>>("sp_GetOldestVideoDateTimeByVAU", computerIdParameter);
        }
    
        /// <summary>
        /// As with the other scalar getters, a null element or an empty result must be handled by
        /// the caller; no default is applied here.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> sp_GetPasswordAge()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("sp_GetPasswordAge");
        }
    
        /// <summary>
        /// A null userName reaches the procedure as NULL. The result may be empty or contain a null
        /// expiration, and callers must tell those apart from a real date if it matters.
        /// </summary>
        public virtual ObjectResult<Nullable<System.DateTime>> sp_GetPasswordExpiration(string userName)
        {
            var userNameParameter = userName != null ?
                new ObjectParameter("UserName", userName) :
                new ObjectParameter("UserName", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<System.DateTime>>("sp_GetPasswordExpiration", userNameParameter);
        }
    
        public virtual ObjectResult<sp_GetPTZAddresses_Result> sp_GetPTZAddresses()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetPTZAddresses_Result>("sp_GetPTZAddresses");
        }
    
        /// <summary>
        /// The number comes back as a nullable short, so casting it to int is always safe, but a
        /// null element still has to be checked.
        /// </summary>
        public virtual ObjectResult<Nullable<short>> sp_GetPTZCameraNumber(Nullable<int> cameraId)
        {
            var cameraIdParameter = cameraId.HasValue ?
                new ObjectParameter("CameraId", cameraId) :
                new ObjectParameter("CameraId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<short>>("sp_GetPTZCameraNumber", cameraIdParameter);
        }
    
        /// <summary>
        /// Each row yields one string, so several cameras sharing the same serial id give several
        /// elements.
        /// </summary>
        public virtual ObjectResult<string> sp_GetPTZCamerasBySerialId(Nullable<int> serialID)
        {
            var serialIDParameter = serialID.HasValue ?
                new ObjectParameter("SerialID", serialID) :
                new ObjectParameter("SerialID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("sp_GetPTZCamerasBySerialId", serialIDParameter);
        }
    
        public virtual ObjectResult<sp_GetPTZComPorts_Result> sp_GetPTZComPorts()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetPTZComPorts_Result>("sp_GetPTZComPorts");
        }
    
        /// <summary>
        /// "pCameraId" is the parameter name the import expects, so it must not be renamed on only
        /// one side.
        /// </summary>
        public virtual ObjectResult<sp_GetPTZTour_Result> sp_GetPTZTour(Nullable<int> pCameraId)
        {
            var pCameraIdParameter = pCameraId.HasValue ?
                new ObjectParameter("pCameraId", pCameraId) :
                new ObjectParameter("pCameraId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetPTZTour_Result>("sp_GetPTZTour", pCameraIdParameter);
        }
    
        public virtual ObjectResult<sp_GetPTZTypes_Result> sp_GetPTZTypes()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetPTZTypes_Result>("sp_GetPTZTypes");
        }
    
        /// <summary>
        /// cameraDisplayText is matched by the procedure as text. Passing null sends NULL, which is
        /// different from an empty string.
        /// </summary>
        public virtual ObjectResult<sp_GetRecordedCameraData_Result> sp_GetRecordedCameraData(string cameraDisplayText, Nullable<System.DateTime> startTime, Nullable<System.DateTime> endTime)
        {
            var cameraDisplayTextParameter = cameraDisplayText != null ?
                new ObjectParameter("CameraDisplayText", cameraDisplayText) :
                new ObjectParameter("CameraDisplayText", typeof(string));
    
            // A missing start or end time is sent as a typed DateTime NULL. Any open-ended range
            // comes from the procedure, not from this method.
            var startTimeParameter = startTime.HasValue ?
                new ObjectParameter("StartTime", startTime) :
                new ObjectParameter("StartTime", typeof(System.DateTime));
    
            var endTimeParameter = endTime.HasValue ?
                new ObjectParameter("EndTime", endTime) :
                new ObjectParameter("EndTime", typeof(System.DateTime));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetRecordedCameraData_Result>("sp_GetRecordedCameraData", cameraDisplayTextParameter, startTimeParameter, endTimeParameter);
        }
    
        /// <summary>
        /// Nullable&lt;bool&gt; lets a stored NULL come through as null instead of false, so the
        /// caller decides what a missing setting means.
        /// </summary>
        public virtual ObjectResult<Nullable<bool>> sp_GetRequireStrongPassword()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<bool>>("sp_GetRequireStrongPassword");
        }
    
        /// <summary>
        /// The method and result type names keep the spelling "Serail" used by the import.
        /// Correcting it on only one side breaks the mapping.
        /// </summary>
        public virtual ObjectResult<sp_GetSerailNormalText_Result> sp_GetSerailNormalText()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetSerailNormalText_Result>("sp_GetSerailNormalText");
        }
    
        public virtual ObjectResult<sp_GetSerialAlarmText_Result> sp_GetSerialAlarmText()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetSerialAlarmText_Result>("sp_GetSerialAlarmText");
        }
    
        public virtual ObjectResult<sp_GetSerialFilterText_Result> sp_GetSerialFilterText()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetSerialFilterText_Result>("sp_GetSerialFilterText");
        }
    
        public virtual ObjectResult<sp_GetSerialInputDevice_Result> sp_GetSerialInputDevice()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetSerialInputDevice_Result>("sp_GetSerialInputDevice");
        }
    
        public virtual ObjectResult<sp_GetSerialResetText_Result> sp_GetSerialResetText()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetSerialResetText_Result>("sp_GetSerialResetText");
        }
    
        public virtual ObjectResult<sp_GetSoftAlarmPrePost_Result> sp_GetSoftAlarmPrePost()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetSoftAlarmPrePost_Result>("sp_GetSoftAlarmPrePost");
        }
    
        public virtual ObjectResult<sp_GetStorageLocations_Result> sp_GetStorageLocations()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetStorageLocations_Result>("sp_GetStorageLocations");
        }
    
        public virtual ObjectResult<sp_GetStorageOptions_Result> sp_GetStorageOptions()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetStorageOptions_Result>("sp_GetStorageOptions");
        }
    
        /// <summary>
        /// The result is a column of strings returned as they are. Any splitting or parsing is left
        /// to the caller.
        /// </summary>
        public virtual ObjectResult<string> sp_GetThrottleExempt()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("sp_GetThrottleExempt");
        }
    
        /// <summary>
        /// All five filters are independent. Any of them left null is sent as NULL rather than
        /// zero, so the procedure's handling of NULL decides what an omitted filter means.
        /// </summary>
        public virtual ObjectResult<sp_GetUnAckErrorMessages_Result> sp_GetUnAckErrorMessages(Nullable<int> critical, Nullable<int> warning, Nullable<int> info, Nullable<int> startID, Nullable<int> numToGet)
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
    
            var startIDParameter = startID.HasValue ?
                new ObjectParameter("StartID", startID) :
                new ObjectParameter("StartID", typeof(int));
    
            // numToGet is passed as given. Nothing here limits its range or rejects zero or
            // negative values.
            var numToGetParameter = numToGet.HasValue ?
                new ObjectParameter("NumToGet", numToGet) :
                new ObjectParameter("NumToGet", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetUnAckErrorMessages_Result>("sp_GetUnAckErrorMessages", criticalParameter, warningParameter, infoParameter, startIDParameter, numToGetParameter);
        }
    
        /// <summary>
        /// userName is bound under the name "UserName", the same name used by
        /// sp_GetPasswordExpiration, so both procedures must keep that parameter name.
        /// </summary>
        public virtual ObjectResult<sp_GetUserRightsNew_Result> sp_GetUserRightsNew(string userName)
        {
            var userNameParameter = userName != null ?
                new ObjectParameter("UserName", userName) :
                new ObjectParameter("UserName", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetUserRightsNew_Result>("sp_GetUserRightsNew", userNameParameter);
        }
    
        /// <summary>
        /// The nine camera slots are separate parameters, so unused ones are passed as null and
        /// reach the procedure as NULL. The start and end times are plain strings with no
        /// conversion here, so their format is whatever the procedure accepts, not a DateTime
        /// value.
        /// </summary>
        public virtual ObjectResult<sp_getVideoFiles_Result> sp_getVideoFiles(string pCamera1, string pCamera2, string pCamera3, string pCamera4, string pCamera5, string pCamera6, string pCamera7, string pCamera8, string pCamera9, string pStartTime, string pEndTime)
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
    
            // The time strings are passed through unchecked. An empty string is not the same as
            // null: only null becomes a database NULL.
            var pStartTimeParameter = pStartTime != null ?
                new ObjectParameter("pStartTime", pStartTime) :
                new ObjectParameter("pStartTime", typeof(string));
    
            var pEndTimeParameter = pEndTime != null ?
                new ObjectParameter("pEndTime", pEndTime) :
                new ObjectParameter("pEndTime", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_getVideoFiles_Result>("sp_getVideoFiles", pCamera1Parameter, pCamera2Parameter, pCamera3Parameter, pCamera4Parameter, pCamera5Parameter, pCamera6Parameter, pCamera7Parameter, pCamera8Parameter, pCamera9Parameter, pStartTimeParameter, pEndTimeParameter);
        }
    }
}
