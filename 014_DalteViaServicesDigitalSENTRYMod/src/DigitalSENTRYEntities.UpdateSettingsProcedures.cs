namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.EntityClient;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.ModelConfiguration.Conventions;
    using System.Data.Entity.Spatial;

    internal partial class DigitalSENTRYEntities : DbContext
    {

        #region Function sp_UpdateEmailConfig

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public virtual int sp_UpdateEmailConfig(string pEmailServer, string pEmailUsername, string pEmailPassword, string pEmailFrom, string pUserIP, string pEmailServerPort)
        {
            ObjectParameter pEmailServerParameter;
            if (pEmailServer != null)
            {
                pEmailServerParameter = new ObjectParameter("pEmailServer", pEmailServer);
            }
            else
            {
                pEmailServerParameter = new ObjectParameter("pEmailServer", typeof(string));
            }
    
            ObjectParameter pEmailUsernameParameter;
            if (pEmailUsername != null)
            {
                pEmailUsernameParameter = new ObjectParameter("pEmailUsername", pEmailUsername);
            }
            else
            {
                pEmailUsernameParameter = new ObjectParameter("pEmailUsername", typeof(string));
            }
    
            ObjectParameter pEmailPasswordParameter;
            if (pEmailPassword != null)
            {
                pEmailPasswordParameter = new ObjectParameter("pEmailPassword", pEmailPassword);
            }
            else
            {
                pEmailPasswordParameter = new ObjectParameter("pEmailPassword", typeof(string));
            }
    
            ObjectParameter pEmailFromParameter;
            if (pEmailFrom != null)
            {
                pEmailFromParameter = new ObjectParameter("pEmailFrom", pEmailFrom);
            }
            else
            {
                pEmailFromParameter = new ObjectParameter("pEmailFrom", typeof(string));
            }
    
            ObjectParameter pUserIPParameter;
            if (pUserIP != null)
            {
                pUserIPParameter = new ObjectParameter("pUserIP", pUserIP);
            }
            else
            {
                pUserIPParameter = new ObjectParameter("pUserIP", typeof(string));
            }
    
            ObjectParameter pEmailServerPortParameter;
            if (pEmailServerPort != null)
            {
                pEmailServerPortParameter = new ObjectParameter("pEmailServerPort", pEmailServerPort);
            }
            else
            {
                pEmailServerPortParameter = new ObjectParameter("pEmailServerPort", typeof(string));
            }
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_UpdateEmailConfig", pEmailServerParameter, pEmailUsernameParameter, pEmailPasswordParameter, pEmailFromParameter, pUserIPParameter, pEmailServerPortParameter);
        }

        #endregion


        #region Function sp_UpdateIPCamera

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> sp_UpdateIPCamera(Nullable<short> inputNumber, Nullable<int> videoInputDeviceID, Nullable<int> computerID, Nullable<int> iPTypeID, string iPAddress, Nullable<int> portNumber, string cameraName, string originalIPAddress, Nullable<int> originalCameraID, Nullable<int> eventPortNumber, string userName, string password, Nullable<int> width, Nullable<int> height, Nullable<int> frameRate, Nullable<bool> active, Nullable<int> iPInputNumber, Nullable<short> quality, string userIP, Nullable<bool> motionDetectionDoneInCamera, Nullable<bool> analyticDetectionDoneInCamera, Nullable<int> compressionTypeId, Nullable<int> rTSPTunneling, Nullable<int> streamNumber, string customUrl, Nullable<bool> recordAudio, Nullable<int> audioPort, Nullable<bool> motionDetectionDoneOnServer)
        {
            ObjectParameter inputNumberParameter;
            if (inputNumber.HasValue)
            {
                inputNumberParameter = new ObjectParameter("InputNumber", inputNumber);
            }
            else
            {
                inputNumberParameter = new ObjectParameter("InputNumber", typeof(short));
            }
    
            ObjectParameter videoInputDeviceIDParameter;
            if (videoInputDeviceID.HasValue)
            {
                videoInputDeviceIDParameter = new ObjectParameter("VideoInputDeviceID", videoInputDeviceID);
            }
            else
            {
                videoInputDeviceIDParameter = new ObjectParameter("VideoInputDeviceID", typeof(int));
            }
    
            ObjectParameter computerIDParameter;
            if (computerID.HasValue)
            {
                computerIDParameter = new ObjectParameter("ComputerID", computerID);
            }
            else
            {
                computerIDParameter = new ObjectParameter("ComputerID", typeof(int));
            }
    
            ObjectParameter iPTypeIDParameter;
            if (iPTypeID.HasValue)
            {
                iPTypeIDParameter = new ObjectParameter("IPTypeID", iPTypeID);
            }
            else
            {
                iPTypeIDParameter = new ObjectParameter("IPTypeID", typeof(int));
            }
    
            ObjectParameter iPAddressParameter;
            if (iPAddress != null)
            {
                iPAddressParameter = new ObjectParameter("IPAddress", iPAddress);
            }
            else
            {
                iPAddressParameter = new ObjectParameter("IPAddress", typeof(string));
            }
    
            ObjectParameter portNumberParameter;
            if (portNumber.HasValue)
            {
                portNumberParameter = new ObjectParameter("PortNumber", portNumber);
            }
            else
            {
                portNumberParameter = new ObjectParameter("PortNumber", typeof(int));
            }
    
            ObjectParameter cameraNameParameter;
            if (cameraName != null)
            {
                cameraNameParameter = new ObjectParameter("CameraName", cameraName);
            }
            else
            {
                cameraNameParameter = new ObjectParameter("CameraName", typeof(string));
            }
    
            ObjectParameter originalIPAddressParameter;
            if (originalIPAddress != null)
            {
                originalIPAddressParameter = new ObjectParameter("OriginalIPAddress", originalIPAddress);
            }
            else
            {
                originalIPAddressParameter = new ObjectParameter("OriginalIPAddress", typeof(string));
            }
    
            ObjectParameter originalCameraIDParameter;
            if (originalCameraID.HasValue)
            {
                originalCameraIDParameter = new ObjectParameter("OriginalCameraID", originalCameraID);
            }
            else
            {
                originalCameraIDParameter = new ObjectParameter("OriginalCameraID", typeof(int));
            }
    
            ObjectParameter eventPortNumberParameter;
            if (eventPortNumber.HasValue)
            {
                eventPortNumberParameter = new ObjectParameter("EventPortNumber", eventPortNumber);
            }
            else
            {
                eventPortNumberParameter = new ObjectParameter("EventPortNumber", typeof(int));
            }
    
            ObjectParameter userNameParameter;
            if (userName != null)
            {
                userNameParameter = new ObjectParameter("UserName", userName);
            }
            else
            {
                userNameParameter = new ObjectParameter("UserName", typeof(string));
            }
    
            ObjectParameter passwordParameter;
            if (password != null)
            {
                passwordParameter = new ObjectParameter("Password", password);
            }
            else
            {
                passwordParameter = new ObjectParameter("Password", typeof(string));
            }
    
            ObjectParameter widthParameter;
            if (width.HasValue)
            {
                widthParameter = new ObjectParameter("Width", width);
            }
            else
            {
                widthParameter = new ObjectParameter("Width", typeof(int));
            }
    
            ObjectParameter heightParameter;
            if (height.HasValue)
            {
                heightParameter = new ObjectParameter("Height", height);
            }
            else
            {
                heightParameter = new ObjectParameter("Height", typeof(int));
            }
    
            ObjectParameter frameRateParameter;
            if (frameRate.HasValue)
            {
                frameRateParameter = new ObjectParameter("FrameRate", frameRate);
            }
            else
            {
                frameRateParameter = new ObjectParameter("FrameRate", typeof(int));
            }
    
            ObjectParameter activeParameter;
            if (active.HasValue)
            {
                activeParameter = new ObjectParameter("Active", active);
            }
            else
            {
                activeParameter = new ObjectParameter("Active", typeof(bool));
            }
    
            ObjectParameter iPInputNumberParameter;
            if (iPInputNumber.HasValue)
            {
                iPInputNumberParameter = new ObjectParameter("IPInputNumber", iPInputNumber);
            }
            else
            {
                iPInputNumberParameter = new ObjectParameter("IPInputNumber", typeof(int));
            }
    
            ObjectParameter qualityParameter;
            if (quality.HasValue)
            {
                qualityParameter = new ObjectParameter("Quality", quality);
            }
            else
            {
                qualityParameter = new ObjectParameter("Quality", typeof(short));
            }
    
            ObjectParameter userIPParameter;
            if (userIP != null)
            {
                userIPParameter = new ObjectParameter("UserIP", userIP);
            }
            else
            {
                userIPParameter = new ObjectParameter("UserIP", typeof(string));
            }
    
            ObjectParameter motionDetectionDoneInCameraParameter;
            if (motionDetectionDoneInCamera.HasValue)
            {
                motionDetectionDoneInCameraParameter = new ObjectParameter("MotionDetectionDoneInCamera", motionDetectionDoneInCamera);
            }
            else
            {
                motionDetectionDoneInCameraParameter = new ObjectParameter("MotionDetectionDoneInCamera", typeof(bool));
            }
    
            ObjectParameter analyticDetectionDoneInCameraParameter;
            if (analyticDetectionDoneInCamera.HasValue)
            {
                analyticDetectionDoneInCameraParameter = new ObjectParameter("AnalyticDetectionDoneInCamera", analyticDetectionDoneInCamera);
            }
            else
            {
                analyticDetectionDoneInCameraParameter = new ObjectParameter("AnalyticDetectionDoneInCamera", typeof(bool));
            }
    
            ObjectParameter compressionTypeIdParameter;
            if (compressionTypeId.HasValue)
            {
                compressionTypeIdParameter = new ObjectParameter("CompressionTypeId", compressionTypeId);
            }
            else
            {
                compressionTypeIdParameter = new ObjectParameter("CompressionTypeId", typeof(int));
            }
    
            ObjectParameter rTSPTunnelingParameter;
            if (rTSPTunneling.HasValue)
            {
                rTSPTunnelingParameter = new ObjectParameter("RTSPTunneling", rTSPTunneling);
            }
            else
            {
                rTSPTunnelingParameter = new ObjectParameter("RTSPTunneling", typeof(int));
            }
    
            ObjectParameter streamNumberParameter;
            if (streamNumber.HasValue)
            {
                streamNumberParameter = new ObjectParameter("StreamNumber", streamNumber);
            }
            else
            {
                streamNumberParameter = new ObjectParameter("StreamNumber", typeof(int));
            }
    
            ObjectParameter customUrlParameter;
            if (customUrl != null)
            {
                customUrlParameter = new ObjectParameter("CustomUrl", customUrl);
            }
            else
            {
                customUrlParameter = new ObjectParameter("CustomUrl", typeof(string));
            }
    
            ObjectParameter recordAudioParameter;
            if (recordAudio.HasValue)
            {
                recordAudioParameter = new ObjectParameter("RecordAudio", recordAudio);
            }
            else
            {
                recordAudioParameter = new ObjectParameter("RecordAudio", typeof(bool));
            }
    
            ObjectParameter audioPortParameter;
            if (audioPort.HasValue)
            {
                audioPortParameter = new ObjectParameter("AudioPort", audioPort);
            }
            else
            {
                audioPortParameter = new ObjectParameter("AudioPort", typeof(int));
            }
    
            ObjectParameter motionDetectionDoneOnServerParameter;
            if (motionDetectionDoneOnServer.HasValue)
            {
                motionDetectionDoneOnServerParameter = new ObjectParameter("MotionDetectionDoneOnServer", motionDetectionDoneOnServer);
            }
            else
            {
                motionDetectionDoneOnServerParameter = new ObjectParameter("MotionDetectionDoneOnServer", typeof(bool));
            }
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("sp_UpdateIPCamera", inputNumberParameter, videoInputDeviceIDParameter, computerIDParameter, iPTypeIDParameter, iPAddressParameter, portNumberParameter, cameraNameParameter, originalIPAddressParameter, originalCameraIDParameter, eventPortNumberParameter, userNameParameter, passwordParameter, widthParameter, heightParameter, frameRateParameter, activeParameter, iPInputNumberParameter, qualityParameter, userIPParameter, motionDetectionDoneInCameraParameter, analyticDetectionDoneInCameraParameter, compressionTypeIdParameter, rTSPTunnelingParameter, streamNumberParameter, customUrlParameter, recordAudioParameter, audioPortParameter, motionDetectionDoneOnServerParameter);
        }

        #endregion


        #region Function sp_UpdateIPIXCamera

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public virtual int sp_UpdateIPIXCamera(Nullable<int> cameraID, Nullable<int> originalCameraID, Nullable<int> radiusX, Nullable<int> radiusY, Nullable<int> centerX, Nullable<int> centerY, Nullable<int> rotation, Nullable<int> refTilt, Nullable<int> refPan, string userIP)
        {
            ObjectParameter cameraIDParameter;
            if (cameraID.HasValue)
            {
                cameraIDParameter = new ObjectParameter("CameraID", cameraID);
            }
            else
            {
                cameraIDParameter = new ObjectParameter("CameraID", typeof(int));
            }
    
            ObjectParameter originalCameraIDParameter;
            if (originalCameraID.HasValue)
            {
                originalCameraIDParameter = new ObjectParameter("OriginalCameraID", originalCameraID);
            }
            else
            {
                originalCameraIDParameter = new ObjectParameter("OriginalCameraID", typeof(int));
            }
    
            ObjectParameter radiusXParameter;
            if (radiusX.HasValue)
            {
                radiusXParameter = new ObjectParameter("RadiusX", radiusX);
            }
            else
            {
                radiusXParameter = new ObjectParameter("RadiusX", typeof(int));
            }
    
            ObjectParameter radiusYParameter;
            if (radiusY.HasValue)
            {
                radiusYParameter = new ObjectParameter("RadiusY", radiusY);
            }
            else
            {
                radiusYParameter = new ObjectParameter("RadiusY", typeof(int));
            }
    
            ObjectParameter centerXParameter;
            if (centerX.HasValue)
            {
                centerXParameter = new ObjectParameter("CenterX", centerX);
            }
            else
            {
                centerXParameter = new ObjectParameter("CenterX", typeof(int));
            }
    
            ObjectParameter centerYParameter;
            if (centerY.HasValue)
            {
                centerYParameter = new ObjectParameter("CenterY", centerY);
            }
            else
            {
                centerYParameter = new ObjectParameter("CenterY", typeof(int));
            }
    
            ObjectParameter rotationParameter;
            if (rotation.HasValue)
            {
                rotationParameter = new ObjectParameter("Rotation", rotation);
            }
            else
            {
                rotationParameter = new ObjectParameter("Rotation", typeof(int));
            }
    
            ObjectParameter refTiltParameter;
            if (refTilt.HasValue)
            {
                refTiltParameter = new ObjectParameter("RefTilt", refTilt);
            }
            else
            {
                refTiltParameter = new ObjectParameter("RefTilt", typeof(int));
            }
    
            ObjectParameter refPanParameter;
            if (refPan.HasValue)
            {
                refPanParameter = new ObjectParameter("RefPan", refPan);
            }
            else
            {
                refPanParameter = new ObjectParameter("RefPan", typeof(int));
            }
    
            ObjectParameter userIPParameter;
            if (userIP != null)
            {
                userIPParameter = new ObjectParameter("UserIP", userIP);
            }
            else
            {
                userIPParameter = new ObjectParameter("UserIP", typeof(string));
            }
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_UpdateIPIXCamera", cameraIDParameter, originalCameraIDParameter, radiusXParameter, radiusYParameter, centerXParameter, centerYParameter, rotationParameter, refTiltParameter, refPanParameter, userIPParameter);
        }

        #endregion


        #region Function sp_UpdateMaxFailedLogins

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public virtual int sp_UpdateMaxFailedLogins(Nullable<int> maxFailedLogins, string userIP)
        {
            ObjectParameter maxFailedLoginsParameter;
            if (maxFailedLogins.HasValue)
            {
                maxFailedLoginsParameter = new ObjectParameter("MaxFailedLogins", maxFailedLogins);
            }
            else
            {
                maxFailedLoginsParameter = new ObjectParameter("MaxFailedLogins", typeof(int));
            }
    
            ObjectParameter userIPParameter;
            if (userIP != null)
            {
                userIPParameter = new ObjectParameter("UserIP", userIP);
            }
            else
            {
                userIPParameter = new ObjectParameter("UserIP", typeof(string));
            }
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_UpdateMaxFailedLogins", maxFailedLoginsParameter, userIPParameter);
        }

        #endregion


        #region Function sp_UpdatePasswordAge

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public virtual int sp_UpdatePasswordAge(Nullable<int> passwordAge, string userIP)
        {
            ObjectParameter passwordAgeParameter;
            if (passwordAge.HasValue)
            {
                passwordAgeParameter = new ObjectParameter("PasswordAge", passwordAge);
            }
            else
            {
                passwordAgeParameter = new ObjectParameter("PasswordAge", typeof(int));
            }
    
            ObjectParameter userIPParameter;
            if (userIP != null)
            {
                userIPParameter = new ObjectParameter("UserIP", userIP);
            }
            else
            {
                userIPParameter = new ObjectParameter("UserIP", typeof(string));
            }
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_UpdatePasswordAge", passwordAgeParameter, userIPParameter);
        }

        #endregion


        #region Function sp_UpdatePasswordExpiration

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public virtual int sp_UpdatePasswordExpiration(string userName, Nullable<global::System.DateTime> expiration)
        {
            ObjectParameter userNameParameter;
            if (userName != null)
            {
                userNameParameter = new ObjectParameter("UserName", userName);
            }
            else
            {
                userNameParameter = new ObjectParameter("UserName", typeof(string));
            }

            ObjectParameter expirationParameter;
            if (expiration.HasValue)
            {
                expirationParameter = new ObjectParameter("expiration", expiration);
            }
            else
            {
                expirationParameter = new ObjectParameter("expiration", typeof(global::System.DateTime));
            }

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_UpdatePasswordExpiration", userNameParameter, expirationParameter);
        }
        #endregion


        #region Function sp_UpdateRequireStrongPassword
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public virtual int sp_UpdateRequireStrongPassword(Nullable<bool> requireStrongPassword, string userIP)
        {
            ObjectParameter requireStrongPasswordParameter;
            if (requireStrongPassword.HasValue)
            {
                requireStrongPasswordParameter = new ObjectParameter("RequireStrongPassword", requireStrongPassword);
            }
            else
            {
                requireStrongPasswordParameter = new ObjectParameter("RequireStrongPassword", typeof(bool));
            }
    
            ObjectParameter userIPParameter;
            if (userIP != null)
            {
                userIPParameter = new ObjectParameter("UserIP", userIP);
            }
            else
            {
                userIPParameter = new ObjectParameter("UserIP", typeof(string));
            }
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_UpdateRequireStrongPassword", requireStrongPasswordParameter, userIPParameter);
        }

        #endregion


        #region Function sp_UpdateStorageAlarmHours
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public virtual int sp_UpdateStorageAlarmHours(string storageAlarmHours, string userIP)
        {
            ObjectParameter storageAlarmHoursParameter;
            if (storageAlarmHours != null)
            {
                storageAlarmHoursParameter = new ObjectParameter("StorageAlarmHours", storageAlarmHours);
            }
            else
            {
                storageAlarmHoursParameter = new ObjectParameter("StorageAlarmHours", typeof(string));
            }
    
            ObjectParameter userIPParameter;
            if (userIP != null)
            {
                userIPParameter = new ObjectParameter("UserIP", userIP);
            }
            else
            {
                userIPParameter = new ObjectParameter("UserIP", typeof(string));
            }
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_UpdateStorageAlarmHours", storageAlarmHoursParameter, userIPParameter);
        }

        #endregion


        #region Function sp_UpdateStorageOptions
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public virtual int sp_UpdateStorageOptions(string storageOption1, string storageOption2, string forceDeleteHours, string userIP)
        {
            ObjectParameter storageOption1Parameter;
            if (storageOption1 != null)
            {
                storageOption1Parameter = new ObjectParameter("StorageOption1", storageOption1);
            }
            else
            {
                storageOption1Parameter = new ObjectParameter("StorageOption1", typeof(string));
            }
    
            ObjectParameter storageOption2Parameter;
            if (storageOption2 != null)
            {
                storageOption2Parameter = new ObjectParameter("StorageOption2", storageOption2);
            }
            else
            {
                storageOption2Parameter = new ObjectParameter("StorageOption2", typeof(string));
            }
    
            ObjectParameter forceDeleteHoursParameter;
            if (forceDeleteHours != null)
            {
                forceDeleteHoursParameter = new ObjectParameter("ForceDeleteHours", forceDeleteHours);
            }
            else
            {
                forceDeleteHoursParameter = new ObjectParameter("ForceDeleteHours", typeof(string));
            }
    
            ObjectParameter userIPParameter;
            if (userIP != null)
            {
                userIPParameter = new ObjectParameter("UserIP", userIP);
            }
            else
            {
                userIPParameter = new ObjectParameter("UserIP", typeof(string));
            }
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_UpdateStorageOptions", storageOption1Parameter, storageOption2Parameter, forceDeleteHoursParameter, userIPParameter);
        }

        #endregion


        #region Function sp_UpdateStorageOptions2
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public virtual int sp_UpdateStorageOptions2(string storageOption1, string storageOption2, string forceDeleteHours, string storageWarning, string userIP)
        {
            ObjectParameter storageOption1Parameter;
            if (storageOption1 != null)
            {
                storageOption1Parameter = new ObjectParameter("StorageOption1", storageOption1);
            }
            else
            {
                storageOption1Parameter = new ObjectParameter("StorageOption1", typeof(string));
            }
    
            ObjectParameter storageOption2Parameter;
            if (storageOption2 != null)
            {
                storageOption2Parameter = new ObjectParameter("StorageOption2", storageOption2);
            }
            else
            {
                storageOption2Parameter = new ObjectParameter("StorageOption2", typeof(string));
            }
    
            ObjectParameter forceDeleteHoursParameter;
            if (forceDeleteHours != null)
            {
                forceDeleteHoursParameter = new ObjectParameter("ForceDeleteHours", forceDeleteHours);
            }
            else
            {
                forceDeleteHoursParameter = new ObjectParameter("ForceDeleteHours", typeof(string));
            }
    
            ObjectParameter storageWarningParameter;
            if (storageWarning != null)
            {
                storageWarningParameter = new ObjectParameter("StorageWarning", storageWarning);
            }
            else
            {
                storageWarningParameter = new ObjectParameter("StorageWarning", typeof(string));
            }
    
            ObjectParameter userIPParameter;
            if (userIP != null)
            {
                userIPParameter = new ObjectParameter("UserIP", userIP);
            }
            else
            {
                userIPParameter = new ObjectParameter("UserIP", typeof(string));
            }
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_UpdateStorageOptions2", storageOption1Parameter, storageOption2Parameter, forceDeleteHoursParameter, storageWarningParameter, userIPParameter);
        }

        #endregion


        #region Function sp_UpdateStorageRules
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public virtual int sp_UpdateStorageRules(Nullable<int> cameraID, Nullable<int> storageFrom, Nullable<int> storageTo, string userTCPIP)
        {
            ObjectParameter cameraIDParameter;
            if (cameraID.HasValue)
            {
                cameraIDParameter = new ObjectParameter("CameraID", cameraID);
            }
            else
            {
                cameraIDParameter = new ObjectParameter("CameraID", typeof(int));
            }
    
            ObjectParameter storageFromParameter;
            if (storageFrom.HasValue)
            {
                storageFromParameter = new ObjectParameter("StorageFrom", storageFrom);
            }
            else
            {
                storageFromParameter = new ObjectParameter("StorageFrom", typeof(int));
            }
    
            ObjectParameter storageToParameter;
            if (storageTo.HasValue)
            {
                storageToParameter = new ObjectParameter("StorageTo", storageTo);
            }
            else
            {
                storageToParameter = new ObjectParameter("StorageTo", typeof(int));
            }
    
            ObjectParameter userTCPIPParameter;
            if (userTCPIP != null)
            {
                userTCPIPParameter = new ObjectParameter("UserTCPIP", userTCPIP);
            }
            else
            {
                userTCPIPParameter = new ObjectParameter("UserTCPIP", typeof(string));
            }
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_UpdateStorageRules", cameraIDParameter, storageFromParameter, storageToParameter, userTCPIPParameter);
        }

        #endregion


        #region Function sp_UpdateTapeAvailable
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public virtual int sp_UpdateTapeAvailable(string mediaBarCode)
        {
            ObjectParameter mediaBarCodeParameter;
            if (mediaBarCode != null)
            {
                mediaBarCodeParameter = new ObjectParameter("MediaBarCode", mediaBarCode);
            }
            else
            {
                mediaBarCodeParameter = new ObjectParameter("MediaBarCode", typeof(string));
            }
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_UpdateTapeAvailable", mediaBarCodeParameter);
        }

        #endregion


        #region Function sp_UpdateTapeProtect
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public virtual int sp_UpdateTapeProtect(string mediaBarCode)
        {
            ObjectParameter mediaBarCodeParameter;
            if (mediaBarCode != null)
            {
                mediaBarCodeParameter = new ObjectParameter("MediaBarCode", mediaBarCode);
            }
            else
            {
                mediaBarCodeParameter = new ObjectParameter("MediaBarCode", typeof(string));
            }
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_UpdateTapeProtect", mediaBarCodeParameter);
        }

        #endregion


        #region Function sp_UpdateThrottleExempt
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public virtual int sp_UpdateThrottleExempt(string oLDTCPIPAddress, string newTCPIPAddress, string userIP)
        {
            ObjectParameter oLDTCPIPAddressParameter;
            if (oLDTCPIPAddress != null)
            {
                oLDTCPIPAddressParameter = new ObjectParameter("OLDTCPIPAddress", oLDTCPIPAddress);
            }
            else
            {
                oLDTCPIPAddressParameter = new ObjectParameter("OLDTCPIPAddress", typeof(string));
            }
    
            ObjectParameter newTCPIPAddressParameter;
            if (newTCPIPAddress != null)
            {
                newTCPIPAddressParameter = new ObjectParameter("NewTCPIPAddress", newTCPIPAddress);
            }
            else
            {
                newTCPIPAddressParameter = new ObjectParameter("NewTCPIPAddress", typeof(string));
            }
    
            ObjectParameter userIPParameter;
            if (userIP != null)
            {
                userIPParameter = new ObjectParameter("UserIP", userIP);
            }
            else
            {
                userIPParameter = new ObjectParameter("UserIP", typeof(string));
            }
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_UpdateThrottleExempt", oLDTCPIPAddressParameter, newTCPIPAddressParameter, userIPParameter);
        }

        #endregion


        #region Function sp_UpdateVideoSettingsDefaults
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public virtual int sp_UpdateVideoSettingsDefaults(Nullable<int> computerID, Nullable<int> videoInputDeviceID, Nullable<short> brightness, Nullable<short> contrast, Nullable<short> sharpness, Nullable<short> hue, Nullable<short> saturation)
        {
            ObjectParameter computerIDParameter;
            if (computerID.HasValue)
            {
                computerIDParameter = new ObjectParameter("ComputerID", computerID);
            }
            else
            {
                computerIDParameter = new ObjectParameter("ComputerID", typeof(int));
            }
    
            ObjectParameter videoInputDeviceIDParameter;
            if (videoInputDeviceID.HasValue)
            {
                videoInputDeviceIDParameter = new ObjectParameter("VideoInputDeviceID", videoInputDeviceID);
            }
            else
            {
                videoInputDeviceIDParameter = new ObjectParameter("VideoInputDeviceID", typeof(int));
            }
    
            ObjectParameter brightnessParameter;
            if (brightness.HasValue)
            {
                brightnessParameter = new ObjectParameter("Brightness", brightness);
            }
            else
            {
                brightnessParameter = new ObjectParameter("Brightness", typeof(short));
            }
    
            ObjectParameter contrastParameter;
            if (contrast.HasValue)
            {
                contrastParameter = new ObjectParameter("Contrast", contrast);
            }
            else
            {
                contrastParameter = new ObjectParameter("Contrast", typeof(short));
            }
    
            ObjectParameter sharpnessParameter;
            if (sharpness.HasValue)
            {
                sharpnessParameter = new ObjectParameter("Sharpness", sharpness);
            }
            else
            {
                sharpnessParameter = new ObjectParameter("Sharpness", typeof(short));
            }
    
            ObjectParameter hueParameter;
            if (hue.HasValue)
            {
                hueParameter = new ObjectParameter("Hue", hue);
            }
            else
            {
                hueParameter = new ObjectParameter("Hue", typeof(short));
            }
    
            ObjectParameter saturationParameter;
            if (saturation.HasValue)
            {
                saturationParameter = new ObjectParameter("Saturation", saturation);
            }
            else
            {
                saturationParameter = new ObjectParameter("Saturation", typeof(short));
            }
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_UpdateVideoSettingsDefaults", computerIDParameter, videoInputDeviceIDParameter, brightnessParameter, contrastParameter, sharpnessParameter, hueParameter, saturationParameter);
        }

        #endregion


        #region Function sp_UpgradeFLLogDatabase
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public virtual int sp_UpgradeFLLogDatabase(string upgradeFrom, string upgradeTo, string scriptName)
        {
            ObjectParameter upgradeFromParameter;
            if (upgradeFrom != null)
            {
                upgradeFromParameter = new ObjectParameter("UpgradeFrom", upgradeFrom);
            }
            else
            {
                upgradeFromParameter = new ObjectParameter("UpgradeFrom", typeof(string));
            }
    
            ObjectParameter upgradeToParameter;
            if (upgradeTo != null)
            {
                upgradeToParameter = new ObjectParameter("UpgradeTo", upgradeTo);
            }
            else
            {
                upgradeToParameter = new ObjectParameter("UpgradeTo", typeof(string));
            }
    
            ObjectParameter scriptNameParameter;
            if (scriptName != null)
            {
                scriptNameParameter = new ObjectParameter("ScriptName", scriptName);
            }
            else
            {
                scriptNameParameter = new ObjectParameter("ScriptName", typeof(string));
            }
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_UpgradeFLLogDatabase", upgradeFromParameter, upgradeToParameter, scriptNameParameter);
        }

        #endregion


        #region Function sp_UserChanged
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public virtual int sp_UserChanged(string userID, Nullable<int> howChanged, string userIP)
        {
            ObjectParameter userIDParameter;
            if (userID != null)
            {
                userIDParameter = new ObjectParameter("UserID", userID);
            }
            else
            {
                userIDParameter = new ObjectParameter("UserID", typeof(string));
            }
    
            ObjectParameter howChangedParameter;
            if (howChanged.HasValue)
            {
                howChangedParameter = new ObjectParameter("HowChanged", howChanged);
            }
            else
            {
                howChangedParameter = new ObjectParameter("HowChanged", typeof(int));
            }
    
            ObjectParameter userIPParameter;
            if (userIP != null)
            {
                userIPParameter = new ObjectParameter("UserIP", userIP);
            }
            else
            {
                userIPParameter = new ObjectParameter("UserIP", typeof(string));
            }
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_UserChanged", userIDParameter, howChangedParameter, userIPParameter);
        }

        #endregion

    }
}
