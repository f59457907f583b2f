/*
 * Exposes database stored procedures and one composable database function as methods on the entity
 * context, so callers can run them with typed .NET arguments. Each wrapper turns every argument
 * into a named ObjectParameter, using a typed null parameter when the argument is null, and passes
 * the set to the ObjectContext reached through IObjectContextAdapter. Procedures that return no
 * rows hand back the int from ExecuteFunction, while those that return rows hand back an
 * ObjectResult of typed rows. Some procedures also take an ObjectParameter that the caller
 * creates, and its Value is filled in once execution finishes.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;
    using System.Linq;
    
    internal partial class DigitalSENTRYEntities : DbContext
    {
    
        /// <summary>
        /// The container and function names in DbFunction must match the model's function
        /// declaration, so that LINQ to Entities can translate a call to IS_MEMBEREX inside a query
        /// instead of running this method body.
        /// </summary>
        [DbFunction("DigitalSENTRYEntities", "IS_MEMBEREX")]
        public virtual IQueryable<Nullable<int>> IS_MEMBEREX(string roleName)
        {
            // A null roleName still produces a parameter, typed as string, so the @RoleName
            // placeholder in the query text always has a binding, and the value reaches the
            // database as null.
            ObjectParameter roleNameParameter = roleName != null ?
                new ObjectParameter("RoleName", roleName) :
                new ObjectParameter("RoleName", typeof(string));
    
            // CreateQuery only builds the query, so nothing is sent until the result is enumerated
            // or composed into a larger query; the Entity SQL names the function by container and
            // name and refers to the parameter by the same RoleName given above.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<int>>("[DigitalSENTRYEntities].[IS_MEMBEREX](@RoleName)", roleNameParameter);
        }
    
        /// <summary>
        /// Runs ls_AddEvent with six input values and returns the int from the non-generic
        /// ExecuteFunction, which is the affected-row count the provider reports and not a value
        /// chosen by the procedure.
        /// </summary>
        public virtual int ls_AddEvent(string message, Nullable<int> type, string computer, string user, Nullable<bool> acknowledge, Nullable<int> errorCode)
        {
            // The parameter name must match the name the function import declares; the null branch
            // passes the CLR type instead of a value so the provider can still declare the
            // parameter, here as string.
            var messageParameter = message != null ?
                new ObjectParameter("Message", message) :
                new ObjectParameter("Message", typeof(string));
    
            // For nullable value types HasValue picks the branch, so a missing type is sent as a
            // null of type int instead of being turned into 0.
            var typeParameter = type.HasValue ?
                new ObjectParameter("Type", type) :
                new ObjectParameter("Type", typeof(int));
    
            var computerParameter = computer != null ?
                new ObjectParameter("Computer", computer) :
                new ObjectParameter("Computer", typeof(string));
    
            var userParameter = user != null ?
                new ObjectParameter("User", user) :
                new ObjectParameter("User", typeof(string));
    
            // A null acknowledge is sent as a null bool, not as false, so the procedure sees the
            // difference between unset and false.
            var acknowledgeParameter = acknowledge.HasValue ?
                new ObjectParameter("Acknowledge", acknowledge) :
                new ObjectParameter("Acknowledge", typeof(bool));
    
            var errorCodeParameter = errorCode.HasValue ?
                new ObjectParameter("ErrorCode", errorCode) :
                new ObjectParameter("ErrorCode", typeof(int));
    
            // The call runs immediately on the context's connection; a database error surfaces
            // here as an exception and no partial result is returned.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("ls_AddEvent", messageParameter, typeParameter, computerParameter, userParameter, acknowledgeParameter, errorCodeParameter);
        }
    
        /// <summary>
        /// nRet is not wrapped: the caller must create that ObjectParameter with the name and type
        /// the import declares for it and read its Value after this method returns.
        /// </summary>
        public virtual int rb_CreateAudioFile(string szComputerName, string szFilePath, Nullable<short> wFileDate, Nullable<int> dwFileNumber, Nullable<int> dwFileTime, ObjectParameter nRet)
        {
            var szComputerNameParameter = szComputerName != null ?
                new ObjectParameter("szComputerName", szComputerName) :
                new ObjectParameter("szComputerName", typeof(string));
    
            var szFilePathParameter = szFilePath != null ?
                new ObjectParameter("szFilePath", szFilePath) :
                new ObjectParameter("szFilePath", typeof(string));
    
            var wFileDateParameter = wFileDate.HasValue ?
                new ObjectParameter("wFileDate", wFileDate) :
                new ObjectParameter("wFileDate", typeof(short));
    
            var dwFileNumberParameter = dwFileNumber.HasValue ?
                new ObjectParameter("dwFileNumber", dwFileNumber) :
                new ObjectParameter("dwFileNumber", typeof(int));
    
            var dwFileTimeParameter = dwFileTime.HasValue ?
                new ObjectParameter("dwFileTime", dwFileTime) :
                new ObjectParameter("dwFileTime", typeof(int));
    
            // nRet goes last, after the five inputs, and is passed through unchanged so execution
            // can set its Value; the returned int is the affected-row count and is separate from
            // nRet.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("rb_CreateAudioFile", szComputerNameParameter, szFilePathParameter, wFileDateParameter, dwFileNumberParameter, dwFileTimeParameter, nRet);
        }
    
        /// <summary>
        /// Takes eleven input values plus the caller-created nRet and applies the same rule to each
        /// input: a value becomes a valued parameter, and null becomes a typed null.
        /// </summary>
        public virtual int rb_CreateVideoArchive(string szComputerName, Nullable<int> nVideoInputDeviceNumber, Nullable<short> nVideoInputNumber, Nullable<System.DateTime> dtStart, Nullable<System.DateTime> dtEnd, string szFilePath, string szFileName, Nullable<int> nFileSize, Nullable<int> nFileImages, Nullable<int> nAlarmImages, Nullable<int> nMotionImages, ObjectParameter nRet)
        {
            var szComputerNameParameter = szComputerName != null ?
                new ObjectParameter("szComputerName", szComputerName) :
                new ObjectParameter("szComputerName", typeof(string));
    
            var nVideoInputDeviceNumberParameter = nVideoInputDeviceNumber.HasValue ?
                new ObjectParameter("nVideoInputDeviceNumber", nVideoInputDeviceNumber) :
                new ObjectParameter("nVideoInputDeviceNumber", typeof(int));
    
            // nVideoInputNumber is a short while nVideoInputDeviceNumber is an int, and each null
            // parameter uses the matching type.
            var nVideoInputNumberParameter = nVideoInputNumber.HasValue ?
                new ObjectParameter("nVideoInputNumber", nVideoInputNumber) :
                new ObjectParameter("nVideoInputNumber", typeof(short));
    
            // dtStart and dtEnd are wrapped independently; this method does not check that the
            // start precedes the end or that both are present.
            var dtStartParameter = dtStart.HasValue ?
                new ObjectParameter("dtStart", dtStart) :
                new ObjectParameter("dtStart", typeof(System.DateTime));
    
            var dtEndParameter = dtEnd.HasValue ?
                new ObjectParameter("dtEnd", dtEnd) :
                new ObjectParameter("dtEnd", typeof(System.DateTime));
    
            var szFilePathParameter = szFilePath != null ?
                new ObjectParameter("szFilePath", szFilePath) :
                new ObjectParameter("szFilePath", typeof(string));
    
            var szFileNameParameter = szFileName != null ?
                new ObjectParameter("szFileName", szFileName) :
                new ObjectParameter("szFileName", typeof(string));
    
            // The three image counts and nFileSize are plain ints here; a null count is sent as a
            // typed null, not as zero.
            var nFileSizeParameter = nFileSize.HasValue ?
                new ObjectParameter("nFileSize", nFileSize) :
                new ObjectParameter("nFileSize", typeof(int));
    
            var nFileImagesParameter = nFileImages.HasValue ?
                new ObjectParameter("nFileImages", nFileImages) :
                new ObjectParameter("nFileImages", typeof(int));
    
            var nAlarmImagesParameter = nAlarmImages.HasValue ?
                new ObjectParameter("nAlarmImages", nAlarmImages) :
                new ObjectParameter("nAlarmImages", typeof(int));
    
            var nMotionImagesParameter = nMotionImages.HasValue ?
                new ObjectParameter("nMotionImages", nMotionImages) :
                new ObjectParameter("nMotionImages", typeof(int));
    
            // The argument order follows the method signature, with nRet last so its Value can be
            // read afterwards.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("rb_CreateVideoArchive", szComputerNameParameter, nVideoInputDeviceNumberParameter, nVideoInputNumberParameter, dtStartParameter, dtEndParameter, szFilePathParameter, szFileNameParameter, nFileSizeParameter, nFileImagesParameter, nAlarmImagesParameter, nMotionImagesParameter, nRet);
        }
    
        /// <summary>
        /// Unlike the other archive wrappers, nRet sits in the middle of the signature, just before
        /// dwEventCount, and is forwarded in that same position.
        /// </summary>
        public virtual int rb_CreateVideoArchive2(string szComputerName, string szFilePath, Nullable<short> wFileDate, Nullable<int> dwFileNumber, Nullable<byte> byRuleNumber, Nullable<short> wCamera, Nullable<int> dwBeginTime, Nullable<int> dwEndTime, Nullable<int> dwImageCount, Nullable<int> dwAlarmCount, Nullable<int> dwMotionCount, Nullable<int> dwVideoSize, ObjectParameter nRet, Nullable<int> dwEventCount)
        {
            var szComputerNameParameter = szComputerName != null ?
                new ObjectParameter("szComputerName", szComputerName) :
                new ObjectParameter("szComputerName", typeof(string));
    
            var szFilePathParameter = szFilePath != null ?
                new ObjectParameter("szFilePath", szFilePath) :
                new ObjectParameter("szFilePath", typeof(string));
    
            // As in rb_CreateAudioFile, wFileDate is a short and dwFileNumber an int, so each null
            // parameter uses the matching type.
            var wFileDateParameter = wFileDate.HasValue ?
                new ObjectParameter("wFileDate", wFileDate) :
                new ObjectParameter("wFileDate", typeof(short));
    
            var dwFileNumberParameter = dwFileNumber.HasValue ?
                new ObjectParameter("dwFileNumber", dwFileNumber) :
                new ObjectParameter("dwFileNumber", typeof(int));
    
            // byRuleNumber is a byte, so its null parameter is typed byte; a value above 255
            // cannot reach this method because the argument type already limits it.
            var byRuleNumberParameter = byRuleNumber.HasValue ?
                new ObjectParameter("byRuleNumber", byRuleNumber) :
                new ObjectParameter("byRuleNumber", typeof(byte));
    
            var wCameraParameter = wCamera.HasValue ?
                new ObjectParameter("wCamera", wCamera) :
                new ObjectParameter("wCamera", typeof(short));
    
            // dwBeginTime and dwEndTime are ints here, unlike the DateTime range in
            // rb_CreateVideoArchive, and are not compared with each other.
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
    
            // dwEventCount is built last, even though the caller's nRet comes before it in the
            // signature.
            var dwEventCountParameter = dwEventCount.HasValue ?
                new ObjectParameter("dwEventCount", dwEventCount) :
                new ObjectParameter("dwEventCount", typeof(int));
    
            // The twelve wrapped inputs come first, then nRet, then dwEventCount, which mirrors
            // the order of the method's own parameters.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("rb_CreateVideoArchive2", szComputerNameParameter, szFilePathParameter, wFileDateParameter, dwFileNumberParameter, byRuleNumberParameter, wCameraParameter, dwBeginTimeParameter, dwEndTimeParameter, dwImageCountParameter, dwAlarmCountParameter, dwMotionCountParameter, dwVideoSizeParameter, nRet, dwEventCountParameter);
        }
    
        /// <summary>
        /// Returns the rows of rb_GetLocalVAUFiles as an ObjectResult, which can be enumerated only
        /// once and reads from an open data reader, so callers needing the rows twice or after the
        /// context is disposed should copy them first, for example with ToList.
        /// </summary>
        public virtual ObjectResult<rb_GetLocalVAUFiles_Result> rb_GetLocalVAUFiles(string vAUName)
        {
            // A null vAUName is sent as a null string; what the procedure returns for it is
            // decided in the database.
            var vAUNameParameter = vAUName != null ?
                new ObjectParameter("VAUName", vAUName) :
                new ObjectParameter("VAUName", typeof(string));
    
            // The generic ExecuteFunction maps each result column onto a property of
            // rb_GetLocalVAUFiles_Result by name, so renaming a column or a property breaks the
            // mapping.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<rb_GetLocalVAUFiles_Result>("rb_GetLocalVAUFiles", vAUNameParameter);
        }
    
        /// <summary>
        /// Sends the acknowledging computer, user, the error log identifier and a comment, and
        /// returns the affected-row count from ExecuteFunction.
        /// </summary>
        public virtual int sp_AckError(string ackComputer, string ackUser, Nullable<int> errorLogID, string ackComment)
        {
            var ackComputerParameter = ackComputer != null ?
                new ObjectParameter("AckComputer", ackComputer) :
                new ObjectParameter("AckComputer", typeof(string));
    
            var ackUserParameter = ackUser != null ?
                new ObjectParameter("AckUser", ackUser) :
                new ObjectParameter("AckUser", typeof(string));
    
            // A null errorLogID is sent as a null int rather than 0, so it can never match an
            // entry by accident as a zero would.
            var errorLogIDParameter = errorLogID.HasValue ?
                new ObjectParameter("ErrorLogID", errorLogID) :
                new ObjectParameter("ErrorLogID", typeof(int));
    
            var ackCommentParameter = ackComment != null ?
                new ObjectParameter("AckComment", ackComment) :
                new ObjectParameter("AckComment", typeof(string));
    
            // The four parameters go in the same order as the method arguments.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_AckError", ackComputerParameter, ackUserParameter, errorLogIDParameter, ackCommentParameter);
        }
    
        /// <summary>
        /// The two bounds are passed unchanged and never compared here; what a reversed pair, such
        /// as a low of 9 and a high of 3, or a null bound means is decided by the procedure.
        /// </summary>
        public virtual int sp_AckErrorMessage(Nullable<int> lowErrorId, Nullable<int> highErrorId, string ackComputer)
        {
            var lowErrorIdParameter = lowErrorId.HasValue ?
                new ObjectParameter("LowErrorId", lowErrorId) :
                new ObjectParameter("LowErrorId", typeof(int));
    
            var highErrorIdParameter = highErrorId.HasValue ?
                new ObjectParameter("HighErrorId", highErrorId) :
                new ObjectParameter("HighErrorId", typeof(int));
    
            var ackComputerParameter = ackComputer != null ?
                new ObjectParameter("AckComputer", ackComputer) :
                new ObjectParameter("AckComputer", typeof(string));
    
            // The return value is the affected-row count, so a caller can tell whether any rows
            // changed only if the procedure reports that count.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_AckErrorMessage", lowErrorIdParameter, highErrorIdParameter, ackComputerParameter);
        }
    
        /// <summary>
        /// Takes no arguments and yields one string per returned row; like the other ObjectResult
        /// values, it can be enumerated only once.
        /// </summary>
        public virtual ObjectResult<string> sp_ActiveEyeInstalled()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("sp_ActiveEyeInstalled");
        }
    
        /// <summary>
        /// Yields nullable decimals, one per returned row, so a row whose single column is null
        /// shows up as a null element rather than being skipped.
        /// </summary>
        public virtual ObjectResult<Nullable<decimal>> sp_AddArchiveDevice(string deviceName, string drive, Nullable<short> enabled)
        {
            var deviceNameParameter = deviceName != null ?
                new ObjectParameter("DeviceName", deviceName) :
                new ObjectParameter("DeviceName", typeof(string));
    
            var driveParameter = drive != null ?
                new ObjectParameter("Drive", drive) :
                new ObjectParameter("Drive", typeof(string));
    
            // enabled is a short, not a bool, so callers pass a number, and a null is sent as a
            // null of type short.
            var enabledParameter = enabled.HasValue ?
                new ObjectParameter("Enabled", enabled) :
                new ObjectParameter("Enabled", typeof(short));
    
            // The generic ExecuteFunction reads the result column as decimal? for each row; the
            // wrapper itself does not take the first row or check how many rows arrive.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<decimal>>("sp_AddArchiveDevice", deviceNameParameter, driveParameter, enabledParameter);
        }
    
        /// <summary>
        /// Takes the group identifier, the audio server address as a string and a channel number,
        /// and returns the affected-row count.
        /// </summary>
        public virtual int sp_AddAudioChannelToGroup(Nullable<int> groupID, string audioServerIP, Nullable<short> channelNumber)
        {
            var groupIDParameter = groupID.HasValue ?
                new ObjectParameter("GroupID", groupID) :
                new ObjectParameter("GroupID", typeof(int));
    
            // The address is passed as given, so any format checking happens in the caller or the
            // database.
            var audioServerIPParameter = audioServerIP != null ?
                new ObjectParameter("AudioServerIP", audioServerIP) :
                new ObjectParameter("AudioServerIP", typeof(string));
    
            var channelNumberParameter = channelNumber.HasValue ?
                new ObjectParameter("ChannelNumber", channelNumber) :
                new ObjectParameter("ChannelNumber", typeof(short));
    
            // Parameters go in the same order as the method arguments.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_AddAudioChannelToGroup", groupIDParameter, audioServerIPParameter, channelNumberParameter);
        }
    
        public virtual int sp_AddCameraToGroup(Nullable<int> groupID, Nullable<int> cameraID, Nullable<short> cameraOrder)
        {
            var groupIDParameter = groupID.HasValue ?
                new ObjectParameter("GroupID", groupID) :
                new ObjectParameter("GroupID", typeof(int));
    
            var cameraIDParameter = cameraID.HasValue ?
                new ObjectParameter("CameraID", cameraID) :
                new ObjectParameter("CameraID", typeof(int));
    
            var cameraOrderParameter = cameraOrder.HasValue ?
                new ObjectParameter("CameraOrder", cameraOrder) :
                new ObjectParameter("CameraOrder", typeof(short));
    
            // Returns the affected-row count; a duplicate or missing group or camera is handled by
            // the procedure.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_AddCameraToGroup", groupIDParameter, cameraIDParameter, cameraOrderParameter);
        }
    
        /// <summary>
        /// Takes an account name, three independent bool flags and the caller's address, and
        /// returns the affected-row count.
        /// </summary>
        public virtual int sp_AddEmailAccount(string pAccountName, Nullable<bool> pInfo, Nullable<bool> pWarning, Nullable<bool> pCritical, string pUserIP)
        {
            var pAccountNameParameter = pAccountName != null ?
                new ObjectParameter("pAccountName", pAccountName) :
                new ObjectParameter("pAccountName", typeof(string));
    
            // Each of the three flags is wrapped on its own, so a null flag is sent as a null bool
            // and not converted to false.
            var pInfoParameter = pInfo.HasValue ?
                new ObjectParameter("pInfo", pInfo) :
                new ObjectParameter("pInfo", typeof(bool));
    
            var pWarningParameter = pWarning.HasValue ?
                new ObjectParameter("pWarning", pWarning) :
                new ObjectParameter("pWarning", typeof(bool));
    
            var pCriticalParameter = pCritical.HasValue ?
                new ObjectParameter("pCritical", pCritical) :
                new ObjectParameter("pCritical", typeof(bool));
    
            var pUserIPParameter = pUserIP != null ?
                new ObjectParameter("pUserIP", pUserIP) :
                new ObjectParameter("pUserIP", typeof(string));
    
            // The five parameters go in signature order.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_AddEmailAccount", pAccountNameParameter, pInfoParameter, pWarningParameter, pCriticalParameter, pUserIPParameter);
        }
    
        /// <summary>
        /// Takes twenty-six input values and no output parameter, and returns the procedure's rows
        /// mapped onto sp_AddIPCamera_Result.
        /// </summary>
        public virtual ObjectResult<sp_AddIPCamera_Result> sp_AddIPCamera(Nullable<short> inputNumber, Nullable<int> videoInputDeviceID, Nullable<int> computerID, Nullable<int> iPTypeID, string iPAddress, Nullable<int> portNumber, string cameraName, Nullable<bool> active, string userName, string password, Nullable<int> eventPortNumber, Nullable<int> width, Nullable<int> height, Nullable<int> frameRate, Nullable<int> iPCameraInputNumber, Nullable<short> quality, string userIP, Nullable<bool> motionDetectionDoneInCamera, Nullable<bool> analyticDetectionDoneInCamera, Nullable<int> compressionTypeId, Nullable<int> rTSPTunneling, Nullable<int> streamNumber, string customUrl, Nullable<bool> recordAudio, Nullable<int> audioPort, Nullable<bool> motionDetectionDoneOnServer)
        {
            // inputNumber is a short while iPCameraInputNumber is an int, so their null parameters
            // are typed differently even though both are input numbers.
            var inputNumberParameter = inputNumber.HasValue ?
                new ObjectParameter("InputNumber", inputNumber) :
                new ObjectParameter("InputNumber", typeof(short));
    
            var videoInputDeviceIDParameter = videoInputDeviceID.HasValue ?
                new ObjectParameter("VideoInputDeviceID", videoInputDeviceID) :
                new ObjectParameter("VideoInputDeviceID", typeof(int));
    
            var computerIDParameter = computerID.HasValue ?
                new ObjectParameter("ComputerID", computerID) :
                new ObjectParameter("ComputerID", typeof(int));
    
            var iPTypeIDParameter = iPTypeID.HasValue ?
                new ObjectParameter("IPTypeID", iPTypeID) :
                new ObjectParameter("IPTypeID", typeof(int));
    
            // The address and ports are passed as given; this method does not check their format
            // or range.
            var iPAddressParameter = iPAddress != null ?
                new ObjectParameter("IPAddress", iPAddress) :
                new ObjectParameter("IPAddress", typeof(string));
    
            var portNumberParameter = portNumber.HasValue ?
                new ObjectParameter("PortNumber", portNumber) :
                new ObjectParameter("PortNumber", typeof(int));
    
            var cameraNameParameter = cameraName != null ?
                new ObjectParameter("CameraName", cameraName) :
                new ObjectParameter("CameraName", typeof(string));
    
            var activeParameter = active.HasValue ?
                new ObjectParameter("Active", active) :
                new ObjectParameter("Active", typeof(bool));
    
            var userNameParameter = userName != null ?
                new ObjectParameter("UserName", userName) :
                new ObjectParameter("UserName", typeof(string));
    
            // Credential strings are passed as given, and a null becomes a null string parameter.
            var passwordParameter = password != null ?
                new ObjectParameter("Password", password) :
                new ObjectParameter("Password", typeof(string));
    
            var eventPortNumberParameter = eventPortNumber.HasValue ?
                new ObjectParameter("EventPortNumber", eventPortNumber) :
                new ObjectParameter("EventPortNumber", typeof(int));
    
            // Width, height and frame rate are wrapped independently, so any subset can be null
            // while the others carry values.
            var widthParameter = width.HasValue ?
                new ObjectParameter("Width", width) :
                new ObjectParameter("Width", typeof(int));
    
            var heightParameter = height.HasValue ?
                new ObjectParameter("Height", height) :
                new ObjectParameter("Height", typeof(int));
    
            var frameRateParameter = frameRate.HasValue ?
                new ObjectParameter("FrameRate", frameRate) :
                new ObjectParameter("FrameRate", typeof(int));
    
            var iPCameraInputNumberParameter = iPCameraInputNumber.HasValue ?
                new ObjectParameter("IPCameraInputNumber", iPCameraInputNumber) :
                new ObjectParameter("IPCameraInputNumber", typeof(int));
    
            // quality is a short, so its null parameter is typed short.
            var qualityParameter = quality.HasValue ?
                new ObjectParameter("Quality", quality) :
                new ObjectParameter("Quality", typeof(short));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // The three detection flags, two in the camera and one on the server, are separate
            // nullable bools, and the wrapper does not check that they agree.
            var motionDetectionDoneInCameraParameter = motionDetectionDoneInCamera.HasValue ?
                new ObjectParameter("MotionDetectionDoneInCamera", motionDetectionDoneInCamera) :
                new ObjectParameter("MotionDetectionDoneInCamera", typeof(bool));
    
            var analyticDetectionDoneInCameraParameter = analyticDetectionDoneInCamera.HasValue ?
                new ObjectParameter("AnalyticDetectionDoneInCamera", analyticDetectionDoneInCamera) :
                new ObjectParameter("AnalyticDetectionDoneInCamera", typeof(bool));
    
            var compressionTypeIdParameter = compressionTypeId.HasValue ?
                new ObjectParameter("CompressionTypeId", compressionTypeId) :
                new ObjectParameter("CompressionTypeId", typeof(int));
    
            // rTSPTunneling is an int, not a bool, so it is sent as a number or a typed int null.
            var rTSPTunnelingParameter = rTSPTunneling.HasValue ?
                new ObjectParameter("RTSPTunneling", rTSPTunneling) :
                new ObjectParameter("RTSPTunneling", typeof(int));
    
            var streamNumberParameter = streamNumber.HasValue ?
                new ObjectParameter("StreamNumber", streamNumber) :
                new ObjectParameter("StreamNumber", typeof(int));
    
            var customUrlParameter = customUrl != null ?
                new ObjectParameter("CustomUrl", customUrl) :
                new ObjectParameter("CustomUrl", typeof(string));
    
            var recordAudioParameter = recordAudio.HasValue ?
                new ObjectParameter("RecordAudio", recordAudio) :
                new ObjectParameter("RecordAudio", typeof(bool));
    
            var audioPortParameter = audioPort.HasValue ?
                new ObjectParameter("AudioPort", audioPort) :
                new ObjectParameter("AudioPort", typeof(int));
    
            var motionDetectionDoneOnServerParameter = motionDetectionDoneOnServer.HasValue ?
                new ObjectParameter("MotionDetectionDoneOnServer", motionDetectionDoneOnServer) :
                new ObjectParameter("MotionDetectionDoneOnServer", typeof(bool));
    
            // The generic call maps result columns to sp_AddIPCamera_Result properties by name,
            // and the returned ObjectResult can be enumerated only once.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_AddIPCamera_Result>("sp_AddIPCamera", inputNumberParameter, videoInputDeviceIDParameter, computerIDParameter, iPTypeIDParameter, iPAddressParameter, portNumberParameter, cameraNameParameter, activeParameter, userNameParameter, passwordParameter, eventPortNumberParameter, widthParameter, heightParameter, frameRateParameter, iPCameraInputNumberParameter, qualityParameter, userIPParameter, motionDetectionDoneInCameraParameter, analyticDetectionDoneInCameraParameter, compressionTypeIdParameter, rTSPTunnelingParameter, streamNumberParameter, customUrlParameter, recordAudioParameter, audioPortParameter, motionDetectionDoneOnServerParameter);
        }
    }
}
