/*
 * Exposes named database stored procedures as typed C# methods on the Entity Framework context.
 * Each method turns its arguments into named ObjectParameter objects, sending a typed null for any
 * argument that is null or has no value. It then runs the procedure through the ObjectContext
 * behind this DbContext, so calls share its connection and transaction scope. Most methods return
 * the int from ExecuteFunction, while three return ObjectResult sequences that must be read
 * through once. The methods share no state besides the context and can be called in any order.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;

    internal partial class DigitalSENTRYEntities : DbContext
    {
        #region Functions
    
        /// <summary>
        /// Declared virtual, like every method here, so a derived context can override the call,
        /// for example to stand in for the database. All three arguments are strings, so null is
        /// the only absent case.
        /// </summary>
        public virtual int sp_SetAssignedCameras(string userID, string assignmentType, string userIP)
        {
            // A non-null string becomes a parameter carrying that value. A null string becomes a
            // parameter that declares only the string type, so the procedure still gets a typed
            // argument whose value is null rather than a missing argument.
            var userIDParameter = userID != null ?
                new ObjectParameter("UserID", userID) :
                new ObjectParameter("UserID", typeof(string));
    
            var assignmentTypeParameter = assignmentType != null ?
                new ObjectParameter("AssignmentType", assignmentType) :
                new ObjectParameter("AssignmentType", typeof(string));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // Casting to IObjectContextAdapter reaches the ObjectContext wrapped by the DbContext,
            // which has the function-import API. The name string and each parameter name must
            // match the function import in the model, or the call fails at run time. The int
            // returned is the affected-row count the database reports for the procedure.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_SetAssignedCameras", userIDParameter, assignmentTypeParameter, userIPParameter);
        }
    
        /// <summary>
        /// Takes a nullable int so a caller can pass null for the camera identifier. That null is
        /// forwarded to the procedure as a typed null instead of being rejected here.
        /// </summary>
        public virtual int sp_SetContinuousScheduleDefault(Nullable<int> cameraID)
        {
            // With cameraID = 7, HasValue is true and boxing the nullable yields a boxed int 7, so
            // the parameter is typed int with value 7. With cameraID = null the second branch
            // gives an int-typed parameter with no value, keeping the declared type the same in
            // both cases.
            var cameraIDParameter = cameraID.HasValue ?
                new ObjectParameter("CameraID", cameraID) :
                new ObjectParameter("CameraID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_SetContinuousScheduleDefault", cameraIDParameter);
        }
    
        /// <summary>
        /// Built the same way as sp_SetContinuousScheduleDefault, with a single nullable camera
        /// identifier. Only the procedure name differs.
        /// </summary>
        public virtual int sp_SetMotionScheduleDefault(Nullable<int> cameraID)
        {
            var cameraIDParameter = cameraID.HasValue ?
                new ObjectParameter("CameraID", cameraID) :
                new ObjectParameter("CameraID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_SetMotionScheduleDefault", cameraIDParameter);
        }
    
        /// <summary>
        /// Each of the three flags is optional on its own. A null flag reaches the procedure as a
        /// null bit rather than false, so null and false stay distinct values.
        /// </summary>
        public virtual int sp_SetupEmailAccountsSysMsgs(Nullable<bool> pInfo, Nullable<bool> pWarning, Nullable<bool> pCritical)
        {
            // Using typeof(bool) in the empty branch keeps the parameter's type fixed when no
            // value is supplied.
            var pInfoParameter = pInfo.HasValue ?
                new ObjectParameter("pInfo", pInfo) :
                new ObjectParameter("pInfo", typeof(bool));
    
            var pWarningParameter = pWarning.HasValue ?
                new ObjectParameter("pWarning", pWarning) :
                new ObjectParameter("pWarning", typeof(bool));
    
            var pCriticalParameter = pCritical.HasValue ?
                new ObjectParameter("pCritical", pCritical) :
                new ObjectParameter("pCritical", typeof(bool));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_SetupEmailAccountsSysMsgs", pInfoParameter, pWarningParameter, pCriticalParameter);
        }
    
        public virtual int sp_StartSession(string userID, string iPAddress, Nullable<bool> @interface)
        {
            var userIDParameter = userID != null ?
                new ObjectParameter("UserID", userID) :
                new ObjectParameter("UserID", typeof(string));
    
            var iPAddressParameter = iPAddress != null ?
                new ObjectParameter("IPAddress", iPAddress) :
                new ObjectParameter("IPAddress", typeof(string));
    
            // Same pattern for the nullable bool: true or false is sent as given, and null as a
            // typed null.
            var interfaceParameter = @interface.HasValue ?
                new ObjectParameter("Interface", @interface) :
                new ObjectParameter("Interface", typeof(bool));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_StartSession", userIDParameter, iPAddressParameter, interfaceParameter);
        }
    
        /// <summary>
        /// Takes one nullable identifier and passes it through unchanged. If it is null, the
        /// procedure receives a null key.
        /// </summary>
        public virtual int sp_StorageLocations_delete(Nullable<int> storageLocationID)
        {
            var storageLocationIDParameter = storageLocationID.HasValue ?
                new ObjectParameter("StorageLocationID", storageLocationID) :
                new ObjectParameter("StorageLocationID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_StorageLocations_delete", storageLocationIDParameter);
        }
    
        /// <summary>
        /// The last argument is an ObjectParameter the caller builds, named and typed to match the
        /// procedure's output parameter. It goes to ExecuteFunction as is, so after the call the
        /// caller reads the value the procedure wrote back from that same object. The other eleven
        /// arguments are wrapped here in the usual way.
        /// </summary>
        public virtual int sp_StorageLocations_insert(Nullable<bool> reservedForStorage, Nullable<int> computerId, string drive, Nullable<int> minFreeMB, Nullable<int> totalMB, Nullable<int> unusedMB, Nullable<bool> available, Nullable<short> storageType, Nullable<int> flags, Nullable<bool> setAsDefault, string userIP, ObjectParameter rETURN_VALUE)
        {
            // Every wrapper below follows one rule: a value present becomes a valued parameter of
            // that CLR type, and an absent value becomes a parameter of the same type with no
            // value.
            var reservedForStorageParameter = reservedForStorage.HasValue ?
                new ObjectParameter("ReservedForStorage", reservedForStorage) :
                new ObjectParameter("ReservedForStorage", typeof(bool));
    
            var computerIdParameter = computerId.HasValue ?
                new ObjectParameter("ComputerId", computerId) :
                new ObjectParameter("ComputerId", typeof(int));
    
            var driveParameter = drive != null ?
                new ObjectParameter("Drive", drive) :
                new ObjectParameter("Drive", typeof(string));
    
            var minFreeMBParameter = minFreeMB.HasValue ?
                new ObjectParameter("MinFreeMB", minFreeMB) :
                new ObjectParameter("MinFreeMB", typeof(int));
    
            var totalMBParameter = totalMB.HasValue ?
                new ObjectParameter("TotalMB", totalMB) :
                new ObjectParameter("TotalMB", typeof(int));
    
            var unusedMBParameter = unusedMB.HasValue ?
                new ObjectParameter("UnusedMB", unusedMB) :
                new ObjectParameter("UnusedMB", typeof(int));
    
            var availableParameter = available.HasValue ?
                new ObjectParameter("Available", available) :
                new ObjectParameter("Available", typeof(bool));
    
            // The storage type is a short, so the empty branch uses typeof(short) to keep the
            // typed null at the width the caller's type gives.
            var storageTypeParameter = storageType.HasValue ?
                new ObjectParameter("StorageType", storageType) :
                new ObjectParameter("StorageType", typeof(short));
    
            var flagsParameter = flags.HasValue ?
                new ObjectParameter("Flags", flags) :
                new ObjectParameter("Flags", typeof(int));
    
            var setAsDefaultParameter = setAsDefault.HasValue ?
                new ObjectParameter("SetAsDefault", setAsDefault) :
                new ObjectParameter("SetAsDefault", typeof(bool));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // The eleven wrapped parameters and the caller's rETURN_VALUE object are passed
            // together in one array. The caller's object must not also be in use in another
            // concurrent call, since the procedure writes into it.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_StorageLocations_insert", reservedForStorageParameter, computerIdParameter, driveParameter, minFreeMBParameter, totalMBParameter, unusedMBParameter, availableParameter, storageTypeParameter, flagsParameter, setAsDefaultParameter, userIPParameter, rETURN_VALUE);
        }
    
        /// <summary>
        /// Takes five optional values keyed by storageLocationID. How a null in any of them is
        /// treated is up to the procedure, since this method forwards nulls without checking.
        /// </summary>
        public virtual int sp_StorageLocations_update(Nullable<int> storageLocationID, Nullable<int> minFreeMB, Nullable<bool> reservedForStorage, Nullable<int> flags, string userIP)
        {
            var storageLocationIDParameter = storageLocationID.HasValue ?
                new ObjectParameter("StorageLocationID", storageLocationID) :
                new ObjectParameter("StorageLocationID", typeof(int));
    
            var minFreeMBParameter = minFreeMB.HasValue ?
                new ObjectParameter("MinFreeMB", minFreeMB) :
                new ObjectParameter("MinFreeMB", typeof(int));
    
            var reservedForStorageParameter = reservedForStorage.HasValue ?
                new ObjectParameter("ReservedForStorage", reservedForStorage) :
                new ObjectParameter("ReservedForStorage", typeof(bool));
    
            var flagsParameter = flags.HasValue ?
                new ObjectParameter("Flags", flags) :
                new ObjectParameter("Flags", typeof(int));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // Returns the affected-row count from ExecuteFunction. No output parameter is
            // involved, so nothing else is written back to the caller.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_StorageLocations_update", storageLocationIDParameter, minFreeMBParameter, reservedForStorageParameter, flagsParameter, userIPParameter);
        }
    
        /// <summary>
        /// All four arguments are strings, including value, so any non-string setting must be
        /// turned into text by the caller. A null value is sent as a null string, not as an empty
        /// one.
        /// </summary>
        public virtual int sp_TableDefaults_InsertUpdate(string tableName, string fieldName, string value, string fieldType)
        {
            var tableNameParameter = tableName != null ?
                new ObjectParameter("TableName", tableName) :
                new ObjectParameter("TableName", typeof(string));
    
            var fieldNameParameter = fieldName != null ?
                new ObjectParameter("FieldName", fieldName) :
                new ObjectParameter("FieldName", typeof(string));
    
            var valueParameter = value != null ?
                new ObjectParameter("Value", value) :
                new ObjectParameter("Value", typeof(string));
    
            var fieldTypeParameter = fieldType != null ?
                new ObjectParameter("FieldType", fieldType) :
                new ObjectParameter("FieldType", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_TableDefaults_InsertUpdate", tableNameParameter, fieldNameParameter, valueParameter, fieldTypeParameter);
        }
    
        /// <summary>
        /// Takes no parameters and maps each row of the result set onto sp_TapeInfo_Result. The
        /// returned ObjectResult can be enumerated only once, so callers that need the rows again
        /// should copy them to a list first.
        /// </summary>
        public virtual ObjectResult<sp_TapeInfo_Result> sp_TapeInfo()
        {
            // The generic ExecuteFunction runs the procedure when called and returns a
            // reader-backed result. It should be consumed before this context is disposed.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_TapeInfo_Result>("sp_TapeInfo");
        }
    
        /// <summary>
        /// Same shape as sp_TapeInfo but maps rows to sp_TapeSummary_Result. The same once-only
        /// enumeration rule applies.
        /// </summary>
        public virtual ObjectResult<sp_TapeSummary_Result> sp_TapeSummary()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_TapeSummary_Result>("sp_TapeSummary");
        }
    
        /// <summary>
        /// Returns the procedure's result set as a sequence of strings, one per row. The three
        /// flags and three strings each pass as typed nulls when absent.
        /// </summary>
        public virtual ObjectResult<string> sp_TestEmailConfig(string pUserIP, string pComputer, string pEmailAccount, Nullable<bool> pInfo, Nullable<bool> pWarning, Nullable<bool> pCritical)
        {
            var pUserIPParameter = pUserIP != null ?
                new ObjectParameter("pUserIP", pUserIP) :
                new ObjectParameter("pUserIP", typeof(string));
    
            var pComputerParameter = pComputer != null ?
                new ObjectParameter("pComputer", pComputer) :
                new ObjectParameter("pComputer", typeof(string));
    
            var pEmailAccountParameter = pEmailAccount != null ?
                new ObjectParameter("pEmailAccount", pEmailAccount) :
                new ObjectParameter("pEmailAccount", typeof(string));
    
            var pInfoParameter = pInfo.HasValue ?
                new ObjectParameter("pInfo", pInfo) :
                new ObjectParameter("pInfo", typeof(bool));
    
            var pWarningParameter = pWarning.HasValue ?
                new ObjectParameter("pWarning", pWarning) :
                new ObjectParameter("pWarning", typeof(bool));
    
            var pCriticalParameter = pCritical.HasValue ?
                new ObjectParameter("pCritical", pCritical) :
                new ObjectParameter("pCritical", typeof(bool));
    
            // ExecuteFunction<string> expects the procedure to yield a single scalar column that
            // maps to string. The ObjectResult must be read once, before the context is disposed.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("sp_TestEmailConfig", pUserIPParameter, pComputerParameter, pEmailAccountParameter, pInfoParameter, pWarningParameter, pCriticalParameter);
        }
    
        /// <summary>
        /// retVal is a caller-built output parameter, as in sp_StorageLocations_insert. Its Value
        /// holds what the procedure wrote once this call returns, while the int result is the
        /// affected-row count.
        /// </summary>
        public virtual int sp_TryContinuousAgain(Nullable<int> computerId, ObjectParameter retVal)
        {
            var computerIdParameter = computerId.HasValue ?
                new ObjectParameter("ComputerId", computerId) :
                new ObjectParameter("ComputerId", typeof(int));
    
            // computerIdParameter is wrapped here, but retVal is forwarded unchanged, so its name
            // and type must already match the procedure's declared output parameter.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_TryContinuousAgain", computerIdParameter, retVal);
        }
    
        /// <summary>
        /// Mixes string and nullable numeric arguments; enabled is a short rather than a bool. A
        /// caller passing 1 or 0 gets that number sent as is.
        /// </summary>
        public virtual int sp_UpdateArchiveDevice(Nullable<int> archiveDeviceId, string deviceName, string drive, Nullable<short> enabled)
        {
            var archiveDeviceIdParameter = archiveDeviceId.HasValue ?
                new ObjectParameter("ArchiveDeviceId", archiveDeviceId) :
                new ObjectParameter("ArchiveDeviceId", typeof(int));
    
            var deviceNameParameter = deviceName != null ?
                new ObjectParameter("DeviceName", deviceName) :
                new ObjectParameter("DeviceName", typeof(string));
    
            var driveParameter = drive != null ?
                new ObjectParameter("Drive", drive) :
                new ObjectParameter("Drive", typeof(string));
    
            // With enabled = 1, boxing the nullable short gives a boxed short 1, so the parameter
            // type is short. With null, typeof(short) keeps the same type with no value.
            var enabledParameter = enabled.HasValue ?
                new ObjectParameter("Enabled", enabled) :
                new ObjectParameter("Enabled", typeof(short));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_UpdateArchiveDevice", archiveDeviceIdParameter, deviceNameParameter, driveParameter, enabledParameter);
        }
    
        /// <summary>
        /// Two optional arguments: a drive string and a minimum free amount. A null in either
        /// reaches the procedure as a typed null.
        /// </summary>
        public virtual int sp_UpdateArchiveRestoreLocation(string drive, Nullable<int> minFreeMB)
        {
            var driveParameter = drive != null ?
                new ObjectParameter("Drive", drive) :
                new ObjectParameter("Drive", typeof(string));
    
            var minFreeMBParameter = minFreeMB.HasValue ?
                new ObjectParameter("MinFreeMB", minFreeMB) :
                new ObjectParameter("MinFreeMB", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_UpdateArchiveRestoreLocation", driveParameter, minFreeMBParameter);
        }
    
        /// <summary>
        /// Takes a single nullable device identifier and forwards it. The method itself does no
        /// lookup or validation.
        /// </summary>
        public virtual int sp_UpdateAudioChannelForBoard(Nullable<int> videoInputDeviceId)
        {
            var videoInputDeviceIdParameter = videoInputDeviceId.HasValue ?
                new ObjectParameter("VideoInputDeviceId", videoInputDeviceId) :
                new ObjectParameter("VideoInputDeviceId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_UpdateAudioChannelForBoard", videoInputDeviceIdParameter);
        }
    
        /// <summary>
        /// Same single-argument pattern as sp_UpdateAudioChannelForBoard, keyed by a computer
        /// identifier instead of a device identifier.
        /// </summary>
        public virtual int sp_UpdateAudioChannelForComputer(Nullable<int> computerId)
        {
            var computerIdParameter = computerId.HasValue ?
                new ObjectParameter("ComputerId", computerId) :
                new ObjectParameter("ComputerId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_UpdateAudioChannelForComputer", computerIdParameter);
        }
    
        /// <summary>
        /// Passes one optional flag. Null reaches the procedure as a null bit, distinct from false.
        /// </summary>
        public virtual int sp_UpdateCameraAlarmRules(Nullable<bool> useAlarmRule)
        {
            var useAlarmRuleParameter = useAlarmRule.HasValue ?
                new ObjectParameter("UseAlarmRule", useAlarmRule) :
                new ObjectParameter("UseAlarmRule", typeof(bool));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_UpdateCameraAlarmRules", useAlarmRuleParameter);
        }
    
        /// <summary>
        /// Fifteen arguments, fourteen of them optional numbers or strings. Each is wrapped on its
        /// own, so any mix of nulls is allowed here, and every argument is forwarded whether or not
        /// it has a value.
        /// </summary>
        public virtual int sp_UpdateCameraOSDSettings(Nullable<int> cameraId, Nullable<int> overlayItem, Nullable<int> x, Nullable<int> y, Nullable<int> positionFormat, Nullable<int> colorText, Nullable<int> colorBackground, Nullable<int> colorShadow, string fontName, Nullable<int> fontHeight, Nullable<int> visibleText, Nullable<int> visibleBackground, Nullable<int> visibleShadow, Nullable<int> enabled, string userTCPIP)
        {
            var cameraIdParameter = cameraId.HasValue ?
                new ObjectParameter("CameraId", cameraId) :
                new ObjectParameter("CameraId", typeof(int));
    
            var overlayItemParameter = overlayItem.HasValue ?
                new ObjectParameter("OverlayItem", overlayItem) :
                new ObjectParameter("OverlayItem", typeof(int));
    
            // X and Y are wrapped like the other ints. With x = 10 and y = null, the X parameter
            // carries 10 and Y is an int-typed null.
            var xParameter = x.HasValue ?
                new ObjectParameter("X", x) :
                new ObjectParameter("X", typeof(int));
    
            var yParameter = y.HasValue ?
                new ObjectParameter("Y", y) :
                new ObjectParameter("Y", typeof(int));
    
            var positionFormatParameter = positionFormat.HasValue ?
                new ObjectParameter("PositionFormat", positionFormat) :
                new ObjectParameter("PositionFormat", typeof(int));
    
            var colorTextParameter = colorText.HasValue ?
                new ObjectParameter("ColorText", colorText) :
                new ObjectParameter("ColorText", typeof(int));
    
            var colorBackgroundParameter = colorBackground.HasValue ?
                new ObjectParameter("ColorBackground", colorBackground) :
                new ObjectParameter("ColorBackground", typeof(int));
    
            var colorShadowParameter = colorShadow.HasValue ?
                new ObjectParameter("ColorShadow", colorShadow) :
                new ObjectParameter("ColorShadow", typeof(int));
    
            var fontNameParameter = fontName != null ?
                new ObjectParameter("FontName", fontName) :
                new ObjectParameter("FontName", typeof(string));
    
            var fontHeightParameter = fontHeight.HasValue ?
                new ObjectParameter("FontHeight", fontHeight) :
                new ObjectParameter("FontHeight", typeof(int));
    
            var visibleTextParameter = visibleText.HasValue ?
                new ObjectParameter("VisibleText", visibleText) :
                new ObjectParameter("VisibleText", typeof(int));
    
            var visibleBackgroundParameter = visibleBackground.HasValue ?
                new ObjectParameter("VisibleBackground", visibleBackground) :
                new ObjectParameter("VisibleBackground", typeof(int));
    
            var visibleShadowParameter = visibleShadow.HasValue ?
                new ObjectParameter("VisibleShadow", visibleShadow) :
                new ObjectParameter("VisibleShadow", typeof(int));
    
            var enabledParameter = enabled.HasValue ?
                new ObjectParameter("Enabled", enabled) :
                new ObjectParameter("Enabled", typeof(int));
    
            // This parameter name is "UserTCPIP", unlike the "UserIP" names in other methods. It
            // must keep the spelling of this procedure's own parameter to bind.
            var userTCPIPParameter = userTCPIP != null ?
                new ObjectParameter("UserTCPIP", userTCPIP) :
                new ObjectParameter("UserTCPIP", typeof(string));
    
            // The parameters are listed in the same order as the method's arguments. Binding still
            // depends on each name matching the function import rather than on position alone.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_UpdateCameraOSDSettings", cameraIdParameter, overlayItemParameter, xParameter, yParameter, positionFormatParameter, colorTextParameter, colorBackgroundParameter, colorShadowParameter, fontNameParameter, fontHeightParameter, visibleTextParameter, visibleBackgroundParameter, visibleShadowParameter, enabledParameter, userTCPIPParameter);
        }
    
        /// <summary>
        /// Four optional ints, passed through as valued parameters or int-typed nulls. No range
        /// check is made on numOfHours or cameraPage.
        /// </summary>
        public virtual int sp_UpdateCameraRecordRules(Nullable<int> videoInputDeviceID, Nullable<int> computerID, Nullable<int> numOfHours, Nullable<int> cameraPage)
        {
            var videoInputDeviceIDParameter = videoInputDeviceID.HasValue ?
                new ObjectParameter("VideoInputDeviceID", videoInputDeviceID) :
                new ObjectParameter("VideoInputDeviceID", typeof(int));
    
            var computerIDParameter = computerID.HasValue ?
                new ObjectParameter("ComputerID", computerID) :
                new ObjectParameter("ComputerID", typeof(int));
    
            var numOfHoursParameter = numOfHours.HasValue ?
                new ObjectParameter("NumOfHours", numOfHours) :
                new ObjectParameter("NumOfHours", typeof(int));
    
            var cameraPageParameter = cameraPage.HasValue ?
                new ObjectParameter("CameraPage", cameraPage) :
                new ObjectParameter("CameraPage", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_UpdateCameraRecordRules", videoInputDeviceIDParameter, computerIDParameter, numOfHoursParameter, cameraPageParameter);
        }
    
        /// <summary>
        /// Like sp_UpdateCameraRecordRules but keyed by computer only, with an added nullable bool
        /// forceAlarm. A null there is sent as a null bit.
        /// </summary>
        public virtual int sp_UpdateCameraRecordRulesByVAU(Nullable<int> computerID, Nullable<int> numOfHours, Nullable<bool> forceAlarm, Nullable<int> cameraPage)
        {
            var computerIDParameter = computerID.HasValue ?
                new ObjectParameter("ComputerID", computerID) :
                new ObjectParameter("ComputerID", typeof(int));
    
            var numOfHoursParameter = numOfHours.HasValue ?
                new ObjectParameter("NumOfHours", numOfHours) :
                new ObjectParameter("NumOfHours", typeof(int));
    
            var forceAlarmParameter = forceAlarm.HasValue ?
                new ObjectParameter("ForceAlarm", forceAlarm) :
                new ObjectParameter("ForceAlarm", typeof(bool));
    
            var cameraPageParameter = cameraPage.HasValue ?
                new ObjectParameter("CameraPage", cameraPage) :
                new ObjectParameter("CameraPage", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_UpdateCameraRecordRulesByVAU", computerIDParameter, numOfHoursParameter, forceAlarmParameter, cameraPageParameter);
        }
    
        /// <summary>
        /// The argument is a nullable byte, so a caller can only pass values from 0 to 255;
        /// anything larger will not compile or convert without an explicit cast.
        /// </summary>
        public virtual int sp_UpdateContinuousPercentDefault(Nullable<byte> continuousPercent)
        {
            // With continuousPercent = 50, boxing gives a boxed byte 50, so the parameter type is
            // byte. With null, typeof(byte) keeps that type with no value.
            var continuousPercentParameter = continuousPercent.HasValue ?
                new ObjectParameter("ContinuousPercent", continuousPercent) :
                new ObjectParameter("ContinuousPercent", typeof(byte));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_UpdateContinuousPercentDefault", continuousPercentParameter);
        }
    
        /// <summary>
        /// Wraps an account name, three optional flags and the caller's IP. The flags pass as true,
        /// false or null, so null and false stay distinct.
        /// </summary>
        public virtual int sp_UpdateEmailAccount(string pAccountName, Nullable<bool> pInfo, Nullable<bool> pWarning, Nullable<bool> pCritical, string pUserIP)
        {
            var pAccountNameParameter = pAccountName != null ?
                new ObjectParameter("pAccountName", pAccountName) :
                new ObjectParameter("pAccountName", typeof(string));
    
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
    
            // Returns the affected-row count the database reports for sp_UpdateEmailAccount. No
            // value is written back to the caller.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_UpdateEmailAccount", pAccountNameParameter, pInfoParameter, pWarningParameter, pCriticalParameter, pUserIPParameter);
        }

        #endregion
    }
}
