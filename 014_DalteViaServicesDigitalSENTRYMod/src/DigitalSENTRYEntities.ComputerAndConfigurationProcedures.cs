/*
 * Exposes database stored procedures for computer records, configuration parameters, force-delete
 * hours, video input creation, the database version and alert e-mail removal as methods on the
 * Entity Framework context. Every method follows the same path. Each C# argument becomes a named
 * ObjectParameter, which carries the value when there is one and only its CLR type when the
 * argument is null. The set is then handed to the underlying ObjectContext through ExecuteFunction
 * under the procedure's name. Methods returning int give the affected-row count, and those
 * returning ObjectResult give the rows the procedure selects.
 */
namespace DalteViaServices.DigitalSENTRYModel {
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;
    
    internal partial class DigitalSENTRYEntities : DbContext
    {
        /// <summary>
        /// Sends one computer's settings to sp_Computer_update. The caller owns rETURN_VALUE: it
        /// creates that ObjectParameter before the call, using the name the function import
        /// expects, and reads its Value once this method returns, because Entity Framework writes
        /// output values back into the object it was given. The int returned here is the
        /// affected-row count, not that return value.
        /// </summary>
        public virtual int sp_Computer_update(string computerName, string location, string iPAddress, Nullable<int> prealarmMB, Nullable<int> computerId, Nullable<int> videoServerPort, Nullable<int> copyToServer, Nullable<bool> setAsDefault, string userIP, Nullable<byte> continuousPercent, ObjectParameter rETURN_VALUE)
        {
            // A null string still produces a parameter, built from the type alone, so ComputerName
            // is always sent and arrives as database NULL; a non-null value such as "PC-01" is
            // sent unchanged.
            var computerNameParameter = computerName != null ?
                new ObjectParameter("ComputerName", computerName) :
                new ObjectParameter("ComputerName", typeof(string));
    
            // Location follows the same rule, and an empty string is not treated as null: "" is
            // sent as text, not as NULL.
            var locationParameter = location != null ?
                new ObjectParameter("Location", location) :
                new ObjectParameter("Location", typeof(string));
    
            // IPAddress is passed as an ordinary string; nothing here checks its format before it
            // reaches the database.
            var iPAddressParameter = iPAddress != null ?
                new ObjectParameter("IPAddress", iPAddress) :
                new ObjectParameter("IPAddress", typeof(string));
    
            // For nullable value types HasValue picks the branch: PrealarmMB = 50 boxes to an int
            // 50, while null builds an int-typed parameter with no value, which the procedure
            // receives as NULL rather than 0.
            var prealarmMBParameter = prealarmMB.HasValue ?
                new ObjectParameter("PrealarmMB", prealarmMB) :
                new ObjectParameter("PrealarmMB", typeof(int));
    
            // ComputerId is sent even when null, so a missing id reaches the database as NULL
            // instead of failing in C#.
            var computerIdParameter = computerId.HasValue ?
                new ObjectParameter("ComputerId", computerId) :
                new ObjectParameter("ComputerId", typeof(int));
    
            var videoServerPortParameter = videoServerPort.HasValue ?
                new ObjectParameter("VideoServerPort", videoServerPort) :
                new ObjectParameter("VideoServerPort", typeof(int));
    
            // CopyToServer is an int while SetAsDefault below is a bool. The typeof fallback sets
            // the type the NULL parameter is sent with, so changing it changes the SQL parameter
            // type.
            var copyToServerParameter = copyToServer.HasValue ?
                new ObjectParameter("CopyToServer", copyToServer) :
                new ObjectParameter("CopyToServer", typeof(int));
    
            var setAsDefaultParameter = setAsDefault.HasValue ?
                new ObjectParameter("SetAsDefault", setAsDefault) :
                new ObjectParameter("SetAsDefault", typeof(bool));
    
            // UserIP is the same caller-address parameter that sp_ConfigurationParameters_Update
            // and sp_DelActiveAlertEmail also send under this exact quoted name.
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // ContinuousPercent is a byte, so only 0 through 255 can be passed;
            // sp_ComputerContinuousPercent below returns values of the same byte type.
            var continuousPercentParameter = continuousPercent.HasValue ?
                new ObjectParameter("ContinuousPercent", continuousPercent) :
                new ObjectParameter("ContinuousPercent", typeof(byte));
    
            // The cast reaches the ObjectContext that DbContext wraps, because DbContext
            // implements IObjectContextAdapter explicitly. Each quoted name string is what Entity
            // Framework binds against the function import's parameters, so renaming the C#
            // arguments is harmless but editing those strings is not.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_Computer_update", computerNameParameter, locationParameter, iPAddressParameter, prealarmMBParameter, computerIdParameter, videoServerPortParameter, copyToServerParameter, setAsDefaultParameter, userIPParameter, continuousPercentParameter, rETURN_VALUE);
        }
    
        /// <summary>
        /// Returns one nullable byte per row for the given computer. An ObjectResult can be
        /// enumerated only once. A caller taking a single value with FirstOrDefault gets null both
        /// when no row comes back and when the row's column is NULL.
        /// </summary>
        public virtual ObjectResult<Nullable<byte>> sp_ComputerContinuousPercent(Nullable<int> computerID)
        {
            // A null ComputerID is sent as an int-typed NULL, so the call still reaches the
            // database instead of throwing here.
            var computerIDParameter = computerID.HasValue ?
                new ObjectParameter("ComputerID", computerID) :
                new ObjectParameter("ComputerID", typeof(int));
    
            // The generic overload maps each single-column row to byte?, unlike the int-returning
            // overload used by the update methods.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<byte>>("sp_ComputerContinuousPercent", computerIDParameter);
        }
    
        /// <summary>
        /// Sends seven values for a new configuration entry. Unlike the update method below, these
        /// parameter names carry no p prefix and no user IP is passed.
        /// </summary>
        public virtual int sp_ConfigurationParameters_Insert(string parentKey, string subKey, string value, Nullable<bool> hidden, string description, Nullable<bool> userUpdate, Nullable<bool> userDelete)
        {
            var parentKeyParameter = parentKey != null ?
                new ObjectParameter("ParentKey", parentKey) :
                new ObjectParameter("ParentKey", typeof(string));
    
            var subKeyParameter = subKey != null ?
                new ObjectParameter("SubKey", subKey) :
                new ObjectParameter("SubKey", typeof(string));
    
            // A null value is sent as a string-typed NULL, which differs from an empty string; ""
            // is passed through as text.
            var valueParameter = value != null ?
                new ObjectParameter("Value", value) :
                new ObjectParameter("Value", typeof(string));
    
            // Hidden, UserUpdate and UserDelete are independent nullable flags. Null for any of
            // them sends NULL instead of false, so a caller wanting false has to pass false.
            var hiddenParameter = hidden.HasValue ?
                new ObjectParameter("Hidden", hidden) :
                new ObjectParameter("Hidden", typeof(bool));
    
            var descriptionParameter = description != null ?
                new ObjectParameter("Description", description) :
                new ObjectParameter("Description", typeof(string));
    
            var userUpdateParameter = userUpdate.HasValue ?
                new ObjectParameter("UserUpdate", userUpdate) :
                new ObjectParameter("UserUpdate", typeof(bool));
    
            var userDeleteParameter = userDelete.HasValue ?
                new ObjectParameter("UserDelete", userDelete) :
                new ObjectParameter("UserDelete", typeof(bool));
    
            // Returns the affected-row count. Any database error the procedure raises, for example
            // over a repeated key pair, comes back as an exception from ExecuteFunction rather
            // than as a return value.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_ConfigurationParameters_Insert", parentKeyParameter, subKeyParameter, valueParameter, hiddenParameter, descriptionParameter, userUpdateParameter, userDeleteParameter);
        }
    
        /// <summary>
        /// Sends an updated configuration entry together with the caller's IP. The p prefix is part
        /// of the procedure's parameter names, so it appears in the quoted strings as well as in
        /// the C# names.
        /// </summary>
        public virtual int sp_ConfigurationParameters_Update(string pParentKey, string pSubKey, string pValue, Nullable<bool> pHidden, string pDescription, Nullable<bool> pUserUpdate, Nullable<bool> pUserDelete, string userIP)
        {
            // Each string argument here follows one rule: null becomes a string-typed NULL, and
            // any other value, including "", is sent as given.
            var pParentKeyParameter = pParentKey != null ?
                new ObjectParameter("pParentKey", pParentKey) :
                new ObjectParameter("pParentKey", typeof(string));
    
            var pSubKeyParameter = pSubKey != null ?
                new ObjectParameter("pSubKey", pSubKey) :
                new ObjectParameter("pSubKey", typeof(string));
    
            var pValueParameter = pValue != null ?
                new ObjectParameter("pValue", pValue) :
                new ObjectParameter("pValue", typeof(string));
    
            // pHidden, pUserUpdate and pUserDelete behave like the flags in the insert method,
            // with null sent as NULL and not as false.
            var pHiddenParameter = pHidden.HasValue ?
                new ObjectParameter("pHidden", pHidden) :
                new ObjectParameter("pHidden", typeof(bool));
    
            var pDescriptionParameter = pDescription != null ?
                new ObjectParameter("pDescription", pDescription) :
                new ObjectParameter("pDescription", typeof(string));
    
            var pUserUpdateParameter = pUserUpdate.HasValue ?
                new ObjectParameter("pUserUpdate", pUserUpdate) :
                new ObjectParameter("pUserUpdate", typeof(bool));
    
            var pUserDeleteParameter = pUserDelete.HasValue ?
                new ObjectParameter("pUserDelete", pUserDelete) :
                new ObjectParameter("pUserDelete", typeof(bool));
    
            // UserIP has no p prefix although the other seven parameters of this method do; the
            // quoted name has to stay in that form to bind.
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // Eight parameters are passed in signature order. The result is the affected-row
            // count, so 0 means the procedure reported no changed rows.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_ConfigurationParameters_Update", pParentKeyParameter, pSubKeyParameter, pValueParameter, pHiddenParameter, pDescriptionParameter, pUserUpdateParameter, pUserDeleteParameter, userIPParameter);
        }
    
        /// <summary>
        /// Sends two hour counts and userTCPIP together. Passing forceDeleteHours = 24 and
        /// newForceDeleteHours = 48 builds two int parameters holding 24 and 48. Leaving either one
        /// null sends NULL for that parameter only.
        /// </summary>
        public virtual int sp_ConfigureForceDelete(Nullable<int> forceDeleteHours, Nullable<int> newForceDeleteHours, string userTCPIP)
        {
            var forceDeleteHoursParameter = forceDeleteHours.HasValue ?
                new ObjectParameter("ForceDeleteHours", forceDeleteHours) :
                new ObjectParameter("ForceDeleteHours", typeof(int));
    
            var newForceDeleteHoursParameter = newForceDeleteHours.HasValue ?
                new ObjectParameter("NewForceDeleteHours", newForceDeleteHours) :
                new ObjectParameter("NewForceDeleteHours", typeof(int));
    
            // The quoted name here is UserTCPIP, not the UserIP used by the other methods, so the
            // two cannot be swapped.
            var userTCPIPParameter = userTCPIP != null ?
                new ObjectParameter("UserTCPIP", userTCPIP) :
                new ObjectParameter("UserTCPIP", typeof(string));
    
            // Only the affected-row count comes back; no output parameter is passed to this
            // procedure.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_ConfigureForceDelete", forceDeleteHoursParameter, newForceDeleteHoursParameter, userTCPIPParameter);
        }
    
        /// <summary>
        /// Sends 55 nullable arguments describing a video input for one computer and video input
        /// device. Each argument becomes one ObjectParameter in the same way as above, and they are
        /// passed in signature order. Any setting can be left null so that the procedure receives
        /// NULL for it; nothing here fills in defaults.
        /// </summary>
        public virtual int sp_CreateInputs(Nullable<int> computerId, Nullable<int> videoInputDeviceId, Nullable<int> timeDisplayX, Nullable<int> timeDisplayY, Nullable<bool> timeDisplayOn, Nullable<int> dateDisplayX, Nullable<int> dateDisplayY, Nullable<bool> dateDisplayOn, Nullable<int> textDisplayX, Nullable<int> textDisplayY, Nullable<bool> textDisplayOn, string imageMask, Nullable<int> maxDiskStorageSpace, Nullable<int> normalImageSize, Nullable<int> alarmImageSize, Nullable<int> fastStorageRate, Nullable<int> mediumStorageRate, Nullable<int> slowStorageRate, Nullable<short> motionSensitivityChange, Nullable<short> motionAreaChange, Nullable<short> refCount, Nullable<short> repeatMotionFramesToAlarm, Nullable<int> cachedPreAlarmTime, Nullable<bool> archiveAll, Nullable<bool> archiveAlarms, Nullable<bool> changedFlag, Nullable<int> normalFileRetensionDays, Nullable<int> alarmFileRetensionDays, Nullable<short> hue, Nullable<short> saturation, Nullable<short> brightness, Nullable<short> contrast, Nullable<short> sharpness, Nullable<short> compmono, Nullable<short> syncMode, Nullable<short> gain, Nullable<bool> restrictedView, Nullable<int> areaId, Nullable<bool> pTZCamera, Nullable<int> locationId, Nullable<int> continuousScale, Nullable<int> preMotion, Nullable<int> postMotion, Nullable<short> repeatMotionFramesForMotion, Nullable<short> repeatNonMotionFramesForNonMotion, Nullable<short> repeatNonMotionFramesToReset, Nullable<short> analyticFramesToAlarm, Nullable<short> nonAnalyticFramesToReset, Nullable<short> analyticFramesForAnalytics, Nullable<int> preAnalytics, Nullable<int> postAnalytics, Nullable<short> nonAnalyticFramesToNonAnalytics, Nullable<int> userX, Nullable<int> userY, Nullable<bool> userXYON)
        {
            // ComputerId and VideoInputDeviceId come first and are sent as NULL when missing, just
            // like the settings that follow them.
            var computerIdParameter = computerId.HasValue ?
                new ObjectParameter("ComputerId", computerId) :
                new ObjectParameter("ComputerId", typeof(int));
    
            var videoInputDeviceIdParameter = videoInputDeviceId.HasValue ?
                new ObjectParameter("VideoInputDeviceId", videoInputDeviceId) :
                new ObjectParameter("VideoInputDeviceId", typeof(int));
    
            // The time, date and text display groups each take an X, a Y and an on flag. For
            // example, timeDisplayX = 10, timeDisplayY = 20 and timeDisplayOn = true send 10, 20
            // and true, while leaving timeDisplayOn null sends NULL rather than false.
            var timeDisplayXParameter = timeDisplayX.HasValue ?
                new ObjectParameter("TimeDisplayX", timeDisplayX) :
                new ObjectParameter("TimeDisplayX", typeof(int));
    
            var timeDisplayYParameter = timeDisplayY.HasValue ?
                new ObjectParameter("TimeDisplayY", timeDisplayY) :
                new ObjectParameter("TimeDisplayY", typeof(int));
    
            var timeDisplayOnParameter = timeDisplayOn.HasValue ?
                new ObjectParameter("TimeDisplayOn", timeDisplayOn) :
                new ObjectParameter("TimeDisplayOn", typeof(bool));
    
            var dateDisplayXParameter = dateDisplayX.HasValue ?
                new ObjectParameter("DateDisplayX", dateDisplayX) :
                new ObjectParameter("DateDisplayX", typeof(int));
    
            var dateDisplayYParameter = dateDisplayY.HasValue ?
                new ObjectParameter("DateDisplayY", dateDisplayY) :
                new ObjectParameter("DateDisplayY", typeof(int));
    
            var dateDisplayOnParameter = dateDisplayOn.HasValue ?
                new ObjectParameter("DateDisplayOn", dateDisplayOn) :
                new ObjectParameter("DateDisplayOn", typeof(bool));
    
            var textDisplayXParameter = textDisplayX.HasValue ?
                new ObjectParameter("TextDisplayX", textDisplayX) :
                new ObjectParameter("TextDisplayX", typeof(int));
    
            var textDisplayYParameter = textDisplayY.HasValue ?
                new ObjectParameter("TextDisplayY", textDisplayY) :
                new ObjectParameter("TextDisplayY", typeof(int));
    
            var textDisplayOnParameter = textDisplayOn.HasValue ?
                new ObjectParameter("TextDisplayOn", textDisplayOn) :
                new ObjectParameter("TextDisplayOn", typeof(bool));
    
            // ImageMask is the only string among these arguments, so it alone is tested with !=
            // null instead of HasValue.
            var imageMaskParameter = imageMask != null ?
                new ObjectParameter("ImageMask", imageMask) :
                new ObjectParameter("ImageMask", typeof(string));
    
            // MaxDiskStorageSpace and the two image sizes are plain ints; no range or unit is
            // checked before they are sent.
            var maxDiskStorageSpaceParameter = maxDiskStorageSpace.HasValue ?
                new ObjectParameter("MaxDiskStorageSpace", maxDiskStorageSpace) :
                new ObjectParameter("MaxDiskStorageSpace", typeof(int));
    
            var normalImageSizeParameter = normalImageSize.HasValue ?
                new ObjectParameter("NormalImageSize", normalImageSize) :
                new ObjectParameter("NormalImageSize", typeof(int));
    
            var alarmImageSizeParameter = alarmImageSize.HasValue ?
                new ObjectParameter("AlarmImageSize", alarmImageSize) :
                new ObjectParameter("AlarmImageSize", typeof(int));
    
            // The three storage rates are separate int parameters; this code does not compare
            // fast, medium and slow with one another.
            var fastStorageRateParameter = fastStorageRate.HasValue ?
                new ObjectParameter("FastStorageRate", fastStorageRate) :
                new ObjectParameter("FastStorageRate", typeof(int));
    
            var mediumStorageRateParameter = mediumStorageRate.HasValue ?
                new ObjectParameter("MediumStorageRate", mediumStorageRate) :
                new ObjectParameter("MediumStorageRate", typeof(int));
    
            var slowStorageRateParameter = slowStorageRate.HasValue ?
                new ObjectParameter("SlowStorageRate", slowStorageRate) :
                new ObjectParameter("SlowStorageRate", typeof(int));
    
            // Several counts use Nullable<short>, so their typeof fallback is short. Values
            // outside -32768 through 32767 do not fit this type and cannot be passed without an
            // explicit cast.
            var motionSensitivityChangeParameter = motionSensitivityChange.HasValue ?
                new ObjectParameter("MotionSensitivityChange", motionSensitivityChange) :
                new ObjectParameter("MotionSensitivityChange", typeof(short));
    
            var motionAreaChangeParameter = motionAreaChange.HasValue ?
                new ObjectParameter("MotionAreaChange", motionAreaChange) :
                new ObjectParameter("MotionAreaChange", typeof(short));
    
            var refCountParameter = refCount.HasValue ?
                new ObjectParameter("RefCount", refCount) :
                new ObjectParameter("RefCount", typeof(short));
    
            var repeatMotionFramesToAlarmParameter = repeatMotionFramesToAlarm.HasValue ?
                new ObjectParameter("RepeatMotionFramesToAlarm", repeatMotionFramesToAlarm) :
                new ObjectParameter("RepeatMotionFramesToAlarm", typeof(short));
    
            var cachedPreAlarmTimeParameter = cachedPreAlarmTime.HasValue ?
                new ObjectParameter("CachedPreAlarmTime", cachedPreAlarmTime) :
                new ObjectParameter("CachedPreAlarmTime", typeof(int));
    
            // ArchiveAll, ArchiveAlarms and ChangedFlag are three separate bool parameters;
            // setting one does not affect the others here.
            var archiveAllParameter = archiveAll.HasValue ?
                new ObjectParameter("ArchiveAll", archiveAll) :
                new ObjectParameter("ArchiveAll", typeof(bool));
    
            var archiveAlarmsParameter = archiveAlarms.HasValue ?
                new ObjectParameter("ArchiveAlarms", archiveAlarms) :
                new ObjectParameter("ArchiveAlarms", typeof(bool));
    
            var changedFlagParameter = changedFlag.HasValue ?
                new ObjectParameter("ChangedFlag", changedFlag) :
                new ObjectParameter("ChangedFlag", typeof(bool));
    
            var normalFileRetensionDaysParameter = normalFileRetensionDays.HasValue ?
                new ObjectParameter("NormalFileRetensionDays", normalFileRetensionDays) :
                new ObjectParameter("NormalFileRetensionDays", typeof(int));
    
            var alarmFileRetensionDaysParameter = alarmFileRetensionDays.HasValue ?
                new ObjectParameter("AlarmFileRetensionDays", alarmFileRetensionDays) :
                new ObjectParameter("AlarmFileRetensionDays", typeof(int));
    
            // Hue through Gain are eight short-typed parameters built the same way, each sent on
            // its own and NULL when left null.
            var hueParameter = hue.HasValue ?
                new ObjectParameter("Hue", hue) :
                new ObjectParameter("Hue", typeof(short));
    
            var saturationParameter = saturation.HasValue ?
                new ObjectParameter("Saturation", saturation) :
                new ObjectParameter("Saturation", typeof(short));
    
            var brightnessParameter = brightness.HasValue ?
                new ObjectParameter("Brightness", brightness) :
                new ObjectParameter("Brightness", typeof(short));
    
            var contrastParameter = contrast.HasValue ?
                new ObjectParameter("Contrast", contrast) :
                new ObjectParameter("Contrast", typeof(short));
    
            var sharpnessParameter = sharpness.HasValue ?
                new ObjectParameter("Sharpness", sharpness) :
                new ObjectParameter("Sharpness", typeof(short));
    
            var compmonoParameter = compmono.HasValue ?
                new ObjectParameter("Compmono", compmono) :
                new ObjectParameter("Compmono", typeof(short));
    
            var syncModeParameter = syncMode.HasValue ?
                new ObjectParameter("SyncMode", syncMode) :
                new ObjectParameter("SyncMode", typeof(short));
    
            var gainParameter = gain.HasValue ?
                new ObjectParameter("Gain", gain) :
                new ObjectParameter("Gain", typeof(short));
    
            var restrictedViewParameter = restrictedView.HasValue ?
                new ObjectParameter("RestrictedView", restrictedView) :
                new ObjectParameter("RestrictedView", typeof(bool));
    
            // AreaId and LocationId are int values sent as given; nothing here checks that they
            // refer to existing rows.
            var areaIdParameter = areaId.HasValue ?
                new ObjectParameter("AreaId", areaId) :
                new ObjectParameter("AreaId", typeof(int));
    
            var pTZCameraParameter = pTZCamera.HasValue ?
                new ObjectParameter("PTZCamera", pTZCamera) :
                new ObjectParameter("PTZCamera", typeof(bool));
    
            var locationIdParameter = locationId.HasValue ?
                new ObjectParameter("LocationId", locationId) :
                new ObjectParameter("LocationId", typeof(int));
    
            var continuousScaleParameter = continuousScale.HasValue ?
                new ObjectParameter("ContinuousScale", continuousScale) :
                new ObjectParameter("ContinuousScale", typeof(int));
    
            // In this stretch, the pre and post values for motion and for analytics are int, while
            // the frame counts between them are short, so the typeof fallbacks alternate between
            // int and short.
            var preMotionParameter = preMotion.HasValue ?
                new ObjectParameter("PreMotion", preMotion) :
                new ObjectParameter("PreMotion", typeof(int));
    
            var postMotionParameter = postMotion.HasValue ?
                new ObjectParameter("PostMotion", postMotion) :
                new ObjectParameter("PostMotion", typeof(int));
    
            var repeatMotionFramesForMotionParameter = repeatMotionFramesForMotion.HasValue ?
                new ObjectParameter("RepeatMotionFramesForMotion", repeatMotionFramesForMotion) :
                new ObjectParameter("RepeatMotionFramesForMotion", typeof(short));
    
            var repeatNonMotionFramesForNonMotionParameter = repeatNonMotionFramesForNonMotion.HasValue ?
                new ObjectParameter("RepeatNonMotionFramesForNonMotion", repeatNonMotionFramesForNonMotion) :
                new ObjectParameter("RepeatNonMotionFramesForNonMotion", typeof(short));
    
            var repeatNonMotionFramesToResetParameter = repeatNonMotionFramesToReset.HasValue ?
                new ObjectParameter("RepeatNonMotionFramesToReset", repeatNonMotionFramesToReset) :
                new ObjectParameter("RepeatNonMotionFramesToReset", typeof(short));
    
            var analyticFramesToAlarmParameter = analyticFramesToAlarm.HasValue ?
                new ObjectParameter("AnalyticFramesToAlarm", analyticFramesToAlarm) :
                new ObjectParameter("AnalyticFramesToAlarm", typeof(short));
    
            var nonAnalyticFramesToResetParameter = nonAnalyticFramesToReset.HasValue ?
                new ObjectParameter("NonAnalyticFramesToReset", nonAnalyticFramesToReset) :
                new ObjectParameter("NonAnalyticFramesToReset", typeof(short));
    
            var analyticFramesForAnalyticsParameter = analyticFramesForAnalytics.HasValue ?
                new ObjectParameter("AnalyticFramesForAnalytics", analyticFramesForAnalytics) :
                new ObjectParameter("AnalyticFramesForAnalytics", typeof(short));
    
            var preAnalyticsParameter = preAnalytics.HasValue ?
                new ObjectParameter("PreAnalytics", preAnalytics) :
                new ObjectParameter("PreAnalytics", typeof(int));
    
            var postAnalyticsParameter = postAnalytics.HasValue ?
                new ObjectParameter("PostAnalytics", postAnalytics) :
                new ObjectParameter("PostAnalytics", typeof(int));
    
            var nonAnalyticFramesToNonAnalyticsParameter = nonAnalyticFramesToNonAnalytics.HasValue ?
                new ObjectParameter("NonAnalyticFramesToNonAnalytics", nonAnalyticFramesToNonAnalytics) :
                new ObjectParameter("NonAnalyticFramesToNonAnalytics", typeof(short));
    
            // UserX, UserY and UserXYON form a fourth position-and-flag group, like the time, date
            // and text groups above.
            var userXParameter = userX.HasValue ?
                new ObjectParameter("UserX", userX) :
                new ObjectParameter("UserX", typeof(int));
    
            var userYParameter = userY.HasValue ?
                new ObjectParameter("UserY", userY) :
                new ObjectParameter("UserY", typeof(int));
    
            var userXYONParameter = userXYON.HasValue ?
                new ObjectParameter("UserXYON", userXYON) :
                new ObjectParameter("UserXYON", typeof(bool));
    
            // All 55 parameters go out in one call. Adding or removing a procedure parameter means
            // changing the signature, its ObjectParameter block and this argument list together,
            // since none of them is built from the others.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CreateInputs", computerIdParameter, videoInputDeviceIdParameter, timeDisplayXParameter, timeDisplayYParameter, timeDisplayOnParameter, dateDisplayXParameter, dateDisplayYParameter, dateDisplayOnParameter, textDisplayXParameter, textDisplayYParameter, textDisplayOnParameter, imageMaskParameter, maxDiskStorageSpaceParameter, normalImageSizeParameter, alarmImageSizeParameter, fastStorageRateParameter, mediumStorageRateParameter, slowStorageRateParameter, motionSensitivityChangeParameter, motionAreaChangeParameter, refCountParameter, repeatMotionFramesToAlarmParameter, cachedPreAlarmTimeParameter, archiveAllParameter, archiveAlarmsParameter, changedFlagParameter, normalFileRetensionDaysParameter, alarmFileRetensionDaysParameter, hueParameter, saturationParameter, brightnessParameter, contrastParameter, sharpnessParameter, compmonoParameter, syncModeParameter, gainParameter, restrictedViewParameter, areaIdParameter, pTZCameraParameter, locationIdParameter, continuousScaleParameter, preMotionParameter, postMotionParameter, repeatMotionFramesForMotionParameter, repeatNonMotionFramesForNonMotionParameter, repeatNonMotionFramesToResetParameter, analyticFramesToAlarmParameter, nonAnalyticFramesToResetParameter, analyticFramesForAnalyticsParameter, preAnalyticsParameter, postAnalyticsParameter, nonAnalyticFramesToNonAnalyticsParameter, userXParameter, userYParameter, userXYONParameter);
        }
    
        /// <summary>
        /// Takes no arguments and maps each row the procedure returns onto
        /// sp_DatabaseVersion_Result. The ObjectResult can be enumerated only once, so a caller
        /// that needs the rows twice has to copy them first, for example with ToList().
        /// </summary>
        public virtual ObjectResult<sp_DatabaseVersion_Result> sp_DatabaseVersion()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_DatabaseVersion_Result>("sp_DatabaseVersion");
        }
    
        /// <summary>
        /// Calls sp_DelActiveAlertEmail with an address and userIP. Unlike the int-returning
        /// methods, it returns the string column the procedure selects, one element per row.
        /// </summary>
        public virtual ObjectResult<string> sp_DelActiveAlertEmail(string address, string userIP)
        {
            // A null address is still sent, as a string-typed NULL, so how a missing address is
            // handled is decided by the procedure.
            var addressParameter = address != null ?
                new ObjectParameter("Address", address) :
                new ObjectParameter("Address", typeof(string));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // The returned ObjectResult<string> is one-pass like the other query results here;
            // enumerating it a second time throws rather than running the procedure again.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("sp_DelActiveAlertEmail", addressParameter, userIPParameter);
        }
    }
}
