namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Infrastructure;
    
    internal partial class DigitalSENTRYEntities : DbContext
    {
        /// <summary>
        /// Wraps the sp_Camera_update function import. Every argument is nullable and becomes one
        /// ObjectParameter. A null argument is still sent, as a typed parameter with no value, so
        /// the procedure always receives the full set. rETURN_VALUE is the caller's own
        /// ObjectParameter, passed through untouched, and any output value of the procedure lands
        /// in it after the call.
        /// </summary>
        public virtual int sp_Camera_update(string cameraName, string description, string displayText, Nullable<short> videoInputNumber, Nullable<int> timeDisplayX, Nullable<int> timeDisplayY, Nullable<bool> timeDisplayOn, Nullable<int> dateDisplayX, Nullable<int> dateDisplayY, Nullable<bool> dateDisplayOn, Nullable<int> textDisplayX, Nullable<int> textDisplayY, Nullable<bool> textDisplayOn, string imageMask, Nullable<int> maxDiskStorageSpace, Nullable<int> normalImageSize, Nullable<int> alarmImageSize, Nullable<int> fastStorageRate, Nullable<int> mediumStorageRate, Nullable<int> slowStorageRate, Nullable<short> motionSensitivityChange, Nullable<short> motionAreaChange, Nullable<short> refCount, Nullable<short> repeatMotionFramesToAlarm, Nullable<int> cachedPreAlarmTime, Nullable<bool> archiveAll, Nullable<bool> archiveAlarms, Nullable<bool> active, Nullable<bool> changedFlag, Nullable<int> normalFileRetensionDays, Nullable<int> alarmFileRetensionDays, Nullable<short> hue, Nullable<short> saturation, Nullable<short> brightness, Nullable<short> contrast, Nullable<short> sharpness, Nullable<short> compmono, Nullable<short> syncMode, Nullable<short> gain, Nullable<bool> restrictedView, Nullable<int> areaId, Nullable<bool> pTZCamera, Nullable<int> cameraId, Nullable<int> videoDeviceInputId, Nullable<int> locationId, Nullable<bool> setAsDefault, Nullable<bool> disabled, Nullable<int> continuousScale, Nullable<int> preMotion, Nullable<int> postMotion, Nullable<short> repeatMotionFramesForMotion, Nullable<short> repeatNonMotionFramesForNonMotion, Nullable<short> repeatNonMotionFramesToReset, Nullable<short> pTZAddress, Nullable<int> pTZSerialInputId, string userTCPIP, Nullable<int> userX, Nullable<int> userY, Nullable<bool> userXYON, Nullable<bool> progressive, Nullable<short> resolutionFast, Nullable<short> resolutionMedium, Nullable<short> resolutionLow, Nullable<short> imageQualityFast, Nullable<short> imageQualityMedium, Nullable<short> imageQualitySlow, Nullable<short> analyticFramesToAlarm, Nullable<short> nonAnalyticFramesToReset, Nullable<short> analyticFramesForAnalytics, Nullable<int> preAnalytics, Nullable<int> postAnalytics, Nullable<short> nonAnalyticFramesToNonAnalytics, ObjectParameter rETURN_VALUE)
        {
            // Strings are tested for null and value types for HasValue. The null branch names the
            // type because a parameter with no value has nothing else to take its type from.
            var cameraNameParameter = cameraName != null ?
                new ObjectParameter("CameraName", cameraName) :
                new ObjectParameter("CameraName", typeof(string));

            var descriptionParameter = description != null ?
                new ObjectParameter("Description", description) :
                new ObjectParameter("Description", typeof(string));

            var displayTextParameter = displayText != null ?
                new ObjectParameter("DisplayText", displayText) :
                new ObjectParameter("DisplayText", typeof(string));

            // This argument is a short, so the null branch must give typeof(short) too. Otherwise
            // a NULL and a value would reach the procedure as parameters of different types.
            var videoInputNumberParameter = videoInputNumber.HasValue ?
                new ObjectParameter("VideoInputNumber", videoInputNumber) :
                new ObjectParameter("VideoInputNumber", typeof(short));

            var timeDisplayXParameter = timeDisplayX.HasValue ?
                new ObjectParameter("TimeDisplayX", timeDisplayX) :
                new ObjectParameter("TimeDisplayX", typeof(int));

            var timeDisplayYParameter = timeDisplayY.HasValue ?
                new ObjectParameter("TimeDisplayY", timeDisplayY) :
                new ObjectParameter("TimeDisplayY", typeof(int));

            // Booleans follow the same rule: typeof(bool) in the null branch matches the bool in
            // the value branch.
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

            // Only null turns into a database NULL here. An empty string is not null, so it is
            // sent as a value.
            var imageMaskParameter = imageMask != null ?
                new ObjectParameter("ImageMask", imageMask) :
                new ObjectParameter("ImageMask", typeof(string));

            // Each block below repeats this pattern. Only the name and the type in the null branch
            // vary, and both must follow the argument.
            var maxDiskStorageSpaceParameter = maxDiskStorageSpace.HasValue ?
                new ObjectParameter("MaxDiskStorageSpace", maxDiskStorageSpace) :
                new ObjectParameter("MaxDiskStorageSpace", typeof(int));

            var normalImageSizeParameter = normalImageSize.HasValue ?
                new ObjectParameter("NormalImageSize", normalImageSize) :
                new ObjectParameter("NormalImageSize", typeof(int));

            var alarmImageSizeParameter = alarmImageSize.HasValue ?
                new ObjectParameter("AlarmImageSize", alarmImageSize) :
                new ObjectParameter("AlarmImageSize", typeof(int));

            var fastStorageRateParameter = fastStorageRate.HasValue ?
                new ObjectParameter("FastStorageRate", fastStorageRate) :
                new ObjectParameter("FastStorageRate", typeof(int));

            var mediumStorageRateParameter = mediumStorageRate.HasValue ?
                new ObjectParameter("MediumStorageRate", mediumStorageRate) :
                new ObjectParameter("MediumStorageRate", typeof(int));

            var slowStorageRateParameter = slowStorageRate.HasValue ?
                new ObjectParameter("SlowStorageRate", slowStorageRate) :
                new ObjectParameter("SlowStorageRate", typeof(int));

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

            var archiveAllParameter = archiveAll.HasValue ?
                new ObjectParameter("ArchiveAll", archiveAll) :
                new ObjectParameter("ArchiveAll", typeof(bool));

            var archiveAlarmsParameter = archiveAlarms.HasValue ?
                new ObjectParameter("ArchiveAlarms", archiveAlarms) :
                new ObjectParameter("ArchiveAlarms", typeof(bool));

            var activeParameter = active.HasValue ?
                new ObjectParameter("Active", active) :
                new ObjectParameter("Active", typeof(bool));

            var changedFlagParameter = changedFlag.HasValue ?
                new ObjectParameter("ChangedFlag", changedFlag) :
                new ObjectParameter("ChangedFlag", typeof(bool));

            // The string is the function import's parameter name and is matched as written. The C#
            // argument name can change freely, but this string cannot.
            var normalFileRetensionDaysParameter = normalFileRetensionDays.HasValue ?
                new ObjectParameter("NormalFileRetensionDays", normalFileRetensionDays) :
                new ObjectParameter("NormalFileRetensionDays", typeof(int));

            var alarmFileRetensionDaysParameter = alarmFileRetensionDays.HasValue ?
                new ObjectParameter("AlarmFileRetensionDays", alarmFileRetensionDays) :
                new ObjectParameter("AlarmFileRetensionDays", typeof(int));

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

            var areaIdParameter = areaId.HasValue ?
                new ObjectParameter("AreaId", areaId) :
                new ObjectParameter("AreaId", typeof(int));

            var pTZCameraParameter = pTZCamera.HasValue ?
                new ObjectParameter("PTZCamera", pTZCamera) :
                new ObjectParameter("PTZCamera", typeof(bool));

            // The long runs of int?, short? and bool? arguments mean a call that swaps two of the
            // same type still compiles. Callers passing by position must keep exactly this order.
            var cameraIdParameter = cameraId.HasValue ?
                new ObjectParameter("CameraId", cameraId) :
                new ObjectParameter("CameraId", typeof(int));

            var videoDeviceInputIdParameter = videoDeviceInputId.HasValue ?
                new ObjectParameter("VideoDeviceInputId", videoDeviceInputId) :
                new ObjectParameter("VideoDeviceInputId", typeof(int));

            var locationIdParameter = locationId.HasValue ?
                new ObjectParameter("LocationId", locationId) :
                new ObjectParameter("LocationId", typeof(int));

            var setAsDefaultParameter = setAsDefault.HasValue ?
                new ObjectParameter("SetAsDefault", setAsDefault) :
                new ObjectParameter("SetAsDefault", typeof(bool));

            var disabledParameter = disabled.HasValue ?
                new ObjectParameter("Disabled", disabled) :
                new ObjectParameter("Disabled", typeof(bool));

            var continuousScaleParameter = continuousScale.HasValue ?
                new ObjectParameter("ContinuousScale", continuousScale) :
                new ObjectParameter("ContinuousScale", typeof(int));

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

            var pTZAddressParameter = pTZAddress.HasValue ?
                new ObjectParameter("PTZAddress", pTZAddress) :
                new ObjectParameter("PTZAddress", typeof(short));

            var pTZSerialInputIdParameter = pTZSerialInputId.HasValue ?
                new ObjectParameter("PTZSerialInputId", pTZSerialInputId) :
                new ObjectParameter("PTZSerialInputId", typeof(int));

            var userTCPIPParameter = userTCPIP != null ?
                new ObjectParameter("UserTCPIP", userTCPIP) :
                new ObjectParameter("UserTCPIP", typeof(string));

            var userXParameter = userX.HasValue ?
                new ObjectParameter("UserX", userX) :
                new ObjectParameter("UserX", typeof(int));

            var userYParameter = userY.HasValue ?
                new ObjectParameter("UserY", userY) :
                new ObjectParameter("UserY", typeof(int));

            var userXYONParameter = userXYON.HasValue ?
                new ObjectParameter("UserXYON", userXYON) :
                new ObjectParameter("UserXYON", typeof(bool));

            var progressiveParameter = progressive.HasValue ?
                new ObjectParameter("Progressive", progressive) :
                new ObjectParameter("Progressive", typeof(bool));

            var resolutionFastParameter = resolutionFast.HasValue ?
                new ObjectParameter("ResolutionFast", resolutionFast) :
                new ObjectParameter("ResolutionFast", typeof(short));

            var resolutionMediumParameter = resolutionMedium.HasValue ?
                new ObjectParameter("ResolutionMedium", resolutionMedium) :
                new ObjectParameter("ResolutionMedium", typeof(short));

            var resolutionLowParameter = resolutionLow.HasValue ?
                new ObjectParameter("ResolutionLow", resolutionLow) :
                new ObjectParameter("ResolutionLow", typeof(short));

            var imageQualityFastParameter = imageQualityFast.HasValue ?
                new ObjectParameter("ImageQualityFast", imageQualityFast) :
                new ObjectParameter("ImageQualityFast", typeof(short));

            var imageQualityMediumParameter = imageQualityMedium.HasValue ?
                new ObjectParameter("ImageQualityMedium", imageQualityMedium) :
                new ObjectParameter("ImageQualityMedium", typeof(short));

            var imageQualitySlowParameter = imageQualitySlow.HasValue ?
                new ObjectParameter("ImageQualitySlow", imageQualitySlow) :
                new ObjectParameter("ImageQualitySlow", typeof(short));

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

            // There is one ObjectParameter per argument, with the caller's rETURN_VALUE last. The
            // int returned is the affected-row count that ExecuteFunction reports, not an output
            // of the procedure; read that from rETURN_VALUE.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_Camera_update", cameraNameParameter, descriptionParameter, displayTextParameter, videoInputNumberParameter, timeDisplayXParameter, timeDisplayYParameter, timeDisplayOnParameter, dateDisplayXParameter, dateDisplayYParameter, dateDisplayOnParameter, textDisplayXParameter, textDisplayYParameter, textDisplayOnParameter, imageMaskParameter, maxDiskStorageSpaceParameter, normalImageSizeParameter, alarmImageSizeParameter, fastStorageRateParameter, mediumStorageRateParameter, slowStorageRateParameter, motionSensitivityChangeParameter, motionAreaChangeParameter, refCountParameter, repeatMotionFramesToAlarmParameter, cachedPreAlarmTimeParameter, archiveAllParameter, archiveAlarmsParameter, activeParameter, changedFlagParameter, normalFileRetensionDaysParameter, alarmFileRetensionDaysParameter, hueParameter, saturationParameter, brightnessParameter, contrastParameter, sharpnessParameter, compmonoParameter, syncModeParameter, gainParameter, restrictedViewParameter, areaIdParameter, pTZCameraParameter, cameraIdParameter, videoDeviceInputIdParameter, locationIdParameter, setAsDefaultParameter, disabledParameter, continuousScaleParameter, preMotionParameter, postMotionParameter, repeatMotionFramesForMotionParameter, repeatNonMotionFramesForNonMotionParameter, repeatNonMotionFramesToResetParameter, pTZAddressParameter, pTZSerialInputIdParameter, userTCPIPParameter, userXParameter, userYParameter, userXYONParameter, progressiveParameter, resolutionFastParameter, resolutionMediumParameter, resolutionLowParameter, imageQualityFastParameter, imageQualityMediumParameter, imageQualitySlowParameter, analyticFramesToAlarmParameter, nonAnalyticFramesToResetParameter, analyticFramesForAnalyticsParameter, preAnalyticsParameter, postAnalyticsParameter, nonAnalyticFramesToNonAnalyticsParameter, rETURN_VALUE);
        }
        /// <summary>
        /// Two arguments and no rETURN_VALUE, so the row count is all that comes back.
        /// </summary>
        public virtual int sp_CameraActivate(Nullable<int> videoInputDeviceId, string inputString)
        {
            var videoInputDeviceIdParameter = videoInputDeviceId.HasValue ?
                new ObjectParameter("VideoInputDeviceId", videoInputDeviceId) :
                new ObjectParameter("VideoInputDeviceId", typeof(int));

            var inputStringParameter = inputString != null ?
                new ObjectParameter("InputString", inputString) :
                new ObjectParameter("InputString", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraActivate", videoInputDeviceIdParameter, inputStringParameter);
        }
        /// <summary>
        /// A null cameraId still reaches the procedure, as a typed NULL of int. userIP is passed on
        /// as given.
        /// </summary>
        public virtual int sp_CameraAnalyticsStorageSchedule_delete_ForCameraID(Nullable<int> cameraId, string userIP, ObjectParameter rETURN_VALUE)
        {
            var cameraIdParameter = cameraId.HasValue ?
                new ObjectParameter("CameraId", cameraId) :
                new ObjectParameter("CameraId", typeof(int));

            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraAnalyticsStorageSchedule_delete_ForCameraID", cameraIdParameter, userIPParameter, rETURN_VALUE);
        }
        /// <summary>
        /// The arguments put end before start. Both are int?, so a call with the bounds swapped
        /// compiles and sends them reversed.
        /// </summary>
        public virtual int sp_CameraAnalyticsStorageSchedule_insert(Nullable<int> endMinuteOfWeek, Nullable<int> analyticRules, Nullable<int> startMinuteOfWeek, Nullable<int> cameraId, ObjectParameter rETURN_VALUE)
        {
            var endMinuteOfWeekParameter = endMinuteOfWeek.HasValue ?
                new ObjectParameter("EndMinuteOfWeek", endMinuteOfWeek) :
                new ObjectParameter("EndMinuteOfWeek", typeof(int));

            var analyticRulesParameter = analyticRules.HasValue ?
                new ObjectParameter("AnalyticRules", analyticRules) :
                new ObjectParameter("AnalyticRules", typeof(int));

            var startMinuteOfWeekParameter = startMinuteOfWeek.HasValue ?
                new ObjectParameter("StartMinuteOfWeek", startMinuteOfWeek) :
                new ObjectParameter("StartMinuteOfWeek", typeof(int));

            var cameraIdParameter = cameraId.HasValue ?
                new ObjectParameter("CameraId", cameraId) :
                new ObjectParameter("CameraId", typeof(int));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraAnalyticsStorageSchedule_insert", endMinuteOfWeekParameter, analyticRulesParameter, startMinuteOfWeekParameter, cameraIdParameter, rETURN_VALUE);
        }
        /// <summary>
        /// Takes computerId and cameraPage where the insert above takes cameraId, and has no
        /// rETURN_VALUE. The order differs too: analyticRules comes before endMinuteOfWeek here and
        /// after it there.
        /// </summary>
        public virtual int sp_CameraAnalyticsStorageScheduleInsertComputer(Nullable<int> computerId, Nullable<int> analyticRules, Nullable<int> endMinuteOfWeek, Nullable<int> startMinuteOfWeek, Nullable<int> cameraPage)
        {
            var computerIdParameter = computerId.HasValue ?
                new ObjectParameter("ComputerId", computerId) :
                new ObjectParameter("ComputerId", typeof(int));

            var analyticRulesParameter = analyticRules.HasValue ?
                new ObjectParameter("AnalyticRules", analyticRules) :
                new ObjectParameter("AnalyticRules", typeof(int));

            var endMinuteOfWeekParameter = endMinuteOfWeek.HasValue ?
                new ObjectParameter("EndMinuteOfWeek", endMinuteOfWeek) :
                new ObjectParameter("EndMinuteOfWeek", typeof(int));

            var startMinuteOfWeekParameter = startMinuteOfWeek.HasValue ?
                new ObjectParameter("StartMinuteOfWeek", startMinuteOfWeek) :
                new ObjectParameter("StartMinuteOfWeek", typeof(int));

            var cameraPageParameter = cameraPage.HasValue ?
                new ObjectParameter("CameraPage", cameraPage) :
                new ObjectParameter("CameraPage", typeof(int));

            // No output parameter is passed, so only the affected-row count comes back.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraAnalyticsStorageScheduleInsertComputer", computerIdParameter, analyticRulesParameter, endMinuteOfWeekParameter, startMinuteOfWeekParameter, cameraPageParameter);
        }
    }
}
