/*
 * Reads and writes a camera's motion-detection settings through SQL Server stored procedures, and
 * sends saved values to the recorder's hardware configuration. Read looks up the camera's settings
 * row through GetSettings and, for IP cameras, its IP camera row. From these it builds an
 * RViewMotionConfiguration holding a single RViewMotionMask. Save runs the other way: it copies
 * the first mask and the frame counts into a freshly read settings row and writes it with
 * sp_Camera_update. It then updates the IP camera row when one exists and pushes mask and
 * thresholds to the device over an RVConnection. Both entry points need System and Camera set and
 * System connected, and both treat SqlException as failure.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

using Integral.Common.Net;
using Integral.Rview;
using static Integral.Rview.RViewInvoke;

using dalteVia;

namespace ObraNia.Sources
{
    /// <summary>
    /// Holds no cached rows: each Read and Save opens new connections and reads the rows again, so
    /// results reflect the database at call time.
    /// </summary>
    internal class RViewMotionConfigurationService : IMotionConfigurationService
    {
        /// <summary>
        /// The recorder system, which supplies connection state, SQL address and credentials,
        /// database version checks and the RVConnection port. It can be replaced after
        /// construction, and Read and Save check it for null on every call.
        /// </summary>
        public DSSystem System {
            get;
            set;
        }

        /// <summary>
        /// The camera being configured. CameraID selects the settings row, IsIpCamera decides
        /// whether the IP camera row is involved, and Number selects the hardware channel in
        /// UpdateSystem.
        /// </summary>
        public RViewCamera Camera {
            get;
            set;
        }

        /// <summary>
        /// Either argument may be null; Read then returns null and Save returns false instead of
        /// throwing.
        /// </summary>
        public RViewMotionConfigurationService(DSSystem system, RViewCamera camera)
        {
            System = system;
            Camera = camera;
        }

        /// <summary>
        /// Returns null when System or Camera is missing, the system is disconnected, reading the
        /// settings raised SqlException, or no settings row was found. Only SqlException is caught,
        /// so conversion errors from unexpected column values reach the caller.
        /// </summary>
        public IMotionConfiguration Read()
        {
            if (System == null || Camera == null)
            {
                return null;
            }

            if (!System.IsConnected)
            {
                return null;
            }

            DataRow settings = null;

            // Stays null for non-IP cameras, and the in-camera and on-server flags are then left
            // at the configuration's defaults.
            DataRow ipInfo = null;

            // If GetIpInfo throws after the settings were read, settings is kept and ipInfo stays
            // null. A configuration is still returned, just without the IP-specific flags.
            try
            {
                settings = GetSettings();

                if (Camera.IsIpCamera && settings != null)
                {
                    // The IP camera row is keyed by the CameraId column of the settings row, not
                    // by Camera.CameraID.
                    ipInfo = GetIpInfo(Convert.ToInt32(settings["CameraId"]));
                }
            }
            catch (SqlException)
            {
                // Fall through.
            }

            if (settings == null)
            {
                return null;
            }
            
            // CachedPreAlarmTime becomes MaxPreAlarmSeconds. Save does not write this column, so
            // the database keeps the value as read.
            int preAlarmTTL = Convert.ToInt32(settings["CachedPreAlarmTime"]);
            
            // The stored mask string is trimmed before it reaches the mask, together with the
            // IP-camera flag. Convert.ToUInt16 throws for negative values, values above 65535 and
            // DBNull.
            RViewMotionMask motionMask = new RViewMotionMask(Convert.ToString(settings["ImageMask"]).Trim(), Camera.IsIpCamera)
            {
                Threshold = Convert.ToUInt16(settings["MotionAreaChange"]),
                Sensitivity = Convert.ToUInt16(settings["MotionSensitivityChange"]),
                PreAlarmSeconds = Convert.ToUInt16(settings["PreMotion"]),
                PostAlarmSeconds = Convert.ToUInt16(settings["PostMotion"]),              
            };

            // The configuration always holds exactly one mask, and Save and UpdateSystem likewise
            // use only the first mask.
            RViewMotionConfiguration motionConfiguration = new RViewMotionConfiguration(new IMotionMask[] {motionMask})
            {
                ReferenceCount = Convert.ToUInt16(settings["RefCount"]),
                AlarmMotionFrames = Convert.ToUInt16(settings["RepeatMotionFramesToAlarm"]),
                AlarmResetFrames = Convert.ToUInt16(settings["RepeatNonMotionFramesToReset"]),
                PreAlarmFrames = Convert.ToUInt16(settings["RepeatMotionFramesForMotion"]),
                PostAlarmFrames = Convert.ToUInt16(settings["RepeatNonMotionFramesForNonMotion"]),
                MaxPreAlarmSeconds = preAlarmTTL
            };

            if (Camera.IsIpCamera && ipInfo != null)
            {
                motionConfiguration.InCameraMotion = Convert.ToBoolean(ipInfo["MotionDetectionDoneInCamera"]);
                // When the row has no MotionDetectionDoneOnServer column, on-server detection is
                // taken as the opposite of in-camera detection: in-camera true gives on-server
                // false.
                if (ipInfo.Table.Columns.Contains("MotionDetectionDoneOnServer"))
                {
                    motionConfiguration.OnServerMotion = Convert.ToBoolean(ipInfo["MotionDetectionDoneOnServer"]);
                }
                else
                {
                    motionConfiguration.OnServerMotion = !Convert.ToBoolean(ipInfo["MotionDetectionDoneInCamera"]);
                }
            }
            
            return motionConfiguration;
        }
        
        /// <summary>
        /// Returns false without writing when System or Camera is missing, the system is
        /// disconnected, the first mask is not an RViewMotionMask, or no settings row exists.
        /// Writes happen in order: camera row, then IP camera row, then hardware. A SqlException
        /// from the IP camera write therefore returns false after the camera row has already been
        /// saved.
        /// </summary>
        public bool Save(IMotionConfiguration pMotionConfig)
        {
            if (System == null || Camera == null)
            {
                return false;
            }

            if (!System.IsConnected)
            {
                return false;
            }

            try
            {
                // Only the first mask is saved. An empty MotionMasks yields null, the as-cast
                // stays null, and Save returns false.
                IMotionMask motionMask = pMotionConfig.MotionMasks.FirstOrDefault() ;
                RViewMotionMask rViewMotionMask = motionMask as RViewMotionMask;
                if(rViewMotionMask == null)
                {
                    return false;
                }

                // A freshly read row supplies current values for every non-motion column, which
                // SaveToDatabase sends back unchanged.
                DataRow settings = GetSettings();
                if (settings == null)
                {
                    return false;
                }

                settings["ImageMask"] = rViewMotionMask.MotionMask;
                settings["MotionAreaChange"] = rViewMotionMask.Threshold;
                settings["MotionSensitivityChange"] = rViewMotionMask.Sensitivity;
                
                settings["RefCount"] = pMotionConfig.ReferenceCount;
                settings["RepeatMotionFramesToAlarm"] = pMotionConfig.AlarmMotionFrames;
                settings["RepeatNonMotionFramesToReset"] = pMotionConfig.AlarmResetFrames;
                settings["RepeatMotionFramesForMotion"] = pMotionConfig.PreAlarmFrames;
                // PreMotion and PostMotion come from the mask's seconds, while the frame counts
                // come from the configuration itself.
                settings["PreMotion"] = rViewMotionMask.PreAlarmSeconds;
                settings["RepeatNonMotionFramesForNonMotion"] = pMotionConfig.PostAlarmFrames;
                settings["PostMotion"] = rViewMotionMask.PostAlarmSeconds;

                SaveToDatabase(settings);

                if (Camera.IsIpCamera)
                {
                    // As in Read, the IP camera row is located by the settings row's CameraId;
                    // when no row matches, the IP save is skipped without error.
                    var ipInfo = GetIpInfo(Convert.ToInt32(settings["CameraId"]));
                    if (ipInfo != null)
                    {
                        ipInfo["MotionDetectionDoneInCamera"] = pMotionConfig.InCameraMotion;
                        // The on-server flag is copied only when the row has that column.
                        if (ipInfo.Table.Columns.Contains("MotionDetectionDoneOnServer"))
                        {
                            ipInfo["MotionDetectionDoneOnServer"] = pMotionConfig.OnServerMotion;
                        }
                        SaveIpInfoToDatabase(ipInfo);
                    }
                }
                
                // The hardware update runs last and reports no outcome, so Save returns true even
                // if the device could not be reached or had no config.
                UpdateSystem(pMotionConfig);

                return true;
            }
            catch (SqlException)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the whole IP camera row back through sp_UpdateIPCamera, mapping row columns to
        /// procedure parameters. The row's current IPAddress and CameraID are also sent as the
        /// original address and ID. The two parameters inside the version-check branches are sent
        /// only when System.DatabaseVersionCheck passes.
        /// </summary>
        void SaveIpInfoToDatabase(DataRow ipInfo)
        {
            using (clsMyConnection conn = new clsMyConnection(System.UseWindowsAuth))
            {
                // Same connection setup as the other helpers: the auth mode comes from the
                // constructor argument, then server address and credentials are set from System.
                conn.ServerIP = System.IPAddress;
                conn.UserName = System.Username;
                conn.Password = System.Password;

                using (SqlCommand cmd = conn.CreateSqlCommand())
                {
                    bool newSpOnServer = System.DatabaseVersionCheck("7.3.0.0");
                    
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "sp_UpdateIPCamera";
                    // CommandTimeout is in seconds.
                    cmd.CommandTimeout = 10;
                    // InputNumber1 feeds @InputNumber, while InputNumber feeds @IPInputNumber;
                    // these are two separate columns.
                    cmd.Parameters.Add("@InputNumber", SqlDbType.SmallInt).Value = ipInfo["InputNumber1"];
                    cmd.Parameters.Add("@VideoInputDeviceID", SqlDbType.Int).Value = ipInfo["VideoInputDeviceID"];
                    cmd.Parameters.Add("@ComputerID", SqlDbType.Int).Value = ipInfo["ComputerID"];
                    cmd.Parameters.Add("@IPTypeID", SqlDbType.Int).Value = ipInfo["IPType"];
                    cmd.Parameters.Add("@IPAddress", SqlDbType.Char, 15).Value = ipInfo["IPAddress"];
                    cmd.Parameters.Add("@PortNumber", SqlDbType.Int).Value = ipInfo["PortNumber"];
                    cmd.Parameters.Add("@CameraName", SqlDbType.NVarChar, 64).Value = ipInfo["CameraName"];
                    cmd.Parameters.Add("@OriginalIPAddress", SqlDbType.Char, 15).Value = ipInfo["IPAddress"];
                    cmd.Parameters.Add("@OriginalCameraID", SqlDbType.Int).Value = ipInfo["CameraID"];
                    cmd.Parameters.Add("@EventPortNumber", SqlDbType.Int).Value = ipInfo["EventPortNumber"];
                    cmd.Parameters.Add("@UserName", SqlDbType.NVarChar, 30).Value = ipInfo["UserName"];
                    cmd.Parameters.Add("@Password", SqlDbType.NVarChar, 30).Value = ipInfo["Password"];
                    cmd.Parameters.Add("@Width", SqlDbType.Int).Value = ipInfo["Width"];
                    cmd.Parameters.Add("@Height", SqlDbType.Int).Value = ipInfo["Height"];
                    cmd.Parameters.Add("@FrameRate", SqlDbType.Int).Value = ipInfo["FrameRate"];
                    cmd.Parameters.Add("@Active", SqlDbType.Bit).Value = ipInfo["Active"];
                    cmd.Parameters.Add("@IPInputNumber", SqlDbType.Int).Value = ipInfo["InputNumber"];
                    cmd.Parameters.Add("@Quality", SqlDbType.SmallInt).Value = ipInfo["Quality"];
                    // @UserIP is this machine's address from NetworkUtility, not a value from the
                    // row.
                    cmd.Parameters.Add("@UserIP", SqlDbType.NVarChar, 50).Value = NetworkUtility.MyIPAddress;
                    cmd.Parameters.Add("@MotionDetectionDoneInCamera", SqlDbType.Bit).Value = ipInfo["MotionDetectionDoneInCamera"];
                    if (newSpOnServer)
                    {
                        cmd.Parameters.Add("@AnalyticDetectionDoneInCamera", SqlDbType.Bit).Value = ipInfo["AnalyticDetectionDoneInCamera"];
                    }

                    cmd.Parameters.Add("@CompressionTypeId", SqlDbType.Int).Value = ipInfo["CompressionTypeId"];
                    cmd.Parameters.Add("@RTSPTunneling", SqlDbType.Int).Value = ipInfo["RTSPTunneling"];
                    cmd.Parameters.Add("@StreamNumber", SqlDbType.Int).Value = ipInfo["StreamNumber"];
                    cmd.Parameters.Add("@CustomUrl", SqlDbType.NVarChar, 512).Value = ipInfo["CustomUrl"];

                    cmd.Parameters.Add("@RecordAudio", SqlDbType.Bit).Value = ipInfo["RecordAudio"];
                    cmd.Parameters.Add("@AudioPort", SqlDbType.Int).Value = ipInfo["AudioPort"];

                    if (newSpOnServer)
                    {
                        cmd.Parameters.Add("@MotionDetectionDoneOnServer", SqlDbType.Int).Value = ipInfo["MotionDetectionDoneOnServer"];
                    }

                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Finds the camera's settings row in two steps. sp_GetCameraSummaryForCamera maps
        /// Camera.CameraID to a camera name, then sp_GetCameraInputDetail looks up the input detail
        /// by that name. Returns null when no name is found or the second call yields no table or
        /// no rows, and uses only the first row of each result. The method is virtual, so a
        /// subclass can supply the row another way.
        /// </summary>
        protected virtual DataRow GetSettings()
        {
            var cameraName = string.Empty;

            using (clsMyConnection conn = new clsMyConnection(System.UseWindowsAuth))
            {
                conn.ServerIP = System.IPAddress;
                conn.UserName = System.Username;
                conn.Password = System.Password;

                using (SqlCommand cmd = conn.CreateSqlCommand())
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "sp_GetCameraSummaryForCamera";
                    cmd.CommandTimeout = 10;
                    cmd.Parameters.Add("@CameraID", SqlDbType.Int).Value = Camera.CameraID;

                    var set = conn.GetDataSet(cmd, true);

                    if (set != null && set.Tables.Count > 0)
                    {
                        // Takes the first row only; the break stops the loop after it.
                        foreach (DataRow row in set.Tables[0].Rows)
                        {
                            cameraName = Convert.ToString(row["CameraName"]);

                            break;
                        }
                    }
                }

                // A missing row and a null or empty name both end here, since DBNull converts to
                // an empty string.
                if (string.IsNullOrEmpty(cameraName))
                {
                    return null;
                }

                // The second command runs on the same connection object as the first.
                using (SqlCommand cmd = conn.CreateSqlCommand())
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "sp_GetCameraInputDetail";
                    cmd.CommandTimeout = 10;
                    cmd.Parameters.Add("@CameraPortName", SqlDbType.NVarChar, 60).Value = cameraName;

                    var set = conn.GetDataSet(cmd, true);

                    if (set != null && set.Tables.Count > 0)
                    {
                        return set.Tables[0].Rows.Cast<DataRow>().FirstOrDefault();
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Loads every IP camera and filters the result locally with a DataTable.Select expression.
        /// Because cameraId is an int, the filter is a plain numeric comparison such as "CameraId =
        /// 12". Returns the first match, or null when there is none or no table came back.
        /// </summary>
        protected DataRow GetIpInfo(int cameraId)
        {
            using (clsMyConnection conn = new clsMyConnection(System.UseWindowsAuth))
            {
                conn.ServerIP = System.IPAddress;
                conn.UserName = System.Username;
                conn.Password = System.Password;

                using (SqlCommand cmd = conn.CreateSqlCommand())
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "sp_GetIPCameras";
                    cmd.CommandTimeout = 10;

                    var set = conn.GetDataSet(cmd, true);

                    if (set != null && set.Tables.Count > 0)
                    {
                        return set.Tables[0].Select("CameraId = " + cameraId).FirstOrDefault();
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Pushes the mask and thresholds to the recorder. It connects with System's address, port
        /// and credentials, reads the hardware config for Camera.Number, changes the motion fields
        /// and writes it back. A missing RViewMotionMask, a failed connect or an absent config each
        /// return without error.
        /// </summary>
        void UpdateSystem(IMotionConfiguration pMotionConfig)
        {
            IMotionMask motionMask = pMotionConfig.MotionMasks.FirstOrDefault();
            RViewMotionMask rViewMotionMask = motionMask as RViewMotionMask;
            if (rViewMotionMask == null)
            {
                return;
            }

            using (RVConnection conn = new RVConnection())
            {
                if (!conn.Connect(System.IPAddress, System.Port, System.Username, System.Password))
                {
                    return;
                }

                var hwConfig = conn.GetHardwareConfig(Camera.Number);
                if (!hwConfig.HasValue)
                {
                    return;
                }

                // HWCONFIG comes through Nullable, so it is a value type: config is a copy, and
                // changes reach the device only through SetHardwareConfig.
                HWCONFIG config = hwConfig.Value;

                // Fields not set below keep the values just read from the device.
                config.dwMotionMask = MotionMaskToHWMotionMask(rViewMotionMask.MotionMask);
                config.wPercentArea = rViewMotionMask.Threshold;
                config.wPostSeconds = rViewMotionMask.PostAlarmSeconds;
                config.wPreSeconds = rViewMotionMask.PreAlarmSeconds;
                config.wRefCount = pMotionConfig.ReferenceCount;
                config.wSensitivity = rViewMotionMask.Sensitivity;

                conn.SetHardwareConfig(config);
            }
        }

        /// <summary>
        /// Packs the "0"/"1" mask string into 24 words, one row of cells per word, most significant
        /// bit first. Rows are 23 cells wide when the length divides by 23, otherwise 22. Example:
        /// a 44-character mask gives 44 % 23 = 21, so 22 cells per row and 44 / 22 = 2 rows. A "1"
        /// at index 23 is row 1, column 1, which sets bit 30 of maskArray[1] (0x40000000).
        /// </summary>
        static uint[] MotionMaskToHWMotionMask(string motionMask)
        {
            uint[] maskArray = new uint[24];
            var bitsPerArray = (motionMask.Length % 23 == 0 ? 23 : 22);
            // Integer division drops trailing characters that do not fill a whole row, and words
            // after the last row stay zero.
            var arrayCount = motionMask.Length/bitsPerArray;
            for (int i = 0; i < arrayCount; i++)
            {
                for (int j = 0; j < bitsPerArray; j++)
                {
                    int charIndex = i*bitsPerArray + j;
                    // Only the character "1" sets a bit; any other character leaves it clear.
                    bool hasMotionDetectionSet = (motionMask.Substring(charIndex, 1) == "1");
                    if (hasMotionDetectionSet)
                    {
                        // Shift binds more loosely than subtraction, so this is 1 << (31 - j). For
                        // j = 0 the result is int.MinValue, and the cast gives 0x80000000.
                        maskArray[i] |= (uint) (1 << 31 - j);
                    }
                }
            }
            return maskArray;
        }

        protected void SaveToDatabase(DataRow settings)
        {
            // Read once into a local, so every connection and version value below comes from this
            // same instance.
            DSSystem system = System;

            using (clsMyConnection conn = new clsMyConnection(system.UseWindowsAuth))
            {
                conn.ServerIP = system.IPAddress;
                conn.UserName = system.Username;
                conn.Password = system.Password;

                using (SqlCommand cmd = conn.CreateSqlCommand())
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "sp_Camera_update";
                    cmd.CommandTimeout = 10;
                    cmd.Parameters.Add("@CameraName", SqlDbType.NVarChar, 60).Value = settings["CameraName"];
                    cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 256).Value = settings["Description"];
                    cmd.Parameters.Add("@DisplayText", SqlDbType.NVarChar, 40).Value = settings["DisplayText"];
                    cmd.Parameters.Add("@VideoInputNumber", SqlDbType.SmallInt).Value = settings["VideoInputNumber"];
                    cmd.Parameters.Add("@TimeDisplayX", SqlDbType.Int).Value = settings["TimeDisplayX"];
                    cmd.Parameters.Add("@TimeDisplayY", SqlDbType.Int).Value = settings["TimeDisplayY"];
                    cmd.Parameters.Add("@TimeDisplayOn", SqlDbType.Bit).Value = settings["TimeDisplayOn"];
                    cmd.Parameters.Add("@DateDisplayX", SqlDbType.Int).Value = settings["DateDisplayX"];
                    cmd.Parameters.Add("@DateDisplayY", SqlDbType.Int).Value = settings["DateDisplayY"];
                    cmd.Parameters.Add("@DateDisplayOn", SqlDbType.Bit).Value = settings["DateDisplayOn"];
                    cmd.Parameters.Add("@TextDisplayX", SqlDbType.Int).Value = settings["TextDisplayX"];
                    cmd.Parameters.Add("@TextDisplayY", SqlDbType.Int).Value = settings["TextDisplayY"];
                    cmd.Parameters.Add("@TextDisplayOn", SqlDbType.Bit).Value = settings["TextDisplayOn"];
                    cmd.Parameters.Add("@ImageMask", SqlDbType.Char, 416).Value = settings["ImageMask"];
                    cmd.Parameters.Add("@MaxDiskStorageSpace", SqlDbType.Int).Value = settings["MaxDiskStorageSpace"];
                    cmd.Parameters.Add("@NormalImageSize", SqlDbType.Int).Value = settings["NormalImageSize"];
                    cmd.Parameters.Add("@AlarmImageSize", SqlDbType.Int).Value = settings["AlarmImageSize"];
                    cmd.Parameters.Add("@FastStorageRate", SqlDbType.Int).Value = settings["FastStorageRate"];
                    cmd.Parameters.Add("@MediumStorageRate", SqlDbType.Int).Value = settings["MediumStorageRate"];
                    cmd.Parameters.Add("@SlowStorageRate", SqlDbType.Int).Value = settings["SlowStorageRate"];
                    cmd.Parameters.Add("@MotionSensitivityChange", SqlDbType.SmallInt).Value = settings["MotionSensitivityChange"];
                    cmd.Parameters.Add("@MotionAreaChange", SqlDbType.SmallInt).Value = settings["MotionAreaChange"];
                    cmd.Parameters.Add("@RefCount", SqlDbType.SmallInt).Value = settings["RefCount"];
                    cmd.Parameters.Add("@RepeatMotionFramesToAlarm", SqlDbType.SmallInt).Value = settings["RepeatMotionFramesToAlarm"];
                    cmd.Parameters.Add("@CachedPreAlarmTime", SqlDbType.Int).Value = settings["CachedPreAlarmTime"];
                    cmd.Parameters.Add("@ArchiveAll", SqlDbType.Bit).Value = settings["ArchiveAll"];
                    cmd.Parameters.Add("@ArchiveAlarms", SqlDbType.Bit).Value = settings["ArchiveAlarms"];
                    cmd.Parameters.Add("@Active", SqlDbType.Bit).Value = settings["Active"];
                    cmd.Parameters.Add("@ChangedFlag", SqlDbType.Bit).Value = settings["ChangedFlag"];
                    cmd.Parameters.Add("@NormalFileRetensionDays", SqlDbType.Int).Value = settings["NormalFileRetensionDays"];
                    cmd.Parameters.Add("@AlarmFileRetensionDays", SqlDbType.Int).Value = settings["AlarmFileRetensionDays"];
                    cmd.Parameters.Add("@Hue", SqlDbType.SmallInt).Value = settings["Hue"];
                    cmd.Parameters.Add("@Saturation", SqlDbType.SmallInt).Value = settings["Saturation"];
                    cmd.Parameters.Add("@Brightness", SqlDbType.SmallInt).Value = settings["Brightness"];
                    cmd.Parameters.Add("@Contrast", SqlDbType.SmallInt).Value = settings["Contrast"];
                    cmd.Parameters.Add("@Sharpness", SqlDbType.SmallInt).Value = settings["Sharpness"];
                    cmd.Parameters.Add("@Compmono", SqlDbType.SmallInt).Value = settings["Compmono"];
                    cmd.Parameters.Add("@SyncMode", SqlDbType.SmallInt).Value = settings["SyncMode"];
                    cmd.Parameters.Add("@Gain", SqlDbType.SmallInt).Value = settings["Gain"];
                    cmd.Parameters.Add("@RestrictedView", SqlDbType.Bit).Value = settings["RestrictedView"];
                    cmd.Parameters.Add("@AreaId", SqlDbType.Int).Value = settings["AreaId"];
                    cmd.Parameters.Add("@PTZCamera", SqlDbType.Bit).Value = settings["PTZCamera"];
                    cmd.Parameters.Add("@CameraId", SqlDbType.Int).Value = settings["CameraId"];
                    cmd.Parameters.Add("@VideoDeviceInputId", SqlDbType.Int).Value = settings["VideoDeviceInputId"];
                    cmd.Parameters.Add("@LocationId", SqlDbType.Int).Value = settings["LocationId"];
                    cmd.Parameters.Add("@SetAsDefault", SqlDbType.Bit).Value = false;
                    cmd.Parameters.Add("@Disabled", SqlDbType.Bit).Value = settings["Disabled"];
                    cmd.Parameters.Add("@ContinuousScale", SqlDbType.Int).Value = settings["ContinuousScale"];
                    cmd.Parameters.Add("@PreMotion", SqlDbType.Int).Value = settings["PreMotion"];
                    cmd.Parameters.Add("@PostMotion", SqlDbType.Int).Value = settings["PostMotion"];
                    cmd.Parameters.Add("@RepeatMotionFramesForMotion", SqlDbType.SmallInt).Value = settings["RepeatMotionFramesForMotion"];
                    cmd.Parameters.Add("@RepeatNonMotionFramesForNonMotion", SqlDbType.SmallInt).Value = settings["RepeatNonMotionFramesForNonMotion"];
                    cmd.Parameters.Add("@RepeatNonMotionFramesToReset", SqlDbType.SmallInt).Value = settings["RepeatNonMotionFramesToReset"];
                    cmd.Parameters.Add("@PTZAddress", SqlDbType.SmallInt).Value = settings["PTZAddress"];
                    cmd.Parameters.Add("@PTZSerialInputId", SqlDbType.Int).Value = settings["PTZSerialInputDeviceId"];
                    cmd.Parameters.Add("@UserTCPIP", SqlDbType.NVarChar, 50).Value = NetworkUtility.MyIPAddress;
                    cmd.Parameters.Add("@UserX", SqlDbType.Int).Value = settings["UserX"];
                    cmd.Parameters.Add("@UserY", SqlDbType.Int).Value = settings["UserY"];
                    cmd.Parameters.Add("@UserXYON", SqlDbType.Bit).Value = settings["UserXYON"];
                    cmd.Parameters.Add("@Progressive", SqlDbType.Bit).Value = settings["ProgressiveScan"];
                    cmd.Parameters.Add("@ResolutionFast", SqlDbType.SmallInt).Value = settings["ResolutionHigh"];
                    cmd.Parameters.Add("@ResolutionMedium", SqlDbType.SmallInt).Value = settings["ResolutionMedium"];
                    cmd.Parameters.Add("@ResolutionLow", SqlDbType.SmallInt).Value = settings["ResolutionLow"];
                    cmd.Parameters.Add("@ImageQualityFast", SqlDbType.SmallInt).Value = settings["ImageQualityFast"];
                    cmd.Parameters.Add("@ImageQualityMedium", SqlDbType.SmallInt).Value = settings["ImageQualityMedium"];
                    cmd.Parameters.Add("@ImageQualitySlow", SqlDbType.SmallInt).Value = settings["ImageQualitySlow"];
                    if (system.DatabaseVersionCheck("7.3.0.0"))
                    {
                        cmd.Parameters.Add("@AnalyticFramesToAlarm", SqlDbType.SmallInt).Value = settings["AnalyticFramesToAlarm"];
                        cmd.Parameters.Add("@NonAnalyticFramesToReset", SqlDbType.SmallInt).Value = settings["NonAnalyticFramesToReset"];
                        cmd.Parameters.Add("@AnalyticFramesForAnalytics", SqlDbType.SmallInt).Value = settings["AnalyticFramesForAnalytics"];
                        cmd.Parameters.Add("@PreAnalytics", SqlDbType.SmallInt).Value = settings["PreAnalytics"];
                        cmd.Parameters.Add("@PostAnalytics", SqlDbType.SmallInt).Value = settings["PostAnalytics"];
                        cmd.Parameters.Add("@NonAnalyticFramesToNonAnalytics", SqlDbType.SmallInt).Value = settings["NonAnalyticFramesToNonAnalytics"];
                    }
                    cmd.Parameters.Add("@RETURN_VALUE", SqlDbType.Int, 4).Direction = ParameterDirection.Output;

                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
