/*
 * Exposes a set of database stored procedures as typed methods on the Entity Framework context;
 * most are named as deletions, two as digital input updates, and two return rows. Every method
 * follows the same path: each argument is wrapped in an ObjectParameter that carries the value
 * when one is present, or only its CLR type when the argument is null, and the parameters are
 * handed with the procedure name to the ObjectContext reached through IObjectContextAdapter. The
 * int-returning methods give back the count that the non-generic ExecuteFunction reports, while
 * the generic calls return an ObjectResult that yields the procedure's rows. No state is kept
 * between calls beyond the context itself, so the methods can be called in any order. Each call
 * runs its command immediately rather than waiting for SaveChanges.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;
    
    internal partial class DigitalSENTRYEntities : DbContext
    {
        /// <summary>
        /// Runs sp_DeleteAllAudioFromGroup for one group; for example, groupID 7 with a non-null
        /// userIP sends GroupID = 7 and UserIP as given, and the int returned is whatever
        /// ExecuteFunction reports as rows affected.
        /// </summary>
        public virtual int sp_DeleteAllAudioFromGroup(Nullable<int> groupID, string userIP)
        {
            // A null groupID still yields a GroupID parameter, but one built from typeof(int) with
            // no value, so the call supplies every parameter the function import declares, with a
            // database NULL in this one.
            var groupIDParameter = groupID.HasValue ?
                new ObjectParameter("GroupID", groupID) :
                new ObjectParameter("GroupID", typeof(int));
    
            // Strings are tested against null rather than with HasValue; the constructor that
            // takes typeof(string) gives the parameter its type even when no value is supplied.
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // The ObjectContext behind the DbContext is needed because DbContext itself has no
            // ExecuteFunction; the name string must equal the function import in the model, so a
            // misspelling shows up only at run time.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeleteAllAudioFromGroup", groupIDParameter, userIPParameter);
        }
    
        /// <summary>
        /// Runs sp_DeleteAllCameraAnalyticsSchedule with the caller string first and a camera page
        /// number second, the reverse of the group wrappers, where the ID comes first.
        /// </summary>
        public virtual int sp_DeleteAllCameraAnalyticsSchedule(string userIP, Nullable<int> cameraPage)
        {
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // CameraPage is int-typed; a null page sends NULL, and a value such as 2 is sent
            // unchanged, since no range check is made here.
            var cameraPageParameter = cameraPage.HasValue ?
                new ObjectParameter("CameraPage", cameraPage) :
                new ObjectParameter("CameraPage", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeleteAllCameraAnalyticsSchedule", userIPParameter, cameraPageParameter);
        }
    
        /// <summary>
        /// Same shape as the analytics-schedule wrapper but calls sp_DeleteAllCameraContSchedule;
        /// only the procedure name string tells the two apart.
        /// </summary>
        public virtual int sp_DeleteAllCameraContSchedule(string userIP, Nullable<int> cameraPage)
        {
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            var cameraPageParameter = cameraPage.HasValue ?
                new ObjectParameter("CameraPage", cameraPage) :
                new ObjectParameter("CameraPage", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeleteAllCameraContSchedule", userIPParameter, cameraPageParameter);
        }
    
        /// <summary>
        /// Third of the per-page schedule wrappers, calling sp_DeleteAllCameraMotionSchedule with
        /// the same UserIP and CameraPage pair.
        /// </summary>
        public virtual int sp_DeleteAllCameraMotionSchedule(string userIP, Nullable<int> cameraPage)
        {
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            var cameraPageParameter = cameraPage.HasValue ?
                new ObjectParameter("CameraPage", cameraPage) :
                new ObjectParameter("CameraPage", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeleteAllCameraMotionSchedule", userIPParameter, cameraPageParameter);
        }
    
        /// <summary>
        /// Runs sp_DeleteAllCamerasFromGroup; compare sp_DeleteCameraFromGroup below, which takes a
        /// single camera ID and no caller string.
        /// </summary>
        public virtual int sp_DeleteAllCamerasFromGroup(Nullable<int> groupID, string userIP)
        {
            var groupIDParameter = groupID.HasValue ?
                new ObjectParameter("GroupID", groupID) :
                new ObjectParameter("GroupID", typeof(int));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeleteAllCamerasFromGroup", groupIDParameter, userIPParameter);
        }
    
        /// <summary>
        /// Runs sp_DeleteAllIPIXPresetsForCamera for a whole camera, while sp_DeleteIPIXPreset
        /// further down adds a preset number to the same camera ID.
        /// </summary>
        public virtual int sp_DeleteAllIPIXPresetsForCamera(Nullable<int> cameraID, string userIP)
        {
            var cameraIDParameter = cameraID.HasValue ?
                new ObjectParameter("CameraID", cameraID) :
                new ObjectParameter("CameraID", typeof(int));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeleteAllIPIXPresetsForCamera", cameraIDParameter, userIPParameter);
        }
    
        /// <summary>
        /// Runs sp_DeleteALLPTZTours with only a camera ID; unlike most wrappers here, no UserIP is
        /// sent, and the name string keeps its uppercase ALL to match the function import as
        /// written.
        /// </summary>
        public virtual int sp_DeleteALLPTZTours(Nullable<int> cameraID)
        {
            var cameraIDParameter = cameraID.HasValue ?
                new ObjectParameter("CameraID", cameraID) :
                new ObjectParameter("CameraID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeleteALLPTZTours", cameraIDParameter);
        }
    
        /// <summary>
        /// Runs sp_DeleteAllStorageLocationById; the parameter is named StorageLocationId with a
        /// lowercase d, following this function import's spelling rather than the ID style used by
        /// other wrappers.
        /// </summary>
        public virtual int sp_DeleteAllStorageLocationById(Nullable<int> storageLocationId, string userIP)
        {
            var storageLocationIdParameter = storageLocationId.HasValue ?
                new ObjectParameter("StorageLocationId", storageLocationId) :
                new ObjectParameter("StorageLocationId", typeof(int));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeleteAllStorageLocationById", storageLocationIdParameter, userIPParameter);
        }
    
        /// <summary>
        /// Runs sp_DeleteAllThrottleExempt with only the caller string, so no key or filter value
        /// reaches the procedure from this method.
        /// </summary>
        public virtual int sp_DeleteAllThrottleExempt(string userIP)
        {
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeleteAllThrottleExempt", userIPParameter);
        }
    
        /// <summary>
        /// Runs sp_DeleteArchiveDevice with a single ID and no caller string; a null
        /// archiveDeviceId still sends an int-typed NULL.
        /// </summary>
        public virtual int sp_DeleteArchiveDevice(Nullable<int> archiveDeviceId)
        {
            var archiveDeviceIdParameter = archiveDeviceId.HasValue ?
                new ObjectParameter("ArchiveDeviceId", archiveDeviceId) :
                new ObjectParameter("ArchiveDeviceId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeleteArchiveDevice", archiveDeviceIdParameter);
        }
    
        /// <summary>
        /// Both arguments are IDs, so both parameters use the HasValue test, and either one can be
        /// sent as NULL independently of the other.
        /// </summary>
        public virtual int sp_DeleteCameraFromGroup(Nullable<int> groupID, Nullable<int> cameraID)
        {
            var groupIDParameter = groupID.HasValue ?
                new ObjectParameter("GroupID", groupID) :
                new ObjectParameter("GroupID", typeof(int));
    
            var cameraIDParameter = cameraID.HasValue ?
                new ObjectParameter("CameraID", cameraID) :
                new ObjectParameter("CameraID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeleteCameraFromGroup", groupIDParameter, cameraIDParameter);
        }
    
        /// <summary>
        /// Runs sp_DeleteCameraGroup for one group ID plus the caller string.
        /// </summary>
        public virtual int sp_DeleteCameraGroup(Nullable<int> groupID, string userIP)
        {
            var groupIDParameter = groupID.HasValue ?
                new ObjectParameter("GroupID", groupID) :
                new ObjectParameter("GroupID", typeof(int));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeleteCameraGroup", groupIDParameter, userIPParameter);
        }
    
        /// <summary>
        /// Runs sp_DeleteComputer for one computer ID plus the caller string; the int result is
        /// passed straight back from ExecuteFunction without interpretation here.
        /// </summary>
        public virtual int sp_DeleteComputer(Nullable<int> computerID, string userIP)
        {
            var computerIDParameter = computerID.HasValue ?
                new ObjectParameter("ComputerID", computerID) :
                new ObjectParameter("ComputerID", typeof(int));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeleteComputer", computerIDParameter, userIPParameter);
        }
    
        /// <summary>
        /// Runs sp_DeleteContinuousScheduleForVID, keyed by a video input device ID rather than by
        /// a camera or computer ID.
        /// </summary>
        public virtual int sp_DeleteContinuousScheduleForVID(Nullable<int> videoInputDeviceId, string userIP)
        {
            var videoInputDeviceIdParameter = videoInputDeviceId.HasValue ?
                new ObjectParameter("VideoInputDeviceId", videoInputDeviceId) :
                new ObjectParameter("VideoInputDeviceId", typeof(int));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeleteContinuousScheduleForVID", videoInputDeviceIdParameter, userIPParameter);
        }
    
        /// <summary>
        /// Builds three parameters in the order ComputerId, UserIP, CameraPage and passes them in
        /// that order; ComputerId uses a lowercase d, unlike the ComputerID sent by
        /// sp_DeleteComputer.
        /// </summary>
        public virtual int sp_DeleteContRecordScheduleComputer(Nullable<int> computerId, string userIP, Nullable<int> cameraPage)
        {
            var computerIdParameter = computerId.HasValue ?
                new ObjectParameter("ComputerId", computerId) :
                new ObjectParameter("ComputerId", typeof(int));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            var cameraPageParameter = cameraPage.HasValue ?
                new ObjectParameter("CameraPage", cameraPage) :
                new ObjectParameter("CameraPage", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeleteContRecordScheduleComputer", computerIdParameter, userIPParameter, cameraPageParameter);
        }
    
        /// <summary>
        /// Runs sp_DeleteEmailAccount; its parameter names carry a p prefix (pAccountName, pUserIP)
        /// instead of the plain UserIP used elsewhere, so these strings cannot be brought in line
        /// with the others without changing the model.
        /// </summary>
        public virtual int sp_DeleteEmailAccount(string pAccountName, string pUserIP)
        {
            // The account is identified by name, so both arguments are strings and both go through
            // the null test.
            var pAccountNameParameter = pAccountName != null ?
                new ObjectParameter("pAccountName", pAccountName) :
                new ObjectParameter("pAccountName", typeof(string));
    
            var pUserIPParameter = pUserIP != null ?
                new ObjectParameter("pUserIP", pUserIP) :
                new ObjectParameter("pUserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeleteEmailAccount", pAccountNameParameter, pUserIPParameter);
        }
    
        /// <summary>
        /// Runs sp_DeleteIPCamera for one camera ID plus the caller string.
        /// </summary>
        public virtual int sp_DeleteIPCamera(Nullable<int> cameraID, string userIP)
        {
            var cameraIDParameter = cameraID.HasValue ?
                new ObjectParameter("CameraID", cameraID) :
                new ObjectParameter("CameraID", typeof(int));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeleteIPCamera", cameraIDParameter, userIPParameter);
        }
    
        /// <summary>
        /// Runs sp_DeleteIPIXPreset; for example, cameraID 4 with a null presetNumber sends
        /// CameraID = 4 and a NULL PresetNumber, and how a missing preset number is treated is left
        /// to the procedure.
        /// </summary>
        public virtual int sp_DeleteIPIXPreset(Nullable<int> cameraID, Nullable<int> presetNumber, string userIP)
        {
            var cameraIDParameter = cameraID.HasValue ?
                new ObjectParameter("CameraID", cameraID) :
                new ObjectParameter("CameraID", typeof(int));
    
            var presetNumberParameter = presetNumber.HasValue ?
                new ObjectParameter("PresetNumber", presetNumber) :
                new ObjectParameter("PresetNumber", typeof(int));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeleteIPIXPreset", cameraIDParameter, presetNumberParameter, userIPParameter);
        }
    
        /// <summary>
        /// Motion counterpart of sp_DeleteContRecordScheduleComputer, sending the same ComputerId,
        /// UserIP and CameraPage parameters in the same order.
        /// </summary>
        public virtual int sp_DeleteMotionCameraRecordScheduleComputer(Nullable<int> computerId, string userIP, Nullable<int> cameraPage)
        {
            var computerIdParameter = computerId.HasValue ?
                new ObjectParameter("ComputerId", computerId) :
                new ObjectParameter("ComputerId", typeof(int));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            var cameraPageParameter = cameraPage.HasValue ?
                new ObjectParameter("CameraPage", cameraPage) :
                new ObjectParameter("CameraPage", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeleteMotionCameraRecordScheduleComputer", computerIdParameter, userIPParameter, cameraPageParameter);
        }
    
        /// <summary>
        /// Motion counterpart of sp_DeleteContinuousScheduleForVID, keyed by the same video input
        /// device ID.
        /// </summary>
        public virtual int sp_DeleteMotionScheduleForVID(Nullable<int> videoInputDeviceId, string userIP)
        {
            var videoInputDeviceIdParameter = videoInputDeviceId.HasValue ?
                new ObjectParameter("VideoInputDeviceId", videoInputDeviceId) :
                new ObjectParameter("VideoInputDeviceId", typeof(int));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeleteMotionScheduleForVID", videoInputDeviceIdParameter, userIPParameter);
        }
    
        /// <summary>
        /// Runs sp_DeletePTZStops for one tour; pMaxOrder is the only short-typed parameter in this
        /// set, so its null form is built from typeof(short).
        /// </summary>
        public virtual int sp_DeletePTZStops(Nullable<int> pPTZTourId, Nullable<short> pMaxOrder, string userIP)
        {
            var pPTZTourIdParameter = pPTZTourId.HasValue ?
                new ObjectParameter("pPTZTourId", pPTZTourId) :
                new ObjectParameter("pPTZTourId", typeof(int));
    
            // Keeping typeof(short) here keeps the type of the empty parameter the same as the
            // non-null branch, which carries a short value.
            var pMaxOrderParameter = pMaxOrder.HasValue ?
                new ObjectParameter("pMaxOrder", pMaxOrder) :
                new ObjectParameter("pMaxOrder", typeof(short));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeletePTZStops", pPTZTourIdParameter, pMaxOrderParameter, userIPParameter);
        }
    
        /// <summary>
        /// Runs sp_DeletePTZTour; the tour parameter keeps the p prefix (pPTZTourId), while the
        /// caller string is the plain UserIP.
        /// </summary>
        public virtual int sp_DeletePTZTour(Nullable<int> pPTZTourId, string userIP)
        {
            var pPTZTourIdParameter = pPTZTourId.HasValue ?
                new ObjectParameter("pPTZTourId", pPTZTourId) :
                new ObjectParameter("pPTZTourId", typeof(int));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeletePTZTour", pPTZTourIdParameter, userIPParameter);
        }
    
        /// <summary>
        /// Runs sp_DeleteThrottleExempt; the C# argument tCPIPAddress is sent under the name
        /// TCPIPAddress, so the name string, not the argument name, decides which procedure
        /// parameter receives the value.
        /// </summary>
        public virtual int sp_DeleteThrottleExempt(string tCPIPAddress, string userIP)
        {
            var tCPIPAddressParameter = tCPIPAddress != null ?
                new ObjectParameter("TCPIPAddress", tCPIPAddress) :
                new ObjectParameter("TCPIPAddress", typeof(string));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeleteThrottleExempt", tCPIPAddressParameter, userIPParameter);
        }
    
        /// <summary>
        /// Runs sp_DeleteUserCameraAssignment; userID is a string rather than an int, so it is
        /// checked against null in the same way as the caller string.
        /// </summary>
        public virtual int sp_DeleteUserCameraAssignment(string userID, string userIP)
        {
            var userIDParameter = userID != null ?
                new ObjectParameter("UserID", userID) :
                new ObjectParameter("UserID", typeof(string));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeleteUserCameraAssignment", userIDParameter, userIPParameter);
        }
    
        /// <summary>
        /// Runs sp_DeleteZoneCameraAssignment, the first of five zone wrappers that each send a
        /// zone ID and the caller string.
        /// </summary>
        public virtual int sp_DeleteZoneCameraAssignment(Nullable<int> zoneID, string userIP)
        {
            var zoneIDParameter = zoneID.HasValue ?
                new ObjectParameter("ZoneID", zoneID) :
                new ObjectParameter("ZoneID", typeof(int));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeleteZoneCameraAssignment", zoneIDParameter, userIPParameter);
        }
    
        /// <summary>
        /// Sends the zone under the name ZoneId with a lowercase d, while the other zone wrappers
        /// use ZoneID; each spelling must follow its own function import.
        /// </summary>
        public virtual int sp_DeleteZoneDigitalConfig(Nullable<int> zoneId, string userIP)
        {
            var zoneIdParameter = zoneId.HasValue ?
                new ObjectParameter("ZoneId", zoneId) :
                new ObjectParameter("ZoneId", typeof(int));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeleteZoneDigitalConfig", zoneIdParameter, userIPParameter);
        }
    
        /// <summary>
        /// Runs sp_DeleteZoneVideoAnalyticsConfig for one zone ID plus the caller string.
        /// </summary>
        public virtual int sp_DeleteZoneVideoAnalyticsConfig(Nullable<int> zoneID, string userIP)
        {
            var zoneIDParameter = zoneID.HasValue ?
                new ObjectParameter("ZoneID", zoneID) :
                new ObjectParameter("ZoneID", typeof(int));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeleteZoneVideoAnalyticsConfig", zoneIDParameter, userIPParameter);
        }
    
        /// <summary>
        /// Runs sp_DeleteZoneVideoLossConfig with the same zone ID and caller string parameters as
        /// the analytics and motion zone wrappers.
        /// </summary>
        public virtual int sp_DeleteZoneVideoLossConfig(Nullable<int> zoneID, string userIP)
        {
            var zoneIDParameter = zoneID.HasValue ?
                new ObjectParameter("ZoneID", zoneID) :
                new ObjectParameter("ZoneID", typeof(int));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeleteZoneVideoLossConfig", zoneIDParameter, userIPParameter);
        }
    
        /// <summary>
        /// Runs sp_DeleteZoneVideoMotionConfig for one zone ID plus the caller string.
        /// </summary>
        public virtual int sp_DeleteZoneVideoMotionConfig(Nullable<int> zoneID, string userIP)
        {
            var zoneIDParameter = zoneID.HasValue ?
                new ObjectParameter("ZoneID", zoneID) :
                new ObjectParameter("ZoneID", typeof(int));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DeleteZoneVideoMotionConfig", zoneIDParameter, userIPParameter);
        }
    
        /// <summary>
        /// Runs sp_DigitalInputPointUpdate with a device ID, a point number and a nullable bool; no
        /// caller string is sent.
        /// </summary>
        public virtual int sp_DigitalInputPointUpdate(Nullable<int> digitalInputDeviceID, Nullable<int> digitalInputPointNumber, Nullable<bool> open)
        {
            var digitalInputDeviceIDParameter = digitalInputDeviceID.HasValue ?
                new ObjectParameter("DigitalInputDeviceID", digitalInputDeviceID) :
                new ObjectParameter("DigitalInputDeviceID", typeof(int));
    
            var digitalInputPointNumberParameter = digitalInputPointNumber.HasValue ?
                new ObjectParameter("DigitalInputPointNumber", digitalInputPointNumber) :
                new ObjectParameter("DigitalInputPointNumber", typeof(int));
    
            // A null open is sent as a bool-typed NULL, which is distinct from false: open = false
            // sends Open = false, while open = null sends no value at all.
            var openParameter = open.HasValue ?
                new ObjectParameter("Open", open) :
                new ObjectParameter("Open", typeof(bool));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DigitalInputPointUpdate", digitalInputDeviceIDParameter, digitalInputPointNumberParameter, openParameter);
        }
    
        /// <summary>
        /// Runs sp_DigitalInputUpdate with three int parameters, VideoInputDeviceTypeId,
        /// VideoInputDeviceNumber and ComputerID, each sent by the same HasValue-or-typed-NULL
        /// pattern.
        /// </summary>
        public virtual int sp_DigitalInputUpdate(Nullable<int> videoInputDeviceTypeId, Nullable<int> videoInputDeviceNumber, Nullable<int> computerID)
        {
            var videoInputDeviceTypeIdParameter = videoInputDeviceTypeId.HasValue ?
                new ObjectParameter("VideoInputDeviceTypeId", videoInputDeviceTypeId) :
                new ObjectParameter("VideoInputDeviceTypeId", typeof(int));
    
            var videoInputDeviceNumberParameter = videoInputDeviceNumber.HasValue ?
                new ObjectParameter("VideoInputDeviceNumber", videoInputDeviceNumber) :
                new ObjectParameter("VideoInputDeviceNumber", typeof(int));
    
            var computerIDParameter = computerID.HasValue ?
                new ObjectParameter("ComputerID", computerID) :
                new ObjectParameter("ComputerID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_DigitalInputUpdate", videoInputDeviceTypeIdParameter, videoInputDeviceNumberParameter, computerIDParameter);
        }
    
        /// <summary>
        /// Runs sp_DSApplyRole through the generic ExecuteFunction, which maps each returned row's
        /// single column to a string.
        /// </summary>
        public virtual ObjectResult<string> sp_DSApplyRole(string newRoleName, string requiredRole)
        {
            var newRoleNameParameter = newRoleName != null ?
                new ObjectParameter("newRoleName", newRoleName) :
                new ObjectParameter("newRoleName", typeof(string));
    
            var requiredRoleParameter = requiredRole != null ?
                new ObjectParameter("requiredRole", requiredRole) :
                new ObjectParameter("requiredRole", typeof(string));
    
            // The ObjectResult can be enumerated only once and reads from the open command, so it
            // has to be materialized, for example with ToList, before the context is disposed or
            // used for another query.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("sp_DSApplyRole", newRoleNameParameter, requiredRoleParameter);
        }
    
        /// <summary>
        /// Runs sp_DSDatabaseSizeCheck and materializes each returned row as an
        /// sp_DSDatabaseSizeCheck_Result.
        /// </summary>
        public virtual ObjectResult<sp_DSDatabaseSizeCheck_Result> sp_DSDatabaseSizeCheck(Nullable<decimal> warnPercent, Nullable<decimal> criticalPercent)
        {
            // Both thresholds are decimals, and nothing here checks their order, so warnPercent 90
            // with criticalPercent 80 is passed exactly as given.
            var warnPercentParameter = warnPercent.HasValue ?
                new ObjectParameter("WarnPercent", warnPercent) :
                new ObjectParameter("WarnPercent", typeof(decimal));
    
            var criticalPercentParameter = criticalPercent.HasValue ?
                new ObjectParameter("CriticalPercent", criticalPercent) :
                new ObjectParameter("CriticalPercent", typeof(decimal));
    
            // As with sp_DSApplyRole, the returned ObjectResult is single-pass, and rows are read
            // from the data reader as they are enumerated rather than all at once when this method
            // returns.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_DSDatabaseSizeCheck_Result>("sp_DSDatabaseSizeCheck", warnPercentParameter, criticalPercentParameter);
        }
    }
}
