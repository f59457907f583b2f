/*
 * Runs queries against the SQL Server of a given DSSystem and returns the results as lists of ids
 * or as DataTables. Every public query method goes through ConnectSystem, which disposes any
 * earlier connection wrapper and stores a new one in _con. The method then runs its query on the
 * returned SqlCommand and calls DisconnectSystem to dispose that wrapper. Most DataTable queries
 * use one of two GetSqlDataTable overloads: one takes SQL text with an optional fallback text, the
 * other a delegate that receives the open SqlConnection. Because each call replaces and disposes
 * the one shared _con, the Instance singleton assumes calls on it never overlap.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Dranetia.DSReports.BasicTypes;
using dalteVia;

namespace Dranetia.DSReports.Data
{
    internal class DBHelper
    {
        #region Public Methods

        /// <summary>
        /// Retrieves a list of cameras registered with the given system
        /// </summary>
        /// <param name="sys"></param>
        /// <returns></returns>
        public List<int> GetCameraInputs(DSSystem sys)
        {
            // Ids are added in the order the server returns them. The using blocks dispose the
            // reader and then the command before the wrapper is released below.
            List<int> list = new List<int>();

            using (SqlCommand command = ConnectSystem(sys))
            {
                // A row is left out only when Disabled is nonzero and CameraTypeID is 3. For
                // example, Disabled 1 with type 2 is still listed, and DISTINCT keeps each id
                // once.
                command.CommandText = "SELECT DISTINCT CameraId FROM CameraAssignment WHERE Disabled = 0 OR CameraTypeID <> 3";
                command.CommandType = CommandType.Text;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(Convert.ToInt32(reader["CameraId"]));
                    }
                }
            }

            // Disposing the command does not release _con, so this call is needed. If the query
            // throws, this line is skipped and the next ConnectSystem disposes the leftover
            // wrapper instead.
            DisconnectSystem();

            return list;
        }

        /// <summary>
        /// Retrieves a list of zones registered with the given system
        /// </summary>
        /// <param name="sys"></param>
        /// <returns></returns>
        public List<int> GetZoneIds(DSSystem sys)
        {
            List<int> list = new List<int>();

            using (SqlCommand command = ConnectSystem(sys))
            {
                // There is no DISTINCT or filter here, so every ZoneAssignment row contributes its
                // ZoneId.
                command.CommandText = "SELECT ZoneId FROM ZoneAssignment";
                command.CommandType = CommandType.Text;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(Convert.ToInt32(reader["ZoneId"]));
                    }
                }
            }

            DisconnectSystem();

            return list;
        }

        /// <summary>
        /// Retrieves the IDs of the storage locations for the given DMS
        /// </summary>
        /// <param name="sys"></param>
        /// <param name="compId"></param>
        /// <returns></returns>
        public List<int> GetStorageLocationIdsByComputerId(DSSystem sys, int compId)
        {
            List<int> list = new List<int>();

            using (SqlCommand command = ConnectSystem(sys))
            {
                // compId is inserted into the SQL text as a bare number.
                command.CommandText = string.Format("SELECT StorageLocationId FROM storagelocations WHERE ComputerId = {0}", compId);
                command.CommandType = CommandType.Text;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(Convert.ToInt32(reader["StorageLocationId"]));
                    }
                }
            }

            DisconnectSystem();

            return list;
        }

        /// <summary>
        /// Retrieves the IDs of the COM ports on a particular DMS
        /// </summary>
        /// <param name="sys"></param>
        /// <param name="dmsid"></param>
        /// <returns></returns>
        public List<int> GetCOMIds(DSSystem sys, Guid dmsid)
        {
            List<int> list = new List<int>();

            using (SqlCommand command = ConnectSystem(sys))
            {
                // The Guid is written in its default hyphenated form inside quotes, and DISTINCT
                // keeps each SerialId once.
                command.CommandText = string.Format("SELECT DISTINCT SerialId FROM serialinputdevice WHERE DMSID = '{0}'", dmsid.ToString());
                command.CommandType = CommandType.Text;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(Convert.ToInt32(reader["SerialId"]));
                    }
                }
            }

            DisconnectSystem();

            return list;
        }

        /// <summary>
        /// Retrieves the IDs of the Video Input Devices on a particular DMS
        /// </summary>
        /// <param name="sys"></param>
        /// <param name="compId"></param>
        /// <returns></returns>
        public List<int> GetInputDeviceIds(DSSystem sys, int compId)
        {
            List<int> list = new List<int>();

            using (SqlCommand command = ConnectSystem(sys))
            {
                // Unlike in GetStorageLocationIdsByComputerId, compId is quoted here, so the
                // server compares ComputerId with a text literal.
                command.CommandText = string.Format("SELECT DISTINCT VideoInputDeviceId FROM videoinputdevice WHERE ComputerId = '{0}'", compId);
                command.CommandType = CommandType.Text;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(Convert.ToInt32(reader["VideoInputDeviceId"]));
                    }
                }
            }

            DisconnectSystem();

            return list;
        }

        /// <summary>
        /// The query runs through an adapter rather than SQL text. The delegate binds
        /// ActivityAdapter to the connection that GetSqlDataTable opened, then fetches rows for the
        /// QueryInfo time range and the given type, data and filter values. If that connection is
        /// not open, the delegate never runs and an empty table is returned.
        /// </summary>
        public DataTable GetActivities(QueryInfo queryInfo, int queryType, string queryData, string queryData2, int queryFilter)
        {           
            ActivityByDate activityByDate = new ActivityByDate();

            Func<SqlConnection, DataTable> dataFunc = delegate(SqlConnection connection)
            {
                activityByDate.ActivityAdapter.Connection = connection;
                // StartTime and EndTime from queryInfo bound the activities. The remaining
                // arguments reach the adapter untouched.
                return activityByDate.ActivityAdapter.GetData(queryInfo.StartTime, queryInfo.EndTime, queryType, queryData, queryData2, queryFilter);
            };

            return GetSqlDataTable(queryInfo.DsSystem, dataFunc);
        }

        /// <summary>
        /// Same flow as GetActivities, but through ActivityAdapterV2 with the same arguments.
        /// </summary>
        public DataTable GetActivitiesV2(QueryInfo queryInfo, int queryType, string queryData, string queryData2, int queryFilter)
        {
            ActivityByDate activityByDate = new ActivityByDate();

            Func<SqlConnection, DataTable> dataFunc = delegate(SqlConnection connection)
            {
                activityByDate.ActivityAdapterV2.Connection = connection;
                return activityByDate.ActivityAdapterV2.GetData(queryInfo.StartTime, queryInfo.EndTime, queryType, queryData, queryData2, queryFilter);
            };

            return GetSqlDataTable(queryInfo.DsSystem, dataFunc);
        }

        #region Cameras

        public DataTable GetCameraGeneralInformation(DSSystem sys, int camNumber)
        {
            // The inner joins to VideoInputDevice, Computer and VideoInputDeviceType mean that a
            // camera lacking a matching row in any of them yields an empty table.
            // VideoInputDeviceType adds no column to the output, only this filtering. camNumber is
            // inserted as a number, so only rows for that one CameraId can come back.
            return GetSqlDataTable(sys, 
                string.Format("SELECT " +

                    // Begin columns

                "IPCameras.IPAddress, " +
                "CA.CameraId, CA.CameraName, CA.Description, CA.DisplayText, CA.VideoDeviceInputId, CA.VideoInputNumber, " +
                "CA.DMSID, CA.Disabled, " +
                "CA.NormalImageSize, CA.RestrictedView, CA.FastStorageRate, CA.MediumStorageRate, CA.SlowStorageRate, " +
                "CA.CachedPreAlarmTime, CA.Active, CA.Hue, CA.Saturation, CA.Brightness, CA.Contrast, CA.Sharpness, " +
                "CA.Compmono, CA.PTZCamera, CA.LastUpdated, CA.UpdatedBy, CA.CameraType, CA.CameraTypeId, " +
                "Computer.VideoServerPort " +

                    // End columns.

                "FROM CameraAssignment AS CA " +

                    // A DMS can have different types of video input devices, so to get the
                    // correct spot on the DMS the device type needs to be taken into consideration.

                "INNER JOIN VideoInputDevice ON CA.VideoDeviceInputId = VideoInputDevice.VideoInputDeviceId " +
                "INNER JOIN Computer ON VideoInputDevice.ComputerId = Computer.ComputerId " +

                    // Left outer join because not all cameras are IP cameras and do not exist in the IP Camera table.

                "LEFT OUTER JOIN IPCameras ON CA.CameraId = IPCameras.CameraID " +
                "INNER JOIN VideoInputDeviceType ON VideoInputDevice.VideoInputDeviceTypeId = VideoInputDeviceType.VideoInputDeviceTypeId " +
                "WHERE ( CA.CameraId = {0} )", camNumber));
        }

        public DataTable GetCameraMotionInformation(DSSystem sys, int camNumber)
        {
            // Reads the motion settings from the same CameraAssignment row that the general query
            // uses.
            return GetSqlDataTable(sys,
                string.Format("SELECT MotionSensitivityChange, MotionAreaChange, ContinuousScale, RefCount, " +
                "RepeatMotionFramesToAlarm, RepeatNonMotionFramesToReset, RepeatMotionFramesForMotion, " +
                "RepeatNonMotionFramesForNonMotion, ImageMask, PreMotion, PostMotion " +
                "FROM cameraassignment WHERE CameraId = {0}", camNumber));
        }

        public DataTable GetCameraContinuousSchedule(DSSystem sys, int camNumber)
        {
            // A camera can have several schedule rows, each giving the rules for the range from
            // StartMinuteOfWeek to EndMinuteOfWeek.
            return GetSqlDataTable(sys,
                string.Format("SELECT ContinuousRules, StartMinuteOfWeek, EndMinuteOfWeek " +
                "FROM CameraContinuousStorageSchedule WHERE CameraId = {0}", camNumber));
        }

        public DataTable GetCameraMotionSchedule(DSSystem sys, int camNumber)
        {
            // Same row shape as the continuous schedule, read from the motion storage schedule
            // table.
            return GetSqlDataTable(sys,
                string.Format("SELECT MotionRules, StartMinuteOfWeek, EndMinuteOfWeek " +
                "FROM CameraMotionStorageSchedule WHERE CameraId = {0}", camNumber));
        }

        #endregion

        #region Zones
        public DataTable GetZoneSchedule(DSSystem sys, int zoneId)
        {
            // Zone schedules follow the same per-range row shape as the camera schedules, keyed by
            // ZoneId.
            return GetSqlDataTable(sys,
                string.Format("SELECT StorageRules, StartMinuteOfWeek, EndMinuteOfWeek " +
                "FROM ZoneAlarmSchedule WHERE ZoneId = {0}", zoneId));
        }

        public DataTable GetZoneInformation(DSSystem sys, int zoneId)
        {
            return GetSqlDataTable(sys,
                string.Format("SELECT ZoneName, Description, PreAlarmTime, PostAlarmTime, ReAlarmTime, Audible, Priority, " +
                "ReportAlarm, ReportRestoration, Active, ZoneTypeId, AutoDial, LocationId, LastUpdated, UpdatedBy " +
                "FROM ZoneAssignment WHERE ZoneId = {0}", zoneId));
        }

        public DataTable GetZoneRecordedCameras(DSSystem sys, int zoneId)
        {
            // The comma join acts as an inner join on CameraId, so a zone camera missing from
            // cameraassignment is dropped. DISTINCT collapses repeated rows.
            return GetSqlDataTable(sys,
                string.Format("SELECT DISTINCT ca.CameraName, ca.DisplayText, zca.CameraId, zca.LastUpdated, zca.UpdatedBy " +
                "FROM zonecameraassignment zca, cameraassignment ca " +
                "WHERE ca.CameraId = zca.CameraId AND zca.ZoneId = {0}", zoneId));
        }

        public DataTable GetZoneMotionCameras(DSSystem sys, int zoneId)
        {
            // Same pattern as GetZoneRecordedCameras, over the video motion configuration table.
            return GetSqlDataTable(sys,
                string.Format("SELECT DISTINCT ca.CameraName, ca.DisplayText, zvmc.CameraId, zvmc.LastUpdated, zvmc.UpdatedBy " +
                "FROM zonevideomotionconfig zvmc, cameraassignment ca " +
                "WHERE ca.CameraId = zvmc.CameraId AND zvmc.ZoneId = {0}", zoneId));
        }

        public DataTable GetZoneVideoLossCameras(DSSystem sys, int zoneId)
        {
            // Same pattern as GetZoneRecordedCameras, over the video loss configuration table.
            return GetSqlDataTable(sys,
                string.Format("SELECT DISTINCT ca.CameraName, ca.DisplayText, zvlc.CameraId, zvlc.LastUpdated, zvlc.UpdatedBy " +
                "FROM zonevideolossconfig zvlc, cameraassignment ca " +
                "WHERE ca.CameraId = zvlc.CameraId AND zvlc.ZoneId = {0}", zoneId));
        }

        public DataTable GetZoneDigitalInputs(DSSystem sys, int zoneId)
        {
            // LastUpdated and UpdatedBy come from ZoneAssignment, so every row of one zone carries
            // the zone's values rather than the input point's. rtrim removes trailing spaces from
            // the text columns.
            return GetSqlDataTable(sys,
                string.Format(@"
SELECT		rtrim(ZoneName) as ZoneName, rtrim(ComputerName) as ComputerName, DigitalInputDeviceNumber,
			DigitalInputPointNumber, rtrim(DigitalInputPointName) as DigitalInputName, NormallyOpen, dip.DigitalInputPointId,
			za.LastUpdated, rtrim(za.UpdatedBy) as UpdatedBy
FROM		ZoneDigitalConfig zdc, ZoneAssignment za,
			DigitalInputPoint dip, DigitalInputDevice did, Computer co
WHERE		zdc.ZoneId = za.ZoneId AND zdc.ZoneId = {0}
AND			zdc.DigitalInputPointId = dip.DigitalInputPointId
AND			dip.DigitalInputDeviceId = did.DigitalDeviceId
AND			did.ComputerId = co.ComputerId
ORDER BY	ZoneName, ComputerName, DigitalInputDeviceNumber, DigitalInputPointNumber", zoneId));
        }

        public DataTable GetZoneSerialInputs(DSSystem sys, int zoneId)
        {
            // As with digital inputs, the update details are the zone's. Rows are ordered by zone,
            // then computer, then COM port name.
            return GetSqlDataTable(sys,
                string.Format(@"
SELECT		rtrim(ZoneName) as ZoneName, rtrim(SerialString) as SerialString, rtrim(ComputerName) as ComputerName, 
			rtrim(ComPortName) as ComPortName, zsc.SerialId, za.LastUpdated, rtrim(za.UpdatedBy) as UpdatedBy
FROM		ZoneSerialConfig zsc, ZoneAssignment za, SerialInputDevice sid, ComPort cp, Computer co
WHERE		zsc.ZoneId = za.ZoneId AND zsc.ZoneId = {0}
AND			zsc.SerialId = sid.SerialId
AND			sid.ComPortId = cp.ComPortId
AND			cp.ComputerId = co.ComputerId
ORDER BY	ZoneName, ComputerName, ComPortName", zoneId));
        }
        #endregion

        #region VAU

        public DataTable GetComputerIds(DSSystem sys, Guid dmsid)
        {
            // DISTINCT returns each computer of the DMS once.
            return GetSqlDataTable(sys, string.Format("SELECT DISTINCT ComputerId FROM computer WHERE DMSID = '{0}'", dmsid.ToString()));
        }

        public DataTable GetSystemDMSId(DSSystem sys)
        {
            // A row matches only when the stored IpAddress text equals sys.IPAddress.ToString()
            // exactly. Several rows come back if several computers share that address.
            return GetSqlDataTable(sys, string.Format("SELECT DMSID FROM computer WHERE IpAddress = '{0}'", sys.IPAddress.ToString()));
        }

        public DataTable GetVAUConfiguration(DSSystem sys, int compId)
        {
            DataTable table = null;

            string primaryCommandText = string.Format("SELECT ComputerName, IPAddress, PrealarmMB, VideoServerPort, LastUpdated, UpdatedBy, AnalogLicense, MacAddress " +
                                                      "FROM computer WHERE ComputerId = {0}", compId);

            // Try again if possible
            string secondaryCommandText = string.Format("SELECT ComputerName, IPAddress, PrealarmMB, VideoServerPort, LastUpdated, UpdatedBy, AnalogLicense " +
                                                        "FROM computer WHERE ComputerId = {0}", compId);

            // If the first query fails for any reason, the same query without MacAddress is run.
            // Callers must therefore allow the MacAddress column to be absent from the returned
            // table.
            table = GetSqlDataTable(sys, primaryCommandText, secondaryCommandText);

            return table;
        }

        public DataTable GetStorageLocationInfo(DSSystem sys, int locId)
        {
            return GetSqlDataTable(sys, string.Format("SELECT StorageType, Drive, MinFreeMB, TotalMB, UnusedMB, Available, ReservedForStorage, LastUpdated, UpdatedBy " +
                                                      "FROM storagelocations WHERE StorageLocationId = {0}", locId));
        }

        public DataTable GetCOMPortInformation(DSSystem sys, int serId)
        {
            // SELECT * returns every column of the table, and EmptyCOMPort.GetInfo reads the
            // columns it needs by name.
            return GetSqlDataTable(sys, string.Format("SELECT * FROM serialinputdevice WHERE SerialId = {0}", serId));
        }

        public DataTable ExecuteWinAuthLogin(DSSystem sys)
        {
            DataTable table = new DataTable();

            using (SqlCommand command = ConnectSystem(sys))
            {
                using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                {
                    // Only the stored procedure call is guarded. A failure inside ConnectSystem
                    // still propagates to the caller.
                    try
                    {
                        command.CommandText = "sp_WindowsAuthLogin";
                        command.CommandType = CommandType.StoredProcedure;

                        // Fill creates the table's columns from whatever the stored procedure
                        // returns.
                        adapter.Fill(table);
                    }
                    catch (Exception)
                    {
                        // In the event of a failure, this stored procedure
                        // returns nothing anyway. Error checking at a higher
                        // level will be able to tell that something went wrong.
                    }
                }
            }

            // This runs even after a swallowed failure, so the wrapper is released either way.
            DisconnectSystem();

            return table;
        }

        public DataTable GetVideoInputDevice(DSSystem sys, int vidId)
        {
            // The join to videoinputdevicetype adds the device type's DeviceName. A device whose
            // type id has no match yields no row.
            return GetSqlDataTable(sys, string.Format(@"SELECT vid.VideoInputDeviceNumber, vid.VideoInputDeviceTypeId, typ.DeviceName, vid.MaxVideoInputs, vid.VideoStandard, vid.VideoType, vid.FramesPerSecond, vid.OSDBackGround, vid.DefaultOutputAlarmState, vid.XPressSerialNum, vid.FrameServerSerialNum, vid.FrameServerVersion, vid.ReservedAlarmFrames, vid.AlarmFramesPerCamera, vid.RelayConfig, vid.RelayInterval, vid.UsedForCapture, vid.ChangedFlag, vid.LastUpdated, vid.UpdatedBy, vid.BoardMiscData1 FROM videoinputdevice vid, videoinputdevicetype typ WHERE VideoInputDeviceId = {0} AND vid.VideoInputDeviceTypeId = typ.VideoInputDeviceTypeId", vidId));
        }
        #endregion

        #region Audio

        public DataTable GetAudioChannels(DSSystem sys)
        {
            // Returns every audio channel, with no filter.
            return GetSqlDataTable(sys, "SELECT * FROM audiochannels");
        }

        public DataTable GetCamAssociatedAudio(DSSystem sys, int camNum)
        {
            // Channels are matched to the camera through cameraaudioassociation on ChannelNumber.
            return GetSqlDataTable(sys, string.Format("SELECT ac.ChannelNumber, ac.VideoInputDeviceId, ac.ChannelName, ac.Active FROM cameraaudioassociation caa, audiochannels ac WHERE caa.CameraId = {0} AND ac.ChannelNumber = caa.ChannelNumber", camNum));
        }

        #endregion

        #region Camera Reports

        public DataTable GetCamFrameInformation(DSSystem sys, int startDate, int endDate, int startTime, int endTime, int camNumber)
        {
            // The placeholders are numbered out of argument order: {0} startDate, {1} endDate, {2}
            // startTime, {3} endTime, {4} camNumber. Both bounds are exclusive. FileDate is
            // compared first, and BeginTime only on a boundary date: with startDate 20 and
            // startTime 100, FileDate 21 counts at any time, while FileDate 20 counts only if
            // BeginTime exceeds 100. VideoSize is summed as float and divided by 1024 twice, so
            // 3145728 gives 3.0 in FileSizeMB, with one row per camera and FileDate.
            return GetSqlDataTable(sys, string.Format(@"Select CameraAssignment.DisplayText CameraName,
		Totals.CameraId,
		DatePart(dw, dbo.f_getDateTime(FileDate, 0)) As DayOfWeek,
		FileSizeMB,
		Totals.SumMotionImages,
		Totals.SumAlarmImages,
		Totals.SumFileImages
	
	From 	CameraAssignment, 
		(	Select	CameraId,
				FileDate,
				(sum(cast(VideoSize as float))/1024)/1024 FileSizeMB,
				sum(MotionCount) SumMotionImages,
				sum(AlarmCount) SumAlarmImages, 
				sum(ImageCount) SumFileImages
			From	VideoArchive2, VideoFile
			Where	VideoArchive2.VideoFileId = VideoFile.VideoFileId
            And ( CameraId = {4} )
			And	(
					(
						VideoFile.FileDate > {0} Or
						(
							VideoFile.FileDate = {0} And
							VideoArchive2.BeginTime > {2}
						)
					 )
					And
					(
						VideoFile.FileDate < {1} Or
						(
							VideoFile.FileDate = {1} And
							VideoArchive2.BeginTime < {3}
						)
					 )
								
				)
			Group By CameraId, FileDate
		) As Totals
	
	Where	CameraAssignment.CameraId = Totals.CameraId
	Order By CameraName, DayOfWeek", startDate, endDate, startTime, endTime, 
                                      camNumber));
        }
        #endregion

        #endregion

        #region Private Methods

        /// <summary>
        /// Executes a given SQL command and returns a populated data table.
        /// </summary>
        /// <param name="sys"></param>
        /// <param name="sqlText"></param>
        /// <returns></returns>
        private DataTable GetSqlDataTable(DSSystem sys, string sqlText, params string[] altSqlText)
        {
            DataTable table = new DataTable();

            using (SqlCommand command = ConnectSystem(sys))
            {
                using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                {
                    // Errors from ConnectSystem fall outside this try and propagate. Only the
                    // query and Fill are guarded.
                    try
                    {
                        command.CommandText = sqlText;
                        command.CommandType = CommandType.Text;

                        // Fill adds the returned columns and rows. On success the fallback branch
                        // is not entered.
                        adapter.Fill(table);
                    }
                    catch (Exception)
                    {
                        // Try again, maybe?

                        if (altSqlText.Length > 0 && !string.IsNullOrEmpty(altSqlText[0]))
                        {
                            // Only the first alternate text is tried, and only after the first
                            // Fill throws. An exception from this second Fill propagates. With no
                            // alternate, the error is swallowed and the table is returned as it
                            // stands.
                            command.CommandText = altSqlText[0];
                            command.CommandType = CommandType.Text;

                            adapter.Fill(table);
                        }
                    }
                }
            }

            // This is reached after success or after a swallowed failure. If the fallback Fill
            // throws, this line is skipped and the next ConnectSystem disposes _con.
            DisconnectSystem();

            return table;
        }

        /// <summary>
        /// Instead of passing in a SQL string, we pass in a function that will execute
        /// the query stuff we're trying to accomplish.
        /// </summary>
        /// <param name="sys"></param>
        /// <param name="method"></param>
        /// <returns></returns>
        private DataTable GetSqlDataTable(DSSystem sys, Func<SqlConnection, DataTable> method)
        {
            DataTable table = new DataTable();

            using (SqlCommand command = ConnectSystem(sys))
            {
                // If the connection is not open, the delegate is skipped and the new empty table
                // is returned.
                if (command.Connection.State == ConnectionState.Open)
                {
                    table = method(command.Connection);
                }
            }

            DisconnectSystem();

            return table;
        }

        private SqlCommand ConnectSystem(DSSystem sys)
        {
            // Disposing first releases any wrapper a previous call left behind, since _con holds
            // only one at a time.
            if (_con != null)
                DisconnectSystem();

            SqlCommand command = null;

            // With UseWinAuth the wrapper is built without credentials. Otherwise the system's
            // Username and Password are set on it.
            if (sys.UseWinAuth == true)
                _con = new clsMyConnection(true);
            else
            {
                _con = new clsMyConnection(false);
                _con.UserName = sys.Username;
                _con.Password = sys.Password;
            }

            // The server address is the text form of sys.IPAddress.
            _con.ServerIP = sys.IPAddress.ToString();

            try
            {
                // Every caller runs its query on the returned command and disposes it. A
                // SqlException is rethrown unchanged, keeping its stack trace.
                command = _con.CreateSqlCommand();
            }
            catch (SqlException)
            {
                // Rethrow.

                throw;
            }

            return command;
        }

        private void DisconnectSystem()
        {
            // Setting _con to null makes a second call do nothing and lets ConnectSystem skip
            // disposal next time.
            if (_con != null)
            {
                _con.Dispose();
                _con = null;
            }
        }
        #endregion

        #region Prop/Var

        /// <summary>
        /// Holds the one connection wrapper for the call in progress. ConnectSystem replaces it and
        /// DisconnectSystem clears it.
        /// </summary>
        private clsMyConnection _con;

        static DBHelper _dbHelper;

        /// <summary>
        /// Creates the one instance on first access and returns it afterwards. The private
        /// constructor leaves this as the only way to get a DBHelper.
        /// </summary>
        public static DBHelper Instance
        {
            get
            {
                if (_dbHelper == null)
                    _dbHelper = new DBHelper();

                return _dbHelper;
            }
        }

        private DBHelper()
        {
        }
        #endregion
    }
}
