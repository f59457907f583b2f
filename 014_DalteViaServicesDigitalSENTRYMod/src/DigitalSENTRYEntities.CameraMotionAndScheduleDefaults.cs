/*
 * Exposes database stored procedures for camera motion, on-screen display and storage-schedule
 * settings as typed methods on the Entity Framework 6 context. Each method turns its arguments
 * into ObjectParameter objects and then calls ExecuteFunction on the ObjectContext that sits
 * beneath this DbContext. A null argument becomes a parameter that carries only a CLR type, so the
 * procedure receives a database NULL instead of the parameter being dropped. The methods share no
 * state beyond the context and its connection, and none of them needs another to be called first.
 * Each procedure name string must match a function import in the context's model, or the call
 * fails at run time.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Core.Objects;

namespace DalteViaServices.DigitalSENTRYModel
{
    internal partial class DigitalSENTRYEntities : DbContext
    {
        /// <summary>
        /// Sends ten motion-page values plus userTCPIP, videoInputDeviceIdID and computerID to
        /// sp_CameraMotionPage_Log in one call. Every argument is optional, and a null one is still
        /// sent under its name as NULL, so the procedure always receives all thirteen parameters.
        /// Being virtual, the method can be overridden by a derived context, for example to stub it
        /// out in tests.
        /// </summary>
        public virtual int sp_CameraMotionPage_Log(string imageMask, Nullable<short> motionSensitivityChange, Nullable<short> motionAreaChange, Nullable<short> refCount, Nullable<short> repeatMotionFramesToAlarm, Nullable<int> preMotion, Nullable<int> postMotion, Nullable<short> repeatMotionFramesForMotion, Nullable<short> repeatNonMotionFramesForNonMotion, Nullable<short> repeatNonMotionFramesToReset, string userTCPIP, Nullable<int> videoInputDeviceIdID, Nullable<int> computerID)
        {
            // A string argument is tested with != null. The typeof(string) form builds a parameter
            // whose Value is null, which ExecuteFunction sends as a database NULL while still
            // giving the provider the parameter's type.
            var imageMaskParameter = imageMask != null ?
                new ObjectParameter("ImageMask", imageMask) :
                new ObjectParameter("ImageMask", typeof(string));
    
            // Nullable value types are tested with HasValue instead. For example,
            // motionSensitivityChange = 5 yields a parameter named MotionSensitivityChange with
            // Value 5, while null yields one typed as short with no value.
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
    
            // PreMotion and PostMotion are int while the frame counts around them are short, so
            // only these two can carry values outside -32768 to 32767.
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
    
            // The caller's address is passed in the same shape across the log methods in this
            // class. Here it reaches the procedure as UserTCPIP, while the delete method below
            // sends its address as UserIP.
            var userTCPIPParameter = userTCPIP != null ?
                new ObjectParameter("UserTCPIP", userTCPIP) :
                new ObjectParameter("UserTCPIP", typeof(string));
    
            var videoInputDeviceIdIDParameter = videoInputDeviceIdID.HasValue ?
                new ObjectParameter("VideoInputDeviceIdID", videoInputDeviceIdID) :
                new ObjectParameter("VideoInputDeviceIdID", typeof(int));
    
            var computerIDParameter = computerID.HasValue ?
                new ObjectParameter("ComputerID", computerID) :
                new ObjectParameter("ComputerID", typeof(int));

            // The procedure name string and each ObjectParameter name are what EF matches against
            // the function import, so the C# argument names play no part. The int returned is
            // ExecuteFunction's result for an import with no result set, which is the affected-row
            // count as reported by the provider.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraMotionPage_Log", imageMaskParameter, motionSensitivityChangeParameter, motionAreaChangeParameter, refCountParameter, repeatMotionFramesToAlarmParameter, preMotionParameter, postMotionParameter, repeatMotionFramesForMotionParameter, repeatNonMotionFramesForNonMotionParameter, repeatNonMotionFramesToResetParameter, userTCPIPParameter, videoInputDeviceIdIDParameter, computerIDParameter);
        }
    
        /// <summary>
        /// Passes a retention-days value, the caller address, the device and computer identifiers
        /// and a camera page to sp_CameraMotionSchedulePageLog. All five arguments are optional and
        /// become typed NULLs when absent.
        /// </summary>
        public virtual int sp_CameraMotionSchedulePageLog(Nullable<int> normalFileRetensionDays, string userTCPIP, Nullable<int> videoInputDeviceIdID, Nullable<int> computerID, Nullable<int> cameraPage)
        {
            // The parameter name string is spelled NormalFileRetensionDays, as the argument is.
            // That string, not the C# name, must match the function import.
            var normalFileRetensionDaysParameter = normalFileRetensionDays.HasValue ?
                new ObjectParameter("NormalFileRetensionDays", normalFileRetensionDays) :
                new ObjectParameter("NormalFileRetensionDays", typeof(int));
    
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

            // No output parameter is passed, so the returned count is the only thing the caller
            // gets back.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraMotionSchedulePageLog", normalFileRetensionDaysParameter, userTCPIPParameter, videoInputDeviceIdIDParameter, computerIDParameter, cameraPageParameter);
        }
    
        /// <summary>
        /// Calls sp_CameraMotionStorageSchedule_delete_ForCameraID. Unlike the other arguments,
        /// rETURN_VALUE is an ObjectParameter that the caller creates and that is passed through
        /// unchanged. The caller must give it a name and type matching the function import's output
        /// parameter, then read its Value after this method returns.
        /// </summary>
        public virtual int sp_CameraMotionStorageSchedule_delete_ForCameraID(Nullable<int> cameraId, string userIP, ObjectParameter rETURN_VALUE)
        {
            var cameraIdParameter = cameraId.HasValue ?
                new ObjectParameter("CameraId", cameraId) :
                new ObjectParameter("CameraId", typeof(int));
    
            // Here the caller's address is sent as UserIP, unlike the UserTCPIP name used by the
            // log methods, so the two are not interchangeable at the procedure.
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));

            // EF writes any output value into the caller's rETURN_VALUE object after execution. A
            // caller that reuses one object across calls therefore sees only the latest value.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraMotionStorageSchedule_delete_ForCameraID", cameraIdParameter, userIPParameter, rETURN_VALUE);
        }
    
        /// <summary>
        /// Calls sp_CameraMotionStorageSchedule_insert with an end and a start minute of the week,
        /// a motionRules value and a camera id. As with the delete method, rETURN_VALUE is the
        /// caller's own ObjectParameter and carries back the procedure's output.
        /// </summary>
        public virtual int sp_CameraMotionStorageSchedule_insert(Nullable<int> endMinuteOfWeek, Nullable<int> motionRules, Nullable<int> startMinuteOfWeek, Nullable<int> cameraId, ObjectParameter rETURN_VALUE)
        {
            // Arguments come in the order end, rules, start, camera, while the Computer, System
            // and VID variants below take motionRules before end and start. Because all four are
            // int?, a swapped pair compiles and is sent under the wrong parameter name without any
            // error.
            var endMinuteOfWeekParameter = endMinuteOfWeek.HasValue ?
                new ObjectParameter("EndMinuteOfWeek", endMinuteOfWeek) :
                new ObjectParameter("EndMinuteOfWeek", typeof(int));
    
            var motionRulesParameter = motionRules.HasValue ?
                new ObjectParameter("MotionRules", motionRules) :
                new ObjectParameter("MotionRules", typeof(int));
    
            var startMinuteOfWeekParameter = startMinuteOfWeek.HasValue ?
                new ObjectParameter("StartMinuteOfWeek", startMinuteOfWeek) :
                new ObjectParameter("StartMinuteOfWeek", typeof(int));
    
            var cameraIdParameter = cameraId.HasValue ?
                new ObjectParameter("CameraId", cameraId) :
                new ObjectParameter("CameraId", typeof(int));

            // The order of the parameter objects here follows the method signature. Each is
            // identified by the name it was built with.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraMotionStorageSchedule_insert", endMinuteOfWeekParameter, motionRulesParameter, startMinuteOfWeekParameter, cameraIdParameter, rETURN_VALUE);
        }
    
        /// <summary>
        /// Calls sp_CameraMotionStorageScheduleInsertComputer with a computer id, a motionRules
        /// value, an end and a start minute of the week, and a camera page. It has the same shape
        /// as the VID variant and differs only in its first identifier.
        /// </summary>
        public virtual int sp_CameraMotionStorageScheduleInsertComputer(Nullable<int> computerId, Nullable<int> motionRules, Nullable<int> endMinuteOfWeek, Nullable<int> startMinuteOfWeek, Nullable<int> cameraPage)
        {
            var computerIdParameter = computerId.HasValue ?
                new ObjectParameter("ComputerId", computerId) :
                new ObjectParameter("ComputerId", typeof(int));
    
            var motionRulesParameter = motionRules.HasValue ?
                new ObjectParameter("MotionRules", motionRules) :
                new ObjectParameter("MotionRules", typeof(int));
    
            var endMinuteOfWeekParameter = endMinuteOfWeek.HasValue ?
                new ObjectParameter("EndMinuteOfWeek", endMinuteOfWeek) :
                new ObjectParameter("EndMinuteOfWeek", typeof(int));
    
            var startMinuteOfWeekParameter = startMinuteOfWeek.HasValue ?
                new ObjectParameter("StartMinuteOfWeek", startMinuteOfWeek) :
                new ObjectParameter("StartMinuteOfWeek", typeof(int));
    
            var cameraPageParameter = cameraPage.HasValue ?
                new ObjectParameter("CameraPage", cameraPage) :
                new ObjectParameter("CameraPage", typeof(int));

            // No output parameter is passed here, so any status the procedure sets is not visible
            // to the caller. Only the row count comes back.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraMotionStorageScheduleInsertComputer", computerIdParameter, motionRulesParameter, endMinuteOfWeekParameter, startMinuteOfWeekParameter, cameraPageParameter);
        }
    
        /// <summary>
        /// This variant takes no computer or device identifier, only the rule, the end and start
        /// minutes and the camera page. It forwards those four values to
        /// sp_CameraMotionStorageScheduleInsertSystem.
        /// </summary>
        public virtual int sp_CameraMotionStorageScheduleInsertSystem(Nullable<int> motionRules, Nullable<int> endMinuteOfWeek, Nullable<int> startMinuteOfWeek, Nullable<int> cameraPage)
        {
            // For example, motionRules = null becomes ObjectParameter("MotionRules", typeof(int))
            // with a null Value, and the procedure receives MotionRules as NULL.
            var motionRulesParameter = motionRules.HasValue ?
                new ObjectParameter("MotionRules", motionRules) :
                new ObjectParameter("MotionRules", typeof(int));
    
            var endMinuteOfWeekParameter = endMinuteOfWeek.HasValue ?
                new ObjectParameter("EndMinuteOfWeek", endMinuteOfWeek) :
                new ObjectParameter("EndMinuteOfWeek", typeof(int));
    
            var startMinuteOfWeekParameter = startMinuteOfWeek.HasValue ?
                new ObjectParameter("StartMinuteOfWeek", startMinuteOfWeek) :
                new ObjectParameter("StartMinuteOfWeek", typeof(int));
    
            var cameraPageParameter = cameraPage.HasValue ?
                new ObjectParameter("CameraPage", cameraPage) :
                new ObjectParameter("CameraPage", typeof(int));

            // Passes four parameters in all, matching the four arguments.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraMotionStorageScheduleInsertSystem", motionRulesParameter, endMinuteOfWeekParameter, startMinuteOfWeekParameter, cameraPageParameter);
        }
    
        /// <summary>
        /// This variant is keyed by a video input device id and otherwise matches the Computer
        /// variant argument for argument. Its first parameter is sent as VideoInputDeviceId,
        /// without the trailing ID used by the log methods.
        /// </summary>
        public virtual int sp_CameraMotionStorageScheduleInsertVID(Nullable<int> videoInputDeviceId, Nullable<int> motionRules, Nullable<int> endMinuteOfWeek, Nullable<int> startMinuteOfWeek, Nullable<int> cameraPage)
        {
            var videoInputDeviceIdParameter = videoInputDeviceId.HasValue ?
                new ObjectParameter("VideoInputDeviceId", videoInputDeviceId) :
                new ObjectParameter("VideoInputDeviceId", typeof(int));
    
            var motionRulesParameter = motionRules.HasValue ?
                new ObjectParameter("MotionRules", motionRules) :
                new ObjectParameter("MotionRules", typeof(int));
    
            var endMinuteOfWeekParameter = endMinuteOfWeek.HasValue ?
                new ObjectParameter("EndMinuteOfWeek", endMinuteOfWeek) :
                new ObjectParameter("EndMinuteOfWeek", typeof(int));
    
            var startMinuteOfWeekParameter = startMinuteOfWeek.HasValue ?
                new ObjectParameter("StartMinuteOfWeek", startMinuteOfWeek) :
                new ObjectParameter("StartMinuteOfWeek", typeof(int));
    
            var cameraPageParameter = cameraPage.HasValue ?
                new ObjectParameter("CameraPage", cameraPage) :
                new ObjectParameter("CameraPage", typeof(int));

            // Returns the affected-row count from ExecuteFunction, as the other insert variants
            // do.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraMotionStorageScheduleInsertVID", videoInputDeviceIdParameter, motionRulesParameter, endMinuteOfWeekParameter, startMinuteOfWeekParameter, cameraPageParameter);
        }
    
        /// <summary>
        /// Passes a single camera id to sp_CameraNameRevert. A null cameraId still sends the
        /// CameraId parameter, as a NULL int.
        /// </summary>
        public virtual int sp_CameraNameRevert(Nullable<int> cameraId)
        {
            var cameraIdParameter = cameraId.HasValue ?
                new ObjectParameter("CameraId", cameraId) :
                new ObjectParameter("CameraId", typeof(int));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraNameRevert", cameraIdParameter);
        }
    
        /// <summary>
        /// Sends four groups of on-screen display settings to sp_CameraOSDPage_Log: time, date,
        /// text and user. Each group is an X and a Y int plus a bool flag, and the caller address
        /// and target identifiers follow, for fifteen parameters in all.
        /// </summary>
        public virtual int sp_CameraOSDPage_Log(Nullable<int> timeDisplayX, Nullable<int> timeDisplayY, Nullable<bool> timeDisplayOn, Nullable<int> dateDisplayX, Nullable<int> dateDisplayY, Nullable<bool> dateDisplayOn, Nullable<int> textDisplayX, Nullable<int> textDisplayY, Nullable<bool> textDisplayOn, Nullable<int> userX, Nullable<int> userY, Nullable<bool> userXYON, string userTCPIP, Nullable<int> videoInputDeviceIdID, Nullable<int> computerID)
        {
            var timeDisplayXParameter = timeDisplayX.HasValue ?
                new ObjectParameter("TimeDisplayX", timeDisplayX) :
                new ObjectParameter("TimeDisplayX", typeof(int));
    
            var timeDisplayYParameter = timeDisplayY.HasValue ?
                new ObjectParameter("TimeDisplayY", timeDisplayY) :
                new ObjectParameter("TimeDisplayY", typeof(int));
    
            // The flags are bool? and become typed bool parameters. A null flag reaches the
            // procedure as NULL, which is distinct from false.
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
    
            var userXParameter = userX.HasValue ?
                new ObjectParameter("UserX", userX) :
                new ObjectParameter("UserX", typeof(int));
    
            var userYParameter = userY.HasValue ?
                new ObjectParameter("UserY", userY) :
                new ObjectParameter("UserY", typeof(int));
    
            // The user group's flag is sent under the exact name UserXYON. Its casing and spelling
            // must stay as the function import declares them.
            var userXYONParameter = userXYON.HasValue ?
                new ObjectParameter("UserXYON", userXYON) :
                new ObjectParameter("UserXYON", typeof(bool));
    
            var userTCPIPParameter = userTCPIP != null ?
                new ObjectParameter("UserTCPIP", userTCPIP) :
                new ObjectParameter("UserTCPIP", typeof(string));
    
            var videoInputDeviceIdIDParameter = videoInputDeviceIdID.HasValue ?
                new ObjectParameter("VideoInputDeviceIdID", videoInputDeviceIdID) :
                new ObjectParameter("VideoInputDeviceIdID", typeof(int));
    
            var computerIDParameter = computerID.HasValue ?
                new ObjectParameter("ComputerID", computerID) :
                new ObjectParameter("ComputerID", typeof(int));

            // The parameter order mirrors the signature: the time, date, text and user groups,
            // then the caller address, device and computer identifiers.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraOSDPage_Log", timeDisplayXParameter, timeDisplayYParameter, timeDisplayOnParameter, dateDisplayXParameter, dateDisplayYParameter, dateDisplayOnParameter, textDisplayXParameter, textDisplayYParameter, textDisplayOnParameter, userXParameter, userYParameter, userXYONParameter, userTCPIPParameter, videoInputDeviceIdIDParameter, computerIDParameter);
        }
    
        /// <summary>
        /// Calls sp_CamerasScheduleChangeLog, whose name has the plural Cameras, unlike the other
        /// camera procedures here. It takes a bool? motion flag alongside the caller address,
        /// device and computer identifiers and a camera page.
        /// </summary>
        public virtual int sp_CamerasScheduleChangeLog(Nullable<bool> motion, string userTCPIP, Nullable<int> videoInputDeviceIdID, Nullable<int> computerID, Nullable<int> cameraPage)
        {
            // A null motion value is sent as a NULL bool, not as false.
            var motionParameter = motion.HasValue ?
                new ObjectParameter("Motion", motion) :
                new ObjectParameter("Motion", typeof(bool));
    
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

            // Returns the row count only, since no output parameter is passed.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CamerasScheduleChangeLog", motionParameter, userTCPIPParameter, videoInputDeviceIdIDParameter, computerIDParameter, cameraPageParameter);
        }
    
        /// <summary>
        /// Calls sp_CameraStorageScheduleDefaultComputer with a computer id and a bool?
        /// scheduleType. A null for either is sent as a typed NULL.
        /// </summary>
        public virtual int sp_CameraStorageScheduleDefaultComputer(Nullable<int> computerId, Nullable<bool> scheduleType)
        {
            var computerIdParameter = computerId.HasValue ?
                new ObjectParameter("ComputerId", computerId) :
                new ObjectParameter("ComputerId", typeof(int));
    
            var scheduleTypeParameter = scheduleType.HasValue ?
                new ObjectParameter("ScheduleType", scheduleType) :
                new ObjectParameter("ScheduleType", typeof(bool));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraStorageScheduleDefaultComputer", computerIdParameter, scheduleTypeParameter);
        }
    
        /// <summary>
        /// The system-wide default takes scheduleType as int?, whereas the Computer and VID
        /// variants take bool?, so the ScheduleType parameter built here is typed int. The same
        /// variable cannot be passed to all three methods without conversion.
        /// </summary>
        public virtual int sp_CameraStorageScheduleDefaultSystem(Nullable<int> scheduleType)
        {
            var scheduleTypeParameter = scheduleType.HasValue ?
                new ObjectParameter("ScheduleType", scheduleType) :
                new ObjectParameter("ScheduleType", typeof(int));

            // The only parameter is ScheduleType, so the call has no computer or device scope.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraStorageScheduleDefaultSystem", scheduleTypeParameter);
        }
    
        /// <summary>
        /// Calls sp_CameraStorageScheduleDefaultVID with a video input device id and a bool?
        /// scheduleType, following the same pattern as the Computer variant.
        /// </summary>
        public virtual int sp_CameraStorageScheduleDefaultVID(Nullable<int> videoInputDeviceId, Nullable<bool> scheduleType)
        {
            var videoInputDeviceIdParameter = videoInputDeviceId.HasValue ?
                new ObjectParameter("VideoInputDeviceId", videoInputDeviceId) :
                new ObjectParameter("VideoInputDeviceId", typeof(int));
    
            var scheduleTypeParameter = scheduleType.HasValue ?
                new ObjectParameter("ScheduleType", scheduleType) :
                new ObjectParameter("ScheduleType", typeof(bool));

            // Returns ExecuteFunction's affected-row count. No output parameter is passed.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CameraStorageScheduleDefaultVID", videoInputDeviceIdParameter, scheduleTypeParameter);
        }
    }
}
