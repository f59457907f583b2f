/*
 * Calls the stored-procedure function import sp_Camera_insert through Entity Framework 6, passing
 * camera settings such as overlay positions, storage rates, image adjustments, motion and
 * analytics frame counts, and related ids. The single method turns each of its 61 input arguments
 * into a named ObjectParameter. An argument that has a value gets a parameter carrying that value,
 * and a null argument gets a parameter with a declared type and no value. It then hands all of
 * these, plus a caller-supplied return parameter, to ObjectContext.ExecuteFunction in one call. No
 * state is kept between calls: every parameter object is built fresh, and the only object reached
 * on the context is its underlying ObjectContext.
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
        /// Every input argument may be null, and nothing here validates, clamps or cross-checks any
        /// of them, so values reach the procedure exactly as given. The method is virtual, so a
        /// derived context can override it. The int result is what ExecuteFunction returns for a
        /// non-query function, the rows-affected count the command reports. rETURN_VALUE is not
        /// wrapped or checked; the caller must create it, and reads its Value after the call
        /// returns.
        /// </summary>
        public virtual int sp_Camera_insert(string cameraName, string description, string displayText, Nullable<short> videoInputNumber, Nullable<int> timeDisplayX, Nullable<int> timeDisplayY, Nullable<bool> timeDisplayOn, Nullable<int> dateDisplayX, Nullable<int> dateDisplayY, Nullable<bool> dateDisplayOn, Nullable<int> textDisplayX, Nullable<int> textDisplayY, Nullable<bool> textDisplayOn, string imageMask, Nullable<int> maxDiskStorageSpace, Nullable<int> normalImageSize, Nullable<int> alarmImageSize, Nullable<int> fastStorageRate, Nullable<int> mediumStorageRate, Nullable<int> slowStorageRate, Nullable<short> motionSensitivityChange, Nullable<short> motionAreaChange, Nullable<short> refCount, Nullable<short> repeatMotionFramesToAlarm, Nullable<int> cachedPreAlarmTime, Nullable<bool> archiveAll, Nullable<bool> archiveAlarms, Nullable<bool> active, Nullable<bool> changedFlag, Nullable<int> normalFileRetensionDays, Nullable<int> alarmFileRetensionDays, Nullable<short> hue, Nullable<short> saturation, Nullable<short> brightness, Nullable<short> contrast, Nullable<short> sharpness, Nullable<short> compmono, Nullable<short> syncMode, Nullable<short> gain, Nullable<bool> restrictedView, Nullable<int> areaId, Nullable<bool> pTZCamera, Nullable<int> videoDeviceInputId, Nullable<int> locationId, Nullable<bool> setAsDefault, Nullable<bool> disabled, Nullable<int> continuousScale, Nullable<int> preMotion, Nullable<int> postMotion, Nullable<short> repeatMotionFramesForMotion, Nullable<short> repeatNonMotionFramesForNonMotion, Nullable<short> repeatNonMotionFramesToReset, Nullable<short> analyticFramesToAlarm, Nullable<short> nonAnalyticFramesToReset, Nullable<short> analyticFramesForAnalytics, Nullable<int> preAnalytics, Nullable<int> postAnalytics, Nullable<short> nonAnalyticFramesToNonAnalytics, Nullable<int> userX, Nullable<int> userY, Nullable<bool> userXYON, ObjectParameter rETURN_VALUE)
        {
            // The value constructor of ObjectParameter rejects null and infers the parameter type
            // from the value. A null string therefore uses the type-only constructor with
            // typeof(string), which yields a typed parameter whose value the database receives as
            // NULL. All 61 blocks below follow this same two-way choice.
            ObjectParameter cameraNameParameter;
            if (cameraName != null)
                cameraNameParameter = new ObjectParameter("CameraName", cameraName);
            else
                cameraNameParameter = new ObjectParameter("CameraName", typeof(string));
    
            // Strings are tested only against null. Any other string, whatever its content or
            // length, is sent as a value.
            ObjectParameter descriptionParameter;
            if (description != null)
                descriptionParameter = new ObjectParameter("Description", description);
            else
                descriptionParameter = new ObjectParameter("Description", typeof(string));
    
            // No trimming, encoding or length check happens here. A text that is too long for the
            // procedure's declared parameter fails, or is cut, on the database side when the
            // command runs.
            ObjectParameter displayTextParameter;
            if (displayText != null)
                displayTextParameter = new ObjectParameter("DisplayText", displayText);
            else
                displayTextParameter = new ObjectParameter("DisplayText", typeof(string));
    
            // For Nullable<short> the test is HasValue. With videoInputNumber = 3, boxing the
            // nullable yields a boxed short 3, so the parameter's type is Int16 and its value is
            // 3. With null, the else branch declares typeof(short) so that both paths produce the
            // same parameter type.
            ObjectParameter videoInputNumberParameter;
            if (videoInputNumber.HasValue)
                videoInputNumberParameter = new ObjectParameter("VideoInputNumber", videoInputNumber);
            else
                videoInputNumberParameter = new ObjectParameter("VideoInputNumber", typeof(short));
    
            // The time, date and text overlays each take an X, a Y and an On flag. Each of the
            // three is converted on its own, so passing X = 10 with a null Y sends 10 and a typed
            // NULL; nothing requires the three values of an overlay to be given together.
            ObjectParameter timeDisplayXParameter;
            if (timeDisplayX.HasValue)
                timeDisplayXParameter = new ObjectParameter("TimeDisplayX", timeDisplayX);
            else
                timeDisplayXParameter = new ObjectParameter("TimeDisplayX", typeof(int));
    
            ObjectParameter timeDisplayYParameter;
            if (timeDisplayY.HasValue)
                timeDisplayYParameter = new ObjectParameter("TimeDisplayY", timeDisplayY);
            else
                timeDisplayYParameter = new ObjectParameter("TimeDisplayY", typeof(int));
    
            ObjectParameter timeDisplayOnParameter;
            if (timeDisplayOn.HasValue)
                timeDisplayOnParameter = new ObjectParameter("TimeDisplayOn", timeDisplayOn);
            else
                timeDisplayOnParameter = new ObjectParameter("TimeDisplayOn", typeof(bool));
    
            // Same overlay pattern as the time fields, applied to the date position and its on
            // flag.
            ObjectParameter dateDisplayXParameter;
            if (dateDisplayX.HasValue)
                dateDisplayXParameter = new ObjectParameter("DateDisplayX", dateDisplayX);
            else
                dateDisplayXParameter = new ObjectParameter("DateDisplayX", typeof(int));
    
            ObjectParameter dateDisplayYParameter;
            if (dateDisplayY.HasValue)
                dateDisplayYParameter = new ObjectParameter("DateDisplayY", dateDisplayY);
            else
                dateDisplayYParameter = new ObjectParameter("DateDisplayY", typeof(int));
    
            ObjectParameter dateDisplayOnParameter;
            if (dateDisplayOn.HasValue)
                dateDisplayOnParameter = new ObjectParameter("DateDisplayOn", dateDisplayOn);
            else
                dateDisplayOnParameter = new ObjectParameter("DateDisplayOn", typeof(bool));
    
            // Same overlay pattern again, applied to the free-text position and its on flag.
            ObjectParameter textDisplayXParameter;
            if (textDisplayX.HasValue)
                textDisplayXParameter = new ObjectParameter("TextDisplayX", textDisplayX);
            else
                textDisplayXParameter = new ObjectParameter("TextDisplayX", typeof(int));
    
            ObjectParameter textDisplayYParameter;
            if (textDisplayY.HasValue)
                textDisplayYParameter = new ObjectParameter("TextDisplayY", textDisplayY);
            else
                textDisplayYParameter = new ObjectParameter("TextDisplayY", typeof(int));
    
            ObjectParameter textDisplayOnParameter;
            if (textDisplayOn.HasValue)
                textDisplayOnParameter = new ObjectParameter("TextDisplayOn", textDisplayOn);
            else
                textDisplayOnParameter = new ObjectParameter("TextDisplayOn", typeof(bool));
    
            // The mask string is forwarded whole, like the other string arguments. Only null
            // becomes a NULL parameter.
            ObjectParameter imageMaskParameter;
            if (imageMask != null)
                imageMaskParameter = new ObjectParameter("ImageMask", imageMask);
            else
                imageMaskParameter = new ObjectParameter("ImageMask", typeof(string));
    
            // Zero is a value, not an absence. With maxDiskStorageSpace = 0, HasValue is true and
            // the procedure receives 0. Only a null argument reaches the typeof(int) branch.
            // Negative numbers likewise pass straight through.
            ObjectParameter maxDiskStorageSpaceParameter;
            if (maxDiskStorageSpace.HasValue)
                maxDiskStorageSpaceParameter = new ObjectParameter("MaxDiskStorageSpace", maxDiskStorageSpace);
            else
                maxDiskStorageSpaceParameter = new ObjectParameter("MaxDiskStorageSpace", typeof(int));
    
            ObjectParameter normalImageSizeParameter;
            if (normalImageSize.HasValue)
                normalImageSizeParameter = new ObjectParameter("NormalImageSize", normalImageSize);
            else
                normalImageSizeParameter = new ObjectParameter("NormalImageSize", typeof(int));
    
            ObjectParameter alarmImageSizeParameter;
            if (alarmImageSize.HasValue)
                alarmImageSizeParameter = new ObjectParameter("AlarmImageSize", alarmImageSize);
            else
                alarmImageSizeParameter = new ObjectParameter("AlarmImageSize", typeof(int));
    
            // The fast, medium and slow rates are converted independently. No ordering between
            // them, such as fast being at least medium, is checked before the call.
            ObjectParameter fastStorageRateParameter;
            if (fastStorageRate.HasValue)
                fastStorageRateParameter = new ObjectParameter("FastStorageRate", fastStorageRate);
            else
                fastStorageRateParameter = new ObjectParameter("FastStorageRate", typeof(int));
    
            ObjectParameter mediumStorageRateParameter;
            if (mediumStorageRate.HasValue)
                mediumStorageRateParameter = new ObjectParameter("MediumStorageRate", mediumStorageRate);
            else
                mediumStorageRateParameter = new ObjectParameter("MediumStorageRate", typeof(int));
    
            ObjectParameter slowStorageRateParameter;
            if (slowStorageRate.HasValue)
                slowStorageRateParameter = new ObjectParameter("SlowStorageRate", slowStorageRate);
            else
                slowStorageRateParameter = new ObjectParameter("SlowStorageRate", typeof(int));
    
            // The short-typed settings are limited to -32768..32767 by the signature itself. A
            // caller holding an int must cast it before calling, and an out-of-range cast in an
            // unchecked context wraps around before this method ever sees it.
            ObjectParameter motionSensitivityChangeParameter;
            if (motionSensitivityChange.HasValue)
                motionSensitivityChangeParameter = new ObjectParameter("MotionSensitivityChange", motionSensitivityChange);
            else
                motionSensitivityChangeParameter = new ObjectParameter("MotionSensitivityChange", typeof(short));
    
            ObjectParameter motionAreaChangeParameter;
            if (motionAreaChange.HasValue)
                motionAreaChangeParameter = new ObjectParameter("MotionAreaChange", motionAreaChange);
            else
                motionAreaChangeParameter = new ObjectParameter("MotionAreaChange", typeof(short));
    
            // The count is sent as the caller gives it. This method neither reads nor adjusts any
            // stored count.
            ObjectParameter refCountParameter;
            if (refCount.HasValue)
                refCountParameter = new ObjectParameter("RefCount", refCount);
            else
                refCountParameter = new ObjectParameter("RefCount", typeof(short));
    
            ObjectParameter repeatMotionFramesToAlarmParameter;
            if (repeatMotionFramesToAlarm.HasValue)
                repeatMotionFramesToAlarmParameter = new ObjectParameter("RepeatMotionFramesToAlarm", repeatMotionFramesToAlarm);
            else
                repeatMotionFramesToAlarmParameter = new ObjectParameter("RepeatMotionFramesToAlarm", typeof(short));
    
            ObjectParameter cachedPreAlarmTimeParameter;
            if (cachedPreAlarmTime.HasValue)
                cachedPreAlarmTimeParameter = new ObjectParameter("CachedPreAlarmTime", cachedPreAlarmTime);
            else
                cachedPreAlarmTimeParameter = new ObjectParameter("CachedPreAlarmTime", typeof(int));
    
            // A bool? has three states here. With archiveAll = false, HasValue is true and the
            // procedure receives false. Only null becomes a typed NULL, so callers cannot use
            // false to mean "not given".
            ObjectParameter archiveAllParameter;
            if (archiveAll.HasValue)
                archiveAllParameter = new ObjectParameter("ArchiveAll", archiveAll);
            else
                archiveAllParameter = new ObjectParameter("ArchiveAll", typeof(bool));
    
            ObjectParameter archiveAlarmsParameter;
            if (archiveAlarms.HasValue)
                archiveAlarmsParameter = new ObjectParameter("ArchiveAlarms", archiveAlarms);
            else
                archiveAlarmsParameter = new ObjectParameter("ArchiveAlarms", typeof(bool));
    
            ObjectParameter activeParameter;
            if (active.HasValue)
                activeParameter = new ObjectParameter("Active", active);
            else
                activeParameter = new ObjectParameter("Active", typeof(bool));
    
            ObjectParameter changedFlagParameter;
            if (changedFlag.HasValue)
                changedFlagParameter = new ObjectParameter("ChangedFlag", changedFlag);
            else
                changedFlagParameter = new ObjectParameter("ChangedFlag", typeof(bool));
    
            // Both retention-day values are plain ints, sent unchanged. The parameter names are
            // used exactly as they stand, and they must match the function import's parameter
            // names for the call to bind.
            ObjectParameter normalFileRetensionDaysParameter;
            if (normalFileRetensionDays.HasValue)
                normalFileRetensionDaysParameter = new ObjectParameter("NormalFileRetensionDays", normalFileRetensionDays);
            else
                normalFileRetensionDaysParameter = new ObjectParameter("NormalFileRetensionDays", typeof(int));
    
            ObjectParameter alarmFileRetensionDaysParameter;
            if (alarmFileRetensionDays.HasValue)
                alarmFileRetensionDaysParameter = new ObjectParameter("AlarmFileRetensionDays", alarmFileRetensionDays);
            else
                alarmFileRetensionDaysParameter = new ObjectParameter("AlarmFileRetensionDays", typeof(int));
    
            // Hue, saturation, brightness, contrast, sharpness, compmono, sync mode and gain are
            // all short-typed. Each falls back to typeof(short) when null, so no range is applied
            // to any of them here.
            ObjectParameter hueParameter;
            if (hue.HasValue)
                hueParameter = new ObjectParameter("Hue", hue);
            else
                hueParameter = new ObjectParameter("Hue", typeof(short));
    
            ObjectParameter saturationParameter;
            if (saturation.HasValue)
                saturationParameter = new ObjectParameter("Saturation", saturation);
            else
                saturationParameter = new ObjectParameter("Saturation", typeof(short));
    
            ObjectParameter brightnessParameter;
            if (brightness.HasValue)
                brightnessParameter = new ObjectParameter("Brightness", brightness);
            else
                brightnessParameter = new ObjectParameter("Brightness", typeof(short));
    
            ObjectParameter contrastParameter;
            if (contrast.HasValue)
                contrastParameter = new ObjectParameter("Contrast", contrast);
            else
                contrastParameter = new ObjectParameter("Contrast", typeof(short));
    
            ObjectParameter sharpnessParameter;
            if (sharpness.HasValue)
                sharpnessParameter = new ObjectParameter("Sharpness", sharpness);
            else
                sharpnessParameter = new ObjectParameter("Sharpness", typeof(short));
    
            ObjectParameter compmonoParameter;
            if (compmono.HasValue)
                compmonoParameter = new ObjectParameter("Compmono", compmono);
            else
                compmonoParameter = new ObjectParameter("Compmono", typeof(short));
    
            ObjectParameter syncModeParameter;
            if (syncMode.HasValue)
                syncModeParameter = new ObjectParameter("SyncMode", syncMode);
            else
                syncModeParameter = new ObjectParameter("SyncMode", typeof(short));
    
            ObjectParameter gainParameter;
            if (gain.HasValue)
                gainParameter = new ObjectParameter("Gain", gain);
            else
                gainParameter = new ObjectParameter("Gain", typeof(short));
    
            ObjectParameter restrictedViewParameter;
            if (restrictedView.HasValue)
                restrictedViewParameter = new ObjectParameter("RestrictedView", restrictedView);
            else
                restrictedViewParameter = new ObjectParameter("RestrictedView", typeof(bool));
    
            // Ids are not looked up or verified. An id that matches no row still reaches the
            // procedure, and any resulting failure surfaces from ExecuteFunction as an exception.
            ObjectParameter areaIdParameter;
            if (areaId.HasValue)
                areaIdParameter = new ObjectParameter("AreaId", areaId);
            else
                areaIdParameter = new ObjectParameter("AreaId", typeof(int));
    
            // The parameter is named "PTZCamera" while the argument is pTZCamera. The string name,
            // not the C# identifier, is what binds to the function import.
            ObjectParameter pTZCameraParameter;
            if (pTZCamera.HasValue)
                pTZCameraParameter = new ObjectParameter("PTZCamera", pTZCamera);
            else
                pTZCameraParameter = new ObjectParameter("PTZCamera", typeof(bool));
    
            ObjectParameter videoDeviceInputIdParameter;
            if (videoDeviceInputId.HasValue)
                videoDeviceInputIdParameter = new ObjectParameter("VideoDeviceInputId", videoDeviceInputId);
            else
                videoDeviceInputIdParameter = new ObjectParameter("VideoDeviceInputId", typeof(int));
    
            ObjectParameter locationIdParameter;
            if (locationId.HasValue)
                locationIdParameter = new ObjectParameter("LocationId", locationId);
            else
                locationIdParameter = new ObjectParameter("LocationId", typeof(int));
    
            // SetAsDefault and Disabled are independent flags. Both may be sent as true in one
            // call, since nothing here relates them.
            ObjectParameter setAsDefaultParameter;
            if (setAsDefault.HasValue)
                setAsDefaultParameter = new ObjectParameter("SetAsDefault", setAsDefault);
            else
                setAsDefaultParameter = new ObjectParameter("SetAsDefault", typeof(bool));
    
            ObjectParameter disabledParameter;
            if (disabled.HasValue)
                disabledParameter = new ObjectParameter("Disabled", disabled);
            else
                disabledParameter = new ObjectParameter("Disabled", typeof(bool));
    
            ObjectParameter continuousScaleParameter;
            if (continuousScale.HasValue)
                continuousScaleParameter = new ObjectParameter("ContinuousScale", continuousScale);
            else
                continuousScaleParameter = new ObjectParameter("ContinuousScale", typeof(int));
    
            // PreMotion and PostMotion are ints, while the repeat-frame counts that follow are
            // shorts. If a type in the signature is changed, the typeof in the matching else
            // branch must change with it. Otherwise null and non-null calls would send different
            // parameter types for the same name.
            ObjectParameter preMotionParameter;
            if (preMotion.HasValue)
                preMotionParameter = new ObjectParameter("PreMotion", preMotion);
            else
                preMotionParameter = new ObjectParameter("PreMotion", typeof(int));
    
            ObjectParameter postMotionParameter;
            if (postMotion.HasValue)
                postMotionParameter = new ObjectParameter("PostMotion", postMotion);
            else
                postMotionParameter = new ObjectParameter("PostMotion", typeof(int));
    
            ObjectParameter repeatMotionFramesForMotionParameter;
            if (repeatMotionFramesForMotion.HasValue)
                repeatMotionFramesForMotionParameter = new ObjectParameter("RepeatMotionFramesForMotion", repeatMotionFramesForMotion);
            else
                repeatMotionFramesForMotionParameter = new ObjectParameter("RepeatMotionFramesForMotion", typeof(short));
    
            ObjectParameter repeatNonMotionFramesForNonMotionParameter;
            if (repeatNonMotionFramesForNonMotion.HasValue)
                repeatNonMotionFramesForNonMotionParameter = new ObjectParameter("RepeatNonMotionFramesForNonMotion", repeatNonMotionFramesForNonMotion);
            else
                repeatNonMotionFramesForNonMotionParameter = new ObjectParameter("RepeatNonMotionFramesForNonMotion", typeof(short));
    
            ObjectParameter repeatNonMotionFramesToResetParameter;
            if (repeatNonMotionFramesToReset.HasValue)
                repeatNonMotionFramesToResetParameter = new ObjectParameter("RepeatNonMotionFramesToReset", repeatNonMotionFramesToReset);
            else
                repeatNonMotionFramesToResetParameter = new ObjectParameter("RepeatNonMotionFramesToReset", typeof(short));
    
            // The analytics frame counts mirror the motion ones and are all short. PreAnalytics
            // and PostAnalytics, just below, are ints like PreMotion and PostMotion.
            ObjectParameter analyticFramesToAlarmParameter;
            if (analyticFramesToAlarm.HasValue)
                analyticFramesToAlarmParameter = new ObjectParameter("AnalyticFramesToAlarm", analyticFramesToAlarm);
            else
                analyticFramesToAlarmParameter = new ObjectParameter("AnalyticFramesToAlarm", typeof(short));
    
            ObjectParameter nonAnalyticFramesToResetParameter;
            if (nonAnalyticFramesToReset.HasValue)
                nonAnalyticFramesToResetParameter = new ObjectParameter("NonAnalyticFramesToReset", nonAnalyticFramesToReset);
            else
                nonAnalyticFramesToResetParameter = new ObjectParameter("NonAnalyticFramesToReset", typeof(short));
    
            ObjectParameter analyticFramesForAnalyticsParameter;
            if (analyticFramesForAnalytics.HasValue)
                analyticFramesForAnalyticsParameter = new ObjectParameter("AnalyticFramesForAnalytics", analyticFramesForAnalytics);
            else
                analyticFramesForAnalyticsParameter = new ObjectParameter("AnalyticFramesForAnalytics", typeof(short));
    
            ObjectParameter preAnalyticsParameter;
            if (preAnalytics.HasValue)
                preAnalyticsParameter = new ObjectParameter("PreAnalytics", preAnalytics);
            else
                preAnalyticsParameter = new ObjectParameter("PreAnalytics", typeof(int));
    
            ObjectParameter postAnalyticsParameter;
            if (postAnalytics.HasValue)
                postAnalyticsParameter = new ObjectParameter("PostAnalytics", postAnalytics);
            else
                postAnalyticsParameter = new ObjectParameter("PostAnalytics", typeof(int));
    
            ObjectParameter nonAnalyticFramesToNonAnalyticsParameter;
            if (nonAnalyticFramesToNonAnalytics.HasValue)
                nonAnalyticFramesToNonAnalyticsParameter = new ObjectParameter("NonAnalyticFramesToNonAnalytics", nonAnalyticFramesToNonAnalytics);
            else
                nonAnalyticFramesToNonAnalyticsParameter = new ObjectParameter("NonAnalyticFramesToNonAnalytics", typeof(short));
    
            // UserX, UserY and UserXYON form one more position-plus-flag group, converted field by
            // field like the overlay groups above.
            ObjectParameter userXParameter;
            if (userX.HasValue)
                userXParameter = new ObjectParameter("UserX", userX);
            else
                userXParameter = new ObjectParameter("UserX", typeof(int));
    
            ObjectParameter userYParameter;
            if (userY.HasValue)
                userYParameter = new ObjectParameter("UserY", userY);
            else
                userYParameter = new ObjectParameter("UserY", typeof(int));
    
            ObjectParameter userXYONParameter;
            if (userXYON.HasValue)
                userXYONParameter = new ObjectParameter("UserXYON", userXYON);
            else
                userXYONParameter = new ObjectParameter("UserXYON", typeof(bool));
    
            // DbContext implements IObjectContextAdapter explicitly, so the cast is needed to
            // reach ObjectContext. The function name must match the function import, and each
            // parameter name must match one of its parameters. rETURN_VALUE goes last, unchanged.
            // If the function import declares it as an output parameter, its Value is filled in
            // once execution finishes. An exception thrown by the database or by binding
            // propagates to the caller without being caught here.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_Camera_insert", cameraNameParameter, descriptionParameter, displayTextParameter, videoInputNumberParameter, timeDisplayXParameter, timeDisplayYParameter, timeDisplayOnParameter, dateDisplayXParameter, dateDisplayYParameter, dateDisplayOnParameter, textDisplayXParameter, textDisplayYParameter, textDisplayOnParameter, imageMaskParameter, maxDiskStorageSpaceParameter, normalImageSizeParameter, alarmImageSizeParameter, fastStorageRateParameter, mediumStorageRateParameter, slowStorageRateParameter, motionSensitivityChangeParameter, motionAreaChangeParameter, refCountParameter, repeatMotionFramesToAlarmParameter, cachedPreAlarmTimeParameter, archiveAllParameter, archiveAlarmsParameter, activeParameter, changedFlagParameter, normalFileRetensionDaysParameter, alarmFileRetensionDaysParameter, hueParameter, saturationParameter, brightnessParameter, contrastParameter, sharpnessParameter, compmonoParameter, syncModeParameter, gainParameter, restrictedViewParameter, areaIdParameter, pTZCameraParameter, videoDeviceInputIdParameter, locationIdParameter, setAsDefaultParameter, disabledParameter, continuousScaleParameter, preMotionParameter, postMotionParameter, repeatMotionFramesForMotionParameter, repeatNonMotionFramesForNonMotionParameter, repeatNonMotionFramesToResetParameter, analyticFramesToAlarmParameter, nonAnalyticFramesToResetParameter, analyticFramesForAnalyticsParameter, preAnalyticsParameter, postAnalyticsParameter, nonAnalyticFramesToNonAnalyticsParameter, userXParameter, userYParameter, userXYONParameter, rETURN_VALUE);
        }
    }
}
