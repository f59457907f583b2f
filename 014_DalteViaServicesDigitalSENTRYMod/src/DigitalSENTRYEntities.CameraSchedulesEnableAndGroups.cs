/*
 * Exposes database stored procedures for camera storage schedules, camera enabling, camera
 * settings logs and camera groups as methods on the Entity Framework context. Every method follows
 * the same path. Each argument becomes a named ObjectParameter, and a null argument becomes a
 * parameter that carries only its type, so the procedure receives a database null. The whole set
 * is then handed to ObjectContext.ExecuteFunction through the IObjectContextAdapter view of this
 * DbContext, and the integer it returns goes straight back to the caller. Three methods also take
 * a caller-built ObjectParameter that is forwarded untouched, so the caller reads any value the
 * procedure writes back from that object after the call.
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
        /// Sends four optional integers to the procedure of the same name without checking range or
        /// order. For example, startMinuteOfWeek 600 with endMinuteOfWeek 540 produces
        /// StartMinuteOfWeek=600 and EndMinuteOfWeek=540 exactly as given. Unlike the VID variant
        /// below, it takes no device id.
        /// </summary>
        public virtual int sp_CameraAnalyticsStorageScheduleInsertSystem(Nullable<int> analyticRules, Nullable<int> endMinuteOfWeek, Nullable<int> startMinuteOfWeek, Nullable<int> cameraPage)
        {
            // A null argument still yields a parameter, built with typeof(int) and no value. This
            // keeps the list passed to ExecuteFunction at the same four named entries whether or
            // not the caller supplied each value.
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
    
            // ExecuteFunction lives on the ObjectContext underneath the DbContext, which is
            // reached through the IObjectContextAdapter cast. The string must match the function
            // import name in the model, and the parameter names above must match that import's
            // parameter names. The result is the affected-row count ExecuteFunction reports, not a
            // key of any inserted row.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraAnalyticsStorageScheduleInsertSystem", analyticRulesParameter, endMinuteOfWeekParameter, startMinuteOfWeekParameter, cameraPageParameter);
        }
    
        /// <summary>
        /// Same as the system-wide analytics insert above, with a leading VideoInputDeviceId. A
        /// null id is sent as a typed int null rather than being left out.
        /// </summary>
        public virtual int sp_CameraAnalyticsStorageScheduleInsertVID(Nullable<int> videoInputDeviceId, Nullable<int> analyticRules, Nullable<int> endMinuteOfWeek, Nullable<int> startMinuteOfWeek, Nullable<int> cameraPage)
        {
            var videoInputDeviceIdParameter = videoInputDeviceId.HasValue ?
                new ObjectParameter("VideoInputDeviceId", videoInputDeviceId) :
                new ObjectParameter("VideoInputDeviceId", typeof(int));
    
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
    
            // The device id is placed first, matching its position in the signature; the remaining
            // four follow in the same order as the system-wide variant.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraAnalyticsStorageScheduleInsertVID", videoInputDeviceIdParameter, analyticRulesParameter, endMinuteOfWeekParameter, startMinuteOfWeekParameter, cameraPageParameter);
        }
    
        /// <summary>
        /// Mixes one string with four integers. The string is tested with != null instead of
        /// HasValue because string is a reference type, and a null string becomes a parameter typed
        /// as string with no value. An empty string is not null, so it is sent as an actual value.
        /// </summary>
        public virtual int sp_CameraContinuousPageLog(Nullable<int> continuousScale, string userTCPIP, Nullable<int> videoInputDeviceIdID, Nullable<int> computerID, Nullable<int> cameraPage)
        {
            var continuousScaleParameter = continuousScale.HasValue ?
                new ObjectParameter("ContinuousScale", continuousScale) :
                new ObjectParameter("ContinuousScale", typeof(int));
    
            var userTCPIPParameter = userTCPIP != null ?
                new ObjectParameter("UserTCPIP", userTCPIP) :
                new ObjectParameter("UserTCPIP", typeof(string));
    
            // The name VideoInputDeviceIdID differs from the VideoInputDeviceId used by other
            // procedures in this class. It must stay as written because ExecuteFunction matches
            // parameters by name against this procedure's import.
            var videoInputDeviceIdIDParameter = videoInputDeviceIdID.HasValue ?
                new ObjectParameter("VideoInputDeviceIdID", videoInputDeviceIdID) :
                new ObjectParameter("VideoInputDeviceIdID", typeof(int));
    
            var computerIDParameter = computerID.HasValue ?
                new ObjectParameter("ComputerID", computerID) :
                new ObjectParameter("ComputerID", typeof(int));
    
            var cameraPageParameter = cameraPage.HasValue ?
                new ObjectParameter("CameraPage", cameraPage) :
                new ObjectParameter("CameraPage", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraContinuousPageLog", continuousScaleParameter, userTCPIPParameter, videoInputDeviceIdIDParameter, computerIDParameter, cameraPageParameter);
        }
    
        /// <summary>
        /// Takes rETURN_VALUE as a ready-made ObjectParameter rather than a value. The caller
        /// creates it with the name and type the function import declares, passes it in, and reads
        /// its Value after the call, since EF fills in output parameters once the function has run.
        /// </summary>
        public virtual int sp_CameraContStorageSchedule_delete_ForCameraID(Nullable<int> cameraId, string userIP, ObjectParameter rETURN_VALUE)
        {
            var cameraIdParameter = cameraId.HasValue ?
                new ObjectParameter("CameraId", cameraId) :
                new ObjectParameter("CameraId", typeof(int));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // rETURN_VALUE is appended last, after the two built parameters, and is neither
            // wrapped nor checked here.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraContStorageSchedule_delete_ForCameraID", cameraIdParameter, userIPParameter, rETURN_VALUE);
        }
    
        /// <summary>
        /// Uses the same output-parameter pattern as the delete above. The arguments arrive in end,
        /// rules, start, camera order and are forwarded in that order. A caller that swaps start
        /// and end positionally sends them swapped, because nothing here compares the two values.
        /// </summary>
        public virtual int sp_CameraContStorageSchedule_insert(Nullable<int> endMinuteOfWeek, Nullable<int> continuousRules, Nullable<int> startMinuteOfWeek, Nullable<int> cameraId, ObjectParameter rETURN_VALUE)
        {
            var endMinuteOfWeekParameter = endMinuteOfWeek.HasValue ?
                new ObjectParameter("EndMinuteOfWeek", endMinuteOfWeek) :
                new ObjectParameter("EndMinuteOfWeek", typeof(int));
    
            var continuousRulesParameter = continuousRules.HasValue ?
                new ObjectParameter("ContinuousRules", continuousRules) :
                new ObjectParameter("ContinuousRules", typeof(int));
    
            var startMinuteOfWeekParameter = startMinuteOfWeek.HasValue ?
                new ObjectParameter("StartMinuteOfWeek", startMinuteOfWeek) :
                new ObjectParameter("StartMinuteOfWeek", typeof(int));
    
            var cameraIdParameter = cameraId.HasValue ?
                new ObjectParameter("CameraId", cameraId) :
                new ObjectParameter("CameraId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraContStorageSchedule_insert", endMinuteOfWeekParameter, continuousRulesParameter, startMinuteOfWeekParameter, cameraIdParameter, rETURN_VALUE);
        }
    
        /// <summary>
        /// Continuous-schedule insert scoped by an added ComputerId. Together with the system and
        /// VID variants below, it shares ContinuousRules, the minute-of-week pair and CameraPage;
        /// only the leading id differs.
        /// </summary>
        public virtual int sp_CameraContStorageScheduleInsertComputer(Nullable<int> computerId, Nullable<int> continuousRules, Nullable<int> endMinuteOfWeek, Nullable<int> startMinuteOfWeek, Nullable<int> cameraPage)
        {
            var computerIdParameter = computerId.HasValue ?
                new ObjectParameter("ComputerId", computerId) :
                new ObjectParameter("ComputerId", typeof(int));
    
            var continuousRulesParameter = continuousRules.HasValue ?
                new ObjectParameter("ContinuousRules", continuousRules) :
                new ObjectParameter("ContinuousRules", typeof(int));
    
            var endMinuteOfWeekParameter = endMinuteOfWeek.HasValue ?
                new ObjectParameter("EndMinuteOfWeek", endMinuteOfWeek) :
                new ObjectParameter("EndMinuteOfWeek", typeof(int));
    
            var startMinuteOfWeekParameter = startMinuteOfWeek.HasValue ?
                new ObjectParameter("StartMinuteOfWeek", startMinuteOfWeek) :
                new ObjectParameter("StartMinuteOfWeek", typeof(int));
    
            var cameraPageParameter = cameraPage.HasValue ?
                new ObjectParameter("CameraPage", cameraPage) :
                new ObjectParameter("CameraPage", typeof(int));
    
            // ComputerId leads the list, followed by the four values shared with the other
            // continuous-schedule inserts.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraContStorageScheduleInsertComputer", computerIdParameter, continuousRulesParameter, endMinuteOfWeekParameter, startMinuteOfWeekParameter, cameraPageParameter);
        }
    
        /// <summary>
        /// Carries no device or computer id, only the four shared values. With every argument null
        /// it still issues the call, sending four typed int nulls.
        /// </summary>
        public virtual int sp_CameraContStorageScheduleInsertSystem(Nullable<int> continuousRules, Nullable<int> endMinuteOfWeek, Nullable<int> startMinuteOfWeek, Nullable<int> cameraPage)
        {
            var continuousRulesParameter = continuousRules.HasValue ?
                new ObjectParameter("ContinuousRules", continuousRules) :
                new ObjectParameter("ContinuousRules", typeof(int));
    
            var endMinuteOfWeekParameter = endMinuteOfWeek.HasValue ?
                new ObjectParameter("EndMinuteOfWeek", endMinuteOfWeek) :
                new ObjectParameter("EndMinuteOfWeek", typeof(int));
    
            var startMinuteOfWeekParameter = startMinuteOfWeek.HasValue ?
                new ObjectParameter("StartMinuteOfWeek", startMinuteOfWeek) :
                new ObjectParameter("StartMinuteOfWeek", typeof(int));
    
            var cameraPageParameter = cameraPage.HasValue ?
                new ObjectParameter("CameraPage", cameraPage) :
                new ObjectParameter("CameraPage", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraContStorageScheduleInsertSystem", continuousRulesParameter, endMinuteOfWeekParameter, startMinuteOfWeekParameter, cameraPageParameter);
        }
    
        /// <summary>
        /// Continuous-schedule insert scoped by VideoInputDeviceId. Apart from the procedure name
        /// and ContinuousRules in place of AnalyticRules, it is shaped like the analytics VID
        /// insert at the top.
        /// </summary>
        public virtual int sp_CameraContStorageScheduleInsertVID(Nullable<int> videoInputDeviceId, Nullable<int> continuousRules, Nullable<int> endMinuteOfWeek, Nullable<int> startMinuteOfWeek, Nullable<int> cameraPage)
        {
            var videoInputDeviceIdParameter = videoInputDeviceId.HasValue ?
                new ObjectParameter("VideoInputDeviceId", videoInputDeviceId) :
                new ObjectParameter("VideoInputDeviceId", typeof(int));
    
            var continuousRulesParameter = continuousRules.HasValue ?
                new ObjectParameter("ContinuousRules", continuousRules) :
                new ObjectParameter("ContinuousRules", typeof(int));
    
            var endMinuteOfWeekParameter = endMinuteOfWeek.HasValue ?
                new ObjectParameter("EndMinuteOfWeek", endMinuteOfWeek) :
                new ObjectParameter("EndMinuteOfWeek", typeof(int));
    
            var startMinuteOfWeekParameter = startMinuteOfWeek.HasValue ?
                new ObjectParameter("StartMinuteOfWeek", startMinuteOfWeek) :
                new ObjectParameter("StartMinuteOfWeek", typeof(int));
    
            var cameraPageParameter = cameraPage.HasValue ?
                new ObjectParameter("CameraPage", cameraPage) :
                new ObjectParameter("CameraPage", typeof(int));
    
            // The order here matches the signature: device id first, then rules, end, start and
            // page.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraContStorageScheduleInsertVID", videoInputDeviceIdParameter, continuousRulesParameter, endMinuteOfWeekParameter, startMinuteOfWeekParameter, cameraPageParameter);
        }
    
        /// <summary>
        /// Forwards a source and a target camera id. Nothing here checks that they differ, so
        /// cameraIDFrom 5 with cameraIDTo 5 is sent as is.
        /// </summary>
        public virtual int sp_CameraDataCopy(Nullable<int> cameraIDFrom, Nullable<int> cameraIDTo)
        {
            var cameraIDFromParameter = cameraIDFrom.HasValue ?
                new ObjectParameter("CameraIDFrom", cameraIDFrom) :
                new ObjectParameter("CameraIDFrom", typeof(int));
    
            var cameraIDToParameter = cameraIDTo.HasValue ?
                new ObjectParameter("CameraIDTo", cameraIDTo) :
                new ObjectParameter("CameraIDTo", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraDataCopy", cameraIDFromParameter, cameraIDToParameter);
        }
    
        /// <summary>
        /// inputString is passed as one string parameter, and this method does not parse, trim or
        /// validate it. Whatever it must contain is not enforced on this side.
        /// </summary>
        public virtual int sp_CameraEnable(Nullable<int> videoInputDeviceId, string inputString)
        {
            var videoInputDeviceIdParameter = videoInputDeviceId.HasValue ?
                new ObjectParameter("VideoInputDeviceId", videoInputDeviceId) :
                new ObjectParameter("VideoInputDeviceId", typeof(int));
    
            var inputStringParameter = inputString != null ?
                new ObjectParameter("InputString", inputString) :
                new ObjectParameter("InputString", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraEnable", videoInputDeviceIdParameter, inputStringParameter);
        }
    
        /// <summary>
        /// Same as sp_CameraEnable with a third UserIP string. Each string follows the
        /// null-to-typed-null rule on its own, so either may be null while the other carries a
        /// value.
        /// </summary>
        public virtual int sp_CameraEnable2(Nullable<int> videoInputDeviceId, string inputString, string userIP)
        {
            var videoInputDeviceIdParameter = videoInputDeviceId.HasValue ?
                new ObjectParameter("VideoInputDeviceId", videoInputDeviceId) :
                new ObjectParameter("VideoInputDeviceId", typeof(int));
    
            var inputStringParameter = inputString != null ?
                new ObjectParameter("InputString", inputString) :
                new ObjectParameter("InputString", typeof(string));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraEnable2", videoInputDeviceIdParameter, inputStringParameter, userIPParameter);
        }
    
        /// <summary>
        /// The widest wrapper here, turning twenty optional values of three types into one
        /// parameter each. The type in each null branch mirrors the argument's underlying type, so
        /// Compmono and the resolution and image-quality values stay short, and RestrictedView,
        /// UseNormalImageSize and Progressive stay bool, even when null. Changing one of these to
        /// typeof(int) would give its typed null a type that differs from the argument type used
        /// when a value is present.
        /// </summary>
        public virtual int sp_CameraGeneralPage_Log(Nullable<int> fastStorageRate, Nullable<int> mediumStorageRate, Nullable<int> slowStorageRate, Nullable<int> cachedPreAlarmTime, Nullable<bool> restrictedView, Nullable<short> compmono, Nullable<int> normalImageSize, string userTCPIP, Nullable<int> videoInputDeviceIdID, Nullable<int> computerID, Nullable<bool> useNormalImageSize, Nullable<bool> progressive, Nullable<short> resolutionFast, Nullable<short> resolutionMedium, Nullable<short> resolutionLow, Nullable<short> imageQualityFast, Nullable<short> imageQualityMedium, Nullable<short> imageQualitySlow, Nullable<int> cameraPage, Nullable<int> gain)
        {
            var fastStorageRateParameter = fastStorageRate.HasValue ?
                new ObjectParameter("FastStorageRate", fastStorageRate) :
                new ObjectParameter("FastStorageRate", typeof(int));
    
            var mediumStorageRateParameter = mediumStorageRate.HasValue ?
                new ObjectParameter("MediumStorageRate", mediumStorageRate) :
                new ObjectParameter("MediumStorageRate", typeof(int));
    
            var slowStorageRateParameter = slowStorageRate.HasValue ?
                new ObjectParameter("SlowStorageRate", slowStorageRate) :
                new ObjectParameter("SlowStorageRate", typeof(int));
    
            var cachedPreAlarmTimeParameter = cachedPreAlarmTime.HasValue ?
                new ObjectParameter("CachedPreAlarmTime", cachedPreAlarmTime) :
                new ObjectParameter("CachedPreAlarmTime", typeof(int));
    
            // The first bool parameter. A null RestrictedView is sent as a typed bool null, which
            // is distinct from false.
            var restrictedViewParameter = restrictedView.HasValue ?
                new ObjectParameter("RestrictedView", restrictedView) :
                new ObjectParameter("RestrictedView", typeof(bool));
    
            var compmonoParameter = compmono.HasValue ?
                new ObjectParameter("Compmono", compmono) :
                new ObjectParameter("Compmono", typeof(short));
    
            var normalImageSizeParameter = normalImageSize.HasValue ?
                new ObjectParameter("NormalImageSize", normalImageSize) :
                new ObjectParameter("NormalImageSize", typeof(int));
    
            // The only string in this list; an empty UserTCPIP is sent as a value, and only null
            // becomes a typed null.
            var userTCPIPParameter = userTCPIP != null ?
                new ObjectParameter("UserTCPIP", userTCPIP) :
                new ObjectParameter("UserTCPIP", typeof(string));
    
            // Spelled VideoInputDeviceIdID here as in sp_CameraContinuousPageLog, not
            // VideoInputDeviceId, because the name is matched against this procedure's import.
            var videoInputDeviceIdIDParameter = videoInputDeviceIdID.HasValue ?
                new ObjectParameter("VideoInputDeviceIdID", videoInputDeviceIdID) :
                new ObjectParameter("VideoInputDeviceIdID", typeof(int));
    
            var computerIDParameter = computerID.HasValue ?
                new ObjectParameter("ComputerID", computerID) :
                new ObjectParameter("ComputerID", typeof(int));
    
            var useNormalImageSizeParameter = useNormalImageSize.HasValue ?
                new ObjectParameter("UseNormalImageSize", useNormalImageSize) :
                new ObjectParameter("UseNormalImageSize", typeof(bool));
    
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
    
            // CameraPage and Gain come last in both the signature and the call, after the three
            // quality values.
            var cameraPageParameter = cameraPage.HasValue ?
                new ObjectParameter("CameraPage", cameraPage) :
                new ObjectParameter("CameraPage", typeof(int));
    
            var gainParameter = gain.HasValue ?
                new ObjectParameter("Gain", gain) :
                new ObjectParameter("Gain", typeof(int));
    
            // Parameters are listed in signature order. When a setting is added, its
            // ObjectParameter must be built above and also appended to this list, or the procedure
            // never receives it.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraGeneralPage_Log", fastStorageRateParameter, mediumStorageRateParameter, slowStorageRateParameter, cachedPreAlarmTimeParameter, restrictedViewParameter, compmonoParameter, normalImageSizeParameter, userTCPIPParameter, videoInputDeviceIdIDParameter, computerIDParameter, useNormalImageSizeParameter, progressiveParameter, resolutionFastParameter, resolutionMediumParameter, resolutionLowParameter, imageQualityFastParameter, imageQualityMediumParameter, imageQualitySlowParameter, cameraPageParameter, gainParameter);
        }
    
        /// <summary>
        /// Uses the caller-supplied rETURN_VALUE output pattern, like the continuous-schedule
        /// delete and insert. After the call the caller reads any value the procedure sets from
        /// that ObjectParameter, not from the returned int.
        /// </summary>
        public virtual int sp_CameraGroupAdd(string groupName, string userIP, ObjectParameter rETURN_VALUE)
        {
            var groupNameParameter = groupName != null ?
                new ObjectParameter("GroupName", groupName) :
                new ObjectParameter("GroupName", typeof(string));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // rETURN_VALUE goes last, unchanged. A null groupName is sent as a typed string null
            // rather than an empty name.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraGroupAdd", groupNameParameter, userIPParameter, rETURN_VALUE);
        }
    
        /// <summary>
        /// Identifies the group by GroupID and sends the new name along with UserIP. With no output
        /// parameter, the returned int is the only result the caller gets.
        /// </summary>
        public virtual int sp_CameraGroupRename(Nullable<int> groupID, string groupName, string userIP)
        {
            var groupIDParameter = groupID.HasValue ?
                new ObjectParameter("GroupID", groupID) :
                new ObjectParameter("GroupID", typeof(int));
    
            var groupNameParameter = groupName != null ?
                new ObjectParameter("GroupName", groupName) :
                new ObjectParameter("GroupName", typeof(string));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // All three parameters are built from arguments, so a null GroupID reaches the
            // procedure as a typed int null rather than being rejected here.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraGroupRename", groupIDParameter, groupNameParameter, userIPParameter);
        }
    }
}
