/*
 * Calls the database's stored procedures through Entity Framework function imports. Each method
 * wraps every argument in a named ObjectParameter and passes the list to
 * ObjectContext.ExecuteFunction, so a call from C# becomes one procedure run. A null argument
 * becomes a parameter that carries only its declared CLR type, so the database receives NULL of
 * the right type instead of a failed type inference. Row-returning calls hand back an ObjectResult
 * that can be enumerated only once. The methods that return int use the untyped ExecuteFunction
 * overload. Every method is independent: none reads state left by another, so they can be called
 * in any order on a live context.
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
        /// Runs vs_GetTourForOutputByVID with one optional integer and maps each returned row onto
        /// vs_GetTourForOutputByVID_Result. Rows are read as the caller enumerates the
        /// ObjectResult, so the context must still be alive while the result is consumed, and a
        /// second enumeration throws.
        /// </summary>
        public virtual ObjectResult<vs_GetTourForOutputByVID_Result> vs_GetTourForOutputByVID(Nullable<int> videoInputDeviceId)
        {
            // The same null-or-value choice is made for every argument in this class. With
            // videoInputDeviceId = 7 the parameter "VideoInputDeviceId" carries 7. With null the
            // typeof(int) constructor gives a parameter with no value but a known int type, which
            // is sent as a typed NULL. The quoted name, not the C# argument name, is what must
            // match the function import.
            var videoInputDeviceIdParameter = videoInputDeviceId.HasValue ?
                new ObjectParameter("VideoInputDeviceId", videoInputDeviceId) :
                new ObjectParameter("VideoInputDeviceId", typeof(int));
    
            // DbContext exposes its ObjectContext only through the explicit IObjectContextAdapter
            // interface, hence the cast. ExecuteFunction runs the procedure at this point, and the
            // string must equal the function import name in the model exactly.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_GetTourForOutputByVID_Result>("vs_GetTourForOutputByVID", videoInputDeviceIdParameter);
        }
    
        /// <summary>
        /// Both filters are optional. For example, vs_getUserCameras(5, null) sends iComputerId = 5
        /// and szIPAddress as a typed string NULL, and rows come back as vs_getUserCameras_Result.
        /// </summary>
        public virtual ObjectResult<vs_getUserCameras_Result> vs_getUserCameras(Nullable<int> iComputerId, string szIPAddress)
        {
            var iComputerIdParameter = iComputerId.HasValue ?
                new ObjectParameter("iComputerId", iComputerId) :
                new ObjectParameter("iComputerId", typeof(int));
    
            // Only a null reference turns into NULL here. An empty string is a non-null value, so
            // it is passed as an empty string and the procedure sees it as such.
            var szIPAddressParameter = szIPAddress != null ?
                new ObjectParameter("szIPAddress", szIPAddress) :
                new ObjectParameter("szIPAddress", typeof(string));
    
            // The two parameters are passed together in one call, and the returned ObjectResult
            // must be enumerated or disposed before this context is disposed.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_getUserCameras_Result>("vs_getUserCameras", iComputerIdParameter, szIPAddressParameter);
        }
    
        /// <summary>
        /// Returns a sequence of plain strings, one per result row, because the function import
        /// maps to a single string column rather than a complex type.
        /// </summary>
        public virtual ObjectResult<string> vs_GetVAUStorageDrives(string comptureName)
        {
            // The parameter is named "ComptureName" as it stands; renaming the quoted string
            // without changing the model would break the call, while the C# argument name can
            // change freely.
            var comptureNameParameter = comptureName != null ?
                new ObjectParameter("ComptureName", comptureName) :
                new ObjectParameter("ComptureName", typeof(string));
    
            // ExecuteFunction<string> materializes each row's single value as a string. A NULL
            // value in that column comes back as a null string in the sequence.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("vs_GetVAUStorageDrives", comptureNameParameter);
        }
    
        /// <summary>
        /// Filters an archive query by an optional DateTime range, a computer id and an input mask.
        /// Each of the four arguments may be null on its own, and each then becomes a typed NULL of
        /// its own type.
        /// </summary>
        public virtual ObjectResult<vs_getVideoArchive_Result> vs_getVideoArchive(Nullable<System.DateTime> dtBegin, Nullable<System.DateTime> dtEnd, Nullable<int> iComputerId, string szInputMask)
        {
            // A null dtBegin is declared as System.DateTime rather than Nullable<DateTime>,
            // because ObjectParameter needs the underlying CLR type to build a typed NULL.
            var dtBeginParameter = dtBegin.HasValue ?
                new ObjectParameter("dtBegin", dtBegin) :
                new ObjectParameter("dtBegin", typeof(System.DateTime));
    
            var dtEndParameter = dtEnd.HasValue ?
                new ObjectParameter("dtEnd", dtEnd) :
                new ObjectParameter("dtEnd", typeof(System.DateTime));
    
            var iComputerIdParameter = iComputerId.HasValue ?
                new ObjectParameter("iComputerId", iComputerId) :
                new ObjectParameter("iComputerId", typeof(int));
    
            var szInputMaskParameter = szInputMask != null ?
                new ObjectParameter("szInputMask", szInputMask) :
                new ObjectParameter("szInputMask", typeof(string));
    
            // Arguments are supplied in the same order the method declares them, and the rows are
            // materialized as vs_getVideoArchive_Result.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_getVideoArchive_Result>("vs_getVideoArchive", dtBeginParameter, dtEndParameter, iComputerIdParameter, szInputMaskParameter);
        }
    
        /// <summary>
        /// Takes the range as separate short date parts and int time parts instead of DateTime
        /// values. The short arguments are limited to -32768 through 32767 by their type, so
        /// callers must convert into that range before calling.
        /// </summary>
        public virtual ObjectResult<vs_getVideoArchive2_Result> vs_getVideoArchive2(Nullable<short> nBeginDate, Nullable<short> nEndDate, Nullable<int> iBeginTime, Nullable<int> iEndTime, Nullable<int> iComputerId, string szInputMask, string szUserName, string szIPAddress)
        {
            // With all eight arguments null, eight typed NULL parameters are still created and
            // sent. No argument is dropped, so the procedure always receives its full parameter
            // list.
            var nBeginDateParameter = nBeginDate.HasValue ?
                new ObjectParameter("nBeginDate", nBeginDate) :
                new ObjectParameter("nBeginDate", typeof(short));
    
            var nEndDateParameter = nEndDate.HasValue ?
                new ObjectParameter("nEndDate", nEndDate) :
                new ObjectParameter("nEndDate", typeof(short));
    
            var iBeginTimeParameter = iBeginTime.HasValue ?
                new ObjectParameter("iBeginTime", iBeginTime) :
                new ObjectParameter("iBeginTime", typeof(int));
    
            var iEndTimeParameter = iEndTime.HasValue ?
                new ObjectParameter("iEndTime", iEndTime) :
                new ObjectParameter("iEndTime", typeof(int));
    
            var iComputerIdParameter = iComputerId.HasValue ?
                new ObjectParameter("iComputerId", iComputerId) :
                new ObjectParameter("iComputerId", typeof(int));
    
            var szInputMaskParameter = szInputMask != null ?
                new ObjectParameter("szInputMask", szInputMask) :
                new ObjectParameter("szInputMask", typeof(string));
    
            var szUserNameParameter = szUserName != null ?
                new ObjectParameter("szUserName", szUserName) :
                new ObjectParameter("szUserName", typeof(string));
    
            var szIPAddressParameter = szIPAddress != null ?
                new ObjectParameter("szIPAddress", szIPAddress) :
                new ObjectParameter("szIPAddress", typeof(string));
    
            // Eight parameters go out in one call, and the returned ObjectResult yields
            // vs_getVideoArchive2_Result rows on its first and only enumeration.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_getVideoArchive2_Result>("vs_getVideoArchive2", nBeginDateParameter, nEndDateParameter, iBeginTimeParameter, iEndTimeParameter, iComputerIdParameter, szInputMaskParameter, szUserNameParameter, szIPAddressParameter);
        }
    
        /// <summary>
        /// Takes a computer id and an optional byte selector. Nullable&lt;byte&gt; keeps the
        /// selector within 0 through 255 at compile time, and null becomes a typed byte NULL.
        /// </summary>
        public virtual ObjectResult<vs_getVideoFilesToDelete_Result> vs_getVideoFilesToDelete(Nullable<int> iComputerId, Nullable<byte> byDeleteType)
        {
            var iComputerIdParameter = iComputerId.HasValue ?
                new ObjectParameter("iComputerId", iComputerId) :
                new ObjectParameter("iComputerId", typeof(int));
    
            var byDeleteTypeParameter = byDeleteType.HasValue ?
                new ObjectParameter("byDeleteType", byDeleteType) :
                new ObjectParameter("byDeleteType", typeof(byte));
    
            // Rows are materialized as vs_getVideoFilesToDelete_Result. This call only reads what
            // the procedure returns; any deleting is left to the caller.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_getVideoFilesToDelete_Result>("vs_getVideoFilesToDelete", iComputerIdParameter, byDeleteTypeParameter);
        }
    
        /// <summary>
        /// Both the computer id and the device number are optional and are independently turned
        /// into values or typed int NULLs.
        /// </summary>
        public virtual ObjectResult<vs_getVideoInputDevices_Result> vs_getVideoInputDevices(Nullable<int> iComputerId, Nullable<int> iDeviceNumber)
        {
            var iComputerIdParameter = iComputerId.HasValue ?
                new ObjectParameter("iComputerId", iComputerId) :
                new ObjectParameter("iComputerId", typeof(int));
    
            var iDeviceNumberParameter = iDeviceNumber.HasValue ?
                new ObjectParameter("iDeviceNumber", iDeviceNumber) :
                new ObjectParameter("iDeviceNumber", typeof(int));
    
            // Like the other row-returning methods, this executes immediately and defers row
            // reading to enumeration of the returned ObjectResult.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_getVideoInputDevices_Result>("vs_getVideoInputDevices", iComputerIdParameter, iDeviceNumberParameter);
        }
    
        /// <summary>
        /// Returns an int rather than rows. The untyped ExecuteFunction overload returns the
        /// affected-row count reported for the command, so the value is not an id of any inserted
        /// row.
        /// </summary>
        public virtual int vs_insertIPCameraType(Nullable<int> iPTypeID, string iPCameraDescription, string licenseKey)
        {
            var iPTypeIDParameter = iPTypeID.HasValue ?
                new ObjectParameter("IPTypeID", iPTypeID) :
                new ObjectParameter("IPTypeID", typeof(int));
    
            var iPCameraDescriptionParameter = iPCameraDescription != null ?
                new ObjectParameter("IPCameraDescription", iPCameraDescription) :
                new ObjectParameter("IPCameraDescription", typeof(string));
    
            var licenseKeyParameter = licenseKey != null ?
                new ObjectParameter("LicenseKey", licenseKey) :
                new ObjectParameter("LicenseKey", typeof(string));
    
            // The three parameters are sent in declaration order. The int result is whatever the
            // provider reports as affected rows for this command.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_insertIPCameraType", iPTypeIDParameter, iPCameraDescriptionParameter, licenseKeyParameter);
        }
    
        /// <summary>
        /// Five arguments, one string and four ints, each independently nullable. A null string or
        /// int is still sent, as a typed NULL.
        /// </summary>
        public virtual int vs_insertPTZType(string szType, Nullable<int> iType, Nullable<int> iMaxPresets, Nullable<int> iMinAddress, Nullable<int> iMaxAddress)
        {
            var szTypeParameter = szType != null ?
                new ObjectParameter("szType", szType) :
                new ObjectParameter("szType", typeof(string));
    
            var iTypeParameter = iType.HasValue ?
                new ObjectParameter("iType", iType) :
                new ObjectParameter("iType", typeof(int));
    
            var iMaxPresetsParameter = iMaxPresets.HasValue ?
                new ObjectParameter("iMaxPresets", iMaxPresets) :
                new ObjectParameter("iMaxPresets", typeof(int));
    
            var iMinAddressParameter = iMinAddress.HasValue ?
                new ObjectParameter("iMinAddress", iMinAddress) :
                new ObjectParameter("iMinAddress", typeof(int));
    
            var iMaxAddressParameter = iMaxAddress.HasValue ?
                new ObjectParameter("iMaxAddress", iMaxAddress) :
                new ObjectParameter("iMaxAddress", typeof(int));
    
            // The untyped overload is used, so the caller gets back an affected-row count and no
            // result set is read.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_insertPTZType", szTypeParameter, iTypeParameter, iMaxPresetsParameter, iMinAddressParameter, iMaxAddressParameter);
        }
    
        /// <summary>
        /// Unlike the other methods that return an int, this one returns rows typed
        /// vs_insertSoftAlarm_Result. The procedure runs when ExecuteFunction is called, and its
        /// result rows are read later through the ObjectResult.
        /// </summary>
        public virtual ObjectResult<vs_insertSoftAlarm_Result> vs_insertSoftAlarm(Nullable<int> iComputerId, Nullable<int> iCamera, Nullable<System.DateTime> dtAlarm, string szDescription, string integralNote, Nullable<int> preAlarm, Nullable<int> postAlarm)
        {
            var iComputerIdParameter = iComputerId.HasValue ?
                new ObjectParameter("iComputerId", iComputerId) :
                new ObjectParameter("iComputerId", typeof(int));
    
            var iCameraParameter = iCamera.HasValue ?
                new ObjectParameter("iCamera", iCamera) :
                new ObjectParameter("iCamera", typeof(int));
    
            // dtAlarm follows the same pattern as the archive range: a value is passed through,
            // while null becomes a typed System.DateTime NULL.
            var dtAlarmParameter = dtAlarm.HasValue ?
                new ObjectParameter("dtAlarm", dtAlarm) :
                new ObjectParameter("dtAlarm", typeof(System.DateTime));
    
            var szDescriptionParameter = szDescription != null ?
                new ObjectParameter("szDescription", szDescription) :
                new ObjectParameter("szDescription", typeof(string));
    
            var integralNoteParameter = integralNote != null ?
                new ObjectParameter("integralNote", integralNote) :
                new ObjectParameter("integralNote", typeof(string));
    
            var preAlarmParameter = preAlarm.HasValue ?
                new ObjectParameter("preAlarm", preAlarm) :
                new ObjectParameter("preAlarm", typeof(int));
    
            var postAlarmParameter = postAlarm.HasValue ?
                new ObjectParameter("postAlarm", postAlarm) :
                new ObjectParameter("postAlarm", typeof(int));
    
            // Seven parameters are sent. If the caller never enumerates the result, the procedure
            // has still run, but its returned rows are not read.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_insertSoftAlarm_Result>("vs_insertSoftAlarm", iComputerIdParameter, iCameraParameter, dtAlarmParameter, szDescriptionParameter, integralNoteParameter, preAlarmParameter, postAlarmParameter);
        }
    
        /// <summary>
        /// Nine int arguments. Each is limited to the Int32 range, so a size or count above
        /// 2,147,483,647 cannot be passed without the caller narrowing or overflowing it first.
        /// </summary>
        public virtual int vs_insertVideoArchive(Nullable<int> iVideoFileId, Nullable<int> iCameraId, Nullable<int> dwBeginTime, Nullable<int> dwEndTime, Nullable<int> dwImageCount, Nullable<int> dwAlarmCount, Nullable<int> dwMotionCount, Nullable<int> dwVideoSize, Nullable<int> dwEventCount)
        {
            var iVideoFileIdParameter = iVideoFileId.HasValue ?
                new ObjectParameter("iVideoFileId", iVideoFileId) :
                new ObjectParameter("iVideoFileId", typeof(int));
    
            var iCameraIdParameter = iCameraId.HasValue ?
                new ObjectParameter("iCameraId", iCameraId) :
                new ObjectParameter("iCameraId", typeof(int));
    
            // The begin and end values are plain ints here, not DateTime, so whatever time
            // encoding the caller uses is passed through unchanged.
            var dwBeginTimeParameter = dwBeginTime.HasValue ?
                new ObjectParameter("dwBeginTime", dwBeginTime) :
                new ObjectParameter("dwBeginTime", typeof(int));
    
            var dwEndTimeParameter = dwEndTime.HasValue ?
                new ObjectParameter("dwEndTime", dwEndTime) :
                new ObjectParameter("dwEndTime", typeof(int));
    
            var dwImageCountParameter = dwImageCount.HasValue ?
                new ObjectParameter("dwImageCount", dwImageCount) :
                new ObjectParameter("dwImageCount", typeof(int));
    
            var dwAlarmCountParameter = dwAlarmCount.HasValue ?
                new ObjectParameter("dwAlarmCount", dwAlarmCount) :
                new ObjectParameter("dwAlarmCount", typeof(int));
    
            var dwMotionCountParameter = dwMotionCount.HasValue ?
                new ObjectParameter("dwMotionCount", dwMotionCount) :
                new ObjectParameter("dwMotionCount", typeof(int));
    
            var dwVideoSizeParameter = dwVideoSize.HasValue ?
                new ObjectParameter("dwVideoSize", dwVideoSize) :
                new ObjectParameter("dwVideoSize", typeof(int));
    
            var dwEventCountParameter = dwEventCount.HasValue ?
                new ObjectParameter("dwEventCount", dwEventCount) :
                new ObjectParameter("dwEventCount", typeof(int));
    
            // Returns the affected-row count from the untyped overload, so no rows come back to
            // the caller.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_insertVideoArchive", iVideoFileIdParameter, iCameraIdParameter, dwBeginTimeParameter, dwEndTimeParameter, dwImageCountParameter, dwAlarmCountParameter, dwMotionCountParameter, dwVideoSizeParameter, dwEventCountParameter);
        }
    
        /// <summary>
        /// Returns ObjectResult&lt;int?&gt;, one value per row of the procedure's single-column
        /// result. A caller wanting one value would read the first element, and a NULL in that
        /// column comes back as null rather than 0.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> vs_insertVideoFile(Nullable<int> iStorageLocationId, Nullable<short> wFileDate, Nullable<int> dwFileNumber, Nullable<byte> byRuleNumber, Nullable<byte> byFlags, Nullable<int> dwTime)
        {
            var iStorageLocationIdParameter = iStorageLocationId.HasValue ?
                new ObjectParameter("iStorageLocationId", iStorageLocationId) :
                new ObjectParameter("iStorageLocationId", typeof(int));
    
            // wFileDate is a short, so it is limited to -32768 through 32767, and null becomes a
            // typed short NULL.
            var wFileDateParameter = wFileDate.HasValue ?
                new ObjectParameter("wFileDate", wFileDate) :
                new ObjectParameter("wFileDate", typeof(short));
    
            var dwFileNumberParameter = dwFileNumber.HasValue ?
                new ObjectParameter("dwFileNumber", dwFileNumber) :
                new ObjectParameter("dwFileNumber", typeof(int));
    
            var byRuleNumberParameter = byRuleNumber.HasValue ?
                new ObjectParameter("byRuleNumber", byRuleNumber) :
                new ObjectParameter("byRuleNumber", typeof(byte));
    
            var byFlagsParameter = byFlags.HasValue ?
                new ObjectParameter("byFlags", byFlags) :
                new ObjectParameter("byFlags", typeof(byte));
    
            var dwTimeParameter = dwTime.HasValue ?
                new ObjectParameter("dwTime", dwTime) :
                new ObjectParameter("dwTime", typeof(int));
    
            // The generic argument Nullable<int> lets the materializer accept a NULL column
            // without throwing.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("vs_insertVideoFile", iStorageLocationIdParameter, wFileDateParameter, dwFileNumberParameter, byRuleNumberParameter, byFlagsParameter, dwTimeParameter);
        }
    
        /// <summary>
        /// Returns nullable ints in the same way as vs_insertVideoFile. iTotalMB is an int, so a
        /// drive size above Int32.MaxValue megabytes cannot be expressed.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> vs_iuStorageLocation(Nullable<int> iComputerId, string szDrive, Nullable<int> iTotalMB)
        {
            var iComputerIdParameter = iComputerId.HasValue ?
                new ObjectParameter("iComputerId", iComputerId) :
                new ObjectParameter("iComputerId", typeof(int));
    
            var szDriveParameter = szDrive != null ?
                new ObjectParameter("szDrive", szDrive) :
                new ObjectParameter("szDrive", typeof(string));
    
            var iTotalMBParameter = iTotalMB.HasValue ?
                new ObjectParameter("iTotalMB", iTotalMB) :
                new ObjectParameter("iTotalMB", typeof(int));
    
            // Three parameters are sent, and the single returned column is read as int?, one value
            // per row.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("vs_iuStorageLocation", iComputerIdParameter, szDriveParameter, iTotalMBParameter);
        }
    
        /// <summary>
        /// Seven arguments, strings for addresses and user data and shorts for channel numbers. Any
        /// of them may be null, and each null is sent as a typed NULL.
        /// </summary>
        public virtual int vs_logCameraAudioAssociation(Nullable<int> cameraNumber, string oldAudioIP, string newAudioIP, Nullable<short> oldChannelNumber, Nullable<short> newChannelNumber, string userName, string userIP)
        {
            var cameraNumberParameter = cameraNumber.HasValue ?
                new ObjectParameter("CameraNumber", cameraNumber) :
                new ObjectParameter("CameraNumber", typeof(int));
    
            var oldAudioIPParameter = oldAudioIP != null ?
                new ObjectParameter("OldAudioIP", oldAudioIP) :
                new ObjectParameter("OldAudioIP", typeof(string));
    
            var newAudioIPParameter = newAudioIP != null ?
                new ObjectParameter("NewAudioIP", newAudioIP) :
                new ObjectParameter("NewAudioIP", typeof(string));
    
            var oldChannelNumberParameter = oldChannelNumber.HasValue ?
                new ObjectParameter("OldChannelNumber", oldChannelNumber) :
                new ObjectParameter("OldChannelNumber", typeof(short));
    
            var newChannelNumberParameter = newChannelNumber.HasValue ?
                new ObjectParameter("NewChannelNumber", newChannelNumber) :
                new ObjectParameter("NewChannelNumber", typeof(short));
    
            var userNameParameter = userName != null ?
                new ObjectParameter("UserName", userName) :
                new ObjectParameter("UserName", typeof(string));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // Returns the affected-row count, and no rows are read from the procedure.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_logCameraAudioAssociation", cameraNumberParameter, oldAudioIPParameter, newAudioIPParameter, oldChannelNumberParameter, newChannelNumberParameter, userNameParameter, userIPParameter);
        }
    
        /// <summary>
        /// Takes ten arguments. The quoted function name "vs_logMCOuptutConfig" is used as it
        /// stands and must match the model name exactly for the call to resolve.
        /// </summary>
        public virtual int vs_logMCOuptutConfig(Nullable<int> nComputerId, string szUserName, string szIPAddress, Nullable<short> wBoard, Nullable<short> wOutput, Nullable<int> dwConfig, Nullable<int> dwTourInterval, Nullable<short> wDwellTime, Nullable<short> wUserTimeout, string szTour)
        {
            var nComputerIdParameter = nComputerId.HasValue ?
                new ObjectParameter("nComputerId", nComputerId) :
                new ObjectParameter("nComputerId", typeof(int));
    
            var szUserNameParameter = szUserName != null ?
                new ObjectParameter("szUserName", szUserName) :
                new ObjectParameter("szUserName", typeof(string));
    
            var szIPAddressParameter = szIPAddress != null ?
                new ObjectParameter("szIPAddress", szIPAddress) :
                new ObjectParameter("szIPAddress", typeof(string));
    
            // The board and output arguments are shorts, like wDwellTime and wUserTimeout further
            // down, so each is bounded to the Int16 range.
            var wBoardParameter = wBoard.HasValue ?
                new ObjectParameter("wBoard", wBoard) :
                new ObjectParameter("wBoard", typeof(short));
    
            var wOutputParameter = wOutput.HasValue ?
                new ObjectParameter("wOutput", wOutput) :
                new ObjectParameter("wOutput", typeof(short));
    
            var dwConfigParameter = dwConfig.HasValue ?
                new ObjectParameter("dwConfig", dwConfig) :
                new ObjectParameter("dwConfig", typeof(int));
    
            var dwTourIntervalParameter = dwTourInterval.HasValue ?
                new ObjectParameter("dwTourInterval", dwTourInterval) :
                new ObjectParameter("dwTourInterval", typeof(int));
    
            var wDwellTimeParameter = wDwellTime.HasValue ?
                new ObjectParameter("wDwellTime", wDwellTime) :
                new ObjectParameter("wDwellTime", typeof(short));
    
            var wUserTimeoutParameter = wUserTimeout.HasValue ?
                new ObjectParameter("wUserTimeout", wUserTimeout) :
                new ObjectParameter("wUserTimeout", typeof(short));
    
            var szTourParameter = szTour != null ?
                new ObjectParameter("szTour", szTour) :
                new ObjectParameter("szTour", typeof(string));
    
            // Ten parameters go out in one command, and the int result is the provider's
            // affected-row count.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_logMCOuptutConfig", nComputerIdParameter, szUserNameParameter, szIPAddressParameter, wBoardParameter, wOutputParameter, dwConfigParameter, dwTourIntervalParameter, wDwellTimeParameter, wUserTimeoutParameter, szTourParameter);
        }
    
        /// <summary>
        /// Takes eight arguments, including a Nullable&lt;bool&gt;. A null bAdd is sent as a typed
        /// bool NULL, which is neither true nor false, so the procedure must handle that third
        /// state itself.
        /// </summary>
        public virtual int vs_logMultiOutConfig(Nullable<int> nComputerId, string szUserName, string szIPAddress, Nullable<short> wBoard, Nullable<bool> bAdd, Nullable<int> dwLayout, string szName, string szCameras)
        {
            var nComputerIdParameter = nComputerId.HasValue ?
                new ObjectParameter("nComputerId", nComputerId) :
                new ObjectParameter("nComputerId", typeof(int));
    
            var szUserNameParameter = szUserName != null ?
                new ObjectParameter("szUserName", szUserName) :
                new ObjectParameter("szUserName", typeof(string));
    
            var szIPAddressParameter = szIPAddress != null ?
                new ObjectParameter("szIPAddress", szIPAddress) :
                new ObjectParameter("szIPAddress", typeof(string));
    
            var wBoardParameter = wBoard.HasValue ?
                new ObjectParameter("wBoard", wBoard) :
                new ObjectParameter("wBoard", typeof(short));
    
            // typeof(bool) gives the NULL parameter its boolean type, in the same way the int and
            // string parameters get theirs.
            var bAddParameter = bAdd.HasValue ?
                new ObjectParameter("bAdd", bAdd) :
                new ObjectParameter("bAdd", typeof(bool));
    
            var dwLayoutParameter = dwLayout.HasValue ?
                new ObjectParameter("dwLayout", dwLayout) :
                new ObjectParameter("dwLayout", typeof(int));
    
            var szNameParameter = szName != null ?
                new ObjectParameter("szName", szName) :
                new ObjectParameter("szName", typeof(string));
    
            var szCamerasParameter = szCameras != null ?
                new ObjectParameter("szCameras", szCameras) :
                new ObjectParameter("szCameras", typeof(string));
    
            // Sends all eight parameters and returns the affected-row count, leaving nothing to
            // enumerate.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_logMultiOutConfig", nComputerIdParameter, szUserNameParameter, szIPAddressParameter, wBoardParameter, bAddParameter, dwLayoutParameter, szNameParameter, szCamerasParameter);
        }
    }
}
