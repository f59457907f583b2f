/*
 * Runs the stored procedure mapped as the function import sp_CameraUpdateSystem, sending one flat
 * set of camera display, storage, motion, archive, image and location settings in a single call.
 * The method first turns each nullable argument into an ObjectParameter that is either valued or
 * typed-but-empty. It then hands all of them to the ObjectContext behind this DbContext, which
 * executes the procedure at once and returns its integer result. No state is kept between calls,
 * and no other context method has to run first.
 */
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;

namespace DalteViaServices.DigitalSENTRYModel
{
    internal partial class DigitalSENTRYEntities : DbContext
    {
        /// <summary>
        /// Every argument is nullable, so a caller can leave any setting unset and have a database
        /// null sent for it; whatever the procedure does with those nulls is decided on the server.
        /// The method is virtual, so a subclass or test double can replace the database call. The
        /// int result is whatever ObjectContext.ExecuteFunction reports, which in Entity Framework
        /// is the affected-row count given by the provider.
        /// </summary>
        public virtual int sp_CameraUpdateSystem(int? cameraPage, int? timeDisplayX, int? timeDisplayY, bool? timeDisplayOn, int? dateDisplayX, int? dateDisplayY, bool? dateDisplayOn, int? textDisplayX, int? textDisplayY, bool? textDisplayOn, string imageMask, int? maxDiskStorageSpace, int? normalImageSize, int? alarmImageSize, int? fastStorageRate, int? mediumStorageRate, int? slowStorageRate, short? motionSensitivityChange, short? motionAreaChange, short? refCount, short? repeatMotionFramesToAlarm, int? cachedPreAlarmTime, bool? archiveAll, bool? archiveAlarms, int? normalFileRetensionDays, int? alarmFileRetensionDays, short? hue, short? saturation, short? brightness, short? contrast, short? sharpness, short? compmono, short? syncMode, short? gain, bool? restrictedView, int? areaId, bool? pTZCamera, int? locationId, bool? setAsDefault, bool? disabled, int? continuousScale, int? preMotion, int? postMotion, short? repeatMotionFramesForMotion, short? repeatNonMotionFramesForNonMotion, short? repeatNonMotionFramesToReset, int? userX, int? userY, bool? userXYON, string userIP, bool? progressive, short? resolutionFast, short? resolutionMedium, short? resolutionLow, short? imageQualityFast, short? imageQualityMedium, short? imageQualitySlow)
        {
            // Each parameter follows the same two-way choice. With a value, the ObjectParameter
            // takes its type from the boxed value: cameraPage = 3 boxes to an Int32 and is sent as
            // 3. With null, the type is given explicitly, so cameraPage = null still yields an
            // Int32 parameter, but one that carries no value and reaches the database as null.
            var cameraPageParameter = cameraPage.HasValue ?
                new ObjectParameter("CameraPage", cameraPage) :
                new ObjectParameter("CameraPage", typeof(int));
    
            // The quoted name string is what ties the value to the function import's parameter of
            // that name. A misspelled or renamed string compiles cleanly and only fails when the
            // call runs.
            var timeDisplayXParameter = timeDisplayX.HasValue ?
                new ObjectParameter("TimeDisplayX", timeDisplayX) :
                new ObjectParameter("TimeDisplayX", typeof(int));
    
            var timeDisplayYParameter = timeDisplayY.HasValue ?
                new ObjectParameter("TimeDisplayY", timeDisplayY) :
                new ObjectParameter("TimeDisplayY", typeof(int));
    
            // Boolean settings follow the same rule. false is a real value and is sent as false;
            // only null leaves the parameter empty. The procedure can therefore tell "turn off"
            // apart from "not given".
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
    
            // Strings are tested with != null because string has no HasValue. An empty string is a
            // value, so it is passed through as-is rather than being turned into a database null.
            var imageMaskParameter = imageMask != null ?
                new ObjectParameter("ImageMask", imageMask) :
                new ObjectParameter("ImageMask", typeof(string));
    
            // The explicit typeof(int) in the null branch must match the type the model declares
            // for this parameter. Swapping it for another type changes the parameter the context
            // builds even when no value is supplied.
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
    
            // From here several settings are short?, so both branches produce Int16 parameters. A
            // boxed short keeps its Int16 type, so passing a short value and passing null end up
            // with the same parameter type.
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
    
            // The archive flags are separate bool? values, so a caller may set one, both, or
            // neither. Any combination rules between them, if there are any, are not enforced
            // here.
            var archiveAllParameter = archiveAll.HasValue ?
                new ObjectParameter("ArchiveAll", archiveAll) :
                new ObjectParameter("ArchiveAll", typeof(bool));
    
            var archiveAlarmsParameter = archiveAlarms.HasValue ?
                new ObjectParameter("ArchiveAlarms", archiveAlarms) :
                new ObjectParameter("ArchiveAlarms", typeof(bool));
    
            // Retention day counts are passed through unchecked. Zero and negative numbers reach
            // the procedure exactly as given, with no range test on the client side.
            var normalFileRetensionDaysParameter = normalFileRetensionDays.HasValue ?
                new ObjectParameter("NormalFileRetensionDays", normalFileRetensionDays) :
                new ObjectParameter("NormalFileRetensionDays", typeof(int));
    
            var alarmFileRetensionDaysParameter = alarmFileRetensionDays.HasValue ?
                new ObjectParameter("AlarmFileRetensionDays", alarmFileRetensionDays) :
                new ObjectParameter("AlarmFileRetensionDays", typeof(int));
    
            // The image adjustment settings are all short?. A value outside the Int16 range cannot
            // reach this method, because the caller's own conversion to short has to succeed
            // first.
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
    
            // The area and location identifiers are sent as plain integers. Whether they refer to
            // existing rows is left to the procedure or to database constraints, not checked
            // before the call.
            var areaIdParameter = areaId.HasValue ?
                new ObjectParameter("AreaId", areaId) :
                new ObjectParameter("AreaId", typeof(int));
    
            var pTZCameraParameter = pTZCamera.HasValue ?
                new ObjectParameter("PTZCamera", pTZCamera) :
                new ObjectParameter("PTZCamera", typeof(bool));
    
            var locationIdParameter = locationId.HasValue ?
                new ObjectParameter("LocationId", locationId) :
                new ObjectParameter("LocationId", typeof(int));
    
            // Like the other bool? flags, a null here means the flag was not supplied; it is not
            // treated as false.
            var setAsDefaultParameter = setAsDefault.HasValue ?
                new ObjectParameter("SetAsDefault", setAsDefault) :
                new ObjectParameter("SetAsDefault", typeof(bool));
    
            var disabledParameter = disabled.HasValue ?
                new ObjectParameter("Disabled", disabled) :
                new ObjectParameter("Disabled", typeof(bool));
    
            // The motion timing values pass through unchanged with no unit conversion. Whatever
            // units the procedure expects must already be used by the caller.
            var continuousScaleParameter = continuousScale.HasValue ?
                new ObjectParameter("ContinuousScale", continuousScale) :
                new ObjectParameter("ContinuousScale", typeof(int));
    
            var preMotionParameter = preMotion.HasValue ?
                new ObjectParameter("PreMotion", preMotion) :
                new ObjectParameter("PreMotion", typeof(int));
    
            var postMotionParameter = postMotion.HasValue ?
                new ObjectParameter("PostMotion", postMotion) :
                new ObjectParameter("PostMotion", typeof(int));
    
            // The three repeat-frame counts are short? and use the same Int16 pattern as the
            // earlier motion settings.
            var repeatMotionFramesForMotionParameter = repeatMotionFramesForMotion.HasValue ?
                new ObjectParameter("RepeatMotionFramesForMotion", repeatMotionFramesForMotion) :
                new ObjectParameter("RepeatMotionFramesForMotion", typeof(short));
    
            var repeatNonMotionFramesForNonMotionParameter = repeatNonMotionFramesForNonMotion.HasValue ?
                new ObjectParameter("RepeatNonMotionFramesForNonMotion", repeatNonMotionFramesForNonMotion) :
                new ObjectParameter("RepeatNonMotionFramesForNonMotion", typeof(short));
    
            var repeatNonMotionFramesToResetParameter = repeatNonMotionFramesToReset.HasValue ?
                new ObjectParameter("RepeatNonMotionFramesToReset", repeatNonMotionFramesToReset) :
                new ObjectParameter("RepeatNonMotionFramesToReset", typeof(short));
    
            // The user position is split into X, Y and an on flag. Each part is nullable on its
            // own, so one can be sent while another is left null.
            var userXParameter = userX.HasValue ?
                new ObjectParameter("UserX", userX) :
                new ObjectParameter("UserX", typeof(int));
    
            var userYParameter = userY.HasValue ?
                new ObjectParameter("UserY", userY) :
                new ObjectParameter("UserY", typeof(int));
    
            var userXYONParameter = userXYON.HasValue ?
                new ObjectParameter("UserXYON", userXYON) :
                new ObjectParameter("UserXYON", typeof(bool));
    
            // This string uses the same != null test as the image mask argument, so an empty
            // address string is sent as a value rather than as null.
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            var progressiveParameter = progressive.HasValue ?
                new ObjectParameter("Progressive", progressive) :
                new ObjectParameter("Progressive", typeof(bool));
    
            // The resolution and image quality settings are all short? and are handled the same
            // way as the other Int16 parameters.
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
    
            // The cast to IObjectContextAdapter is needed because DbContext exposes its underlying
            // ObjectContext only through that interface. ExecuteFunction runs the procedure
            // straight away and does not call SaveChanges, so changes already tracked by this
            // context are neither saved nor included by this call. Any database error raised by
            // the procedure comes back to the caller as an exception.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraUpdateSystem", cameraPageParameter, timeDisplayXParameter, timeDisplayYParameter, timeDisplayOnParameter, dateDisplayXParameter, dateDisplayYParameter, dateDisplayOnParameter, textDisplayXParameter, textDisplayYParameter, textDisplayOnParameter, imageMaskParameter, maxDiskStorageSpaceParameter, normalImageSizeParameter, alarmImageSizeParameter, fastStorageRateParameter, mediumStorageRateParameter, slowStorageRateParameter, motionSensitivityChangeParameter, motionAreaChangeParameter, refCountParameter, repeatMotionFramesToAlarmParameter, cachedPreAlarmTimeParameter, archiveAllParameter, archiveAlarmsParameter, normalFileRetensionDaysParameter, alarmFileRetensionDaysParameter, hueParameter, saturationParameter, brightnessParameter, contrastParameter, sharpnessParameter, compmonoParameter, syncModeParameter, gainParameter, restrictedViewParameter, areaIdParameter, pTZCameraParameter, locationIdParameter, setAsDefaultParameter, disabledParameter, continuousScaleParameter, preMotionParameter, postMotionParameter, repeatMotionFramesForMotionParameter, repeatNonMotionFramesForNonMotionParameter, repeatNonMotionFramesToResetParameter, userXParameter, userYParameter, userXYONParameter, userIPParameter, progressiveParameter, resolutionFastParameter, resolutionMediumParameter, resolutionLowParameter, imageQualityFastParameter, imageQualityMediumParameter, imageQualitySlowParameter);
        }
    }
}
