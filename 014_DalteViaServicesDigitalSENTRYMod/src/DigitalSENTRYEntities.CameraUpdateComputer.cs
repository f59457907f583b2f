/*
 * Updates one computer's camera settings through the database stored procedure
 * sp_CameraUpdateComputer, reached from this Entity Framework context. The method turns each
 * nullable argument into an ObjectParameter. When an argument has a value, the parameter carries
 * that value. When it is null, the parameter carries only its CLR type, so the procedure receives
 * SQL NULL. All parameters then go in one ExecuteFunction call, and its integer result is returned
 * unchanged. Nothing is kept between calls, and no call has to come before this one beyond having
 * a working context.
 */
using Autofac;
using DSEntities;
using System.Data.SqlClient;

namespace DalteViaServices.DigitalSENTRYModel {
    internal partial class DigitalSENTRYEntities {
        /// <summary>
        /// Every argument is nullable so that a caller can leave any setting unspecified, and the
        /// method adds no checks or defaults of its own. Ranges, required fields and what a NULL
        /// means for each column are left entirely to the stored procedure. The method is virtual,
        /// so a subclass of the context can replace it.
        /// </summary>
        public virtual int sp_CameraUpdateComputer(int? computerID, int? cameraPage, int? timeDisplayX, int? timeDisplayY, bool? timeDisplayOn, int? dateDisplayX, int? dateDisplayY,
            bool? dateDisplayOn, int? textDisplayX, int? textDisplayY, bool? textDisplayOn, string imageMask, int? maxDiskStorageSpace, int? normalImageSize, int? alarmImageSize, int? fastStorageRate,
            int? mediumStorageRate, int? slowStorageRate, short? motionSensitivityChange, short? motionAreaChange, short? refCount, short? repeatMotionFramesToAlarm, int? cachedPreAlarmTime,
            bool? archiveAll, bool? archiveAlarms, int? normalFileRetensionDays, int? alarmFileRetensionDays, short? hue, short? saturation, short? brightness, short? contrast, short? sharpness,
            short? compmono, short? syncMode, short? gain, bool? restrictedView, int? areaId, bool? pTZCamera, int? locationId, bool? setAsDefault, bool? disabled, int? continuousScale,
            int? preMotion, int? postMotion, short? repeatMotionFramesForMotion, short? repeatNonMotionFramesForNonMotion, short? repeatNonMotionFramesToReset, int? userX, int? userY,
            bool? userXYON, string userIP, bool? progressive, short? resolutionFast, short? resolutionMedium, short? resolutionLow, short? imageQualityFast, short? imageQualityMedium,
            short? imageQualitySlow) {
            // Each parameter below follows the same pattern. For example, computerID = 5 gives
            // ObjectParameter("ComputerID", 5), whose type is taken from the boxed int. computerID
            // = null gives ObjectParameter("ComputerID", typeof(int)), which has no value but
            // still states the type, so Entity Framework can send a correctly typed NULL.
            var computerIDParameter = computerID.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("ComputerID", computerID) : new System.Data.Entity.Core.Objects.ObjectParameter("ComputerID", typeof(int));

            // The quoted name must match the parameter name declared on the model's function
            // import for this procedure. Renaming the string without changing the model makes the
            // call fail when it runs, not when it compiles.
            var cameraPageParameter = cameraPage.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("CameraPage", cameraPage) : new System.Data.Entity.Core.Objects.ObjectParameter("CameraPage", typeof(int));

            var timeDisplayXParameter = timeDisplayX.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("TimeDisplayX", timeDisplayX) : new System.Data.Entity.Core.Objects.ObjectParameter("TimeDisplayX", typeof(int));

            var timeDisplayYParameter = timeDisplayY.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("TimeDisplayY", timeDisplayY) : new System.Data.Entity.Core.Objects.ObjectParameter("TimeDisplayY", typeof(int));

            // For nullable bools, HasValue is true for both true and false. Passing false sends an
            // explicit false, and only null leaves the setting as NULL. The Date and Text display
            // flags below behave the same way.
            var timeDisplayOnParameter = timeDisplayOn.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("TimeDisplayOn", timeDisplayOn) : new System.Data.Entity.Core.Objects.ObjectParameter("TimeDisplayOn", typeof(bool));

            var dateDisplayXParameter = dateDisplayX.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("DateDisplayX", dateDisplayX) : new System.Data.Entity.Core.Objects.ObjectParameter("DateDisplayX", typeof(int));

            var dateDisplayYParameter = dateDisplayY.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("DateDisplayY", dateDisplayY) : new System.Data.Entity.Core.Objects.ObjectParameter("DateDisplayY", typeof(int));

            var dateDisplayOnParameter = dateDisplayOn.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("DateDisplayOn", dateDisplayOn) : new System.Data.Entity.Core.Objects.ObjectParameter("DateDisplayOn", typeof(bool));

            var textDisplayXParameter = textDisplayX.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("TextDisplayX", textDisplayX) : new System.Data.Entity.Core.Objects.ObjectParameter("TextDisplayX", typeof(int));

            var textDisplayYParameter = textDisplayY.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("TextDisplayY", textDisplayY) : new System.Data.Entity.Core.Objects.ObjectParameter("TextDisplayY", typeof(int));

            var textDisplayOnParameter = textDisplayOn.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("TextDisplayOn", textDisplayOn) : new System.Data.Entity.Core.Objects.ObjectParameter("TextDisplayOn", typeof(bool));

            // String arguments are tested against null rather than with HasValue. An empty string
            // is therefore passed through as a real value and not turned into NULL.
            var imageMaskParameter = imageMask != null ? new System.Data.Entity.Core.Objects.ObjectParameter("ImageMask", imageMask) : new System.Data.Entity.Core.Objects.ObjectParameter("ImageMask", typeof(string));

            // The typeof(int) in the null branch has to match the CLR type of the C# argument and
            // of the model parameter. If it disagrees with the mapped type, the NULL case can fail
            // even though the valued case works.
            var maxDiskStorageSpaceParameter = maxDiskStorageSpace.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("MaxDiskStorageSpace", maxDiskStorageSpace) : new System.Data.Entity.Core.Objects.ObjectParameter("MaxDiskStorageSpace", typeof(int));

            var normalImageSizeParameter = normalImageSize.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("NormalImageSize", normalImageSize) : new System.Data.Entity.Core.Objects.ObjectParameter("NormalImageSize", typeof(int));

            var alarmImageSizeParameter = alarmImageSize.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("AlarmImageSize", alarmImageSize) : new System.Data.Entity.Core.Objects.ObjectParameter("AlarmImageSize", typeof(int));

            var fastStorageRateParameter = fastStorageRate.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("FastStorageRate", fastStorageRate) : new System.Data.Entity.Core.Objects.ObjectParameter("FastStorageRate", typeof(int));

            var mediumStorageRateParameter = mediumStorageRate.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("MediumStorageRate", mediumStorageRate) : new System.Data.Entity.Core.Objects.ObjectParameter("MediumStorageRate", typeof(int));

            var slowStorageRateParameter = slowStorageRate.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("SlowStorageRate", slowStorageRate) : new System.Data.Entity.Core.Objects.ObjectParameter("SlowStorageRate", typeof(int));

            // From here on several settings are short rather than int, so their null branches use
            // typeof(short). Changing an argument's width means changing the typeof in its null
            // branch as well.
            var motionSensitivityChangeParameter = motionSensitivityChange.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("MotionSensitivityChange", motionSensitivityChange) : new System.Data.Entity.Core.Objects.ObjectParameter("MotionSensitivityChange", typeof(short));

            var motionAreaChangeParameter = motionAreaChange.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("MotionAreaChange", motionAreaChange) : new System.Data.Entity.Core.Objects.ObjectParameter("MotionAreaChange", typeof(short));

            // RefCount is passed through as given, like every other argument. This method neither
            // reads nor adjusts it.
            var refCountParameter = refCount.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("RefCount", refCount) : new System.Data.Entity.Core.Objects.ObjectParameter("RefCount", typeof(short));

            var repeatMotionFramesToAlarmParameter = repeatMotionFramesToAlarm.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("RepeatMotionFramesToAlarm", repeatMotionFramesToAlarm) : new System.Data.Entity.Core.Objects.ObjectParameter("RepeatMotionFramesToAlarm", typeof(short));

            var cachedPreAlarmTimeParameter = cachedPreAlarmTime.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("CachedPreAlarmTime", cachedPreAlarmTime) : new System.Data.Entity.Core.Objects.ObjectParameter("CachedPreAlarmTime", typeof(int));

            // The two archive flags are sent as separate parameters. Any rule linking ArchiveAll
            // and ArchiveAlarms is enforced, if at all, by the procedure and not here.
            var archiveAllParameter = archiveAll.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("ArchiveAll", archiveAll) : new System.Data.Entity.Core.Objects.ObjectParameter("ArchiveAll", typeof(bool));

            var archiveAlarmsParameter = archiveAlarms.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("ArchiveAlarms", archiveAlarms) : new System.Data.Entity.Core.Objects.ObjectParameter("ArchiveAlarms", typeof(bool));

            // The two retention values are forwarded unchanged. No check for negative or zero day
            // counts is made on this side.
            var normalFileRetensionDaysParameter = normalFileRetensionDays.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("NormalFileRetensionDays", normalFileRetensionDays) : new System.Data.Entity.Core.Objects.ObjectParameter("NormalFileRetensionDays", typeof(int));

            var alarmFileRetensionDaysParameter = alarmFileRetensionDays.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("AlarmFileRetensionDays", alarmFileRetensionDays) : new System.Data.Entity.Core.Objects.ObjectParameter("AlarmFileRetensionDays", typeof(int));

            // Hue, saturation, brightness, contrast and sharpness are forwarded as shorts with no
            // range clamping. A value outside what the database column accepts is rejected or
            // converted only by the database.
            var hueParameter = hue.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("Hue", hue) : new System.Data.Entity.Core.Objects.ObjectParameter("Hue", typeof(short));

            var saturationParameter = saturation.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("Saturation", saturation) : new System.Data.Entity.Core.Objects.ObjectParameter("Saturation", typeof(short));

            var brightnessParameter = brightness.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("Brightness", brightness) : new System.Data.Entity.Core.Objects.ObjectParameter("Brightness", typeof(short));

            var contrastParameter = contrast.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("Contrast", contrast) : new System.Data.Entity.Core.Objects.ObjectParameter("Contrast", typeof(short));

            var sharpnessParameter = sharpness.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("Sharpness", sharpness) : new System.Data.Entity.Core.Objects.ObjectParameter("Sharpness", typeof(short));

            var compmonoParameter = compmono.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("Compmono", compmono) : new System.Data.Entity.Core.Objects.ObjectParameter("Compmono", typeof(short));

            var syncModeParameter = syncMode.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("SyncMode", syncMode) : new System.Data.Entity.Core.Objects.ObjectParameter("SyncMode", typeof(short));

            var gainParameter = gain.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("Gain", gain) : new System.Data.Entity.Core.Objects.ObjectParameter("Gain", typeof(short));

            var restrictedViewParameter = restrictedView.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("RestrictedView", restrictedView) : new System.Data.Entity.Core.Objects.ObjectParameter("RestrictedView", typeof(bool));

            // AreaId and LocationId further down are plain integers here. Whether they must refer
            // to existing rows is decided by the database, not by this wrapper.
            var areaIdParameter = areaId.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("AreaId", areaId) : new System.Data.Entity.Core.Objects.ObjectParameter("AreaId", typeof(int));

            var pTZCameraParameter = pTZCamera.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("PTZCamera", pTZCamera) : new System.Data.Entity.Core.Objects.ObjectParameter("PTZCamera", typeof(bool));

            var locationIdParameter = locationId.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("LocationId", locationId) : new System.Data.Entity.Core.Objects.ObjectParameter("LocationId", typeof(int));

            // SetAsDefault and Disabled are ordinary nullable flags. Whatever effect they have on
            // other cameras or computers happens inside the procedure and is invisible from this
            // method.
            var setAsDefaultParameter = setAsDefault.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("SetAsDefault", setAsDefault) : new System.Data.Entity.Core.Objects.ObjectParameter("SetAsDefault", typeof(bool));

            var disabledParameter = disabled.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("Disabled", disabled) : new System.Data.Entity.Core.Objects.ObjectParameter("Disabled", typeof(bool));

            var continuousScaleParameter = continuousScale.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("ContinuousScale", continuousScale) : new System.Data.Entity.Core.Objects.ObjectParameter("ContinuousScale", typeof(int));

            var preMotionParameter = preMotion.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("PreMotion", preMotion) : new System.Data.Entity.Core.Objects.ObjectParameter("PreMotion", typeof(int));

            var postMotionParameter = postMotion.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("PostMotion", postMotion) : new System.Data.Entity.Core.Objects.ObjectParameter("PostMotion", typeof(int));

            var repeatMotionFramesForMotionParameter = repeatMotionFramesForMotion.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("RepeatMotionFramesForMotion", repeatMotionFramesForMotion) : new System.Data.Entity.Core.Objects.ObjectParameter("RepeatMotionFramesForMotion", typeof(short));

            var repeatNonMotionFramesForNonMotionParameter = repeatNonMotionFramesForNonMotion.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("RepeatNonMotionFramesForNonMotion", repeatNonMotionFramesForNonMotion) : new System.Data.Entity.Core.Objects.ObjectParameter("RepeatNonMotionFramesForNonMotion", typeof(short));

            var repeatNonMotionFramesToResetParameter = repeatNonMotionFramesToReset.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("RepeatNonMotionFramesToReset", repeatNonMotionFramesToReset) : new System.Data.Entity.Core.Objects.ObjectParameter("RepeatNonMotionFramesToReset", typeof(short));

            // UserX, UserY and UserXYON travel as three independent parameters. Sending
            // coordinates with the flag left null, or the reverse, is not prevented here.
            var userXParameter = userX.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("UserX", userX) : new System.Data.Entity.Core.Objects.ObjectParameter("UserX", typeof(int));

            var userYParameter = userY.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("UserY", userY) : new System.Data.Entity.Core.Objects.ObjectParameter("UserY", typeof(int));

            var userXYONParameter = userXYON.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("UserXYON", userXYON) : new System.Data.Entity.Core.Objects.ObjectParameter("UserXYON", typeof(bool));

            // UserIP uses the same null test as ImageMask. Its text is sent without any format
            // check, so an empty or malformed string reaches the procedure as a value.
            var userIPParameter = userIP != null ? new System.Data.Entity.Core.Objects.ObjectParameter("UserIP", userIP) : new System.Data.Entity.Core.Objects.ObjectParameter("UserIP", typeof(string));

            var progressiveParameter = progressive.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("Progressive", progressive) : new System.Data.Entity.Core.Objects.ObjectParameter("Progressive", typeof(bool));

            // The three resolution parameters and the three image-quality parameters after them
            // are all shorts. Each is sent independently, so a caller may update some tiers and
            // leave others NULL.
            var resolutionFastParameter = resolutionFast.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("ResolutionFast", resolutionFast) : new System.Data.Entity.Core.Objects.ObjectParameter("ResolutionFast", typeof(short));

            var resolutionMediumParameter = resolutionMedium.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("ResolutionMedium", resolutionMedium) : new System.Data.Entity.Core.Objects.ObjectParameter("ResolutionMedium", typeof(short));

            var resolutionLowParameter = resolutionLow.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("ResolutionLow", resolutionLow) : new System.Data.Entity.Core.Objects.ObjectParameter("ResolutionLow", typeof(short));

            // The quality tiers are named Fast, Medium and Slow, while the resolution tiers above
            // end in Low. The quoted names must still match the model exactly as written.
            var imageQualityFastParameter = imageQualityFast.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("ImageQualityFast", imageQualityFast) : new System.Data.Entity.Core.Objects.ObjectParameter("ImageQualityFast", typeof(short));

            var imageQualityMediumParameter = imageQualityMedium.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("ImageQualityMedium", imageQualityMedium) : new System.Data.Entity.Core.Objects.ObjectParameter("ImageQualityMedium", typeof(short));

            // This is the last parameter built before the call. Adding a procedure argument means
            // adding a parameter here, adding it to the ExecuteFunction list below and updating
            // the model's function import, all three together.
            var imageQualitySlowParameter = imageQualitySlow.HasValue ? new System.Data.Entity.Core.Objects.ObjectParameter("ImageQualitySlow", imageQualitySlow) : new System.Data.Entity.Core.Objects.ObjectParameter("ImageQualitySlow", typeof(short));

            // The cast to IObjectContextAdapter exposes the underlying ObjectContext, which is
            // what provides ExecuteFunction. Binding uses each ObjectParameter's name, while the
            // array keeps declaration order. The returned int is whatever ExecuteFunction reports
            // for the non-query call, and it is handed back unchanged. No try block or transaction
            // is opened here, so any database error propagates straight to the caller.
            return ((System.Data.Entity.Infrastructure.IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraUpdateComputer", computerIDParameter, cameraPageParameter, timeDisplayXParameter, timeDisplayYParameter, timeDisplayOnParameter, dateDisplayXParameter, dateDisplayYParameter,
                dateDisplayOnParameter, textDisplayXParameter, textDisplayYParameter, textDisplayOnParameter, imageMaskParameter, maxDiskStorageSpaceParameter, normalImageSizeParameter, alarmImageSizeParameter, fastStorageRateParameter,
                mediumStorageRateParameter, slowStorageRateParameter, motionSensitivityChangeParameter, motionAreaChangeParameter, refCountParameter, repeatMotionFramesToAlarmParameter, cachedPreAlarmTimeParameter,
                archiveAllParameter, archiveAlarmsParameter, normalFileRetensionDaysParameter, alarmFileRetensionDaysParameter, hueParameter, saturationParameter, brightnessParameter, contrastParameter, sharpnessParameter,
                compmonoParameter, syncModeParameter, gainParameter, restrictedViewParameter, areaIdParameter, pTZCameraParameter, locationIdParameter, setAsDefaultParameter, disabledParameter, continuousScaleParameter,
                preMotionParameter, postMotionParameter, repeatMotionFramesForMotionParameter, repeatNonMotionFramesForNonMotionParameter, repeatNonMotionFramesToResetParameter, userXParameter, userYParameter,
                userXYONParameter, userIPParameter, progressiveParameter, resolutionFastParameter, resolutionMediumParameter, resolutionLowParameter, imageQualityFastParameter, imageQualityMediumParameter,
                imageQualitySlowParameter);
        }
    }
}
