/*
 * Maps C# calls onto database routines run through Entity Framework's function-import mechanism,
 * with one method per routine. Every method follows the same path. It turns each argument into a
 * named ObjectParameter, using a typed parameter with no value when the argument is null. It then
 * reaches the underlying ObjectContext through IObjectContextAdapter and calls ExecuteFunction
 * with the routine's name. Most methods return the affected-row count, and two return an
 * ObjectResult for the caller to enumerate. The methods share no state beyond the context itself,
 * and they need no call order.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.Objects.DataClasses;
    
    internal partial class DigitalSENTRYEntities : DbContext
    {
        /// <summary>
        /// Sends six values to the vs_logMultiOutTour routine and returns what the non-generic
        /// ExecuteFunction reports, which is the number of rows affected. The method adds no checks
        /// of its own, so empty strings and any in-range numbers pass through unchanged.
        /// </summary>
        public virtual int vs_logMultiOutTour(Nullable<int> nComputerId, string szUserName, string szIPAddress, Nullable<short> wBoard, Nullable<short> wInterval, string szTour)
        {
            // Each argument becomes a named ObjectParameter, and that name must match the function
            // import's parameter name. With a value, for example nComputerId = 7, the parameter
            // carries 7. With null, only the type int is given, so the routine still receives the
            // parameter, holding NULL.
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
    
            var wIntervalParameter = wInterval.HasValue ?
                new ObjectParameter("wInterval", wInterval) :
                new ObjectParameter("wInterval", typeof(short));
    
            var szTourParameter = szTour != null ?
                new ObjectParameter("szTour", szTour) :
                new ObjectParameter("szTour", typeof(string));
    
            // DbContext implements IObjectContextAdapter explicitly, so this cast is the way to
            // reach the ObjectContext that offers ExecuteFunction. Failures in the routine or the
            // connection surface here as exceptions, not as a return value.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_logMultiOutTour", nComputerIdParameter, szUserNameParameter, szIPAddressParameter, wBoardParameter, wIntervalParameter, szTourParameter);
        }
    
        /// <summary>
        /// Uses the same pattern for vs_logReleaseOutputCommand with five parameters. byOutput is a
        /// byte, so callers can only pass 0 to 255. A wider int must be converted first, and an
        /// unchecked cast wraps it; for example, 300 becomes 44.
        /// </summary>
        public virtual int vs_logReleaseOutputCommand(Nullable<int> nComputerId, string szUserName, string szIPAddress, Nullable<short> wBoard, Nullable<byte> byOutput)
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
    
            var byOutputParameter = byOutput.HasValue ?
                new ObjectParameter("byOutput", byOutput) :
                new ObjectParameter("byOutput", typeof(byte));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_logReleaseOutputCommand", nComputerIdParameter, szUserNameParameter, szIPAddressParameter, wBoardParameter, byOutputParameter);
        }
    
        /// <summary>
        /// Passes the same fields as the release-output call plus wInput. A short cannot be passed
        /// as byOutput without a cast, but a byte converts silently into wInput, so swapping the
        /// two arguments can compile unnoticed.
        /// </summary>
        public virtual int vs_logSetInputCommand(Nullable<int> nComputerId, string szUserName, string szIPAddress, Nullable<short> wBoard, Nullable<byte> byOutput, Nullable<short> wInput)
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
    
            var byOutputParameter = byOutput.HasValue ?
                new ObjectParameter("byOutput", byOutput) :
                new ObjectParameter("byOutput", typeof(byte));
    
            // A null wInput yields a parameter typed short with no value, the same NULL handling
            // as every other argument here.
            var wInputParameter = wInput.HasValue ?
                new ObjectParameter("wInput", wInput) :
                new ObjectParameter("wInput", typeof(short));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_logSetInputCommand", nComputerIdParameter, szUserNameParameter, szIPAddressParameter, wBoardParameter, byOutputParameter, wInputParameter);
        }
    
        /// <summary>
        /// Passes dwLayout as a 32-bit int and szCameras as a single string. The method neither
        /// builds nor checks that string. A null szCameras reaches the routine as NULL rather than
        /// as an empty string.
        /// </summary>
        public virtual int vs_logSetLayoutCommand(Nullable<int> nComputerId, string szUserName, string szIPAddress, Nullable<short> wBoard, Nullable<int> dwLayout, string szCameras)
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
    
            var dwLayoutParameter = dwLayout.HasValue ?
                new ObjectParameter("dwLayout", dwLayout) :
                new ObjectParameter("dwLayout", typeof(int));
    
            var szCamerasParameter = szCameras != null ?
                new ObjectParameter("szCameras", szCameras) :
                new ObjectParameter("szCameras", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_logSetLayoutCommand", nComputerIdParameter, szUserNameParameter, szIPAddressParameter, wBoardParameter, dwLayoutParameter, szCamerasParameter);
        }
    
        /// <summary>
        /// Takes szName as the only field beyond the four shared by the log calls above:
        /// nComputerId, szUserName, szIPAddress and wBoard.
        /// </summary>
        public virtual int vs_logSetViewCommand(Nullable<int> nComputerId, string szUserName, string szIPAddress, Nullable<short> wBoard, string szName)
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
    
            var szNameParameter = szName != null ?
                new ObjectParameter("szName", szName) :
                new ObjectParameter("szName", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_logSetViewCommand", nComputerIdParameter, szUserNameParameter, szIPAddressParameter, wBoardParameter, szNameParameter);
        }
    
        /// <summary>
        /// Passes dwFlags as a single int. Any combining of flags must happen before the call
        /// because the value goes through untouched; for example, 1 | 4 is sent as 5.
        /// </summary>
        public virtual int vs_logVideoOutFlags(Nullable<int> nComputerId, string szUserName, string szIPAddress, Nullable<short> wBoard, Nullable<int> dwFlags)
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
    
            var dwFlagsParameter = dwFlags.HasValue ?
                new ObjectParameter("dwFlags", dwFlags) :
                new ObjectParameter("dwFlags", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_logVideoOutFlags", nComputerIdParameter, szUserNameParameter, szIPAddressParameter, wBoardParameter, dwFlagsParameter);
        }
    
        /// <summary>
        /// Switches to PascalCase parameter names such as VideoInputDeviceId. Only the strings
        /// given to ObjectParameter have to match the routine, not the C# argument names.
        /// MultiViewLayout is a byte, so layouts above 255 cannot be passed.
        /// </summary>
        public virtual int vs_SaveMultiviewForOutputByVID(Nullable<int> videoInputDeviceId, Nullable<byte> analogOutputNumber, string multiViewName, Nullable<byte> multiViewLayout)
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
    
            var multiViewLayoutParameter = multiViewLayout.HasValue ?
                new ObjectParameter("MultiViewLayout", multiViewLayout) :
                new ObjectParameter("MultiViewLayout", typeof(byte));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_SaveMultiviewForOutputByVID", videoInputDeviceIdParameter, analogOutputNumberParameter, multiViewNameParameter, multiViewLayoutParameter);
        }
    
        /// <summary>
        /// Takes the same first three keys as vs_SaveMultiviewForOutputByVID, plus OrderNumber and
        /// InputNumber. The method itself checks neither that the named multiview exists nor that
        /// order numbers are distinct.
        /// </summary>
        public virtual int vs_SaveMultiviewInputForOutputByVID(Nullable<int> videoInputDeviceId, Nullable<byte> analogOutputNumber, string multiViewName, Nullable<byte> orderNumber, Nullable<byte> inputNumber)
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
    
            var orderNumberParameter = orderNumber.HasValue ?
                new ObjectParameter("OrderNumber", orderNumber) :
                new ObjectParameter("OrderNumber", typeof(byte));
    
            var inputNumberParameter = inputNumber.HasValue ?
                new ObjectParameter("InputNumber", inputNumber) :
                new ObjectParameter("InputNumber", typeof(byte));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_SaveMultiviewInputForOutputByVID", videoInputDeviceIdParameter, analogOutputNumberParameter, multiViewNameParameter, orderNumberParameter, inputNumberParameter);
        }
    
        /// <summary>
        /// Sends OutputConfig as a byte, and DwellTime and UserTimeOut as shorts, so each time
        /// value is limited to -32768..32767. A null time reaches the routine as NULL, not as zero.
        /// </summary>
        public virtual int vs_SaveOutputByVID(Nullable<int> videoInputDeviceId, Nullable<byte> analogOutputNumber, Nullable<byte> outputConfig, Nullable<short> dwellTime, Nullable<short> userTimeOut)
        {
            var videoInputDeviceIdParameter = videoInputDeviceId.HasValue ?
                new ObjectParameter("VideoInputDeviceId", videoInputDeviceId) :
                new ObjectParameter("VideoInputDeviceId", typeof(int));
    
            var analogOutputNumberParameter = analogOutputNumber.HasValue ?
                new ObjectParameter("AnalogOutputNumber", analogOutputNumber) :
                new ObjectParameter("AnalogOutputNumber", typeof(byte));
    
            var outputConfigParameter = outputConfig.HasValue ?
                new ObjectParameter("OutputConfig", outputConfig) :
                new ObjectParameter("OutputConfig", typeof(byte));
    
            var dwellTimeParameter = dwellTime.HasValue ?
                new ObjectParameter("DwellTime", dwellTime) :
                new ObjectParameter("DwellTime", typeof(short));
    
            var userTimeOutParameter = userTimeOut.HasValue ?
                new ObjectParameter("UserTimeOut", userTimeOut) :
                new ObjectParameter("UserTimeOut", typeof(short));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_SaveOutputByVID", videoInputDeviceIdParameter, analogOutputNumberParameter, outputConfigParameter, dwellTimeParameter, userTimeOutParameter);
        }
    
        /// <summary>
        /// Takes the same VideoInputDeviceId and AnalogOutputNumber pair as vs_SaveOutputByVID,
        /// plus TourDwellTime, which also has the short range.
        /// </summary>
        public virtual int vs_SaveTourForOutputByVID(Nullable<int> videoInputDeviceId, Nullable<byte> analogOutputNumber, Nullable<short> tourDwellTime)
        {
            var videoInputDeviceIdParameter = videoInputDeviceId.HasValue ?
                new ObjectParameter("VideoInputDeviceId", videoInputDeviceId) :
                new ObjectParameter("VideoInputDeviceId", typeof(int));
    
            var analogOutputNumberParameter = analogOutputNumber.HasValue ?
                new ObjectParameter("AnalogOutputNumber", analogOutputNumber) :
                new ObjectParameter("AnalogOutputNumber", typeof(byte));
    
            var tourDwellTimeParameter = tourDwellTime.HasValue ?
                new ObjectParameter("TourDwellTime", tourDwellTime) :
                new ObjectParameter("TourDwellTime", typeof(short));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_SaveTourForOutputByVID", videoInputDeviceIdParameter, analogOutputNumberParameter, tourDwellTimeParameter);
        }
    
        /// <summary>
        /// Has exactly the same parameter names and types as vs_SaveMultiviewInputForOutputByVID.
        /// Swapping a call to one for a call to the other would compile and run the other routine.
        /// </summary>
        public virtual int vs_SaveTourStopForOutputByVID(Nullable<int> videoInputDeviceId, Nullable<byte> analogOutputNumber, string multiViewName, Nullable<byte> orderNumber, Nullable<byte> inputNumber)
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
    
            var orderNumberParameter = orderNumber.HasValue ?
                new ObjectParameter("OrderNumber", orderNumber) :
                new ObjectParameter("OrderNumber", typeof(byte));
    
            var inputNumberParameter = inputNumber.HasValue ?
                new ObjectParameter("InputNumber", inputNumber) :
                new ObjectParameter("InputNumber", typeof(byte));
    
            // The routine name string is the only thing that sets this method apart from
            // vs_SaveMultiviewInputForOutputByVID, and it must match the function import name in
            // the model.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_SaveTourStopForOutputByVID", videoInputDeviceIdParameter, analogOutputNumberParameter, multiViewNameParameter, orderNumberParameter, inputNumberParameter);
        }
    
        /// <summary>
        /// Passes the license key as a string with no format check and NumOfCameras as a short. It
        /// reads nothing back beyond the row count.
        /// </summary>
        public virtual int vs_SetLicense(Nullable<int> computerID, string licenseKey, Nullable<short> numOfCameras)
        {
            var computerIDParameter = computerID.HasValue ?
                new ObjectParameter("ComputerID", computerID) :
                new ObjectParameter("ComputerID", typeof(int));
    
            var licenseKeyParameter = licenseKey != null ?
                new ObjectParameter("LicenseKey", licenseKey) :
                new ObjectParameter("LicenseKey", typeof(string));
    
            var numOfCamerasParameter = numOfCameras.HasValue ?
                new ObjectParameter("NumOfCameras", numOfCameras) :
                new ObjectParameter("NumOfCameras", typeof(short));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_SetLicense", computerIDParameter, licenseKeyParameter, numOfCamerasParameter);
        }
    
        /// <summary>
        /// Adds LicenseDesc to the three values of vs_SetLicense. It calls its own routine,
        /// vs_SetLicense2, and does not invoke vs_SetLicense from here.
        /// </summary>
        public virtual int vs_SetLicense2(Nullable<int> computerID, string licenseKey, Nullable<short> numOfCameras, string licenseDesc)
        {
            var computerIDParameter = computerID.HasValue ?
                new ObjectParameter("ComputerID", computerID) :
                new ObjectParameter("ComputerID", typeof(int));
    
            var licenseKeyParameter = licenseKey != null ?
                new ObjectParameter("LicenseKey", licenseKey) :
                new ObjectParameter("LicenseKey", typeof(string));
    
            var numOfCamerasParameter = numOfCameras.HasValue ?
                new ObjectParameter("NumOfCameras", numOfCameras) :
                new ObjectParameter("NumOfCameras", typeof(short));
    
            var licenseDescParameter = licenseDesc != null ?
                new ObjectParameter("LicenseDesc", licenseDesc) :
                new ObjectParameter("LicenseDesc", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_SetLicense2", computerIDParameter, licenseKeyParameter, numOfCamerasParameter, licenseDescParameter);
        }
    
        /// <summary>
        /// Spells its key ComputerId, unlike the ComputerID used by the license and audio calls.
        /// Each ObjectParameter name is kept as written so that it matches its own routine's
        /// parameter.
        /// </summary>
        public virtual int vs_UpdateAnalogCameraLicense(Nullable<int> computerId, Nullable<short> numAnalogCameras)
        {
            var computerIdParameter = computerId.HasValue ?
                new ObjectParameter("ComputerId", computerId) :
                new ObjectParameter("ComputerId", typeof(int));
    
            var numAnalogCamerasParameter = numAnalogCameras.HasValue ?
                new ObjectParameter("NumAnalogCameras", numAnalogCameras) :
                new ObjectParameter("NumAnalogCameras", typeof(short));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_UpdateAnalogCameraLicense", computerIdParameter, numAnalogCamerasParameter);
        }
    
        /// <summary>
        /// Passes Active as a nullable bool, so three states can reach the routine: true, false, or
        /// NULL when active is null. UserIP and UpdateUser are plain strings with no format check.
        /// </summary>
        public virtual int vs_UpdateAudioChannel(Nullable<int> computerID, Nullable<short> audioChannel, string channelName, Nullable<bool> active, string userIP, string updateUser)
        {
            var computerIDParameter = computerID.HasValue ?
                new ObjectParameter("ComputerID", computerID) :
                new ObjectParameter("ComputerID", typeof(int));
    
            var audioChannelParameter = audioChannel.HasValue ?
                new ObjectParameter("AudioChannel", audioChannel) :
                new ObjectParameter("AudioChannel", typeof(short));
    
            var channelNameParameter = channelName != null ?
                new ObjectParameter("ChannelName", channelName) :
                new ObjectParameter("ChannelName", typeof(string));
    
            var activeParameter = active.HasValue ?
                new ObjectParameter("Active", active) :
                new ObjectParameter("Active", typeof(bool));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            var updateUserParameter = updateUser != null ?
                new ObjectParameter("UpdateUser", updateUser) :
                new ObjectParameter("UpdateUser", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_UpdateAudioChannel", computerIDParameter, audioChannelParameter, channelNameParameter, activeParameter, userIPParameter, updateUserParameter);
        }
    
        /// <summary>
        /// Is the only method here keyed by a computer name string rather than a numeric id. Either
        /// argument may be null and is then sent as NULL.
        /// </summary>
        public virtual int vs_updateComputerIP(string szComputerName, string szIPAddress)
        {
            var szComputerNameParameter = szComputerName != null ?
                new ObjectParameter("szComputerName", szComputerName) :
                new ObjectParameter("szComputerName", typeof(string));
    
            var szIPAddressParameter = szIPAddress != null ?
                new ObjectParameter("szIPAddress", szIPAddress) :
                new ObjectParameter("szIPAddress", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_updateComputerIP", szComputerNameParameter, szIPAddressParameter);
        }
    
        /// <summary>
        /// Uses the generic ExecuteFunction, so it returns an ObjectResult of nullable ints from
        /// the routine's result set instead of a row count. That result can be enumerated only
        /// once, and a NULL value comes back as a null element.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> vs_updateSoftAlarm(Nullable<int> iEventId, Nullable<System.DateTime> dtAlarm, Nullable<int> postAlarm)
        {
            var iEventIdParameter = iEventId.HasValue ?
                new ObjectParameter("iEventId", iEventId) :
                new ObjectParameter("iEventId", typeof(int));
    
            // dtAlarm is sent as a DateTime, and this method applies no time-zone or kind
            // conversion to it.
            var dtAlarmParameter = dtAlarm.HasValue ?
                new ObjectParameter("dtAlarm", dtAlarm) :
                new ObjectParameter("dtAlarm", typeof(System.DateTime));
    
            var postAlarmParameter = postAlarm.HasValue ?
                new ObjectParameter("postAlarm", postAlarm) :
                new ObjectParameter("postAlarm", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("vs_updateSoftAlarm", iEventIdParameter, dtAlarmParameter, postAlarmParameter);
        }
    
        /// <summary>
        /// Also returns an ObjectResult, here of vs_updateStorageLocation_Result rows, which the
        /// caller can enumerate only once.
        /// </summary>
        public virtual ObjectResult<vs_updateStorageLocation_Result> vs_updateStorageLocation(Nullable<int> iStorageLocationId, Nullable<int> iUnused)
        {
            var iStorageLocationIdParameter = iStorageLocationId.HasValue ?
                new ObjectParameter("iStorageLocationId", iStorageLocationId) :
                new ObjectParameter("iStorageLocationId", typeof(int));
    
            // iUnused is forwarded like every other argument, and null sends NULL.
            var iUnusedParameter = iUnused.HasValue ?
                new ObjectParameter("iUnused", iUnused) :
                new ObjectParameter("iUnused", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<vs_updateStorageLocation_Result>("vs_updateStorageLocation", iStorageLocationIdParameter, iUnusedParameter);
        }
    
        /// <summary>
        /// Sends two nullable bools, so bAvailable and bReservedForStorage can each be true, false
        /// or NULL independently. That gives 3 × 3 = 9 combinations the routine may receive. The
        /// result is the affected-row count.
        /// </summary>
        public virtual int vs_updateStorageLocationState(Nullable<int> iStorageLocationId, Nullable<bool> bAvailable, Nullable<bool> bReservedForStorage)
        {
            var iStorageLocationIdParameter = iStorageLocationId.HasValue ?
                new ObjectParameter("iStorageLocationId", iStorageLocationId) :
                new ObjectParameter("iStorageLocationId", typeof(int));
    
            var bAvailableParameter = bAvailable.HasValue ?
                new ObjectParameter("bAvailable", bAvailable) :
                new ObjectParameter("bAvailable", typeof(bool));
    
            var bReservedForStorageParameter = bReservedForStorage.HasValue ?
                new ObjectParameter("bReservedForStorage", bReservedForStorage) :
                new ObjectParameter("bReservedForStorage", typeof(bool));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_updateStorageLocationState", iStorageLocationIdParameter, bAvailableParameter, bReservedForStorageParameter);
        }
    }
}
