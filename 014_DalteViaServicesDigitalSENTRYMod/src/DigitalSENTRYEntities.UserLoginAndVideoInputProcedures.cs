/*
 * Wraps database stored procedures as typed methods on the Entity Framework context, covering user
 * configuration, login and role checks, video input device writes, video requests,
 * Windows-authentication lookups and zone reads and deletes. Each method turns its C# arguments
 * into named ObjectParameter objects, sending a typed null when an argument is null or has no
 * value, then passes them to ObjectContext.ExecuteFunction under the procedure's name. Methods
 * that return int hand back the affected-row count reported by the store, while methods that
 * return ObjectResult stream rows into the listed result types. The methods keep no state of their
 * own between calls, so they can be called in any order. Where a method takes rETURN_VALUE, the
 * caller creates that parameter and reads its value afterwards.
 */
namespace DalteViaServices.DigitalSENTRYModel
{ 
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Core.EntityClient;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Data.Entity.Infrastructure;
    
    internal partial class DigitalSENTRYEntities : DbContext
    {
        /// <summary>
        /// Returns one nullable int per row of the procedure's result set, so a row whose column is
        /// a database null appears as a null element instead of being dropped. An ObjectResult can
        /// be enumerated only once, so copy it, for example with ToList, if the values are needed
        /// twice.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> sp_UserConfigManager(string userName)
        {
            // A null string cannot be passed as a value, so the parameter is built from the type
            // alone. That keeps the name and the string type and sends a database null instead of
            // throwing. Every string argument in this class is handled the same way.
            var userNameParameter = userName != null ?
                new ObjectParameter("UserName", userName) :
                new ObjectParameter("UserName", typeof(string));
    
            // Casting the DbContext to IObjectContextAdapter exposes its underlying ObjectContext,
            // which is where function imports like this one are run. The procedure name is only a
            // string, so a mismatch with the model's function import fails at run time, not at
            // compile time.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("sp_UserConfigManager", userNameParameter);
        }
    
        /// <summary>
        /// The int returned is whatever the non-generic ExecuteFunction reports, which is the
        /// affected-row count. No result rows are read, so any answer the procedure selects never
        /// reaches the caller through this method.
        /// </summary>
        public virtual int sp_UserHasRole(string userName, string role)
        {
            // Each argument is checked on its own. For example, a null userName with role "Admin"
            // sends UserName as a typed null and Role as "Admin".
            var userNameParameter = userName != null ?
                new ObjectParameter("UserName", userName) :
                new ObjectParameter("UserName", typeof(string));
    
            var roleParameter = role != null ?
                new ObjectParameter("Role", role) :
                new ObjectParameter("Role", typeof(string));
    
            // The name given to each ObjectParameter must match the function import's parameter
            // name. Renaming the C# argument is harmless, but changing one of these strings is
            // not.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_UserHasRole", userNameParameter, roleParameter);
        }
    
        /// <summary>
        /// loginSuccessful is a Nullable&lt;bool&gt;, so false and missing are sent as different
        /// things. Passing false sends a bool parameter with value false, while passing null sends
        /// a bool parameter with no value.
        /// </summary>
        public virtual int sp_ValidateLogin(string userName, Nullable<bool> loginSuccessful)
        {
            var userNameParameter = userName != null ?
                new ObjectParameter("UserName", userName) :
                new ObjectParameter("UserName", typeof(string));
    
            // HasValue decides the branch. When it is false, only the bool type is given, so the
            // parameter still carries its type even though it holds no value.
            var loginSuccessfulParameter = loginSuccessful.HasValue ?
                new ObjectParameter("loginSuccessful", loginSuccessful) :
                new ObjectParameter("loginSuccessful", typeof(bool));
    
            // Only the affected-row count comes back here. Anything else the procedure produces is
            // not returned by this method.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_ValidateLogin", userNameParameter, loginSuccessfulParameter);
        }
    
        /// <summary>
        /// Takes no arguments and passes only the procedure name to ExecuteFunction. The caller
        /// learns nothing but the affected-row count.
        /// </summary>
        public virtual int sp_VideoArchiveTrendUpdate()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_VideoArchiveTrendUpdate");
        }
    
        /// <summary>
        /// Maps twelve nullable settings, plus a caller-supplied output parameter, onto the insert
        /// procedure. Any of the twelve may be null, and each one then becomes a database null of
        /// its own declared type rather than a default such as 0 or false.
        /// </summary>
        public virtual int sp_VideoInputDevice_insert(Nullable<int> videoInputDeviceTypeId, Nullable<int> videoInputDeviceNumber, Nullable<short> maxVideoInputs, Nullable<int> videoStandard, Nullable<int> videoType, Nullable<int> framesPerSecond, Nullable<bool> usedForCapture, Nullable<bool> changedFlag, Nullable<short> oSDBackGround, Nullable<int> defaultOutputAlarmState, Nullable<int> computerId, Nullable<bool> setAsDefault, ObjectParameter rETURN_VALUE)
        {
            // Nullable value arguments are tested with HasValue. For example,
            // videoInputDeviceTypeId = 3 sends VideoInputDeviceTypeId with value 3, while null
            // sends an int-typed parameter with no value.
            var videoInputDeviceTypeIdParameter = videoInputDeviceTypeId.HasValue ?
                new ObjectParameter("VideoInputDeviceTypeId", videoInputDeviceTypeId) :
                new ObjectParameter("VideoInputDeviceTypeId", typeof(int));
    
            var videoInputDeviceNumberParameter = videoInputDeviceNumber.HasValue ?
                new ObjectParameter("VideoInputDeviceNumber", videoInputDeviceNumber) :
                new ObjectParameter("VideoInputDeviceNumber", typeof(int));
    
            // MaxVideoInputs is a short, so the empty branch also uses typeof(short). The typed
            // null then carries the same type that a supplied value would.
            var maxVideoInputsParameter = maxVideoInputs.HasValue ?
                new ObjectParameter("MaxVideoInputs", maxVideoInputs) :
                new ObjectParameter("MaxVideoInputs", typeof(short));
    
            var videoStandardParameter = videoStandard.HasValue ?
                new ObjectParameter("VideoStandard", videoStandard) :
                new ObjectParameter("VideoStandard", typeof(int));
    
            var videoTypeParameter = videoType.HasValue ?
                new ObjectParameter("VideoType", videoType) :
                new ObjectParameter("VideoType", typeof(int));
    
            var framesPerSecondParameter = framesPerSecond.HasValue ?
                new ObjectParameter("FramesPerSecond", framesPerSecond) :
                new ObjectParameter("FramesPerSecond", typeof(int));
    
            var usedForCaptureParameter = usedForCapture.HasValue ?
                new ObjectParameter("UsedForCapture", usedForCapture) :
                new ObjectParameter("UsedForCapture", typeof(bool));
    
            var changedFlagParameter = changedFlag.HasValue ?
                new ObjectParameter("ChangedFlag", changedFlag) :
                new ObjectParameter("ChangedFlag", typeof(bool));
    
            // OSDBackGround is another short and follows the same pattern: a value when given,
            // otherwise a short-typed null.
            var oSDBackGroundParameter = oSDBackGround.HasValue ?
                new ObjectParameter("OSDBackGround", oSDBackGround) :
                new ObjectParameter("OSDBackGround", typeof(short));
    
            var defaultOutputAlarmStateParameter = defaultOutputAlarmState.HasValue ?
                new ObjectParameter("DefaultOutputAlarmState", defaultOutputAlarmState) :
                new ObjectParameter("DefaultOutputAlarmState", typeof(int));
    
            var computerIdParameter = computerId.HasValue ?
                new ObjectParameter("ComputerId", computerId) :
                new ObjectParameter("ComputerId", typeof(int));
    
            var setAsDefaultParameter = setAsDefault.HasValue ?
                new ObjectParameter("SetAsDefault", setAsDefault) :
                new ObjectParameter("SetAsDefault", typeof(bool));
    
            // rETURN_VALUE is passed through unchanged as the last argument, so the caller must
            // create it with the name and type the function import expects and read its Value
            // after the call. The int returned by this method is the affected-row count, not that
            // value.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_VideoInputDevice_insert", videoInputDeviceTypeIdParameter, videoInputDeviceNumberParameter, maxVideoInputsParameter, videoStandardParameter, videoTypeParameter, framesPerSecondParameter, usedForCaptureParameter, changedFlagParameter, oSDBackGroundParameter, defaultOutputAlarmStateParameter, computerIdParameter, setAsDefaultParameter, rETURN_VALUE);
        }
    
        /// <summary>
        /// Takes the insert method's settings plus videoInputDeviceId, userIP, relayConfig and
        /// relayInterval. videoInputDeviceId sits between defaultOutputAlarmState and computerId
        /// here, so a positional call copied from the insert method would shift computerId and
        /// setAsDefault into the wrong slots.
        /// </summary>
        public virtual int sp_VideoInputDevice_update(Nullable<int> videoInputDeviceTypeId, Nullable<int> videoInputDeviceNumber, Nullable<short> maxVideoInputs, Nullable<int> videoStandard, Nullable<int> videoType, Nullable<int> framesPerSecond, Nullable<bool> usedForCapture, Nullable<bool> changedFlag, Nullable<short> oSDBackGround, Nullable<int> defaultOutputAlarmState, Nullable<int> videoInputDeviceId, Nullable<int> computerId, Nullable<bool> setAsDefault, string userIP, Nullable<short> relayConfig, Nullable<short> relayInterval, ObjectParameter rETURN_VALUE)
        {
            // The parameter building matches the insert method line for line up to
            // DefaultOutputAlarmState. Keep the two in step when a shared setting changes.
            var videoInputDeviceTypeIdParameter = videoInputDeviceTypeId.HasValue ?
                new ObjectParameter("VideoInputDeviceTypeId", videoInputDeviceTypeId) :
                new ObjectParameter("VideoInputDeviceTypeId", typeof(int));
    
            var videoInputDeviceNumberParameter = videoInputDeviceNumber.HasValue ?
                new ObjectParameter("VideoInputDeviceNumber", videoInputDeviceNumber) :
                new ObjectParameter("VideoInputDeviceNumber", typeof(int));
    
            var maxVideoInputsParameter = maxVideoInputs.HasValue ?
                new ObjectParameter("MaxVideoInputs", maxVideoInputs) :
                new ObjectParameter("MaxVideoInputs", typeof(short));
    
            var videoStandardParameter = videoStandard.HasValue ?
                new ObjectParameter("VideoStandard", videoStandard) :
                new ObjectParameter("VideoStandard", typeof(int));
    
            var videoTypeParameter = videoType.HasValue ?
                new ObjectParameter("VideoType", videoType) :
                new ObjectParameter("VideoType", typeof(int));
    
            var framesPerSecondParameter = framesPerSecond.HasValue ?
                new ObjectParameter("FramesPerSecond", framesPerSecond) :
                new ObjectParameter("FramesPerSecond", typeof(int));
    
            var usedForCaptureParameter = usedForCapture.HasValue ?
                new ObjectParameter("UsedForCapture", usedForCapture) :
                new ObjectParameter("UsedForCapture", typeof(bool));
    
            var changedFlagParameter = changedFlag.HasValue ?
                new ObjectParameter("ChangedFlag", changedFlag) :
                new ObjectParameter("ChangedFlag", typeof(bool));
    
            var oSDBackGroundParameter = oSDBackGround.HasValue ?
                new ObjectParameter("OSDBackGround", oSDBackGround) :
                new ObjectParameter("OSDBackGround", typeof(short));
    
            var defaultOutputAlarmStateParameter = defaultOutputAlarmState.HasValue ?
                new ObjectParameter("DefaultOutputAlarmState", defaultOutputAlarmState) :
                new ObjectParameter("DefaultOutputAlarmState", typeof(int));
    
            // For example, videoInputDeviceId = 42 sends VideoInputDeviceId with value 42, while
            // null sends an int-typed parameter with no value.
            var videoInputDeviceIdParameter = videoInputDeviceId.HasValue ?
                new ObjectParameter("VideoInputDeviceId", videoInputDeviceId) :
                new ObjectParameter("VideoInputDeviceId", typeof(int));
    
            var computerIdParameter = computerId.HasValue ?
                new ObjectParameter("ComputerId", computerId) :
                new ObjectParameter("ComputerId", typeof(int));
    
            var setAsDefaultParameter = setAsDefault.HasValue ?
                new ObjectParameter("SetAsDefault", setAsDefault) :
                new ObjectParameter("SetAsDefault", typeof(bool));
    
            // userIP is a string, so it is compared with null instead of checked with HasValue. An
            // empty string counts as a value and is sent as it is.
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // RelayConfig and RelayInterval are both short and fall back to short-typed nulls.
            var relayConfigParameter = relayConfig.HasValue ?
                new ObjectParameter("RelayConfig", relayConfig) :
                new ObjectParameter("RelayConfig", typeof(short));
    
            var relayIntervalParameter = relayInterval.HasValue ?
                new ObjectParameter("RelayInterval", relayInterval) :
                new ObjectParameter("RelayInterval", typeof(short));
    
            // The built parameters are passed in the order they were declared, followed by the
            // caller's rETURN_VALUE, which is read the same way as in the insert method.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_VideoInputDevice_update", videoInputDeviceTypeIdParameter, videoInputDeviceNumberParameter, maxVideoInputsParameter, videoStandardParameter, videoTypeParameter, framesPerSecondParameter, usedForCaptureParameter, changedFlagParameter, oSDBackGroundParameter, defaultOutputAlarmStateParameter, videoInputDeviceIdParameter, computerIdParameter, setAsDefaultParameter, userIPParameter, relayConfigParameter, relayIntervalParameter, rETURN_VALUE);
        }
    
        /// <summary>
        /// Takes an id, two short settings, thirty-two separate nullable ints named input1 to
        /// input32 and one string, and sends each under its own named parameter. The id parameter
        /// is named VideoDeviceInputId, with the words in that order, unlike the VideoInputDeviceId
        /// string used by the update method.
        /// </summary>
        public virtual int sp_VideoInputDeviceFastRate(Nullable<int> videoDeviceInputId, Nullable<short> framesForAlarm, Nullable<short> maxOnAlarm, Nullable<int> input1, Nullable<int> input2, Nullable<int> input3, Nullable<int> input4, Nullable<int> input5, Nullable<int> input6, Nullable<int> input7, Nullable<int> input8, Nullable<int> input9, Nullable<int> input10, Nullable<int> input11, Nullable<int> input12, Nullable<int> input13, Nullable<int> input14, Nullable<int> input15, Nullable<int> input16, Nullable<int> input17, Nullable<int> input18, Nullable<int> input19, Nullable<int> input20, Nullable<int> input21, Nullable<int> input22, Nullable<int> input23, Nullable<int> input24, Nullable<int> input25, Nullable<int> input26, Nullable<int> input27, Nullable<int> input28, Nullable<int> input29, Nullable<int> input30, Nullable<int> input31, Nullable<int> input32, string userTCPIP)
        {
            // The id is handled like every other nullable int: its value when present, otherwise
            // an int-typed null.
            var videoDeviceInputIdParameter = videoDeviceInputId.HasValue ?
                new ObjectParameter("VideoDeviceInputId", videoDeviceInputId) :
                new ObjectParameter("VideoDeviceInputId", typeof(int));
    
            // FramesForAlarm and MaxOnAlarm are short, so their empty branches use typeof(short).
            var framesForAlarmParameter = framesForAlarm.HasValue ?
                new ObjectParameter("FramesForAlarm", framesForAlarm) :
                new ObjectParameter("FramesForAlarm", typeof(short));
    
            var maxOnAlarmParameter = maxOnAlarm.HasValue ?
                new ObjectParameter("MaxOnAlarm", maxOnAlarm) :
                new ObjectParameter("MaxOnAlarm", typeof(short));
    
            // Each numbered input is built on its own, so any mix of set and null inputs is
            // allowed. For example, input1 = 10 and input2 = null send Input1 with value 10 and
            // Input2 as an int-typed null, and the same holds for every InputN below.
            var input1Parameter = input1.HasValue ?
                new ObjectParameter("Input1", input1) :
                new ObjectParameter("Input1", typeof(int));
    
            var input2Parameter = input2.HasValue ?
                new ObjectParameter("Input2", input2) :
                new ObjectParameter("Input2", typeof(int));
    
            var input3Parameter = input3.HasValue ?
                new ObjectParameter("Input3", input3) :
                new ObjectParameter("Input3", typeof(int));
    
            var input4Parameter = input4.HasValue ?
                new ObjectParameter("Input4", input4) :
                new ObjectParameter("Input4", typeof(int));
    
            var input5Parameter = input5.HasValue ?
                new ObjectParameter("Input5", input5) :
                new ObjectParameter("Input5", typeof(int));
    
            var input6Parameter = input6.HasValue ?
                new ObjectParameter("Input6", input6) :
                new ObjectParameter("Input6", typeof(int));
    
            var input7Parameter = input7.HasValue ?
                new ObjectParameter("Input7", input7) :
                new ObjectParameter("Input7", typeof(int));
    
            var input8Parameter = input8.HasValue ?
                new ObjectParameter("Input8", input8) :
                new ObjectParameter("Input8", typeof(int));
    
            var input9Parameter = input9.HasValue ?
                new ObjectParameter("Input9", input9) :
                new ObjectParameter("Input9", typeof(int));
    
            var input10Parameter = input10.HasValue ?
                new ObjectParameter("Input10", input10) :
                new ObjectParameter("Input10", typeof(int));
    
            var input11Parameter = input11.HasValue ?
                new ObjectParameter("Input11", input11) :
                new ObjectParameter("Input11", typeof(int));
    
            var input12Parameter = input12.HasValue ?
                new ObjectParameter("Input12", input12) :
                new ObjectParameter("Input12", typeof(int));
    
            var input13Parameter = input13.HasValue ?
                new ObjectParameter("Input13", input13) :
                new ObjectParameter("Input13", typeof(int));
    
            var input14Parameter = input14.HasValue ?
                new ObjectParameter("Input14", input14) :
                new ObjectParameter("Input14", typeof(int));
    
            var input15Parameter = input15.HasValue ?
                new ObjectParameter("Input15", input15) :
                new ObjectParameter("Input15", typeof(int));
    
            var input16Parameter = input16.HasValue ?
                new ObjectParameter("Input16", input16) :
                new ObjectParameter("Input16", typeof(int));
    
            var input17Parameter = input17.HasValue ?
                new ObjectParameter("Input17", input17) :
                new ObjectParameter("Input17", typeof(int));
    
            var input18Parameter = input18.HasValue ?
                new ObjectParameter("Input18", input18) :
                new ObjectParameter("Input18", typeof(int));
    
            var input19Parameter = input19.HasValue ?
                new ObjectParameter("Input19", input19) :
                new ObjectParameter("Input19", typeof(int));
    
            var input20Parameter = input20.HasValue ?
                new ObjectParameter("Input20", input20) :
                new ObjectParameter("Input20", typeof(int));
    
            var input21Parameter = input21.HasValue ?
                new ObjectParameter("Input21", input21) :
                new ObjectParameter("Input21", typeof(int));
    
            var input22Parameter = input22.HasValue ?
                new ObjectParameter("Input22", input22) :
                new ObjectParameter("Input22", typeof(int));
    
            var input23Parameter = input23.HasValue ?
                new ObjectParameter("Input23", input23) :
                new ObjectParameter("Input23", typeof(int));
    
            var input24Parameter = input24.HasValue ?
                new ObjectParameter("Input24", input24) :
                new ObjectParameter("Input24", typeof(int));
    
            var input25Parameter = input25.HasValue ?
                new ObjectParameter("Input25", input25) :
                new ObjectParameter("Input25", typeof(int));
    
            var input26Parameter = input26.HasValue ?
                new ObjectParameter("Input26", input26) :
                new ObjectParameter("Input26", typeof(int));
    
            var input27Parameter = input27.HasValue ?
                new ObjectParameter("Input27", input27) :
                new ObjectParameter("Input27", typeof(int));
    
            var input28Parameter = input28.HasValue ?
                new ObjectParameter("Input28", input28) :
                new ObjectParameter("Input28", typeof(int));
    
            var input29Parameter = input29.HasValue ?
                new ObjectParameter("Input29", input29) :
                new ObjectParameter("Input29", typeof(int));
    
            var input30Parameter = input30.HasValue ?
                new ObjectParameter("Input30", input30) :
                new ObjectParameter("Input30", typeof(int));
    
            var input31Parameter = input31.HasValue ?
                new ObjectParameter("Input31", input31) :
                new ObjectParameter("Input31", typeof(int));
    
            // Input32 is the last numbered input. Adding or removing one means changing the
            // signature, this run of blocks and the ExecuteFunction argument list together.
            var input32Parameter = input32.HasValue ?
                new ObjectParameter("Input32", input32) :
                new ObjectParameter("Input32", typeof(int));
    
            // userTCPIP is the only string here and uses the null check rather than HasValue.
            var userTCPIPParameter = userTCPIP != null ?
                new ObjectParameter("UserTCPIP", userTCPIP) :
                new ObjectParameter("UserTCPIP", typeof(string));
    
            // All thirty-six built parameters are passed in declaration order. The result is the
            // affected-row count only.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_VideoInputDeviceFastRate", videoDeviceInputIdParameter, framesForAlarmParameter, maxOnAlarmParameter, input1Parameter, input2Parameter, input3Parameter, input4Parameter, input5Parameter, input6Parameter, input7Parameter, input8Parameter, input9Parameter, input10Parameter, input11Parameter, input12Parameter, input13Parameter, input14Parameter, input15Parameter, input16Parameter, input17Parameter, input18Parameter, input19Parameter, input20Parameter, input21Parameter, input22Parameter, input23Parameter, input24Parameter, input25Parameter, input26Parameter, input27Parameter, input28Parameter, input29Parameter, input30Parameter, input31Parameter, input32Parameter, userTCPIPParameter);
        }
    
        /// <summary>
        /// Returns the procedure's rows as sp_VideoRequest_Result objects. Each of the three
        /// arguments can be left null independently of the others.
        /// </summary>
        public virtual ObjectResult<sp_VideoRequest_Result> sp_VideoRequest(Nullable<System.DateTime> pStart, Nullable<System.DateTime> pEnd, Nullable<int> pStatus)
        {
            // A missing date is sent as a DateTime-typed null rather than a placeholder such as
            // DateTime.MinValue, so the procedure receives a null and not a real but meaningless
            // date.
            var pStartParameter = pStart.HasValue ?
                new ObjectParameter("pStart", pStart) :
                new ObjectParameter("pStart", typeof(System.DateTime));
    
            var pEndParameter = pEnd.HasValue ?
                new ObjectParameter("pEnd", pEnd) :
                new ObjectParameter("pEnd", typeof(System.DateTime));
    
            // pStatus follows the int pattern. For example, 2 sends value 2, and null sends an
            // int-typed null.
            var pStatusParameter = pStatus.HasValue ?
                new ObjectParameter("pStatus", pStatus) :
                new ObjectParameter("pStatus", typeof(int));
    
            // The rows are materialised into sp_VideoRequest_Result as the ObjectResult is
            // enumerated, and it can be enumerated only once.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_VideoRequest_Result>("sp_VideoRequest", pStartParameter, pEndParameter, pStatusParameter);
        }
    
        /// <summary>
        /// Calls the procedure with no parameters and maps the rows it returns onto
        /// sp_WindowsAuthLogin_Result.
        /// </summary>
        public virtual ObjectResult<sp_WindowsAuthLogin_Result> sp_WindowsAuthLogin()
        {
            // With no arguments, only the function import name is given. The same
            // single-enumeration rule applies to the returned ObjectResult.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_WindowsAuthLogin_Result>("sp_WindowsAuthLogin");
        }
    
        /// <summary>
        /// Takes four arguments, each of which may be null on its own. The three strings use the
        /// null check and iComputerId uses HasValue.
        /// </summary>
        public virtual ObjectResult<sp_WindowsAuthValidate_Result> sp_WindowsAuthValidate(string username, string token, Nullable<int> iComputerId, string szIPAddress)
        {
            var usernameParameter = username != null ?
                new ObjectParameter("Username", username) :
                new ObjectParameter("Username", typeof(string));
    
            // An empty token string is a value and is sent as it is. Only a null token becomes a
            // string-typed null.
            var tokenParameter = token != null ?
                new ObjectParameter("Token", token) :
                new ObjectParameter("Token", typeof(string));
    
            var iComputerIdParameter = iComputerId.HasValue ?
                new ObjectParameter("iComputerId", iComputerId) :
                new ObjectParameter("iComputerId", typeof(int));
    
            var szIPAddressParameter = szIPAddress != null ?
                new ObjectParameter("szIPAddress", szIPAddress) :
                new ObjectParameter("szIPAddress", typeof(string));
    
            // Returns rows typed as sp_WindowsAuthValidate_Result. The parameter names Username,
            // Token, iComputerId and szIPAddress must match the function import exactly.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_WindowsAuthValidate_Result>("sp_WindowsAuthValidate", usernameParameter, tokenParameter, iComputerIdParameter, szIPAddressParameter);
        }
    
        /// <summary>
        /// Runs the zone procedure for one ZoneId. The int returned is the affected-row count, and
        /// any return value from the procedure arrives through the caller's rETURN_VALUE.
        /// </summary>
        public virtual int sp_Zone_delete_ForZoneID(Nullable<int> zoneId, ObjectParameter rETURN_VALUE)
        {
            var zoneIdParameter = zoneId.HasValue ?
                new ObjectParameter("ZoneId", zoneId) :
                new ObjectParameter("ZoneId", typeof(int));
    
            // A null zoneId is still sent, as an int-typed null, so the call goes ahead and the
            // outcome depends on the procedure.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_Zone_delete_ForZoneID", zoneIdParameter, rETURN_VALUE);
        }
    
        /// <summary>
        /// Combines a row result with an output parameter. In Entity Framework the Value of
        /// rETURN_VALUE is not filled in until the returned ObjectResult has been fully read, so
        /// enumerate the rows first and read the output afterwards.
        /// </summary>
        public virtual ObjectResult<sp_Zone_get_ForZoneID_Result> sp_Zone_get_ForZoneID(Nullable<int> zoneId, ObjectParameter rETURN_VALUE)
        {
            var zoneIdParameter = zoneId.HasValue ?
                new ObjectParameter("ZoneId", zoneId) :
                new ObjectParameter("ZoneId", typeof(int));
    
            // The rows are mapped onto sp_Zone_get_ForZoneID_Result. The caller's rETURN_VALUE is
            // passed after ZoneId, in the same position as in the delete method.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_Zone_get_ForZoneID_Result>("sp_Zone_get_ForZoneID", zoneIdParameter, rETURN_VALUE);
        }
    }
}
