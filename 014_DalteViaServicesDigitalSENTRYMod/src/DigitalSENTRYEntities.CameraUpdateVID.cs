/*
 * Wraps database stored procedures as typed methods on the Entity Framework 6 context, so callers
 * pass ordinary C# values instead of building commands. Each method turns its arguments into named
 * ObjectParameter objects, using a typed null parameter when an argument is null, then hands them
 * all to ObjectContext.ExecuteFunction under the procedure's function-import name. The wrappers
 * share no state beyond the context and its connection, and they can be called in any order. Four
 * methods return the int that ExecuteFunction reports, the name check returns a one-pass result
 * set, and the computer insert passes through a caller-supplied ObjectParameter.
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
        /// Sends a full set of camera settings for one video input device to sp_CameraUpdateVID in
        /// a single call. Every argument is nullable, and a null argument is still sent as a
        /// database null rather than left out, so the procedure always receives the complete
        /// parameter list. Whether a null keeps or clears a stored value is decided by the
        /// procedure, not here. Many neighbouring arguments share a type, so swapping two ints or
        /// shorts compiles without error; named arguments at the call site avoid that.
        /// </summary>
        public virtual int sp_CameraUpdateVID(Nullable<int> videoInputDeviceIdID, Nullable<int> cameraPage, Nullable<int> timeDisplayX, Nullable<int> timeDisplayY, Nullable<bool> timeDisplayOn, Nullable<int> dateDisplayX, Nullable<int> dateDisplayY, Nullable<bool> dateDisplayOn, Nullable<int> textDisplayX, Nullable<int> textDisplayY, Nullable<bool> textDisplayOn, string imageMask, Nullable<int> maxDiskStorageSpace, Nullable<int> normalImageSize, Nullable<int> alarmImageSize, Nullable<int> fastStorageRate, Nullable<int> mediumStorageRate, Nullable<int> slowStorageRate, Nullable<short> motionSensitivityChange, Nullable<short> motionAreaChange, Nullable<short> refCount, Nullable<short> repeatMotionFramesToAlarm, Nullable<int> cachedPreAlarmTime, Nullable<bool> archiveAll, Nullable<bool> archiveAlarms, Nullable<int> normalFileRetensionDays, Nullable<int> alarmFileRetensionDays, Nullable<short> hue, Nullable<short> saturation, Nullable<short> brightness, Nullable<short> contrast, Nullable<short> sharpness, Nullable<short> compmono, Nullable<short> syncMode, Nullable<short> gain, Nullable<bool> restrictedView, Nullable<int> areaId, Nullable<bool> pTZCamera, Nullable<int> locationId, Nullable<bool> setAsDefault, Nullable<bool> disabled, Nullable<int> continuousScale, Nullable<int> preMotion, Nullable<int> postMotion, Nullable<short> repeatMotionFramesForMotion, Nullable<short> repeatNonMotionFramesForNonMotion, Nullable<short> repeatNonMotionFramesToReset, Nullable<int> userX, Nullable<int> userY, Nullable<bool> userXYON, string userIP, Nullable<bool> progressive, Nullable<short> resolutionFast, Nullable<short> resolutionMedium, Nullable<short> resolutionLow, Nullable<short> imageQualityFast, Nullable<short> imageQualityMedium, Nullable<short> imageQualitySlow)
        {
            // This pattern is used for every value-type argument below. With a value, the (name,
            // value) constructor stores it: videoInputDeviceIdID = 42 gives Value 42. With null,
            // the (name, Type) constructor gives Value null and ParameterType int, because a null
            // value has no type for EF to infer the database type from. The string name, not the
            // C# variable, is what links the value to the function import's parameter.
            var videoInputDeviceIdIDParameter = videoInputDeviceIdID.HasValue ?
                new ObjectParameter("VideoInputDeviceIdID", videoInputDeviceIdID) :
                new ObjectParameter("VideoInputDeviceIdID", typeof(int));
    
            var cameraPageParameter = cameraPage.HasValue ?
                new ObjectParameter("CameraPage", cameraPage) :
                new ObjectParameter("CameraPage", typeof(int));
    
            // TimeDisplayX, TimeDisplayY and TimeDisplayOn travel as three independent parameters,
            // and nothing here ties them together. If a position is passed while the flag is null,
            // the procedure receives a null flag alongside that position.
            var timeDisplayXParameter = timeDisplayX.HasValue ?
                new ObjectParameter("TimeDisplayX", timeDisplayX) :
                new ObjectParameter("TimeDisplayX", typeof(int));
    
            var timeDisplayYParameter = timeDisplayY.HasValue ?
                new ObjectParameter("TimeDisplayY", timeDisplayY) :
                new ObjectParameter("TimeDisplayY", typeof(int));
    
            // Bool flags follow the same rule with typeof(bool), so a null flag reaches the
            // procedure as a database null, which is distinct from false.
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
    
            // Reference-type arguments are tested against null instead of HasValue. An empty
            // string is not null, so it is sent as an empty string and is not turned into a
            // database null.
            var imageMaskParameter = imageMask != null ?
                new ObjectParameter("ImageMask", imageMask) :
                new ObjectParameter("ImageMask", typeof(string));
    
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
    
            // From here the short arguments use typeof(short) for their null case. Keep that type
            // in step with the argument's type, so that a typed null and a real value describe the
            // same parameter type.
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
    
            var normalFileRetensionDaysParameter = normalFileRetensionDays.HasValue ?
                new ObjectParameter("NormalFileRetensionDays", normalFileRetensionDays) :
                new ObjectParameter("NormalFileRetensionDays", typeof(int));
    
            var alarmFileRetensionDaysParameter = alarmFileRetensionDays.HasValue ?
                new ObjectParameter("AlarmFileRetensionDays", alarmFileRetensionDays) :
                new ObjectParameter("AlarmFileRetensionDays", typeof(int));
    
            // Hue, Saturation, Brightness, Contrast, Sharpness and Gain are also parameters of
            // sp_CameraVideoSettingsPage_Log below, with the same names and the short type, so the
            // same values can be passed to both methods.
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
    
            // The repeat-frame counts are shorts, so the argument type already limits each one to
            // -32768..32767 before it reaches the database.
            var repeatMotionFramesForMotionParameter = repeatMotionFramesForMotion.HasValue ?
                new ObjectParameter("RepeatMotionFramesForMotion", repeatMotionFramesForMotion) :
                new ObjectParameter("RepeatMotionFramesForMotion", typeof(short));
    
            var repeatNonMotionFramesForNonMotionParameter = repeatNonMotionFramesForNonMotion.HasValue ?
                new ObjectParameter("RepeatNonMotionFramesForNonMotion", repeatNonMotionFramesForNonMotion) :
                new ObjectParameter("RepeatNonMotionFramesForNonMotion", typeof(short));
    
            var repeatNonMotionFramesToResetParameter = repeatNonMotionFramesToReset.HasValue ?
                new ObjectParameter("RepeatNonMotionFramesToReset", repeatNonMotionFramesToReset) :
                new ObjectParameter("RepeatNonMotionFramesToReset", typeof(short));
    
            // UserX, UserY and UserXYON form another position-plus-flag group. Like the time, date
            // and text display groups above, the three are sent independently.
            var userXParameter = userX.HasValue ?
                new ObjectParameter("UserX", userX) :
                new ObjectParameter("UserX", typeof(int));
    
            var userYParameter = userY.HasValue ?
                new ObjectParameter("UserY", userY) :
                new ObjectParameter("UserY", typeof(int));
    
            var userXYONParameter = userXYON.HasValue ?
                new ObjectParameter("UserXYON", userXYON) :
                new ObjectParameter("UserXYON", typeof(bool));
    
            // UserIP is a string, so like ImageMask it is checked against null rather than with
            // HasValue.
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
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
    
            // ImageQualitySlow is the last parameter built. Building a parameter does not send it,
            // so any new parameter must also be added to the ExecuteFunction argument list below.
            var imageQualitySlowParameter = imageQualitySlow.HasValue ?
                new ObjectParameter("ImageQualitySlow", imageQualitySlow) :
                new ObjectParameter("ImageQualitySlow", typeof(short));
    
            // The cast to IObjectContextAdapter is needed because DbContext implements that
            // interface explicitly, and ExecuteFunction lives on the underlying ObjectContext. The
            // non-generic overload runs the procedure at once and returns an int rather than rows.
            // Parameters are tied to the function import by their string names, so those strings
            // must match the model.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraUpdateVID", videoInputDeviceIdIDParameter, cameraPageParameter, timeDisplayXParameter, timeDisplayYParameter, timeDisplayOnParameter, dateDisplayXParameter, dateDisplayYParameter, dateDisplayOnParameter, textDisplayXParameter, textDisplayYParameter, textDisplayOnParameter, imageMaskParameter, maxDiskStorageSpaceParameter, normalImageSizeParameter, alarmImageSizeParameter, fastStorageRateParameter, mediumStorageRateParameter, slowStorageRateParameter, motionSensitivityChangeParameter, motionAreaChangeParameter, refCountParameter, repeatMotionFramesToAlarmParameter, cachedPreAlarmTimeParameter, archiveAllParameter, archiveAlarmsParameter, normalFileRetensionDaysParameter, alarmFileRetensionDaysParameter, hueParameter, saturationParameter, brightnessParameter, contrastParameter, sharpnessParameter, compmonoParameter, syncModeParameter, gainParameter, restrictedViewParameter, areaIdParameter, pTZCameraParameter, locationIdParameter, setAsDefaultParameter, disabledParameter, continuousScaleParameter, preMotionParameter, postMotionParameter, repeatMotionFramesForMotionParameter, repeatNonMotionFramesForNonMotionParameter, repeatNonMotionFramesToResetParameter, userXParameter, userYParameter, userXYONParameter, userIPParameter, progressiveParameter, resolutionFastParameter, resolutionMediumParameter, resolutionLowParameter, imageQualityFastParameter, imageQualityMediumParameter, imageQualitySlowParameter);
        }
    
    
        /// <summary>
        /// Sends a subset of the camera picture settings, plus the user's address and the computer,
        /// to sp_CameraVideoSettingsPage_Log. The argument order differs from sp_CameraUpdateVID:
        /// the picture values come first, and VideoInputDeviceIdID and CameraPage come last, after
        /// UserTCPIP and ComputerID. Copying a call between the two methods by position therefore
        /// puts values in the wrong places.
        /// </summary>
        public virtual int sp_CameraVideoSettingsPage_Log(Nullable<short> hue, Nullable<short> saturation, Nullable<short> brightness, Nullable<short> contrast, Nullable<short> sharpness, Nullable<short> gain, string userTCPIP, Nullable<int> videoInputDeviceIdID, Nullable<int> computerID, Nullable<int> cameraPage)
        {
            // The same null-to-typed-parameter rule applies here, so a null Hue is sent as a
            // short-typed database null.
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
    
            var gainParameter = gain.HasValue ?
                new ObjectParameter("Gain", gain) :
                new ObjectParameter("Gain", typeof(short));
    
            // UserTCPIP is the only string in this method. It is sent under the name UserTCPIP,
            // while the other wrappers here use UserIP for their user address argument, so the two
            // parameter names are not interchangeable.
            var userTCPIPParameter = userTCPIP != null ?
                new ObjectParameter("UserTCPIP", userTCPIP) :
                new ObjectParameter("UserTCPIP", typeof(string));
    
            var videoInputDeviceIdIDParameter = videoInputDeviceIdID.HasValue ?
                new ObjectParameter("VideoInputDeviceIdID", videoInputDeviceIdID) :
                new ObjectParameter("VideoInputDeviceIdID", typeof(int));
    
            var computerIDParameter = computerID.HasValue ?
                new ObjectParameter("ComputerID", computerID) :
                new ObjectParameter("ComputerID", typeof(int));
    
            var cameraPageParameter = cameraPage.HasValue ?
                new ObjectParameter("CameraPage", cameraPage) :
                new ObjectParameter("CameraPage", typeof(int));
    
            // Parameters are passed in the method's own argument order. The returned int is
            // whatever ExecuteFunction reports for the call, not a value computed from these
            // arguments.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraVideoSettingsPage_Log", hueParameter, saturationParameter, brightnessParameter, contrastParameter, sharpnessParameter, gainParameter, userTCPIPParameter, videoInputDeviceIdIDParameter, computerIDParameter, cameraPageParameter);
        }
    
        /// <summary>
        /// Passes an old UNC path, a new UNC path and the user's address to
        /// sp_ChangeStorageLocationUNC. All three arguments are strings, so any of them may be null
        /// and is then sent as a string-typed database null. Nothing here validates or normalizes
        /// the paths, so the values reach the procedure exactly as given.
        /// </summary>
        public virtual int sp_ChangeStorageLocationUNC(string oldUNC, string newUNC, string userIP)
        {
            // OldUNC and NewUNC have the same type and sit next to each other, so swapping them at
            // the call site still compiles. Named arguments make the direction of the change
            // explicit.
            var oldUNCParameter = oldUNC != null ?
                new ObjectParameter("OldUNC", oldUNC) :
                new ObjectParameter("OldUNC", typeof(string));
    
            var newUNCParameter = newUNC != null ?
                new ObjectParameter("NewUNC", newUNC) :
                new ObjectParameter("NewUNC", typeof(string));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // Like the camera update above, this uses the non-generic overload, which runs the
            // procedure immediately and returns its int.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_ChangeStorageLocationUNC", oldUNCParameter, newUNCParameter, userIPParameter);
        }
    
        /// <summary>
        /// Runs sp_CheckNameInUse for one camera name and maps each returned row to
        /// sp_CheckNameInUse_Result. The returned ObjectResult can be enumerated only once and a
        /// second pass throws, so copy it with ToList when the rows are needed more than once. Read
        /// the rows before the context is disposed.
        /// </summary>
        public virtual ObjectResult<sp_CheckNameInUse_Result> sp_CheckNameInUse(string cameraName)
        {
            // A null camera name is sent as a string-typed null rather than skipped. The procedure
            // still runs, and its answer for a null name decides the result.
            var cameraNameParameter = cameraName != null ?
                new ObjectParameter("CameraName", cameraName) :
                new ObjectParameter("CameraName", typeof(string));
    
            // The generic overload names the row type, and EF fills one sp_CheckNameInUse_Result
            // per row as the result is read.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_CheckNameInUse_Result>("sp_CheckNameInUse", cameraNameParameter);
        }
    
        /// <summary>
        /// Inserts a computer record through sp_Computer_insert. Unlike the other wrappers, the
        /// last argument is an ObjectParameter that the caller builds and keeps. It is passed
        /// through without changes, so its name and type must match the function import, and any
        /// value the procedure sets on it is read from the caller's own instance after the call.
        /// </summary>
        public virtual int sp_Computer_insert(string computerName, string location, string iPAddress, Nullable<int> prealarmMB, Nullable<int> videoServerPort, Nullable<int> copyToServer, Nullable<bool> setAsDefault, string userIP, ObjectParameter rETURN_VALUE)
        {
            // ComputerName, Location and IPAddress are adjacent strings, so their order at the
            // call site is easy to confuse without named arguments.
            var computerNameParameter = computerName != null ?
                new ObjectParameter("ComputerName", computerName) :
                new ObjectParameter("ComputerName", typeof(string));
    
            var locationParameter = location != null ?
                new ObjectParameter("Location", location) :
                new ObjectParameter("Location", typeof(string));
    
            var iPAddressParameter = iPAddress != null ?
                new ObjectParameter("IPAddress", iPAddress) :
                new ObjectParameter("IPAddress", typeof(string));
    
            // PrealarmMB, VideoServerPort and CopyToServer are all ints, and each null becomes an
            // int-typed database null. SetAsDefault, which follows them, is a bool and uses
            // typeof(bool) instead.
            var prealarmMBParameter = prealarmMB.HasValue ?
                new ObjectParameter("PrealarmMB", prealarmMB) :
                new ObjectParameter("PrealarmMB", typeof(int));
    
            var videoServerPortParameter = videoServerPort.HasValue ?
                new ObjectParameter("VideoServerPort", videoServerPort) :
                new ObjectParameter("VideoServerPort", typeof(int));
    
            var copyToServerParameter = copyToServer.HasValue ?
                new ObjectParameter("CopyToServer", copyToServer) :
                new ObjectParameter("CopyToServer", typeof(int));
    
            var setAsDefaultParameter = setAsDefault.HasValue ?
                new ObjectParameter("SetAsDefault", setAsDefault) :
                new ObjectParameter("SetAsDefault", typeof(bool));
    
            // UserIP uses the same name and null handling as in sp_CameraUpdateVID and
            // sp_ChangeStorageLocationUNC.
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // rETURN_VALUE is added last with no null check. It is not created here like the other
            // parameters, so whatever the caller supplied, null included, goes to ExecuteFunction
            // unchanged.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_Computer_insert", computerNameParameter, locationParameter, iPAddressParameter, prealarmMBParameter, videoServerPortParameter, copyToServerParameter, setAsDefaultParameter, userIPParameter, rETURN_VALUE);
        }
    }
}
