/*
 * Exposes stored-procedure function imports as methods on the Entity Framework 6 context, covering
 * digital input point renames, tape requests, alert e-mail, camera presets and PTZ tours, serial
 * input devices with their text and filter lists, and analytic schedule defaults. Each method
 * turns its arguments into ObjectParameter objects, one per procedure parameter, and hands them to
 * ObjectContext.ExecuteFunction through the IObjectContextAdapter view of the DbContext. A null
 * argument still yields a parameter, built from the CLR type alone, so the procedure gets its full
 * parameter list with a database null in that slot. Methods with an rETURN_VALUE argument pass a
 * caller-owned ObjectParameter straight through, and the caller reads its Value after the call.
 * The methods share no state beyond the context itself and keep nothing between calls.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;

namespace DalteViaServices.DigitalSENTRYModel
{
    internal partial class DigitalSENTRYEntities : DbContext
    {
        /// <summary>
        /// Sends both names as string parameters and returns the int from ExecuteFunction, which is
        /// the affected-row count the provider reports. Nothing here checks that oldName exists or
        /// that newName is unused, so any such rule lives in the procedure.
        /// </summary>
        public virtual int sp_RenameComputerDigitalInputPointName(string oldName, string newName)
        {
            // The null branch matters: new ObjectParameter(name, value) takes its type from the
            // value and cannot do so from null, so the typeof(string) overload declares the type
            // and leaves Value null, which reaches the database as a null. Every string and
            // Nullable argument in this class follows the same pattern.
            var oldNameParameter = oldName != null ?
                new ObjectParameter("OldName", oldName) :
                new ObjectParameter("OldName", typeof(string));

            var newNameParameter = newName != null ?
                new ObjectParameter("NewName", newName) :
                new ObjectParameter("NewName", typeof(string));
        
            // The cast exposes the ObjectContext under the DbContext, which holds the
            // function-import metadata. ExecuteFunction looks up this name in the model and binds
            // parameters by the strings given to each ObjectParameter, so those strings, not the
            // C# argument names, must match the function import.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_RenameComputerDigitalInputPointName", oldNameParameter, newNameParameter);
        }
    
        /// <summary>
        /// Passes nine camera slots, pStartTime, pEndTime, pComputerNameIP, pRequestorName and
        /// pComputerName, all as strings. An unused camera slot can be passed as null and arrives
        /// as a typed null.
        /// </summary>
        public virtual int sp_RequestFromTape(string pCamera1, string pCamera2, string pCamera3, string pCamera4, string pCamera5, string pCamera6, string pCamera7, string pCamera8, string pCamera9, string pStartTime, string pEndTime, string pComputerNameIP, string pRequestorName, string pComputerName)
        {
            var pCamera1Parameter = pCamera1 != null ?
                new ObjectParameter("pCamera1", pCamera1) :
                new ObjectParameter("pCamera1", typeof(string));
    
            var pCamera2Parameter = pCamera2 != null ?
                new ObjectParameter("pCamera2", pCamera2) :
                new ObjectParameter("pCamera2", typeof(string));
    
            var pCamera3Parameter = pCamera3 != null ?
                new ObjectParameter("pCamera3", pCamera3) :
                new ObjectParameter("pCamera3", typeof(string));
    
            var pCamera4Parameter = pCamera4 != null ?
                new ObjectParameter("pCamera4", pCamera4) :
                new ObjectParameter("pCamera4", typeof(string));
    
            var pCamera5Parameter = pCamera5 != null ?
                new ObjectParameter("pCamera5", pCamera5) :
                new ObjectParameter("pCamera5", typeof(string));
    
            var pCamera6Parameter = pCamera6 != null ?
                new ObjectParameter("pCamera6", pCamera6) :
                new ObjectParameter("pCamera6", typeof(string));
    
            var pCamera7Parameter = pCamera7 != null ?
                new ObjectParameter("pCamera7", pCamera7) :
                new ObjectParameter("pCamera7", typeof(string));
    
            var pCamera8Parameter = pCamera8 != null ?
                new ObjectParameter("pCamera8", pCamera8) :
                new ObjectParameter("pCamera8", typeof(string));
    
            var pCamera9Parameter = pCamera9 != null ?
                new ObjectParameter("pCamera9", pCamera9) :
                new ObjectParameter("pCamera9", typeof(string));
    
            // The times stay strings end to end and are neither parsed nor compared here. A caller
            // holding a DateTime must format it before the call, a start later than the end is not
            // caught, and a null start sends a null rather than any default time.
            var pStartTimeParameter = pStartTime != null ?
                new ObjectParameter("pStartTime", pStartTime) :
                new ObjectParameter("pStartTime", typeof(string));
    
            var pEndTimeParameter = pEndTime != null ?
                new ObjectParameter("pEndTime", pEndTime) :
                new ObjectParameter("pEndTime", typeof(string));
    
            var pComputerNameIPParameter = pComputerNameIP != null ?
                new ObjectParameter("pComputerNameIP", pComputerNameIP) :
                new ObjectParameter("pComputerNameIP", typeof(string));
    
            var pRequestorNameParameter = pRequestorName != null ?
                new ObjectParameter("pRequestorName", pRequestorName) :
                new ObjectParameter("pRequestorName", typeof(string));
    
            var pComputerNameParameter = pComputerName != null ?
                new ObjectParameter("pComputerName", pComputerName) :
                new ObjectParameter("pComputerName", typeof(string));
    
            // The arguments go in signature order. The returned int is the provider's affected-row
            // count, not an identifier, because no output parameter is passed.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_RequestFromTape", pCamera1Parameter, pCamera2Parameter, pCamera3Parameter, pCamera4Parameter, pCamera5Parameter, pCamera6Parameter, pCamera7Parameter, pCamera8Parameter, pCamera9Parameter, pStartTimeParameter, pEndTimeParameter, pComputerNameIPParameter, pRequestorNameParameter, pComputerNameParameter);
        }
    
        /// <summary>
        /// Saves settings keyed by address with severity, flags, image type, width, height and
        /// quality, plus the user's IP. Each Nullable lets a caller leave a numeric field unset; it
        /// then becomes a database null of its declared width rather than zero.
        /// </summary>
        public virtual int sp_SaveActiveAlertEmail(string address, Nullable<int> severity, Nullable<byte> flags, Nullable<short> imageType, Nullable<short> width, Nullable<short> height, Nullable<byte> quality, string userIP)
        {
            var addressParameter = address != null ?
                new ObjectParameter("Address", address) :
                new ObjectParameter("Address", typeof(string));
    
            // Worked case: severity = 3 boxes to an int and gives a parameter of type int with
            // Value 3. severity = null takes the typeof(int) branch and gives type int with Value
            // null.
            var severityParameter = severity.HasValue ?
                new ObjectParameter("Severity", severity) :
                new ObjectParameter("Severity", typeof(int));
    
            // The declared widths differ: byte for Flags and Quality, short for ImageType, Width
            // and Height. Each null branch's typeof has to match its Nullable type, or an absent
            // value would be sent with the wrong parameter type.
            var flagsParameter = flags.HasValue ?
                new ObjectParameter("Flags", flags) :
                new ObjectParameter("Flags", typeof(byte));
    
            var imageTypeParameter = imageType.HasValue ?
                new ObjectParameter("ImageType", imageType) :
                new ObjectParameter("ImageType", typeof(short));
    
            var widthParameter = width.HasValue ?
                new ObjectParameter("Width", width) :
                new ObjectParameter("Width", typeof(short));
    
            var heightParameter = height.HasValue ?
                new ObjectParameter("Height", height) :
                new ObjectParameter("Height", typeof(short));
    
            var qualityParameter = quality.HasValue ?
                new ObjectParameter("Quality", quality) :
                new ObjectParameter("Quality", typeof(byte));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // UserIP is sent exactly as given; no address format is checked before the call.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_SaveActiveAlertEmail", addressParameter, severityParameter, flagsParameter, imageTypeParameter, widthParameter, heightParameter, qualityParameter, userIPParameter);
        }
    
        /// <summary>
        /// Stores pan, tilt and zoom as ints for one preset number of one camera. Zero and null are
        /// distinct: 0 is sent as the value 0, while null sends a database null.
        /// </summary>
        public virtual int sp_SaveIPIXPreset(Nullable<int> cameraID, Nullable<int> presetNumber, Nullable<int> pan, Nullable<int> tilt, Nullable<int> zoom, string userIP)
        {
            var cameraIDParameter = cameraID.HasValue ?
                new ObjectParameter("CameraID", cameraID) :
                new ObjectParameter("CameraID", typeof(int));
    
            var presetNumberParameter = presetNumber.HasValue ?
                new ObjectParameter("PresetNumber", presetNumber) :
                new ObjectParameter("PresetNumber", typeof(int));
    
            var panParameter = pan.HasValue ?
                new ObjectParameter("Pan", pan) :
                new ObjectParameter("Pan", typeof(int));
    
            var tiltParameter = tilt.HasValue ?
                new ObjectParameter("Tilt", tilt) :
                new ObjectParameter("Tilt", typeof(int));
    
            var zoomParameter = zoom.HasValue ?
                new ObjectParameter("Zoom", zoom) :
                new ObjectParameter("Zoom", typeof(int));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // Returns only the affected-row count; no preset identifier comes back because no
            // output parameter is passed.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_SaveIPIXPreset", cameraIDParameter, presetNumberParameter, panParameter, tiltParameter, zoomParameter, userIPParameter);
        }
    
        /// <summary>
        /// Saves one tour stop: the tour id as int, and the order and preset numbers as short. A
        /// value above 32767 cannot reach this method in pOrderNumber or pPresetNumber, so any
        /// overflow happens in the caller's conversion to short.
        /// </summary>
        public virtual int sp_SavePTZStop(Nullable<int> pPTZTourId, Nullable<short> pOrderNumber, Nullable<short> pPresetNumber)
        {
            // A null tour id still runs the procedure with a null pPTZTourId; nothing here rejects
            // it.
            var pPTZTourIdParameter = pPTZTourId.HasValue ?
                new ObjectParameter("pPTZTourId", pPTZTourId) :
                new ObjectParameter("pPTZTourId", typeof(int));
    
            var pOrderNumberParameter = pOrderNumber.HasValue ?
                new ObjectParameter("pOrderNumber", pOrderNumber) :
                new ObjectParameter("pOrderNumber", typeof(short));
    
            var pPresetNumberParameter = pPresetNumber.HasValue ?
                new ObjectParameter("pPresetNumber", pPresetNumber) :
                new ObjectParameter("pPresetNumber", typeof(short));
    
            // Three parameters in signature order; the int is the provider's affected-row count.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_SavePTZStop", pPTZTourIdParameter, pOrderNumberParameter, pPresetNumberParameter);
        }
    
        /// <summary>
        /// Saves a tour for a camera with a name, pDwellSeconds as a short, and an active flag.
        /// rETURN_VALUE is not built here: the caller creates it, and after the call its Value
        /// holds whatever EF bound to it. A caller that needs that value must keep a reference to
        /// the object it passed.
        /// </summary>
        public virtual int sp_SavePTZTour(Nullable<int> pCameraId, Nullable<int> pPTZTourId, string pPTZTourName, Nullable<short> pDwellSeconds, Nullable<bool> pActive, string userIP, ObjectParameter rETURN_VALUE)
        {
            var pCameraIdParameter = pCameraId.HasValue ?
                new ObjectParameter("pCameraId", pCameraId) :
                new ObjectParameter("pCameraId", typeof(int));
    
            var pPTZTourIdParameter = pPTZTourId.HasValue ?
                new ObjectParameter("pPTZTourId", pPTZTourId) :
                new ObjectParameter("pPTZTourId", typeof(int));
    
            var pPTZTourNameParameter = pPTZTourName != null ?
                new ObjectParameter("pPTZTourName", pPTZTourName) :
                new ObjectParameter("pPTZTourName", typeof(string));
    
            var pDwellSecondsParameter = pDwellSeconds.HasValue ?
                new ObjectParameter("pDwellSeconds", pDwellSeconds) :
                new ObjectParameter("pDwellSeconds", typeof(short));
    
            // pActive = false is sent as false, distinct from null, which sends a database null
            // for the flag.
            var pActiveParameter = pActive.HasValue ?
                new ObjectParameter("pActive", pActive) :
                new ObjectParameter("pActive", typeof(bool));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // rETURN_VALUE follows UserIP. Its name must match the function import's parameter for
            // EF to bind it.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_SavePTZTour", pCameraIdParameter, pPTZTourIdParameter, pPTZTourNameParameter, pDwellSecondsParameter, pActiveParameter, userIPParameter, rETURN_VALUE);
        }
    
        /// <summary>
        /// Deletes the alarm-text rows for one SerialId. A null serialId still runs the procedure
        /// with a null key, so what is removed then depends on the procedure's own filter.
        /// </summary>
        public virtual int sp_SerialAlarmText_delete_ForSerialID(Nullable<int> serialId)
        {
            var serialIdParameter = serialId.HasValue ?
                new ObjectParameter("SerialId", serialId) :
                new ObjectParameter("SerialId", typeof(int));
    
            // The int is the number of rows the provider reports as affected, so 0 means no rows
            // were reported, not an error.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_SerialAlarmText_delete_ForSerialID", serialIdParameter);
        }
        
        /// <summary>
        /// Adds one alarm-text entry for a SerialId. This method and the delete above take the same
        /// SerialId, so a caller can replace a device's texts by calling the delete and then one
        /// insert per text. The caller's rETURN_VALUE is passed through unchanged for EF to fill.
        /// </summary>
        public virtual int sp_SerialAlarmText_Insert(string alarmText, Nullable<int> serialId, ObjectParameter rETURN_VALUE)
        {
            var alarmTextParameter = alarmText != null ?
                new ObjectParameter("AlarmText", alarmText) :
                new ObjectParameter("AlarmText", typeof(string));
    
            var serialIdParameter = serialId.HasValue ?
                new ObjectParameter("SerialId", serialId) :
                new ObjectParameter("SerialId", typeof(int));
    
            // AlarmText, SerialId and the caller's rETURN_VALUE, in that order.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_SerialAlarmText_Insert", alarmTextParameter, serialIdParameter, rETURN_VALUE);
        }
    
        /// <summary>
        /// Same shape as the alarm-text delete, for the filter rows of one SerialId.
        /// </summary>
        public virtual int sp_SerialFilter_delete_ForSerialID(Nullable<int> serialId)
        {
            var serialIdParameter = serialId.HasValue ?
                new ObjectParameter("SerialId", serialId) :
                new ObjectParameter("SerialId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_SerialFilter_delete_ForSerialID", serialIdParameter);
        }
    
        /// <summary>
        /// Adds one PrimaryFilter entry for a SerialId and passes the caller's rETURN_VALUE
        /// through. A null primaryFilter is sent as a typed null rather than skipped.
        /// </summary>
        public virtual int sp_SerialFilter_insert(string primaryFilter, Nullable<int> serialId, ObjectParameter rETURN_VALUE)
        {
            var primaryFilterParameter = primaryFilter != null ?
                new ObjectParameter("PrimaryFilter", primaryFilter) :
                new ObjectParameter("PrimaryFilter", typeof(string));
    
            var serialIdParameter = serialId.HasValue ?
                new ObjectParameter("SerialId", serialId) :
                new ObjectParameter("SerialId", typeof(int));
    
            // The returned int is a row count; any value the procedure reports comes back only
            // through rETURN_VALUE.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_SerialFilter_insert", primaryFilterParameter, serialIdParameter, rETURN_VALUE);
        }
    
        /// <summary>
        /// Inserts a serial input device with port, baud rate, parity, stop bits, line size, three
        /// end-of-line codes, type, flags, description and default marker. Parity, StopBits,
        /// MaxLineSize and the end-of-line codes are shorts, while Baudrate and the ids are ints,
        /// and each null branch declares the matching type.
        /// </summary>
        public virtual int sp_SerialInputDevice_insert(Nullable<int> comPortId, Nullable<int> baudrate, Nullable<short> parity, Nullable<short> stopBits, Nullable<short> maxLineSize, Nullable<short> endOfLine1, Nullable<short> endOfLine2, Nullable<short> endOfLine3, Nullable<bool> changedFlag, Nullable<int> serialComTypeId, Nullable<bool> active, string description, Nullable<bool> setAsDefault, string userIP, ObjectParameter rETURN_VALUE)
        {
            var comPortIdParameter = comPortId.HasValue ?
                new ObjectParameter("ComPortId", comPortId) :
                new ObjectParameter("ComPortId", typeof(int));
    
            var baudrateParameter = baudrate.HasValue ?
                new ObjectParameter("Baudrate", baudrate) :
                new ObjectParameter("Baudrate", typeof(int));
    
            var parityParameter = parity.HasValue ?
                new ObjectParameter("Parity", parity) :
                new ObjectParameter("Parity", typeof(short));
    
            var stopBitsParameter = stopBits.HasValue ?
                new ObjectParameter("StopBits", stopBits) :
                new ObjectParameter("StopBits", typeof(short));
    
            var maxLineSizeParameter = maxLineSize.HasValue ?
                new ObjectParameter("MaxLineSize", maxLineSize) :
                new ObjectParameter("MaxLineSize", typeof(short));
    
            var endOfLine1Parameter = endOfLine1.HasValue ?
                new ObjectParameter("EndOfLine1", endOfLine1) :
                new ObjectParameter("EndOfLine1", typeof(short));
    
            var endOfLine2Parameter = endOfLine2.HasValue ?
                new ObjectParameter("EndOfLine2", endOfLine2) :
                new ObjectParameter("EndOfLine2", typeof(short));
    
            var endOfLine3Parameter = endOfLine3.HasValue ?
                new ObjectParameter("EndOfLine3", endOfLine3) :
                new ObjectParameter("EndOfLine3", typeof(short));
    
            // ChangedFlag exists only on insert; the update method takes no such argument.
            var changedFlagParameter = changedFlag.HasValue ?
                new ObjectParameter("ChangedFlag", changedFlag) :
                new ObjectParameter("ChangedFlag", typeof(bool));
    
            var serialComTypeIdParameter = serialComTypeId.HasValue ?
                new ObjectParameter("SerialComTypeId", serialComTypeId) :
                new ObjectParameter("SerialComTypeId", typeof(int));
    
            var activeParameter = active.HasValue ?
                new ObjectParameter("Active", active) :
                new ObjectParameter("Active", typeof(bool));
    
            var descriptionParameter = description != null ?
                new ObjectParameter("Description", description) :
                new ObjectParameter("Description", typeof(string));
    
            var setAsDefaultParameter = setAsDefault.HasValue ?
                new ObjectParameter("SetAsDefault", setAsDefault) :
                new ObjectParameter("SetAsDefault", typeof(bool));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // Fifteen parameters in signature order, with the caller's rETURN_VALUE last.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_SerialInputDevice_insert", comPortIdParameter, baudrateParameter, parityParameter, stopBitsParameter, maxLineSizeParameter, endOfLine1Parameter, endOfLine2Parameter, endOfLine3Parameter, changedFlagParameter, serialComTypeIdParameter, activeParameter, descriptionParameter, setAsDefaultParameter, userIPParameter, rETURN_VALUE);
        }
    
        /// <summary>
        /// Updates a device identified by serialId, which sits between active and description
        /// rather than first. Compared with insert it drops ChangedFlag and rETURN_VALUE and adds
        /// PTZTypeId, so the only result is the affected-row count. A count of 0 can mean no device
        /// matched serialId; nothing here checks it.
        /// </summary>
        public virtual int sp_SerialInputDevice_update(Nullable<int> comPortId, Nullable<int> baudrate, Nullable<short> parity, Nullable<short> stopBits, Nullable<short> maxLineSize, Nullable<short> endOfLine1, Nullable<short> endOfLine2, Nullable<short> endOfLine3, Nullable<int> serialComTypeId, Nullable<bool> active, Nullable<int> serialId, string description, Nullable<bool> setAsDefault, Nullable<short> pTZTypeId, string userIP)
        {
            var comPortIdParameter = comPortId.HasValue ?
                new ObjectParameter("ComPortId", comPortId) :
                new ObjectParameter("ComPortId", typeof(int));
    
            var baudrateParameter = baudrate.HasValue ?
                new ObjectParameter("Baudrate", baudrate) :
                new ObjectParameter("Baudrate", typeof(int));
    
            var parityParameter = parity.HasValue ?
                new ObjectParameter("Parity", parity) :
                new ObjectParameter("Parity", typeof(short));
    
            var stopBitsParameter = stopBits.HasValue ?
                new ObjectParameter("StopBits", stopBits) :
                new ObjectParameter("StopBits", typeof(short));
    
            var maxLineSizeParameter = maxLineSize.HasValue ?
                new ObjectParameter("MaxLineSize", maxLineSize) :
                new ObjectParameter("MaxLineSize", typeof(short));
    
            var endOfLine1Parameter = endOfLine1.HasValue ?
                new ObjectParameter("EndOfLine1", endOfLine1) :
                new ObjectParameter("EndOfLine1", typeof(short));
    
            var endOfLine2Parameter = endOfLine2.HasValue ?
                new ObjectParameter("EndOfLine2", endOfLine2) :
                new ObjectParameter("EndOfLine2", typeof(short));
    
            var endOfLine3Parameter = endOfLine3.HasValue ?
                new ObjectParameter("EndOfLine3", endOfLine3) :
                new ObjectParameter("EndOfLine3", typeof(short));
    
            var serialComTypeIdParameter = serialComTypeId.HasValue ?
                new ObjectParameter("SerialComTypeId", serialComTypeId) :
                new ObjectParameter("SerialComTypeId", typeof(int));
    
            var activeParameter = active.HasValue ?
                new ObjectParameter("Active", active) :
                new ObjectParameter("Active", typeof(bool));
    
            // A null serialId sends a null key, and the procedure then decides what, if anything,
            // to update.
            var serialIdParameter = serialId.HasValue ?
                new ObjectParameter("SerialId", serialId) :
                new ObjectParameter("SerialId", typeof(int));
    
            var descriptionParameter = description != null ?
                new ObjectParameter("Description", description) :
                new ObjectParameter("Description", typeof(string));
    
            var setAsDefaultParameter = setAsDefault.HasValue ?
                new ObjectParameter("SetAsDefault", setAsDefault) :
                new ObjectParameter("SetAsDefault", typeof(bool));
    
            // PTZTypeId is a short, unlike the int ids around it, so its null branch declares
            // typeof(short).
            var pTZTypeIdParameter = pTZTypeId.HasValue ?
                new ObjectParameter("PTZTypeId", pTZTypeId) :
                new ObjectParameter("PTZTypeId", typeof(short));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // Fifteen parameters in signature order, with no output parameter.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_SerialInputDevice_update", comPortIdParameter, baudrateParameter, parityParameter, stopBitsParameter, maxLineSizeParameter, endOfLine1Parameter, endOfLine2Parameter, endOfLine3Parameter, serialComTypeIdParameter, activeParameter, serialIdParameter, descriptionParameter, setAsDefaultParameter, pTZTypeIdParameter, userIPParameter);
        }
    
        /// <summary>
        /// Deletes a device by SerialId and also sends the caller's UserIP. The text and filter
        /// delete methods take only the SerialId and no UserIP.
        /// </summary>
        public virtual int sp_SerialInputDeviceDelete(Nullable<int> serialId, string userIP)
        {
            var serialIdParameter = serialId.HasValue ?
                new ObjectParameter("SerialId", serialId) :
                new ObjectParameter("SerialId", typeof(int));
    
            var userIPParameter = userIP != null ?
                new ObjectParameter("UserIP", userIP) :
                new ObjectParameter("UserIP", typeof(string));
    
            // Returns the affected-row count; a null serialId still reaches the procedure as a
            // null key.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_SerialInputDeviceDelete", serialIdParameter, userIPParameter);
        }
    
        /// <summary>
        /// Deletes the normal-text rows for one SerialId, in the same shape as the alarm-text and
        /// filter deletes.
        /// </summary>
        public virtual int sp_SerialNormalText_delete_ForSerialID(Nullable<int> serialId)
        {
            var serialIdParameter = serialId.HasValue ?
                new ObjectParameter("SerialId", serialId) :
                new ObjectParameter("SerialId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_SerialNormalText_delete_ForSerialID", serialIdParameter);
        }
    
        /// <summary>
        /// Adds one NormalText entry for a SerialId and passes the caller's rETURN_VALUE through
        /// for EF to fill.
        /// </summary>
        public virtual int sp_SerialNormalText_insert(string normalText, Nullable<int> serialId, ObjectParameter rETURN_VALUE)
        {
            var normalTextParameter = normalText != null ?
                new ObjectParameter("NormalText", normalText) :
                new ObjectParameter("NormalText", typeof(string));
    
            var serialIdParameter = serialId.HasValue ?
                new ObjectParameter("SerialId", serialId) :
                new ObjectParameter("SerialId", typeof(int));
    
            // NormalText, SerialId and rETURN_VALUE, in that order.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_SerialNormalText_insert", normalTextParameter, serialIdParameter, rETURN_VALUE);
        }
    
        /// <summary>
        /// Deletes the reset-text rows for one SerialId; a null id is sent as a typed null.
        /// </summary>
        public virtual int sp_SerialResetText_delete_ForSerialID(Nullable<int> serialId)
        {
            var serialIdParameter = serialId.HasValue ?
                new ObjectParameter("SerialId", serialId) :
                new ObjectParameter("SerialId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_SerialResetText_delete_ForSerialID", serialIdParameter);
        }
    
        /// <summary>
        /// Adds one ResetText entry for a SerialId. The caller owns rETURN_VALUE and reads it after
        /// the call.
        /// </summary>
        public virtual int sp_SerialResetText_insert(string resetText, Nullable<int> serialId, ObjectParameter rETURN_VALUE)
        {
            var resetTextParameter = resetText != null ?
                new ObjectParameter("ResetText", resetText) :
                new ObjectParameter("ResetText", typeof(string));
    
            var serialIdParameter = serialId.HasValue ?
                new ObjectParameter("SerialId", serialId) :
                new ObjectParameter("SerialId", typeof(int));
    
            // Returns the affected-row count; any other result comes only through rETURN_VALUE.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_SerialResetText_insert", resetTextParameter, serialIdParameter, rETURN_VALUE);
        }
    
        /// <summary>
        /// Sets the analytic schedule default for one camera, and CameraID is the only input. A
        /// null cameraID runs the procedure with a null key instead of being rejected.
        /// </summary>
        public virtual int sp_SetAnalyticScheduleDefault(Nullable<int> cameraID)
        {
            var cameraIDParameter = cameraID.HasValue ?
                new ObjectParameter("CameraID", cameraID) :
                new ObjectParameter("CameraID", typeof(int));
    
            // Like every method here, returns the provider's affected-row count from
            // ExecuteFunction.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_SetAnalyticScheduleDefault", cameraIDParameter);
        }
    }
}
