/*
 * Exposes stored procedures of the entity model as typed methods on the context. Each method turns
 * its arguments into ObjectParameter objects and reaches the underlying ObjectContext by casting
 * the DbContext to IObjectContextAdapter. It then calls ExecuteFunction with the procedure's name.
 * Methods returning int run a procedure for its effect and hand back the affected-row count that
 * ExecuteFunction reports, while those returning ObjectResult map each result row onto a result
 * class. No state is kept between calls beyond the context itself.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.EntityClient;
    using System.Data.SqlClient;
    
    internal partial class DigitalSENTRYEntities : DbContext
    {
        /// <summary>
        /// Builds nine parameters and passes them to sp_AddIPIXCamera. The string given to each
        /// ObjectParameter has to match a parameter name of the function import, so changing one of
        /// these strings breaks the call even though it still compiles.
        /// </summary>
        public virtual int sp_AddIPIXCamera(Nullable<int> cameraID, Nullable<int> radiusX, Nullable<int> radiusY, Nullable<int> centerX, Nullable<int> centerY, Nullable<int> rotation, Nullable<int> refTilt, Nullable<int> refPan, string userIP)
        {
            // A missing value still produces a parameter, built from the type alone so it is sent
            // as an int with no value. For cameraID = 7 the first branch gives CameraID = 7, and
            // for null the second gives an untyped-value int CameraID.
            var cameraIDParameter = cameraID.HasValue ?
                new ObjectParameter("CameraID", cameraID) :
                new ObjectParameter("CameraID", typeof(int));
    
            var radiusXParameter = radiusX.HasValue ?
                new ObjectParameter("RadiusX", radiusX) :
                new ObjectParameter("RadiusX", typeof(int));
    
            var radiusYParameter = radiusY.HasValue ?
                new ObjectParameter("RadiusY", radiusY) :
                new ObjectParameter("RadiusY", typeof(int));
    
            var centerXParameter = centerX.HasValue ?
                new ObjectParameter("CenterX", centerX) :
                new ObjectParameter("CenterX", typeof(int));
    
            var centerYParameter = centerY.HasValue ?
                new ObjectParameter("CenterY", centerY) :
                new ObjectParameter("CenterY", typeof(int));
    
            var rotationParameter = rotation.HasValue ?
                new ObjectParameter("Rotation", rotation) :
                new ObjectParameter("Rotation", typeof(int));
    
            var refTiltParameter = refTilt.HasValue ?
                new ObjectParameter("RefTilt", refTilt) :
                new ObjectParameter("RefTilt", typeof(int));
    
            var refPanParameter = refPan.HasValue ?
                new ObjectParameter("RefPan", refPan) :
                new ObjectParameter("RefPan", typeof(int));
    
            // Strings are tested only against null, so an empty userIP is sent as an actual empty
            // value rather than as a missing one.
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // The int is the count ExecuteFunction reports from running the procedure, not a row
            // of data; callers get no result set from this method.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_AddIPIXCamera", cameraIDParameter, radiusXParameter, radiusYParameter, centerXParameter, centerYParameter, rotationParameter, refTiltParameter, refPanParameter, userIPParameter);
        }
    
        /// <summary>
        /// Stores one string under a key id; a null keyID or stringValue is still sent, typed as
        /// int or string with no value.
        /// </summary>
        public virtual int sp_AddStringData(Nullable<int> keyID, string stringValue)
        {
            var keyIDParameter = keyID.HasValue ?
                new ObjectParameter("KeyID", keyID) :
                new ObjectParameter("KeyID", typeof(int));
    
            var stringValueParameter = stringValue != null ?
                new ObjectParameter("StringValue", stringValue) :
                new ObjectParameter("StringValue", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_AddStringData", keyIDParameter, stringValueParameter);
        }
    
        /// <summary>
        /// Both arguments are strings, so each falls back to a typed string parameter when null.
        /// </summary>
        public virtual int sp_AddThrottleExempt(string tCPIPAddress, string userIP)
        {
            var tCPIPAddressParameter = tCPIPAddress != null ?
                new ObjectParameter("TCPIPAddress", tCPIPAddress) :
                new ObjectParameter("TCPIPAddress", typeof(string));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_AddThrottleExempt", tCPIPAddressParameter, userIPParameter);
        }
    
        /// <summary>
        /// Unlike the other wrappers, this one takes an extra ObjectParameter from the caller and
        /// passes it through unchanged. The caller must create it with a name and type before the
        /// call and read its Value only after ExecuteFunction returns.
        /// </summary>
        public virtual int sp_AddZoneEmailAccount(string address, Nullable<int> zoneID, string userIP, ObjectParameter rETURN_VALUE)
        {
            var addressParameter = address != null ?
                new ObjectParameter("Address", address) :
                new ObjectParameter("Address", typeof(string));
    
            var zoneIDParameter = zoneID.HasValue ?
                new ObjectParameter("ZoneID", zoneID) :
                new ObjectParameter("ZoneID", typeof(int));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_AddZoneEmailAccount", addressParameter, zoneIDParameter, userIPParameter, rETURN_VALUE);
        }
    
        /// <summary>
        /// With specificComputerID null, the procedure receives an int parameter with no value; how
        /// that case is handled is decided inside the procedure, not here.
        /// </summary>
        public virtual int sp_AdjustContinuousSpace(Nullable<int> specificComputerID)
        {
            var specificComputerIDParameter = specificComputerID.HasValue ?
                new ObjectParameter("SpecificComputerID", specificComputerID) :
                new ObjectParameter("SpecificComputerID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_AdjustContinuousSpace", specificComputerIDParameter);
        }
    
        /// <summary>
        /// For v_ID = 5 and v_Standard = null, the procedure gets V_ID = 5 and an int V_Standard
        /// with no value.
        /// </summary>
        public virtual int sp_AdjustImageMask(Nullable<int> v_ID, Nullable<int> v_Standard)
        {
            var v_IDParameter = v_ID.HasValue ?
                new ObjectParameter("V_ID", v_ID) :
                new ObjectParameter("V_ID", typeof(int));
    
            var v_StandardParameter = v_Standard.HasValue ?
                new ObjectParameter("V_Standard", v_Standard) :
                new ObjectParameter("V_Standard", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_AdjustImageMask", v_IDParameter, v_StandardParameter);
        }
    
        /// <summary>
        /// Shares its parameter name VIDId and shape with sp_AdjustRecordRatesIntegral below; only
        /// the procedure name passed to ExecuteFunction differs.
        /// </summary>
        public virtual int sp_AdjustRecordRates(Nullable<int> vIDId)
        {
            var vIDIdParameter = vIDId.HasValue ?
                new ObjectParameter("VIDId", vIDId) :
                new ObjectParameter("VIDId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_AdjustRecordRates", vIDIdParameter);
        }
    
        /// <summary>
        /// Same single VIDId parameter as sp_AdjustRecordRates, but it runs the Integral procedure.
        /// </summary>
        public virtual int sp_AdjustRecordRatesIntegral(Nullable<int> vIDId)
        {
            var vIDIdParameter = vIDId.HasValue ?
                new ObjectParameter("VIDId", vIDId) :
                new ObjectParameter("VIDId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_AdjustRecordRatesIntegral", vIDIdParameter);
        }
    
        /// <summary>
        /// Identifies the device through VideoInputDeviceId rather than the VIDId name used by the
        /// two methods above.
        /// </summary>
        public virtual int sp_AdjustRecordRatesMPEG(Nullable<int> videoInputDeviceId)
        {
            var videoInputDeviceIdParameter = videoInputDeviceId.HasValue ?
                new ObjectParameter("VideoInputDeviceId", videoInputDeviceId) :
                new ObjectParameter("VideoInputDeviceId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_AdjustRecordRatesMPEG", videoInputDeviceIdParameter);
        }
    
        /// <summary>
        /// Takes the same single VideoInputDeviceId parameter as sp_AdjustRecordRatesMPEG and
        /// differs only in the procedure it calls.
        /// </summary>
        public virtual int sp_AdjustResolutionMPEG(Nullable<int> videoInputDeviceId)
        {
            var videoInputDeviceIdParameter = videoInputDeviceId.HasValue ?
                new ObjectParameter("VideoInputDeviceId", videoInputDeviceId) :
                new ObjectParameter("VideoInputDeviceId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_AdjustResolutionMPEG", videoInputDeviceIdParameter);
        }
    
        /// <summary>
        /// Passes both the new and the old device type id, each of which may be null independently.
        /// The third parameter name must be spelled exactly as the import declares it, as it is
        /// here.
        /// </summary>
        public virtual int sp_AdjustVideoDefaults(Nullable<int> videoInputDeviceId, Nullable<int> newVideoInputDeviceTypeId, Nullable<int> oldVideoInputDevceTypeId)
        {
            var videoInputDeviceIdParameter = videoInputDeviceId.HasValue ?
                new ObjectParameter("VideoInputDeviceId", videoInputDeviceId) :
                new ObjectParameter("VideoInputDeviceId", typeof(int));
    
            var newVideoInputDeviceTypeIdParameter = newVideoInputDeviceTypeId.HasValue ?
                new ObjectParameter("NewVideoInputDeviceTypeId", newVideoInputDeviceTypeId) :
                new ObjectParameter("NewVideoInputDeviceTypeId", typeof(int));
    
            var oldVideoInputDevceTypeIdParameter = oldVideoInputDevceTypeId.HasValue ?
                new ObjectParameter("OldVideoInputDevceTypeId", oldVideoInputDevceTypeId) :
                new ObjectParameter("OldVideoInputDevceTypeId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_AdjustVideoDefaults", videoInputDeviceIdParameter, newVideoInputDeviceTypeIdParameter, oldVideoInputDevceTypeIdParameter);
        }
    
        /// <summary>
        /// Takes no arguments and returns rows mapped onto sp_AlarmGetZoneCameras_Result. An
        /// ObjectResult can be enumerated only once, so callers that need the rows twice must copy
        /// them, for example with ToList.
        /// </summary>
        public virtual ObjectResult<sp_AlarmGetZoneCameras_Result> sp_AlarmGetZoneCameras()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_AlarmGetZoneCameras_Result>("sp_AlarmGetZoneCameras");
        }
    
        /// <summary>
        /// Same shape as sp_AlarmGetZoneCameras, returning sp_AlarmGetZones_Result rows; the
        /// single-enumeration rule of ObjectResult applies here too.
        /// </summary>
        public virtual ObjectResult<sp_AlarmGetZones_Result> sp_AlarmGetZones()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_AlarmGetZones_Result>("sp_AlarmGetZones");
        }
    
        /// <summary>
        /// DriveId is sent as a string, not an int; a null driveId still yields a typed string
        /// parameter.
        /// </summary>
        public virtual int sp_ArchiveDeviceMaintenanceMode(string driveId)
        {
            var driveIdParameter = driveId != null ?
                new ObjectParameter("DriveId", driveId) :
                new ObjectParameter("DriveId", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_ArchiveDeviceMaintenanceMode", driveIdParameter);
        }
    
        /// <summary>
        /// Same single DriveId string parameter as sp_ArchiveDeviceMaintenanceMode, calling a
        /// different procedure.
        /// </summary>
        public virtual int sp_ArchiveDeviceReservedForRestore(string driveId)
        {
            var driveIdParameter = driveId != null ?
                new ObjectParameter("DriveId", driveId) :
                new ObjectParameter("DriveId", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_ArchiveDeviceReservedForRestore", driveIdParameter);
        }
    
        /// <summary>
        /// Links a user and a camera by a string user id and a camera name rather than numeric ids.
        /// Either may be null and is then sent as a typed string with no value.
        /// </summary>
        public virtual int sp_AssignUserCamera(string userId, string cameraName)
        {
            var userIdParameter = userId != null ?
                new ObjectParameter("UserId", userId) :
                new ObjectParameter("UserId", typeof(string));
    
            var cameraNameParameter = cameraName != null ?
                new ObjectParameter("CameraName", cameraName) :
                new ObjectParameter("CameraName", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_AssignUserCamera", userIdParameter, cameraNameParameter);
        }
    
        /// <summary>
        /// Mixes bool and int parameters. For useContinuous = true, computerId = null and
        /// calcTotalSize = false, the procedure gets UseContinuous = true, an int ComputerId with
        /// no value and CalcTotalSize = false. Rows come back as sp_CalcRecording_Result.
        /// </summary>
        public virtual ObjectResult<sp_CalcRecording_Result> sp_CalcRecording(Nullable<bool> useContinuous, Nullable<int> computerId, Nullable<bool> calcTotalSize)
        {
            var useContinuousParameter = useContinuous.HasValue ?
                new ObjectParameter("UseContinuous", useContinuous) :
                new ObjectParameter("UseContinuous", typeof(bool));
    
            var computerIdParameter = computerId.HasValue ?
                new ObjectParameter("ComputerId", computerId) :
                new ObjectParameter("ComputerId", typeof(int));
    
            var calcTotalSizeParameter = calcTotalSize.HasValue ?
                new ObjectParameter("CalcTotalSize", calcTotalSize) :
                new ObjectParameter("CalcTotalSize", typeof(bool));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_CalcRecording_Result>("sp_CalcRecording", useContinuousParameter, computerIdParameter, calcTotalSizeParameter);
        }
    
        /// <summary>
        /// Takes no arguments and returns sp_Camera_get_DigitalSentry_Result rows, read through an
        /// ObjectResult that can be enumerated only once.
        /// </summary>
        public virtual ObjectResult<sp_Camera_get_DigitalSentry_Result> sp_Camera_get_DigitalSentry()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_Camera_get_DigitalSentry_Result>("sp_Camera_get_DigitalSentry");
        }
    }
}
