/*
 * Wraps database function imports whose names start with sp_Zone as virtual methods on the partial
 * DbContext, one method per import. Every method turns each argument into a named ObjectParameter,
 * choosing a typed but valueless parameter when the argument is null so the database receives
 * NULL. It then passes them to the ObjectContext reached through IObjectContextAdapter. Methods
 * that also take an ObjectParameter called rETURN_VALUE hand the caller's object straight through,
 * and the caller reads its Value after the call. No state is shared between the methods beyond the
 * context itself, and no call order between them is enforced here.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Data.Entity.Infrastructure;
using System.Linq.Expressions;
using System.Data.Entity.Core.Metadata.Edm;
using System.Security.Cryptography;
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    internal partial class DigitalSENTRYEntities : DbContext
    {
        
        /// <summary>
        /// Builds sixteen parameters from its arguments and runs the sp_Zone_insert import together
        /// with the caller's rETURN_VALUE. The int returned is what the non-generic ExecuteFunction
        /// reports as the number of rows affected, not the output value. Output parameters are
        /// filled after the command completes, so rETURN_VALUE.Value is only meaningful once this
        /// method has returned. Being virtual, the method can be overridden in a derived context.
        /// </summary>
        public virtual int sp_Zone_insert(string zoneName, string description, string displayText, Nullable<int> preAlarmTime, Nullable<int> postAlarmTime, Nullable<int> reAlarmTime, Nullable<bool> audible, Nullable<short> priority, Nullable<bool> reportAlarm, Nullable<bool> reportRestoration, Nullable<bool> active, Nullable<int> zoneTypeId, Nullable<bool> autoDial, Nullable<int> locationId, Nullable<bool> setAsDefault, string userIP, ObjectParameter rETURN_VALUE)
        {
            // A null zoneName becomes a string-typed parameter with no value, which is sent as
            // NULL. An empty string is not null, so "" is sent as an empty string value, and a
            // caller that wants NULL must pass null.
            var zoneNameParameter = zoneName != null ?
                new ObjectParameter("ZoneName", zoneName) :
                new ObjectParameter("ZoneName", typeof(string));
    
            // The same null test applies to description. A whitespace-only string is still sent as
            // given, because only null changes the branch.
            var descriptionParameter = description != null ?
                new ObjectParameter("Description", description) :
                new ObjectParameter("Description", typeof(string));
    
            var displayTextParameter = displayText != null ?
                new ObjectParameter("DisplayText", displayText) :
                new ObjectParameter("DisplayText", typeof(string));
    
            // For nullable value types, HasValue picks the branch. preAlarmTime = 30 yields a
            // parameter holding 30, while preAlarmTime = null yields an int-typed parameter with
            // no value, sent as NULL. The typeof(int) on that branch supplies the parameter's
            // type, since there is no value to infer it from.
            var preAlarmTimeParameter = preAlarmTime.HasValue ?
                new ObjectParameter("PreAlarmTime", preAlarmTime) :
                new ObjectParameter("PreAlarmTime", typeof(int));
    
            var postAlarmTimeParameter = postAlarmTime.HasValue ?
                new ObjectParameter("PostAlarmTime", postAlarmTime) :
                new ObjectParameter("PostAlarmTime", typeof(int));
    
            var reAlarmTimeParameter = reAlarmTime.HasValue ?
                new ObjectParameter("ReAlarmTime", reAlarmTime) :
                new ObjectParameter("ReAlarmTime", typeof(int));
    
            // audible = false still has a value, so false is sent. Only null reaches the database
            // as NULL, which keeps "not given" distinct from "off" for every bool argument in this
            // method.
            var audibleParameter = audible.HasValue ?
                new ObjectParameter("Audible", audible) :
                new ObjectParameter("Audible", typeof(bool));
    
            // priority is a short, so it must fit in -32768 to 32767 before it gets here. An
            // explicit cast from a larger int wraps silently in an unchecked context; for example,
            // 40000 becomes -25536 and is sent as that.
            var priorityParameter = priority.HasValue ?
                new ObjectParameter("Priority", priority) :
                new ObjectParameter("Priority", typeof(short));
    
            var reportAlarmParameter = reportAlarm.HasValue ?
                new ObjectParameter("ReportAlarm", reportAlarm) :
                new ObjectParameter("ReportAlarm", typeof(bool));
    
            var reportRestorationParameter = reportRestoration.HasValue ?
                new ObjectParameter("ReportRestoration", reportRestoration) :
                new ObjectParameter("ReportRestoration", typeof(bool));
    
            var activeParameter = active.HasValue ?
                new ObjectParameter("Active", active) :
                new ObjectParameter("Active", typeof(bool));
    
            // zoneTypeId and locationId are passed as plain ints. No check is made here that they
            // refer to existing rows, so a wrong id surfaces only from the database call itself.
            var zoneTypeIdParameter = zoneTypeId.HasValue ?
                new ObjectParameter("ZoneTypeId", zoneTypeId) :
                new ObjectParameter("ZoneTypeId", typeof(int));
    
            var autoDialParameter = autoDial.HasValue ?
                new ObjectParameter("AutoDial", autoDial) :
                new ObjectParameter("AutoDial", typeof(bool));
    
            var locationIdParameter = locationId.HasValue ?
                new ObjectParameter("LocationId", locationId) :
                new ObjectParameter("LocationId", typeof(int));
    
            // setAsDefault follows the bool rule above: true, false and null are three distinct
            // values on the wire.
            var setAsDefaultParameter = setAsDefault.HasValue ?
                new ObjectParameter("SetAsDefault", setAsDefault) :
                new ObjectParameter("SetAsDefault", typeof(bool));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // The first argument must name a function import in the model. The strings given to
            // each ObjectParameter, not the C# argument names, are what the import's parameters
            // receive. Any exception raised by the database call propagates to the caller
            // unchanged.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_Zone_insert", zoneNameParameter, descriptionParameter, displayTextParameter, preAlarmTimeParameter, postAlarmTimeParameter, reAlarmTimeParameter, audibleParameter, priorityParameter, reportAlarmParameter, reportRestorationParameter, activeParameter, zoneTypeIdParameter, autoDialParameter, locationIdParameter, setAsDefaultParameter, userIPParameter, rETURN_VALUE);
        }
    
        /// <summary>
        /// Takes the same arguments as sp_Zone_insert plus zoneId, placed between autoDial and
        /// locationId, and takes no rETURN_VALUE. The affected-row count returned by
        /// ExecuteFunction is therefore the only result the caller gets back.
        /// </summary>
        public virtual int sp_Zone_update(string zoneName, string description, string displayText, Nullable<int> preAlarmTime, Nullable<int> postAlarmTime, Nullable<int> reAlarmTime, Nullable<bool> audible, Nullable<short> priority, Nullable<bool> reportAlarm, Nullable<bool> reportRestoration, Nullable<bool> active, Nullable<int> zoneTypeId, Nullable<bool> autoDial, Nullable<int> zoneId, Nullable<int> locationId, Nullable<bool> setAsDefault, string userIP)
        {
            // Null handling matches the insert method field for field, so the same caller-side
            // values produce the same parameters in both calls.
            var zoneNameParameter = zoneName != null ?
                new ObjectParameter("ZoneName", zoneName) :
                new ObjectParameter("ZoneName", typeof(string));
    
            var descriptionParameter = description != null ?
                new ObjectParameter("Description", description) :
                new ObjectParameter("Description", typeof(string));
    
            var displayTextParameter = displayText != null ?
                new ObjectParameter("DisplayText", displayText) :
                new ObjectParameter("DisplayText", typeof(string));
    
            var preAlarmTimeParameter = preAlarmTime.HasValue ?
                new ObjectParameter("PreAlarmTime", preAlarmTime) :
                new ObjectParameter("PreAlarmTime", typeof(int));
    
            var postAlarmTimeParameter = postAlarmTime.HasValue ?
                new ObjectParameter("PostAlarmTime", postAlarmTime) :
                new ObjectParameter("PostAlarmTime", typeof(int));
    
            var reAlarmTimeParameter = reAlarmTime.HasValue ?
                new ObjectParameter("ReAlarmTime", reAlarmTime) :
                new ObjectParameter("ReAlarmTime", typeof(int));
    
            var audibleParameter = audible.HasValue ?
                new ObjectParameter("Audible", audible) :
                new ObjectParameter("Audible", typeof(bool));
    
            var priorityParameter = priority.HasValue ?
                new ObjectParameter("Priority", priority) :
                new ObjectParameter("Priority", typeof(short));
    
            var reportAlarmParameter = reportAlarm.HasValue ?
                new ObjectParameter("ReportAlarm", reportAlarm) :
                new ObjectParameter("ReportAlarm", typeof(bool));
    
            var reportRestorationParameter = reportRestoration.HasValue ?
                new ObjectParameter("ReportRestoration", reportRestoration) :
                new ObjectParameter("ReportRestoration", typeof(bool));
    
            var activeParameter = active.HasValue ?
                new ObjectParameter("Active", active) :
                new ObjectParameter("Active", typeof(bool));
    
            var zoneTypeIdParameter = zoneTypeId.HasValue ?
                new ObjectParameter("ZoneTypeId", zoneTypeId) :
                new ObjectParameter("ZoneTypeId", typeof(int));
    
            var autoDialParameter = autoDial.HasValue ?
                new ObjectParameter("AutoDial", autoDial) :
                new ObjectParameter("AutoDial", typeof(bool));
    
            // A null zoneId is sent as NULL rather than rejected, so any rule that a zone must be
            // chosen has to be kept by the caller or by the procedure.
            var zoneIdParameter = zoneId.HasValue ?
                new ObjectParameter("ZoneId", zoneId) :
                new ObjectParameter("ZoneId", typeof(int));
    
            var locationIdParameter = locationId.HasValue ?
                new ObjectParameter("LocationId", locationId) :
                new ObjectParameter("LocationId", typeof(int));
    
            var setAsDefaultParameter = setAsDefault.HasValue ?
                new ObjectParameter("SetAsDefault", setAsDefault) :
                new ObjectParameter("SetAsDefault", typeof(bool));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // The parameters are passed in the order of the method signature, with zoneIdParameter
            // between autoDialParameter and locationIdParameter. Each ObjectParameter carries its
            // own name alongside its value.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_Zone_update", zoneNameParameter, descriptionParameter, displayTextParameter, preAlarmTimeParameter, postAlarmTimeParameter, reAlarmTimeParameter, audibleParameter, priorityParameter, reportAlarmParameter, reportRestorationParameter, activeParameter, zoneTypeIdParameter, autoDialParameter, zoneIdParameter, locationIdParameter, setAsDefaultParameter, userIPParameter);
        }
    
        /// <summary>
        /// Takes only a zone id and userIP, both checked for null the same way. Calling it with
        /// (null, null) still runs the import, with two NULL parameters.
        /// </summary>
        public virtual int sp_ZoneAlarmSchedule_delete_ForZoneID(Nullable<int> zoneId, string userIP)
        {
            var zoneIdParameter = zoneId.HasValue ?
                new ObjectParameter("ZoneId", zoneId) :
                new ObjectParameter("ZoneId", typeof(int));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // Returns the affected-row count from ExecuteFunction, with no output parameter to
            // read.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_ZoneAlarmSchedule_delete_ForZoneID", zoneIdParameter, userIPParameter);
        }
    
        /// <summary>
        /// The single parameter is named "ZoneID" here while several neighbours use "ZoneId". Each
        /// method's string stays exactly as written, because that name is what the import receives.
        /// </summary>
        public virtual int sp_ZoneAlarmScheduleDefault(Nullable<int> zoneID)
        {
            var zoneIDParameter = zoneID.HasValue ?
                new ObjectParameter("ZoneID", zoneID) :
                new ObjectParameter("ZoneID", typeof(int));
    
            // The returned int is the affected-row count reported by ExecuteFunction. Nothing else
            // comes back to the caller.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_ZoneAlarmScheduleDefault", zoneIDParameter);
        }
    
        /// <summary>
        /// startMinute and endMinute are passed through as ints with no ordering or range check in
        /// this method. For example, startMinute 600 with endMinute 540 is sent exactly as given.
        /// </summary>
        public virtual int sp_ZoneAlarmScheduleInsert(Nullable<int> zoneID, Nullable<int> startMinute, Nullable<int> endMinute, Nullable<int> storageRules)
        {
            var zoneIDParameter = zoneID.HasValue ?
                new ObjectParameter("ZoneID", zoneID) :
                new ObjectParameter("ZoneID", typeof(int));
    
            var startMinuteParameter = startMinute.HasValue ?
                new ObjectParameter("StartMinute", startMinute) :
                new ObjectParameter("StartMinute", typeof(int));
    
            var endMinuteParameter = endMinute.HasValue ?
                new ObjectParameter("EndMinute", endMinute) :
                new ObjectParameter("EndMinute", typeof(int));
    
            // storageRules travels as one int whose meaning is not interpreted here. Null sends
            // NULL, and 0 sends zero.
            var storageRulesParameter = storageRules.HasValue ?
                new ObjectParameter("StorageRules", storageRules) :
                new ObjectParameter("StorageRules", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_ZoneAlarmScheduleInsert", zoneIDParameter, startMinuteParameter, endMinuteParameter, storageRulesParameter);
        }
    
        /// <summary>
        /// Has the same single-parameter shape as sp_ZoneAlarmScheduleDefault but uses the name
        /// "ZoneId". The returned int is the affected-row count.
        /// </summary>
        public virtual int sp_ZoneAlarmScheduleSetASDefault(Nullable<int> zoneId)
        {
            var zoneIdParameter = zoneId.HasValue ?
                new ObjectParameter("ZoneId", zoneId) :
                new ObjectParameter("ZoneId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_ZoneAlarmScheduleSetASDefault", zoneIdParameter);
        }
    
        /// <summary>
        /// A null pTZPreset is sent as NULL rather than zero, so "no preset" and preset 0 reach the
        /// database as different values. The caller's rETURN_VALUE is passed through to be read
        /// after the call.
        /// </summary>
        public virtual int sp_ZoneCamera_insert(Nullable<int> cameraId, Nullable<int> zoneId, Nullable<int> pTZPreset, ObjectParameter rETURN_VALUE)
        {
            var cameraIdParameter = cameraId.HasValue ?
                new ObjectParameter("CameraId", cameraId) :
                new ObjectParameter("CameraId", typeof(int));
    
            var zoneIdParameter = zoneId.HasValue ?
                new ObjectParameter("ZoneId", zoneId) :
                new ObjectParameter("ZoneId", typeof(int));
    
            var pTZPresetParameter = pTZPreset.HasValue ?
                new ObjectParameter("PTZPreset", pTZPreset) :
                new ObjectParameter("PTZPreset", typeof(int));
    
            // The three built parameters come first and the caller's output object comes last in
            // the argument list.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_ZoneCamera_insert", cameraIdParameter, zoneIdParameter, pTZPresetParameter, rETURN_VALUE);
        }
    
        /// <summary>
        /// Pairs a zone id with a digital input point id. Either may be null and is then sent as
        /// NULL, and the caller's rETURN_VALUE is passed through.
        /// </summary>
        public virtual int sp_ZoneDigitalConfig_insert(Nullable<int> zoneId, Nullable<int> digitalInputPointId, ObjectParameter rETURN_VALUE)
        {
            var zoneIdParameter = zoneId.HasValue ?
                new ObjectParameter("ZoneId", zoneId) :
                new ObjectParameter("ZoneId", typeof(int));
    
            var digitalInputPointIdParameter = digitalInputPointId.HasValue ?
                new ObjectParameter("DigitalInputPointId", digitalInputPointId) :
                new ObjectParameter("DigitalInputPointId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_ZoneDigitalConfig_insert", zoneIdParameter, digitalInputPointIdParameter, rETURN_VALUE);
        }
    
        /// <summary>
        /// Sends seven values, with camera, size and quality settings keyed by emailID. Height and
        /// width are shorts, and quality is a byte, so its range is 0 to 255 by type alone.
        /// </summary>
        public virtual int sp_ZoneEmailAddImage(Nullable<int> emailID, Nullable<int> cameraId, Nullable<short> type, Nullable<short> height, Nullable<short> width, Nullable<byte> quality, string userIP)
        {
            var emailIDParameter = emailID.HasValue ?
                new ObjectParameter("EmailID", emailID) :
                new ObjectParameter("EmailID", typeof(int));
    
            var cameraIdParameter = cameraId.HasValue ?
                new ObjectParameter("CameraId", cameraId) :
                new ObjectParameter("CameraId", typeof(int));
    
            var typeParameter = type.HasValue ?
                new ObjectParameter("Type", type) :
                new ObjectParameter("Type", typeof(short));
    
            var heightParameter = height.HasValue ?
                new ObjectParameter("Height", height) :
                new ObjectParameter("Height", typeof(short));
    
            var widthParameter = width.HasValue ?
                new ObjectParameter("Width", width) :
                new ObjectParameter("Width", typeof(short));
    
            // A byte argument cannot carry a value above 255. A caller converting from int with an
            // unchecked cast would send 256 as 0.
            var qualityParameter = quality.HasValue ?
                new ObjectParameter("Quality", quality) :
                new ObjectParameter("Quality", typeof(byte));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // Returns the affected-row count. No output parameter is involved.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_ZoneEmailAddImage", emailIDParameter, cameraIdParameter, typeParameter, heightParameter, widthParameter, qualityParameter, userIPParameter);
        }
    
        /// <summary>
        /// Takes a zone id and an email id together, so both are sent to the import. A null in
        /// either is sent as NULL.
        /// </summary>
        public virtual int sp_ZoneEmailDeleteAccount(Nullable<int> zoneID, Nullable<int> emailID, string userIP)
        {
            var zoneIDParameter = zoneID.HasValue ?
                new ObjectParameter("ZoneID", zoneID) :
                new ObjectParameter("ZoneID", typeof(int));
    
            var emailIDParameter = emailID.HasValue ?
                new ObjectParameter("EmailID", emailID) :
                new ObjectParameter("EmailID", typeof(int));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // The returned int is the row count from ExecuteFunction, which lets a caller see
            // whether anything was affected.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_ZoneEmailDeleteAccount", zoneIDParameter, emailIDParameter, userIPParameter);
        }
    
        /// <summary>
        /// Uses the name "EmailId" here, whereas sp_ZoneEmailAddImage uses "EmailID". Each string
        /// stays as written for its own import.
        /// </summary>
        public virtual int sp_ZoneEmailDeleteImages(Nullable<int> emailId, Nullable<int> cameraId, string userIP)
        {
            var emailIdParameter = emailId.HasValue ?
                new ObjectParameter("EmailId", emailId) :
                new ObjectParameter("EmailId", typeof(int));
    
            var cameraIdParameter = cameraId.HasValue ?
                new ObjectParameter("CameraId", cameraId) :
                new ObjectParameter("CameraId", typeof(int));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_ZoneEmailDeleteImages", emailIdParameter, cameraIdParameter, userIPParameter);
        }
    
        /// <summary>
        /// Sends new height, width and quality for an emailID. Nullable arguments left null are
        /// sent as NULL, not skipped, so this method does not distinguish "leave unchanged" from
        /// "set to NULL".
        /// </summary>
        public virtual int sp_ZoneEmailImageUpdate(Nullable<int> emailID, Nullable<short> height, Nullable<short> width, Nullable<byte> quality, string userIP)
        {
            var emailIDParameter = emailID.HasValue ?
                new ObjectParameter("EmailID", emailID) :
                new ObjectParameter("EmailID", typeof(int));
    
            var heightParameter = height.HasValue ?
                new ObjectParameter("Height", height) :
                new ObjectParameter("Height", typeof(short));
    
            var widthParameter = width.HasValue ?
                new ObjectParameter("Width", width) :
                new ObjectParameter("Width", typeof(short));
    
            var qualityParameter = quality.HasValue ?
                new ObjectParameter("Quality", quality) :
                new ObjectParameter("Quality", typeof(byte));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_ZoneEmailImageUpdate", emailIDParameter, heightParameter, widthParameter, qualityParameter, userIPParameter);
        }
    
        /// <summary>
        /// address follows the string rule, where null sends NULL and "" sends an empty string.
        /// flags is one short sent whole, and any bit meaning inside it is not interpreted here.
        /// </summary>
        public virtual int sp_ZoneEmailUpdateAccount(Nullable<int> emailId, string address, Nullable<short> flags, string userIP)
        {
            var emailIdParameter = emailId.HasValue ?
                new ObjectParameter("EmailId", emailId) :
                new ObjectParameter("EmailId", typeof(int));
    
            var addressParameter = address != null ?
                new ObjectParameter("Address", address) :
                new ObjectParameter("Address", typeof(string));
    
            var flagsParameter = flags.HasValue ?
                new ObjectParameter("Flags", flags) :
                new ObjectParameter("Flags", typeof(short));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_ZoneEmailUpdateAccount", emailIdParameter, addressParameter, flagsParameter, userIPParameter);
        }
    
        /// <summary>
        /// Uses the generic ExecuteFunction, which returns an ObjectResult of nullable ints instead
        /// of a row count. That result can be enumerated only once, so a caller needing the value
        /// twice must copy it first, for example with FirstOrDefault. A NULL from the database
        /// arrives as a null int?, not zero.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> sp_ZoneNameCount(string zoneName)
        {
            var zoneNameParameter = zoneName != null ?
                new ObjectParameter("ZoneName", zoneName) :
                new ObjectParameter("ZoneName", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("sp_ZoneNameCount", zoneNameParameter);
        }
    
        /// <summary>
        /// Identifies the configuration by zone id, serial id and serialString, each sent as NULL
        /// when null. rETURN_VALUE is the caller's output object, read after the call.
        /// </summary>
        public virtual int sp_ZoneSerialConfig_delete(Nullable<int> zoneId, Nullable<int> serialId, string serialString, ObjectParameter rETURN_VALUE)
        {
            var zoneIdParameter = zoneId.HasValue ?
                new ObjectParameter("ZoneId", zoneId) :
                new ObjectParameter("ZoneId", typeof(int));
    
            var serialIdParameter = serialId.HasValue ?
                new ObjectParameter("SerialId", serialId) :
                new ObjectParameter("SerialId", typeof(int));
    
            // An empty serialString is sent as an empty string, which differs from passing null.
            var serialStringParameter = serialString != null ?
                new ObjectParameter("SerialString", serialString) :
                new ObjectParameter("SerialString", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_ZoneSerialConfig_delete", zoneIdParameter, serialIdParameter, serialStringParameter, rETURN_VALUE);
        }
    
        /// <summary>
        /// Takes a zone id and userIP plus the caller's output object. The import is run even when
        /// zoneId is null, with NULL as its value.
        /// </summary>
        public virtual int sp_ZoneSerialConfig_delete_ForZoneID(Nullable<int> zoneId, string userIP, ObjectParameter rETURN_VALUE)
        {
            var zoneIdParameter = zoneId.HasValue ?
                new ObjectParameter("ZoneId", zoneId) :
                new ObjectParameter("ZoneId", typeof(int));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_ZoneSerialConfig_delete_ForZoneID", zoneIdParameter, userIPParameter, rETURN_VALUE);
        }
    
        /// <summary>
        /// Takes the same three inputs as sp_ZoneSerialConfig_delete and builds identical
        /// parameters. Only the import name passed to ExecuteFunction differs.
        /// </summary>
        public virtual int sp_ZoneSerialConfig_insert(Nullable<int> zoneId, Nullable<int> serialId, string serialString, ObjectParameter rETURN_VALUE)
        {
            var zoneIdParameter = zoneId.HasValue ?
                new ObjectParameter("ZoneId", zoneId) :
                new ObjectParameter("ZoneId", typeof(int));
    
            var serialIdParameter = serialId.HasValue ?
                new ObjectParameter("SerialId", serialId) :
                new ObjectParameter("SerialId", typeof(int));
    
            var serialStringParameter = serialString != null ?
                new ObjectParameter("SerialString", serialString) :
                new ObjectParameter("SerialString", typeof(string));
    
            // The returned int is the affected-row count, and any value the procedure reports
            // through rETURN_VALUE is read from that object afterwards.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_ZoneSerialConfig_insert", zoneIdParameter, serialIdParameter, serialStringParameter, rETURN_VALUE);
        }
    
        /// <summary>
        /// Pairs a camera id with a zone id, where null sends NULL. The caller's rETURN_VALUE is
        /// passed through unchanged.
        /// </summary>
        public virtual int sp_ZoneVidAnalyticsConfig_insert(Nullable<int> cameraId, Nullable<int> zoneId, ObjectParameter rETURN_VALUE)
        {
            var cameraIdParameter = cameraId.HasValue ?
                new ObjectParameter("CameraId", cameraId) :
                new ObjectParameter("CameraId", typeof(int));
    
            var zoneIdParameter = zoneId.HasValue ?
                new ObjectParameter("ZoneId", zoneId) :
                new ObjectParameter("ZoneId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_ZoneVidAnalyticsConfig_insert", cameraIdParameter, zoneIdParameter, rETURN_VALUE);
        }
    
        /// <summary>
        /// Builds the same parameters as sp_ZoneVidAnalyticsConfig_insert. Only the import name
        /// passed to ExecuteFunction differs.
        /// </summary>
        public virtual int sp_ZoneVidLossConfig_insert(Nullable<int> cameraId, Nullable<int> zoneId, ObjectParameter rETURN_VALUE)
        {
            var cameraIdParameter = cameraId.HasValue ?
                new ObjectParameter("CameraId", cameraId) :
                new ObjectParameter("CameraId", typeof(int));
    
            var zoneIdParameter = zoneId.HasValue ?
                new ObjectParameter("ZoneId", zoneId) :
                new ObjectParameter("ZoneId", typeof(int));
    
            // As with the other methods here, the int returned is the affected-row count, and
            // rETURN_VALUE.Value is read only after this call returns.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_ZoneVidLossConfig_insert", cameraIdParameter, zoneIdParameter, rETURN_VALUE);
        }
    }
}
