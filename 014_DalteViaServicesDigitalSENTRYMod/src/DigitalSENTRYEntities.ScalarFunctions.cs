/*
 * Exposes database-side scalar functions to .NET code through an Entity Framework 6 context, one
 * method per function. Each method wraps its nullable arguments in ObjectParameter objects. It
 * then asks the underlying ObjectContext to build an Entity SQL query that calls the function by
 * its namespace-qualified name. The DbFunction attribute lets the same method appear inside LINQ
 * to Entities expressions, where the provider translates it into the function call instead of
 * running the body. The methods share nothing but the context itself, need no particular call
 * order, and every returned query is deferred until it is enumerated.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;

namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    internal partial class DigitalSENTRYEntities : DbContext
    {
        /// <summary>
        /// The attribute's first argument is the model namespace and the second is the function
        /// name. Both must match the function as the model defines it, and the bracketed names in
        /// the Entity SQL text below. If either drifts, neither a LINQ translation nor a direct
        /// call can resolve the function. When this method is used inside a LINQ to Entities
        /// expression, its body never runs, because EF emits the function call in its place.
        /// </summary>
        [DbFunction("DigitalSENTRYEntities", "f_CalcPTZCameraNumber")]
        public virtual IQueryable<Nullable<short>> f_CalcPTZCameraNumber(Nullable<int> videoInputDeviceId, Nullable<short> videoInputNumber, Nullable<int> pTZSerialInputId)
        {
            // A non-null argument becomes a parameter carrying that value. A null argument becomes
            // a parameter with a declared type and no value, so the function receives a typed
            // NULL. For example, 5 yields "VideoInputDeviceId" with value 5, while null yields the
            // same name typed as int with a null value. Every nullable argument in this class is
            // wrapped by this same rule.
            var videoInputDeviceIdParameter = videoInputDeviceId.HasValue ?
                new ObjectParameter("VideoInputDeviceId", videoInputDeviceId) :
                new ObjectParameter("VideoInputDeviceId", typeof(int));
    
            // The declared type here is short, the same as the C# parameter, so a null argument
            // still reaches the function with the short type rather than some other type.
            var videoInputNumberParameter = videoInputNumber.HasValue ?
                new ObjectParameter("VideoInputNumber", videoInputNumber) :
                new ObjectParameter("VideoInputNumber", typeof(short));
    
            // This is the third parameter of the call. Its name must match the @PTZSerialInputId
            // placeholder in the query text exactly.
            var pTZSerialInputIdParameter = pTZSerialInputId.HasValue ?
                new ObjectParameter("PTZSerialInputId", pTZSerialInputId) :
                new ObjectParameter("PTZSerialInputId", typeof(int));
    
            // The cast is required because DbContext implements IObjectContextAdapter explicitly,
            // and that interface is the way to reach ObjectContext. Parameters bind by name, so
            // each @placeholder needs an ObjectParameter of the same name, and their order in the
            // argument list does not matter. Nothing runs here; enumerating the result, for
            // example with First, executes the call. The element type is nullable, so the
            // function's result can come back as null.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<short>>("[DigitalSENTRYEntities].[f_CalcPTZCameraNumber](@VideoInputDeviceId, @VideoInputNumber, @PTZSerialInputId)", videoInputDeviceIdParameter, videoInputNumberParameter, pTZSerialInputIdParameter);
        }
    
        /// <summary>
        /// With no arguments, this method has no parameter objects to build. It forwards straight
        /// to CreateQuery.
        /// </summary>
        [DbFunction("DigitalSENTRYEntities", "f_CurrentDBVersionINT")]
        public virtual IQueryable<Nullable<int>> f_CurrentDBVersionINT()
        {
            // The empty parentheses still make the text a call to the function. No ObjectParameter
            // is passed, because the text has no placeholders.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<int>>("[DigitalSENTRYEntities].[f_CurrentDBVersionINT]()");
        }
    
        /// <summary>
        /// The result element is string, a reference type. A NULL returned by the function
        /// therefore arrives as a null string rather than through a Nullable wrapper.
        /// </summary>
        [DbFunction("DigitalSENTRYEntities", "f_CurrentDBVersionString")]
        public virtual IQueryable<string> f_CurrentDBVersionString()
        {
            // This uses the same zero-argument call shape as the integer variant above. Only the
            // element type given to CreateQuery differs.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<string>("[DigitalSENTRYEntities].[f_CurrentDBVersionString]()");
        }
    
        /// <summary>
        /// This function and the two that follow take the same short input, under the same
        /// parameter name, and each returns a short.
        /// </summary>
        [DbFunction("DigitalSENTRYEntities", "f_DateToDay")]
        public virtual IQueryable<Nullable<short>> f_DateToDay(Nullable<short> nDate)
        {
            // A null nDate produces a short-typed NULL parameter. A present value, including zero,
            // is passed through as that value.
            var nDateParameter = nDate.HasValue ?
                new ObjectParameter("nDate", nDate) :
                new ObjectParameter("nDate", typeof(short));
    
            // A fresh ObjectParameter is created on every call, so each returned query owns its
            // own parameter objects. Queries built by separate calls therefore never share them.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<short>>("[DigitalSENTRYEntities].[f_DateToDay](@nDate)", nDateParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_DateToMonth")]
        public virtual IQueryable<Nullable<short>> f_DateToMonth(Nullable<short> nDate)
        {
            // The construction here matches the f_DateToDay parameter. The parameter name nDate
            // must keep its exact case to match the @nDate placeholder.
            var nDateParameter = nDate.HasValue ?
                new ObjectParameter("nDate", nDate) :
                new ObjectParameter("nDate", typeof(short));
    
            // The result element type, Nullable short, must agree with the function's declared
            // return type. Otherwise materialising the result fails.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<short>>("[DigitalSENTRYEntities].[f_DateToMonth](@nDate)", nDateParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_DateToYear")]
        public virtual IQueryable<Nullable<short>> f_DateToYear(Nullable<short> nDate)
        {
            // This is the same nDate wrapping rule, used for the year variant.
            var nDateParameter = nDate.HasValue ?
                new ObjectParameter("nDate", nDate) :
                new ObjectParameter("nDate", typeof(short));
    
            // Only the function name in the bracketed text distinguishes this query from the day
            // and month variants.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<short>>("[DigitalSENTRYEntities].[f_DateToYear](@nDate)", nDateParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_DBVersionCheck")]
        public virtual IQueryable<Nullable<bool>> f_DBVersionCheck(string dbver)
        {
            // Strings have no HasValue, so null is tested directly. An empty string is not null
            // and is sent as a value. Only a null reference becomes a typed string NULL.
            var dbverParameter = dbver != null ?
                new ObjectParameter("dbver", dbver) :
                new ObjectParameter("dbver", typeof(string));
    
            // The result is a nullable bool. A caller reading it must handle null as well as true
            // and false.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<bool>>("[DigitalSENTRYEntities].[f_DBVersionCheck](@dbver)", dbverParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_GetActivityKey")]
        public virtual IQueryable<Nullable<int>> f_GetActivityKey(string keyString, Nullable<int> location)
        {
            // The key string follows the null-versus-value rule for strings described above.
            var keyStringParameter = keyString != null ?
                new ObjectParameter("KeyString", keyString) :
                new ObjectParameter("KeyString", typeof(string));
    
            // The location is an int. A null location is sent as an int-typed NULL, and a value is
            // passed as given.
            var locationParameter = location.HasValue ?
                new ObjectParameter("Location", location) :
                new ObjectParameter("Location", typeof(int));
    
            // The two placeholders, @KeyString and @Location, each match one of the parameter
            // objects built above by name.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<int>>("[DigitalSENTRYEntities].[f_GetActivityKey](@KeyString, @Location)", keyStringParameter, locationParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_GetAnalogOutputTourStop")]
        public virtual IQueryable<string> f_GetAnalogOutputTourStop(Nullable<int> id, Nullable<bool> isMultiView)
        {
            // The identifier is wrapped as an int parameter named "Id".
            var idParameter = id.HasValue ?
                new ObjectParameter("Id", id) :
                new ObjectParameter("Id", typeof(int));
    
            // A bool parameter can be true, false or, when the argument is null, a bool-typed
            // NULL. These are three distinct inputs to the function.
            var isMultiViewParameter = isMultiView.HasValue ?
                new ObjectParameter("IsMultiView", isMultiView) :
                new ObjectParameter("IsMultiView", typeof(bool));
    
            // The function returns a string, so the query yields a string element, which may be
            // null.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<string>("[DigitalSENTRYEntities].[f_GetAnalogOutputTourStop](@Id, @IsMultiView)", idParameter, isMultiViewParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_GetComPortNumber")]
        public virtual IQueryable<Nullable<short>> f_GetComPortNumber(string comPortName)
        {
            // A null port name becomes a string-typed NULL. Any other string, empty included, is
            // passed unchanged.
            var comPortNameParameter = comPortName != null ?
                new ObjectParameter("ComPortName", comPortName) :
                new ObjectParameter("ComPortName", typeof(string));
    
            // The result is a short, and may be null.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<short>>("[DigitalSENTRYEntities].[f_GetComPortNumber](@ComPortName)", comPortNameParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_GetDate")]
        public virtual IQueryable<Nullable<short>> f_GetDate(Nullable<System.DateTime> dt)
        {
            // A null DateTime is declared with the DateTime type, so the function still receives a
            // typed parameter.
            var dtParameter = dt.HasValue ?
                new ObjectParameter("dt", dt) :
                new ObjectParameter("dt", typeof(System.DateTime));
    
            // This returns a short, the same type that f_GetDateTime accepts as its nDate
            // argument.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<short>>("[DigitalSENTRYEntities].[f_GetDate](@dt)", dtParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_GetDateTime")]
        public virtual IQueryable<Nullable<System.DateTime>> f_GetDateTime(Nullable<short> nDate, Nullable<int> iTime)
        {
            // This method takes two arguments whose types, short and int, match the results of
            // f_GetDate and f_GetTime respectively.
            var nDateParameter = nDate.HasValue ?
                new ObjectParameter("nDate", nDate) :
                new ObjectParameter("nDate", typeof(short));
    
            // The int-typed iTime parameter is built by the same rule as every other nullable
            // argument here.
            var iTimeParameter = iTime.HasValue ?
                new ObjectParameter("iTime", iTime) :
                new ObjectParameter("iTime", typeof(int));
    
            // The element type is Nullable DateTime, so a NULL result from the function surfaces
            // as null.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<System.DateTime>>("[DigitalSENTRYEntities].[f_GetDateTime](@nDate, @iTime)", nDateParameter, iTimeParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_GetDescForRate")]
        public virtual IQueryable<string> f_GetDescForRate(Nullable<int> rate)
        {
            // The rate is wrapped as an int, or as an int-typed NULL when it is absent.
            var rateParameter = rate.HasValue ?
                new ObjectParameter("Rate", rate) :
                new ObjectParameter("Rate", typeof(int));
    
            // The function returns a string, which may be null.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<string>("[DigitalSENTRYEntities].[f_GetDescForRate](@Rate)", rateParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_GetDMSIDByCameraId")]
        public virtual IQueryable<Nullable<System.Guid>> f_GetDMSIDByCameraId(Nullable<int> cameraId)
        {
            // The camera identifier is wrapped under the name "CameraId", in that exact casing, to
            // match the placeholder.
            var cameraIdParameter = cameraId.HasValue ?
                new ObjectParameter("CameraId", cameraId) :
                new ObjectParameter("CameraId", typeof(int));
    
            // The result element is Nullable Guid. Any non-null Guid the function returns comes
            // back as is.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<System.Guid>>("[DigitalSENTRYEntities].[f_GetDMSIDByCameraId](@CameraId)", cameraIdParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_GetDMSIDByVID")]
        public virtual IQueryable<Nullable<System.Guid>> f_GetDMSIDByVID(Nullable<int> videoInputDeviceId)
        {
            // This is the same input name and type as in f_CalcPTZCameraNumber. Only the function
            // called and its return type differ.
            var videoInputDeviceIdParameter = videoInputDeviceId.HasValue ?
                new ObjectParameter("VideoInputDeviceId", videoInputDeviceId) :
                new ObjectParameter("VideoInputDeviceId", typeof(int));
    
            // Like the camera-based variant, the query yields a nullable Guid.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<System.Guid>>("[DigitalSENTRYEntities].[f_GetDMSIDByVID](@VideoInputDeviceId)", videoInputDeviceIdParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_GetEmailError")]
        public virtual IQueryable<string> f_GetEmailError(Nullable<int> emailErrorNum)
        {
            // The error number is wrapped as an int.
            var emailErrorNumParameter = emailErrorNum.HasValue ?
                new ObjectParameter("EmailErrorNum", emailErrorNum) :
                new ObjectParameter("EmailErrorNum", typeof(int));
    
            // The function returns a string, which may be null.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<string>("[DigitalSENTRYEntities].[f_GetEmailError](@EmailErrorNum)", emailErrorNumParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_GetFrameRateMax")]
        public virtual IQueryable<Nullable<int>> f_GetFrameRateMax(Nullable<int> cameraID)
        {
            // Here the parameter name is "CameraID", with capital ID, unlike the "CameraId" used
            // in other methods. The placeholder below uses the same casing.
            var cameraIDParameter = cameraID.HasValue ?
                new ObjectParameter("CameraID", cameraID) :
                new ObjectParameter("CameraID", typeof(int));
    
            // The function returns an int, which may be null.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<int>>("[DigitalSENTRYEntities].[f_GetFrameRateMax](@CameraID)", cameraIDParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_GetIPDesc")]
        public virtual IQueryable<string> f_GetIPDesc(Nullable<int> cameraID)
        {
            // This uses the "CameraID" casing, matching the placeholder in this method's query
            // text.
            var cameraIDParameter = cameraID.HasValue ?
                new ObjectParameter("CameraID", cameraID) :
                new ObjectParameter("CameraID", typeof(int));
    
            // The result is a string, which may be null.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<string>("[DigitalSENTRYEntities].[f_GetIPDesc](@CameraID)", cameraIDParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_GetIPTypeId")]
        public virtual IQueryable<Nullable<int>> f_GetIPTypeId(Nullable<int> cameraID)
        {
            // The camera identifier is wrapped as an int named "CameraID".
            var cameraIDParameter = cameraID.HasValue ?
                new ObjectParameter("CameraID", cameraID) :
                new ObjectParameter("CameraID", typeof(int));
    
            // The result is a nullable int.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<int>>("[DigitalSENTRYEntities].[f_GetIPTypeId](@CameraID)", cameraIDParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_GetMultiViewName")]
        public virtual IQueryable<string> f_GetMultiViewName(Nullable<int> multiViewId)
        {
            // The multi-view identifier is wrapped as an int.
            var multiViewIdParameter = multiViewId.HasValue ?
                new ObjectParameter("MultiViewId", multiViewId) :
                new ObjectParameter("MultiViewId", typeof(int));
    
            // The result is a string, which may be null.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<string>("[DigitalSENTRYEntities].[f_GetMultiViewName](@MultiViewId)", multiViewIdParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_GetOSD_X")]
        public virtual IQueryable<Nullable<int>> f_GetOSD_X(Nullable<int> cameraId, Nullable<int> overlayItem)
        {
            // This method and the two that follow each take a camera and an overlay item, both as
            // ints, under the same parameter names.
            var cameraIdParameter = cameraId.HasValue ?
                new ObjectParameter("CameraId", cameraId) :
                new ObjectParameter("CameraId", typeof(int));
    
            // A null overlay item is sent as an int-typed NULL, independently of whether the
            // camera id is present.
            var overlayItemParameter = overlayItem.HasValue ?
                new ObjectParameter("OverlayItem", overlayItem) :
                new ObjectParameter("OverlayItem", typeof(int));
    
            // This returns a nullable int.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<int>>("[DigitalSENTRYEntities].[f_GetOSD_X](@CameraId, @OverlayItem)", cameraIdParameter, overlayItemParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_GetOSD_Y")]
        public virtual IQueryable<Nullable<int>> f_GetOSD_Y(Nullable<int> cameraId, Nullable<int> overlayItem)
        {
            // This is the same camera parameter construction as in f_GetOSD_X.
            var cameraIdParameter = cameraId.HasValue ?
                new ObjectParameter("CameraId", cameraId) :
                new ObjectParameter("CameraId", typeof(int));
    
            // This is the same overlay item parameter construction as in f_GetOSD_X.
            var overlayItemParameter = overlayItem.HasValue ?
                new ObjectParameter("OverlayItem", overlayItem) :
                new ObjectParameter("OverlayItem", typeof(int));
    
            // Only the function name differs from the X variant.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<int>>("[DigitalSENTRYEntities].[f_GetOSD_Y](@CameraId, @OverlayItem)", cameraIdParameter, overlayItemParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_GetOSDEnabled")]
        public virtual IQueryable<Nullable<bool>> f_GetOSDEnabled(Nullable<int> cameraId, Nullable<int> overlayItem)
        {
            // This is the same two-argument construction again.
            var cameraIdParameter = cameraId.HasValue ?
                new ObjectParameter("CameraId", cameraId) :
                new ObjectParameter("CameraId", typeof(int));
    
            // The overlay item is wrapped by the usual nullable rule.
            var overlayItemParameter = overlayItem.HasValue ?
                new ObjectParameter("OverlayItem", overlayItem) :
                new ObjectParameter("OverlayItem", typeof(int));
    
            // The result is a nullable bool, so null is a possible third outcome alongside true
            // and false.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<bool>>("[DigitalSENTRYEntities].[f_GetOSDEnabled](@CameraId, @OverlayItem)", cameraIdParameter, overlayItemParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_GetOSDPercent_X")]
        public virtual IQueryable<Nullable<int>> f_GetOSDPercent_X(Nullable<int> cameraId, Nullable<int> x)
        {
            // The camera parameter uses the "CameraId" casing here.
            var cameraIdParameter = cameraId.HasValue ?
                new ObjectParameter("CameraId", cameraId) :
                new ObjectParameter("CameraId", typeof(int));
    
            // The second argument is an int named "X". It must match the @X placeholder.
            var xParameter = x.HasValue ?
                new ObjectParameter("X", x) :
                new ObjectParameter("X", typeof(int));
    
            // The result is a nullable int.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<int>>("[DigitalSENTRYEntities].[f_GetOSDPercent_X](@CameraId, @X)", cameraIdParameter, xParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_GetOSDPercent_Y")]
        public virtual IQueryable<Nullable<int>> f_GetOSDPercent_Y(Nullable<int> cameraId, Nullable<int> y)
        {
            // The camera parameter uses the "CameraId" casing here as well.
            var cameraIdParameter = cameraId.HasValue ?
                new ObjectParameter("CameraId", cameraId) :
                new ObjectParameter("CameraId", typeof(int));
    
            // The second argument is named "Y" and must match the @Y placeholder.
            var yParameter = y.HasValue ?
                new ObjectParameter("Y", y) :
                new ObjectParameter("Y", typeof(int));
    
            // The result is a nullable int.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<int>>("[DigitalSENTRYEntities].[f_GetOSDPercent_Y](@CameraId, @Y)", cameraIdParameter, yParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_GetStringValue")]
        public virtual IQueryable<string> f_GetStringValue(Nullable<int> keyID)
        {
            // The key identifier is wrapped as an int.
            var keyIDParameter = keyID.HasValue ?
                new ObjectParameter("KeyID", keyID) :
                new ObjectParameter("KeyID", typeof(int));
    
            // The result is a string, which may be null.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<string>("[DigitalSENTRYEntities].[f_GetStringValue](@KeyID)", keyIDParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_GetTime")]
        public virtual IQueryable<Nullable<int>> f_GetTime(Nullable<System.DateTime> dt)
        {
            // A null dt is declared with the DateTime type.
            var dtParameter = dt.HasValue ?
                new ObjectParameter("dt", dt) :
                new ObjectParameter("dt", typeof(System.DateTime));
    
            // This returns an int, the same type f_GetDateTime accepts as iTime.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<int>>("[DigitalSENTRYEntities].[f_GetTime](@dt)", dtParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_ImageQualityChangeDesc")]
        public virtual IQueryable<string> f_ImageQualityChangeDesc(Nullable<int> oldImageSize, Nullable<int> newImageSize)
        {
            // The old and new sizes are separate int parameters. Either one may independently be
            // NULL.
            var oldImageSizeParameter = oldImageSize.HasValue ?
                new ObjectParameter("OldImageSize", oldImageSize) :
                new ObjectParameter("OldImageSize", typeof(int));
    
            // This is the second parameter, bound by the name "NewImageSize".
            var newImageSizeParameter = newImageSize.HasValue ?
                new ObjectParameter("NewImageSize", newImageSize) :
                new ObjectParameter("NewImageSize", typeof(int));
    
            // The function returns a description string, which may be null.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<string>("[DigitalSENTRYEntities].[f_ImageQualityChangeDesc](@OldImageSize, @NewImageSize)", oldImageSizeParameter, newImageSizeParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_ImageSizeChangeDesc")]
        public virtual IQueryable<string> f_ImageSizeChangeDesc(Nullable<int> oldImageSize, Nullable<int> newImageSize)
        {
            // This is the same parameter shape as f_ImageQualityChangeDesc. Only the function
            // called differs.
            var oldImageSizeParameter = oldImageSize.HasValue ?
                new ObjectParameter("OldImageSize", oldImageSize) :
                new ObjectParameter("OldImageSize", typeof(int));
    
            // The new size is wrapped by the same rule.
            var newImageSizeParameter = newImageSize.HasValue ?
                new ObjectParameter("NewImageSize", newImageSize) :
                new ObjectParameter("NewImageSize", typeof(int));
    
            // The result is a string, which may be null.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<string>("[DigitalSENTRYEntities].[f_ImageSizeChangeDesc](@OldImageSize, @NewImageSize)", oldImageSizeParameter, newImageSizeParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_IsBuiltInUser")]
        public virtual IQueryable<Nullable<bool>> f_IsBuiltInUser()
        {
            // With no arguments, the call's result can depend only on what the database function
            // itself reads.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<bool>>("[DigitalSENTRYEntities].[f_IsBuiltInUser]()");
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_TimeToHour")]
        public virtual IQueryable<Nullable<int>> f_TimeToHour(Nullable<int> iTime)
        {
            // This method and the three that follow each take a single int named iTime and return
            // an int.
            var iTimeParameter = iTime.HasValue ?
                new ObjectParameter("iTime", iTime) :
                new ObjectParameter("iTime", typeof(int));
    
            // The result is a nullable int.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<int>>("[DigitalSENTRYEntities].[f_TimeToHour](@iTime)", iTimeParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_TimeToMillisecond")]
        public virtual IQueryable<Nullable<int>> f_TimeToMillisecond(Nullable<int> iTime)
        {
            // The iTime parameter is wrapped by the same rule.
            var iTimeParameter = iTime.HasValue ?
                new ObjectParameter("iTime", iTime) :
                new ObjectParameter("iTime", typeof(int));
    
            // Only the function name differs from the hour variant.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<int>>("[DigitalSENTRYEntities].[f_TimeToMillisecond](@iTime)", iTimeParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_TimeToMinute")]
        public virtual IQueryable<Nullable<int>> f_TimeToMinute(Nullable<int> iTime)
        {
            // The iTime parameter is wrapped by the same rule.
            var iTimeParameter = iTime.HasValue ?
                new ObjectParameter("iTime", iTime) :
                new ObjectParameter("iTime", typeof(int));
    
            // The result is a nullable int.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<int>>("[DigitalSENTRYEntities].[f_TimeToMinute](@iTime)", iTimeParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_TimeToSecond")]
        public virtual IQueryable<Nullable<int>> f_TimeToSecond(Nullable<int> iTime)
        {
            // The iTime parameter is wrapped by the same rule.
            var iTimeParameter = iTime.HasValue ?
                new ObjectParameter("iTime", iTime) :
                new ObjectParameter("iTime", typeof(int));
    
            // The result is a nullable int.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<int>>("[DigitalSENTRYEntities].[f_TimeToSecond](@iTime)", iTimeParameter);
        }
    
        [DbFunction("DigitalSENTRYEntities", "f_VersionToNumber")]
        public virtual IQueryable<Nullable<int>> f_VersionToNumber(string dbver)
        {
            // The parameter is named "dbver", the same as in f_DBVersionCheck, and is treated the
            // same way: only a null reference becomes a typed NULL.
            var dbverParameter = dbver != null ?
                new ObjectParameter("dbver", dbver) :
                new ObjectParameter("dbver", typeof(string));
    
            // The result is a nullable int. It is of the same type as the result of
            // f_CurrentDBVersionINT.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<int>>("[DigitalSENTRYEntities].[f_VersionToNumber](@dbver)", dbverParameter);
        }
    }
}
