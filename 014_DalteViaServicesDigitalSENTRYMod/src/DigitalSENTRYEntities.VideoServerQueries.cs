/*
 * Exposes database routines as typed C# methods on the Entity Framework 6 context, so callers
 * invoke them by name instead of building commands by hand. Every method follows one pattern. Each
 * argument is wrapped in an ObjectParameter named as the model's function import expects, carrying
 * the value when present or only its CLR type when null. The context's underlying ObjectContext
 * then runs the import through ExecuteFunction. Methods returning int use the non-generic
 * overload, while the others return an ObjectResult of a mapped result type or a scalar. The
 * methods share no state beyond the context itself and require no particular call order.
 */
namespace DalteViaServices.DigitalSENTRYModel {
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;
    
    internal partial class DigitalSENTRYEntities : DbContext
    {
        /// <summary>
        /// Runs the ss_resetEvent import with a zone id and a reset time and materializes its rows
        /// as ss_resetEvent_Result objects. An ObjectResult can be enumerated only once, so a
        /// caller that needs the rows twice should copy them first, for example with ToList.
        /// </summary>
        public virtual ObjectResult<ss_resetEvent_Result> ss_resetEvent(Nullable<int> iZoneId, Nullable<System.DateTime> dtResetTime)
        {
            // With iZoneId = 7 the parameter carries the value 7. With null it is built from
            // typeof(int) alone, so its Value stays null and the database receives NULL while the
            // parameter still has a declared int type.
            var iZoneIdParameter = iZoneId.HasValue ?
                new ObjectParameter("iZoneId", iZoneId) :
                new ObjectParameter("iZoneId", typeof(int));
    
            // The same split applies to the reset time: a missing DateTime becomes a
            // DateTime-typed parameter with no value rather than a default date such as
            // DateTime.MinValue.
            var dtResetTimeParameter = dtResetTime.HasValue ?
                new ObjectParameter("dtResetTime", dtResetTime) :
                new ObjectParameter("dtResetTime", typeof(System.DateTime));
    
            // The cast to IObjectContextAdapter reaches the ObjectContext that DbContext wraps,
            // because ExecuteFunction is defined there. The import name string must match a
            // function import in the model exactly, or the call fails at run time rather than at
            // compile time.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ss_resetEvent_Result>("ss_resetEvent", iZoneIdParameter, dtResetTimeParameter);
        }
    
        /// <summary>
        /// Uses the non-generic ExecuteFunction because no rows are materialized here. The returned
        /// int is the affected-row count reported by the provider, not a value computed by the
        /// routine itself.
        /// </summary>
        public virtual int ss_updateStorageLocation(string szFilePath, Nullable<int> iErrorCode)
        {
            // Strings are reference types, so the test is != null rather than HasValue. A null
            // path becomes a NULL parameter declared as string.
            var szFilePathParameter = szFilePath != null ?
                new ObjectParameter("szFilePath", szFilePath) :
                new ObjectParameter("szFilePath", typeof(string));
    
            // An absent error code is sent as NULL, not as zero, so the routine can tell "no code
            // given" apart from a code of 0.
            var iErrorCodeParameter = iErrorCode.HasValue ?
                new ObjectParameter("iErrorCode", iErrorCode) :
                new ObjectParameter("iErrorCode", typeof(int));
    
            // Callers that want to confirm the update took effect can inspect the returned count,
            // bearing in mind that it depends on how the routine reports rows.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("ss_updateStorageLocation", szFilePathParameter, iErrorCodeParameter);
        }
    
        /// <summary>
        /// The device id and the output number together select an analog output. Because the output
        /// number is a byte, only values from 0 to 255 can be passed from C#.
        /// </summary>
        public virtual int vs_DeleteAllTourStopsForOutputByVID(Nullable<int> videoInputDeviceId, Nullable<byte> analogOutputNumber)
        {
            var videoInputDeviceIdParameter = videoInputDeviceId.HasValue ?
                new ObjectParameter("VideoInputDeviceId", videoInputDeviceId) :
                new ObjectParameter("VideoInputDeviceId", typeof(int));
    
            // A null output number is not rejected here; it goes out as a NULL byte-typed
            // parameter, and how that is treated is decided in the database.
            var analogOutputNumberParameter = analogOutputNumber.HasValue ?
                new ObjectParameter("AnalogOutputNumber", analogOutputNumber) :
                new ObjectParameter("AnalogOutputNumber", typeof(byte));
    
            // Returns the affected-row count, so a result of 0 can mean that nothing matched the
            // given device and output.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_DeleteAllTourStopsForOutputByVID", videoInputDeviceIdParameter, analogOutputNumberParameter);
        }
    
        /// <summary>
        /// Takes the same device and output key as the tour deletes, plus a MultiViewName, so a
        /// single named multiview on one output can be targeted.
        /// </summary>
        public virtual int vs_DeleteMultiViewForOutputByVID(Nullable<int> videoInputDeviceId, Nullable<byte> analogOutputNumber, string multiViewName)
        {
            var videoInputDeviceIdParameter = videoInputDeviceId.HasValue ?
                new ObjectParameter("VideoInputDeviceId", videoInputDeviceId) :
                new ObjectParameter("VideoInputDeviceId", typeof(int));
    
            var analogOutputNumberParameter = analogOutputNumber.HasValue ?
                new ObjectParameter("AnalogOutputNumber", analogOutputNumber) :
                new ObjectParameter("AnalogOutputNumber", typeof(byte));
    
            // A null name is sent as a NULL string parameter. Whether that widens or narrows the
            // delete is up to the routine, not this wrapper.
            var multiViewNameParameter = multiViewName != null ?
                new ObjectParameter("MultiViewName", multiViewName) :
                new ObjectParameter("MultiViewName", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_DeleteMultiViewForOutputByVID", videoInputDeviceIdParameter, analogOutputNumberParameter, multiViewNameParameter);
        }
    
        /// <summary>
        /// Has exactly the same parameter set as vs_DeleteMultiViewForOutputByVID but calls a
        /// distinct import. When a caller uses both, it chooses the order, and nothing in this
        /// method groups the two calls into one transaction.
        /// </summary>
        public virtual int vs_DeleteMultiviewInputsForOutputByVID(Nullable<int> videoInputDeviceId, Nullable<byte> analogOutputNumber, string multiViewName)
        {
            var videoInputDeviceIdParameter = videoInputDeviceId.HasValue ?
                new ObjectParameter("VideoInputDeviceId", videoInputDeviceId) :
                new ObjectParameter("VideoInputDeviceId", typeof(int));
    
            var analogOutputNumberParameter = analogOutputNumber.HasValue ?
                new ObjectParameter("AnalogOutputNumber", analogOutputNumber) :
                new ObjectParameter("AnalogOutputNumber", typeof(byte));
    
            var multiViewNameParameter = multiViewName != null ?
                new ObjectParameter("MultiViewName", multiViewName) :
                new ObjectParameter("MultiViewName", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_DeleteMultiviewInputsForOutputByVID", videoInputDeviceIdParameter, analogOutputNumberParameter, multiViewNameParameter);
        }
    
        /// <summary>
        /// Same two-part output key as vs_DeleteAllTourStopsForOutputByVID, but it calls a separate
        /// import whose name refers to the tour rather than its stops.
        /// </summary>
        public virtual int vs_DeleteTourForOutputByVID(Nullable<int> videoInputDeviceId, Nullable<byte> analogOutputNumber)
        {
            var videoInputDeviceIdParameter = videoInputDeviceId.HasValue ?
                new ObjectParameter("VideoInputDeviceId", videoInputDeviceId) :
                new ObjectParameter("VideoInputDeviceId", typeof(int));
    
            var analogOutputNumberParameter = analogOutputNumber.HasValue ?
                new ObjectParameter("AnalogOutputNumber", analogOutputNumber) :
                new ObjectParameter("AnalogOutputNumber", typeof(byte));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_DeleteTourForOutputByVID", videoInputDeviceIdParameter, analogOutputNumberParameter);
        }
    
        /// <summary>
        /// Takes only an archive id. Which file counts as oldest is decided by the routine, not
        /// here, and the int returned is again the affected-row count.
        /// </summary>
        public virtual int vs_delOldestFile(Nullable<int> iVideoArchiveId)
        {
            var iVideoArchiveIdParameter = iVideoArchiveId.HasValue ?
                new ObjectParameter("iVideoArchiveId", iVideoArchiveId) :
                new ObjectParameter("iVideoArchiveId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_delOldestFile", iVideoArchiveIdParameter);
        }
    
        /// <summary>
        /// Identifies a single file by its id. Passing null sends NULL rather than skipping the
        /// call.
        /// </summary>
        public virtual int vs_delVideoFile(Nullable<int> iVideoFileId)
        {
            var iVideoFileIdParameter = iVideoFileId.HasValue ?
                new ObjectParameter("iVideoFileId", iVideoFileId) :
                new ObjectParameter("iVideoFileId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_delVideoFile", iVideoFileIdParameter);
        }
    
        /// <summary>
        /// The database-side parameter name is VID, and binding follows that string. Renaming the
        /// string would break the call, while renaming the C# argument would not.
        /// </summary>
        public virtual ObjectResult<vs_getAnalogOutputForVID_Result> vs_getAnalogOutputForVID(Nullable<int> vID)
        {
            var vIDParameter = vID.HasValue ?
                new ObjectParameter("VID", vID) :
                new ObjectParameter("VID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_getAnalogOutputForVID_Result>("vs_getAnalogOutputForVID", vIDParameter);
        }
    
        /// <summary>
        /// Looks up rows by a computer id and a camera number. Either key can be sent as NULL
        /// independently of the other.
        /// </summary>
        public virtual ObjectResult<vs_GetAudioChannelAssociation_Result> vs_GetAudioChannelAssociation(Nullable<int> computerID, Nullable<int> cameraNumber)
        {
            var computerIDParameter = computerID.HasValue ?
                new ObjectParameter("ComputerID", computerID) :
                new ObjectParameter("ComputerID", typeof(int));
    
            var cameraNumberParameter = cameraNumber.HasValue ?
                new ObjectParameter("CameraNumber", cameraNumber) :
                new ObjectParameter("CameraNumber", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_GetAudioChannelAssociation_Result>("vs_GetAudioChannelAssociation", computerIDParameter, cameraNumberParameter);
        }
    
        /// <summary>
        /// Single-key query by computer id that returns vs_GetAudioChannels_Result rows.
        /// </summary>
        public virtual ObjectResult<vs_GetAudioChannels_Result> vs_GetAudioChannels(Nullable<int> computerID)
        {
            var computerIDParameter = computerID.HasValue ?
                new ObjectParameter("ComputerID", computerID) :
                new ObjectParameter("ComputerID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_GetAudioChannels_Result>("vs_GetAudioChannels", computerIDParameter);
        }
    
        /// <summary>
        /// Dates travel as short and times as int, so a range is given as two pairs, from
        /// (nBeginDate, iBeginTime) to (nEndDate, iEndTime). The numeric encoding of those values
        /// is defined by the database, not by this method.
        /// </summary>
        public virtual ObjectResult<vs_getAudioFiles_Result> vs_getAudioFiles(Nullable<short> nBeginDate, Nullable<int> iBeginTime, Nullable<short> nEndDate, Nullable<int> iEndTime, Nullable<int> iComputerId)
        {
            // Each of the five parameters falls back independently. For example, a caller can pass
            // iComputerId = null while giving all four range bounds, and only the computer
            // parameter is sent as NULL.
            var nBeginDateParameter = nBeginDate.HasValue ?
                new ObjectParameter("nBeginDate", nBeginDate) :
                new ObjectParameter("nBeginDate", typeof(short));
    
            var iBeginTimeParameter = iBeginTime.HasValue ?
                new ObjectParameter("iBeginTime", iBeginTime) :
                new ObjectParameter("iBeginTime", typeof(int));
    
            var nEndDateParameter = nEndDate.HasValue ?
                new ObjectParameter("nEndDate", nEndDate) :
                new ObjectParameter("nEndDate", typeof(short));
    
            var iEndTimeParameter = iEndTime.HasValue ?
                new ObjectParameter("iEndTime", iEndTime) :
                new ObjectParameter("iEndTime", typeof(int));
    
            var iComputerIdParameter = iComputerId.HasValue ?
                new ObjectParameter("iComputerId", iComputerId) :
                new ObjectParameter("iComputerId", typeof(int));
    
            // All five parameters are passed together, and the names inside each ObjectParameter
            // must match the import's parameter names.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_getAudioFiles_Result>("vs_getAudioFiles", nBeginDateParameter, iBeginTimeParameter, nEndDateParameter, iEndTimeParameter, iComputerIdParameter);
        }
    
        /// <summary>
        /// Returns rows describing audio files for one computer, materialized as
        /// vs_getAudioFilesToDelete_Result. Any deletion itself is left to the caller.
        /// </summary>
        public virtual ObjectResult<vs_getAudioFilesToDelete_Result> vs_getAudioFilesToDelete(Nullable<int> computerId)
        {
            var computerIdParameter = computerId.HasValue ?
                new ObjectParameter("ComputerId", computerId) :
                new ObjectParameter("ComputerId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_getAudioFilesToDelete_Result>("vs_getAudioFilesToDelete", computerIdParameter);
        }
    
        /// <summary>
        /// Two int keys, a device input id and an input number, select the display rows returned.
        /// </summary>
        public virtual ObjectResult<vs_getCameraDisplay_Result> vs_getCameraDisplay(Nullable<int> iVideoDeviceInputId, Nullable<int> iVideoInputNumber)
        {
            var iVideoDeviceInputIdParameter = iVideoDeviceInputId.HasValue ?
                new ObjectParameter("iVideoDeviceInputId", iVideoDeviceInputId) :
                new ObjectParameter("iVideoDeviceInputId", typeof(int));
    
            var iVideoInputNumberParameter = iVideoInputNumber.HasValue ?
                new ObjectParameter("iVideoInputNumber", iVideoInputNumber) :
                new ObjectParameter("iVideoInputNumber", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_getCameraDisplay_Result>("vs_getCameraDisplay", iVideoDeviceInputIdParameter, iVideoInputNumberParameter);
        }
    
        /// <summary>
        /// Returns a scalar sequence in which each row's single column becomes a
        /// Nullable&lt;int&gt;. An element can therefore be null, and an empty result (no row
        /// matched) is distinct from a row that holds NULL.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> vs_GetCameraId(Nullable<int> computerID, Nullable<short> inputNumber, Nullable<int> boardNumber)
        {
            var computerIDParameter = computerID.HasValue ?
                new ObjectParameter("ComputerID", computerID) :
                new ObjectParameter("ComputerID", typeof(int));
    
            // InputNumber is declared as short while BoardNumber is int. Each fallback uses its
            // own CLR type, so the declared types match the import.
            var inputNumberParameter = inputNumber.HasValue ?
                new ObjectParameter("InputNumber", inputNumber) :
                new ObjectParameter("InputNumber", typeof(short));
    
            var boardNumberParameter = boardNumber.HasValue ?
                new ObjectParameter("BoardNumber", boardNumber) :
                new ObjectParameter("BoardNumber", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("vs_GetCameraId", computerIDParameter, inputNumberParameter, boardNumberParameter);
        }
    
        /// <summary>
        /// Single-key lookup by camera id that returns vs_getCameraRecordRules_Result rows.
        /// </summary>
        public virtual ObjectResult<vs_getCameraRecordRules_Result> vs_getCameraRecordRules(Nullable<int> iCameraId)
        {
            var iCameraIdParameter = iCameraId.HasValue ?
                new ObjectParameter("iCameraId", iCameraId) :
                new ObjectParameter("iCameraId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_getCameraRecordRules_Result>("vs_getCameraRecordRules", iCameraIdParameter);
        }
    
        /// <summary>
        /// The schedule type narrows the lookup for a camera. A null type is sent as NULL, and its
        /// meaning is left to the routine.
        /// </summary>
        public virtual ObjectResult<vs_getCameraSchedule_Result> vs_getCameraSchedule(Nullable<int> iCameraId, Nullable<int> iScheduleType)
        {
            var iCameraIdParameter = iCameraId.HasValue ?
                new ObjectParameter("iCameraId", iCameraId) :
                new ObjectParameter("iCameraId", typeof(int));
    
            var iScheduleTypeParameter = iScheduleType.HasValue ?
                new ObjectParameter("iScheduleType", iScheduleType) :
                new ObjectParameter("iScheduleType", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_getCameraSchedule_Result>("vs_getCameraSchedule", iCameraIdParameter, iScheduleTypeParameter);
        }
    
        /// <summary>
        /// Single-key lookup by camera id that returns vs_getCameraSettings_Result rows.
        /// </summary>
        public virtual ObjectResult<vs_getCameraSettings_Result> vs_getCameraSettings(Nullable<int> iCameraId)
        {
            var iCameraIdParameter = iCameraId.HasValue ?
                new ObjectParameter("iCameraId", iCameraId) :
                new ObjectParameter("iCameraId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_getCameraSettings_Result>("vs_getCameraSettings", iCameraIdParameter);
        }
    
        /// <summary>
        /// The device id is int but the input number is short, matching the declared parameter
        /// types of the import.
        /// </summary>
        public virtual ObjectResult<vs_getCamerasForDevice_Result> vs_getCamerasForDevice(Nullable<int> iDeviceId, Nullable<short> nVideoInputNumber)
        {
            var iDeviceIdParameter = iDeviceId.HasValue ?
                new ObjectParameter("iDeviceId", iDeviceId) :
                new ObjectParameter("iDeviceId", typeof(int));
    
            var nVideoInputNumberParameter = nVideoInputNumber.HasValue ?
                new ObjectParameter("nVideoInputNumber", nVideoInputNumber) :
                new ObjectParameter("nVideoInputNumber", typeof(short));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_getCamerasForDevice_Result>("vs_getCamerasForDevice", iDeviceIdParameter, nVideoInputNumberParameter);
        }
    
        /// <summary>
        /// Single-key query by serial id that returns vs_getChangedSerialInputDeviceData_Result
        /// rows.
        /// </summary>
        public virtual ObjectResult<vs_getChangedSerialInputDeviceData_Result> vs_getChangedSerialInputDeviceData(Nullable<int> serialId)
        {
            var serialIdParameter = serialId.HasValue ?
                new ObjectParameter("SerialId", serialId) :
                new ObjectParameter("SerialId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_getChangedSerialInputDeviceData_Result>("vs_getChangedSerialInputDeviceData", serialIdParameter);
        }
    
        /// <summary>
        /// Both lookup values are strings, so each is null-checked. A caller can supply only a name
        /// or only an address, and the other is sent as NULL.
        /// </summary>
        public virtual ObjectResult<vs_getComputerInfo_Result> vs_getComputerInfo(string szComputerName, string szIPAddress)
        {
            var szComputerNameParameter = szComputerName != null ?
                new ObjectParameter("szComputerName", szComputerName) :
                new ObjectParameter("szComputerName", typeof(string));
    
            var szIPAddressParameter = szIPAddress != null ?
                new ObjectParameter("szIPAddress", szIPAddress) :
                new ObjectParameter("szIPAddress", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_getComputerInfo_Result>("vs_getComputerInfo", szComputerNameParameter, szIPAddressParameter);
        }
    
        /// <summary>
        /// Returns ObjectResult&lt;string&gt;, one element per row, so a missing setting shows up
        /// as an empty sequence. A caller typically takes the first element or null.
        /// </summary>
        public virtual ObjectResult<string> vs_getConfigurationParameter(string parentKey, string subKey)
        {
            var parentKeyParameter = parentKey != null ?
                new ObjectParameter("ParentKey", parentKey) :
                new ObjectParameter("ParentKey", typeof(string));
    
            var subKeyParameter = subKey != null ?
                new ObjectParameter("SubKey", subKey) :
                new ObjectParameter("SubKey", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("vs_getConfigurationParameter", parentKeyParameter, subKeyParameter);
        }
    
        /// <summary>
        /// FileSizeMB is sent along with the computer id. How the size affects which location comes
        /// back is decided by the routine.
        /// </summary>
        public virtual ObjectResult<vs_getCopyLocation_Result> vs_getCopyLocation(Nullable<int> computerId, Nullable<int> fileSizeMB)
        {
            var computerIdParameter = computerId.HasValue ?
                new ObjectParameter("ComputerId", computerId) :
                new ObjectParameter("ComputerId", typeof(int));
    
            var fileSizeMBParameter = fileSizeMB.HasValue ?
                new ObjectParameter("FileSizeMB", fileSizeMB) :
                new ObjectParameter("FileSizeMB", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_getCopyLocation_Result>("vs_getCopyLocation", computerIdParameter, fileSizeMBParameter);
        }
    
        /// <summary>
        /// Computer id and device number together select the digital point rows.
        /// </summary>
        public virtual ObjectResult<vs_getDigitalPointData_Result> vs_getDigitalPointData(Nullable<int> iComputerId, Nullable<int> iDeviceNumber)
        {
            var iComputerIdParameter = iComputerId.HasValue ?
                new ObjectParameter("iComputerId", iComputerId) :
                new ObjectParameter("iComputerId", typeof(int));
    
            var iDeviceNumberParameter = iDeviceNumber.HasValue ?
                new ObjectParameter("iDeviceNumber", iDeviceNumber) :
                new ObjectParameter("iDeviceNumber", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_getDigitalPointData_Result>("vs_getDigitalPointData", iComputerIdParameter, iDeviceNumberParameter);
        }
    
        /// <summary>
        /// Single-key query by computer id that returns vs_getFileToCopy_Result rows.
        /// </summary>
        public virtual ObjectResult<vs_getFileToCopy_Result> vs_getFileToCopy(Nullable<int> computerId)
        {
            var computerIdParameter = computerId.HasValue ?
                new ObjectParameter("ComputerId", computerId) :
                new ObjectParameter("ComputerId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_getFileToCopy_Result>("vs_getFileToCopy", computerIdParameter);
        }
    
        /// <summary>
        /// Same VID binding as vs_getAnalogOutputForVID but a different import and result type.
        /// </summary>
        public virtual ObjectResult<vs_GetInputsByAnalogOutputForVID_Result> vs_GetInputsByAnalogOutputForVID(Nullable<int> vID)
        {
            var vIDParameter = vID.HasValue ?
                new ObjectParameter("VID", vID) :
                new ObjectParameter("VID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_GetInputsByAnalogOutputForVID_Result>("vs_GetInputsByAnalogOutputForVID", vIDParameter);
        }
    
        /// <summary>
        /// Single-key query by computer id that returns vs_GetIPCameras_Result rows.
        /// </summary>
        public virtual ObjectResult<vs_GetIPCameras_Result> vs_GetIPCameras(Nullable<int> computerID)
        {
            var computerIDParameter = computerID.HasValue ?
                new ObjectParameter("ComputerID", computerID) :
                new ObjectParameter("ComputerID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_GetIPCameras_Result>("vs_GetIPCameras", computerIDParameter);
        }
    
        /// <summary>
        /// Takes only the device id, unlike the multiview deletes, which also need an output number
        /// and a name.
        /// </summary>
        public virtual ObjectResult<vs_GetMultiViewsForVIDByOutput_Result> vs_GetMultiViewsForVIDByOutput(Nullable<int> videoInputDeviceId)
        {
            var videoInputDeviceIdParameter = videoInputDeviceId.HasValue ?
                new ObjectParameter("VideoInputDeviceId", videoInputDeviceId) :
                new ObjectParameter("VideoInputDeviceId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_GetMultiViewsForVIDByOutput_Result>("vs_GetMultiViewsForVIDByOutput", videoInputDeviceIdParameter);
        }
    
        /// <summary>
        /// Single-key query by computer id. Which files count as oldest is decided by the routine.
        /// </summary>
        public virtual ObjectResult<vs_getOldestFiles_Result> vs_getOldestFiles(Nullable<int> iComputerId)
        {
            var iComputerIdParameter = iComputerId.HasValue ?
                new ObjectParameter("iComputerId", iComputerId) :
                new ObjectParameter("iComputerId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_getOldestFiles_Result>("vs_getOldestFiles", iComputerIdParameter);
        }
    
        /// <summary>
        /// Pairs a computer id with a camera id. Compare vs_getPTZCameras below, which takes the
        /// computer id alone.
        /// </summary>
        public virtual ObjectResult<vs_getPTZCamera_Result> vs_getPTZCamera(Nullable<int> iComputerId, Nullable<int> iCameraId)
        {
            var iComputerIdParameter = iComputerId.HasValue ?
                new ObjectParameter("iComputerId", iComputerId) :
                new ObjectParameter("iComputerId", typeof(int));
    
            var iCameraIdParameter = iCameraId.HasValue ?
                new ObjectParameter("iCameraId", iCameraId) :
                new ObjectParameter("iCameraId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_getPTZCamera_Result>("vs_getPTZCamera", iComputerIdParameter, iCameraIdParameter);
        }
    
        /// <summary>
        /// Returns every row the import yields for the computer, materialized as
        /// vs_getPTZCameras_Result.
        /// </summary>
        public virtual ObjectResult<vs_getPTZCameras_Result> vs_getPTZCameras(Nullable<int> iComputerId)
        {
            var iComputerIdParameter = iComputerId.HasValue ?
                new ObjectParameter("iComputerId", iComputerId) :
                new ObjectParameter("iComputerId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_getPTZCameras_Result>("vs_getPTZCameras", iComputerIdParameter);
        }
    
        /// <summary>
        /// Like vs_GetCameraId, this returns bare nullable ints rather than a result type, one
        /// element per row.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> vs_getSerialInputDevices(Nullable<int> iComputerId)
        {
            var iComputerIdParameter = iComputerId.HasValue ?
                new ObjectParameter("iComputerId", iComputerId) :
                new ObjectParameter("iComputerId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("vs_getSerialInputDevices", iComputerIdParameter);
        }
    
        /// <summary>
        /// The storage type is a short that filters the locations for a computer. Null sends NULL
        /// instead of a default of 0.
        /// </summary>
        public virtual ObjectResult<vs_getStorageLocations_Result> vs_getStorageLocations(Nullable<int> iComputerId, Nullable<short> nStorageType)
        {
            var iComputerIdParameter = iComputerId.HasValue ?
                new ObjectParameter("iComputerId", iComputerId) :
                new ObjectParameter("iComputerId", typeof(int));
    
            var nStorageTypeParameter = nStorageType.HasValue ?
                new ObjectParameter("nStorageType", nStorageType) :
                new ObjectParameter("nStorageType", typeof(short));
    
            // Same ExecuteFunction pattern as every other query here. The result is read as it is
            // enumerated, so it should be consumed before the context is disposed.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_getStorageLocations_Result>("vs_getStorageLocations", iComputerIdParameter, nStorageTypeParameter);
        }
    }
}
