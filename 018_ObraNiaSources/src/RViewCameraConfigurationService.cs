/*
 * Reads and writes one camera's image and motion settings on a connected system, using stored
 * procedures on its database and a direct connection to the system itself. Read fetches the
 * camera's settings row with GetSettings and, for IP cameras, its IP row with GetIpInfo, then maps
 * selected columns into an RViewCameraConfiguration. Save fetches the same rows again and
 * overwrites a few columns with the caller's values. It writes the rows back through
 * SaveToDatabase and SaveIpInfoToDatabase, then pushes four image values live with UpdateDSSystem.
 * Every helper opens its own database connection from the credentials on System, so the only
 * shared state is the System and Camera properties.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

using Integral.Common.Net;
using Integral.Rview;

namespace ObraNia.Sources
{
	/// <summary>
	/// Integral specific implementation of the <see cref="ICameraConfigurationService"/>
	/// </summary>
	internal class RViewCameraConfigurationService : ICameraConfigurationService
	{
		#region Constructors 

		/// <summary>
		/// Either argument may be null; Read and Save check both and return null or false instead
		/// of throwing.
		/// </summary>
		public RViewCameraConfigurationService(DSSystem system, RViewCamera camera)
		{
			this.System = system;
			this.Camera = camera;
		}
		#endregion Constructors 

		#region Properties 

		/// <summary>
		/// Both properties are read again on every Read and Save, so replacing them after
		/// construction affects the next call.
		/// </summary>
		public DSSystem System { get; set; } 
		public RViewCamera Camera { get; set; } 
		#endregion Properties 

		#region ICameraConfigurationService Members 

		/// <summary>
		/// Returns null when System or Camera is missing, the system is not connected, no settings
		/// row is found, or fetching the settings row raised a SqlException. The IP-related fields
		/// are set only for IP cameras whose IP row is found; otherwise this method leaves them
		/// unset.
		/// </summary>
		public ICameraConfiguration Read()
		{
			if (this.System == null || this.Camera == null) return null;
			if (!this.System.IsConnected) return null;

			DataRow settings = null;
            DataRow ipinfo = null;

			// A SqlException is swallowed here. If GetSettings throws, settings stays null and
			// Read returns null. If only GetIpInfo throws, the settings row is kept and a
			// configuration without IP fields is returned.
			try
			{
				settings = GetSettings(this.Camera.CameraID);

                if (this.Camera.IsIpCamera && settings != null)
				{
					// The IP row is matched on the CameraId column of the settings row just
					// fetched.
					ipinfo = GetIpInfo(Convert.ToInt32(settings["CameraId"]));
				}
			}
			catch (SqlException)
			{
			}

			if (settings == null) return null;

			// Convert.ToUInt16 and Convert.ToBoolean throw on DBNull or out-of-range values, and
			// the catch above does not cover these conversions, so such exceptions reach the
			// caller.
			RViewCameraConfiguration config = new RViewCameraConfiguration
				{
					Brightness = Convert.ToUInt16(settings["Brightness"]),
					Contrast = Convert.ToUInt16(settings["Contrast"]),
					Hue = Convert.ToUInt16(settings["Hue"]),
					Saturation = Convert.ToUInt16(settings["Saturation"]),
					Sharpness = Convert.ToUInt16(settings["Sharpness"]),
					PtzEnabled = Convert.ToBoolean(settings["PTZCamera"]),
				};

			if (this.Camera.IsIpCamera && ipinfo != null)
			{
				config.CompressionType = Convert.ToUInt16(ipinfo["CompressionTypeId"]);
				config.InCameraMotion = Convert.ToBoolean(ipinfo["MotionDetectionDoneInCamera"]);
				config.RecordAudio = Convert.ToBoolean(ipinfo["RecordAudio"]);

				// Backwards compatibility
				if (ipinfo.Table.Columns.Contains("MotionDetectionDoneOnServer"))
				{
					// Newer schemas store server-side motion detection as its own column, and it
					// is read directly when present.
					config.OnServerMotion = Convert.ToBoolean(ipinfo["MotionDetectionDoneOnServer"]);
				}
				else
				{
					// Without that column, server motion is taken as the opposite of in-camera
					// motion. For example, MotionDetectionDoneInCamera = true gives OnServerMotion
					// = false.
					config.OnServerMotion = !Convert.ToBoolean(ipinfo["MotionDetectionDoneInCamera"]);
				}
			}

			return config;
		}

		/// <summary>
		/// Save the passed configuration to the integral database and update the RV system.
		/// </summary>
		/// <param name="pConfiguration"></param>
		public bool Save(ICameraConfiguration pConfiguration)
		{
			// These guards return false before any database call is made.
			if (pConfiguration == null) return false;
			if (this.System == null || this.Camera == null) return false;
			if (!this.System.IsConnected) return false;

			try
			{
				// The full current row is loaded so that sp_Camera_update, which takes every
				// column, gets the stored values back for everything not overwritten below. If the
				// camera has no row, false is returned.
				DataRow settings = GetSettings(this.Camera.CameraID);
				if (settings == null) return false;

				// Only these four values are copied from the configuration. Sharpness and
				// PtzEnabled keep their stored values.
				settings["Brightness"] = pConfiguration.Brightness;
				settings["Contrast"] = pConfiguration.Contrast;
				settings["Saturation"] = pConfiguration.Saturation;
				settings["Hue"] = pConfiguration.Hue;
	
				// Rview only supports those setting at the moment...
				
				SaveToDatabase(settings);

				// For IP cameras the IP row is fetched again, and only the motion flags are
				// changed. CompressionType and RecordAudio from the configuration are not written.
				if (Camera.IsIpCamera)
				{
					DataRow ipinfo = GetIpInfo(Convert.ToInt32(settings["CameraId"]));
					if (ipinfo != null)
					{
						ipinfo["MotionDetectionDoneInCamera"] = pConfiguration.InCameraMotion;
						// The server-motion flag is written only when the column exists, the same
						// condition Read uses.
						if (ipinfo.Table.Columns.Contains("MotionDetectionDoneOnServer"))
						{
							ipinfo["MotionDetectionDoneOnServer"] = pConfiguration.OnServerMotion;
						}
						
						SaveIpInfoToDatabase(ipinfo);
					}
				}

				// The live update runs only after both database writes succeed. If it cannot
				// connect, it returns quietly and Save still reports true.
				UpdateDSSystem(pConfiguration);

				return true;
			}
			catch (SqlException)
			{
				// Only SqlException maps to false, and by then the camera row may already be saved
				// if the IP step failed. Other exceptions, such as failed conversions, propagate.
				return false;
			}
		}
		#endregion ICameraConfigurationService Members 

		#region Protected Methods 

		/// <summary>
		/// Saves IP info to the Database
		/// </summary>
		/// <param name="ipInfo"></param>
		private void SaveIpInfoToDatabase(DataRow ipInfo)
		{
			// A new connection is built from System's address, credentials and authentication
			// mode. It is disposed when this call ends.
			using (dalteVia.clsMyConnection myConn = new dalteVia.clsMyConnection(this.System.UseWindowsAuth))
			{
				myConn.ServerIP = this.System.IPAddress;
				myConn.UserName = this.System.Username;
				myConn.Password = this.System.Password;

				using (SqlCommand command = myConn.CreateSqlCommand())
				{
					// The result decides whether @AnalyticDetectionDoneInCamera and
					// @MotionDetectionDoneOnServer are added. This keeps the parameter list in
					// step with the stored procedure on each database version.
					bool dbIsMinVer730 = this.System.DatabaseVersionCheck("7.3.0.0");

					command.CommandType = CommandType.StoredProcedure;
					command.CommandText = "sp_UpdateIPCamera";
					command.CommandTimeout = 10;

					// Parameter and column names differ in places: @InputNumber takes column
					// InputNumber1, while @IPInputNumber below takes InputNumber.
					command.Parameters.Add("@InputNumber", SqlDbType.SmallInt).Value = ipInfo["InputNumber1"];
					command.Parameters.Add("@VideoInputDeviceID", SqlDbType.Int).Value = ipInfo["VideoInputDeviceID"];
					command.Parameters.Add("@ComputerID", SqlDbType.Int).Value = ipInfo["ComputerID"];
					command.Parameters.Add("@IPTypeID", SqlDbType.Int).Value = ipInfo["IPType"];
					command.Parameters.Add("@IPAddress", SqlDbType.Char, 15).Value = ipInfo["IPAddress"];
					command.Parameters.Add("@PortNumber", SqlDbType.Int).Value = ipInfo["PortNumber"];
					command.Parameters.Add("@CameraName", SqlDbType.NVarChar, 64).Value = ipInfo["CameraName"];
					// The "original" address and camera id are sent from the same columns as the
					// current ones, because this save never changes them.
					command.Parameters.Add("@OriginalIPAddress", SqlDbType.Char, 15).Value = ipInfo["IPAddress"];
					command.Parameters.Add("@OriginalCameraID", SqlDbType.Int).Value = ipInfo["CameraID"];
					command.Parameters.Add("@EventPortNumber", SqlDbType.Int).Value = ipInfo["EventPortNumber"];
					command.Parameters.Add("@UserName", SqlDbType.NVarChar, 30).Value = ipInfo["UserName"];
					command.Parameters.Add("@Password", SqlDbType.NVarChar, 30).Value = ipInfo["Password"];
					command.Parameters.Add("@Width", SqlDbType.Int).Value = ipInfo["Width"];
					command.Parameters.Add("@Height", SqlDbType.Int).Value = ipInfo["Height"];
					command.Parameters.Add("@FrameRate", SqlDbType.Int).Value = ipInfo["FrameRate"];
					command.Parameters.Add("@Active", SqlDbType.Bit).Value = ipInfo["Active"];
					command.Parameters.Add("@IPInputNumber", SqlDbType.Int).Value = ipInfo["InputNumber"];
					command.Parameters.Add("@Quality", SqlDbType.SmallInt).Value = ipInfo["Quality"];
					// The local machine's address from NetworkUtility is sent as the user address,
					// not a value from the row.
					command.Parameters.Add("@UserIP", SqlDbType.NVarChar, 50).Value = Integral.Common.Net.NetworkUtility.MyIPAddress;
					command.Parameters.Add("@MotionDetectionDoneInCamera", SqlDbType.Bit).Value = ipInfo["MotionDetectionDoneInCamera"];

					if (dbIsMinVer730)
					{
						command.Parameters.Add("@AnalyticDetectionDoneInCamera", SqlDbType.Bit).Value = ipInfo["AnalyticDetectionDoneInCamera"];
					}

					command.Parameters.Add("@CompressionTypeId", SqlDbType.Int).Value = ipInfo["CompressionTypeId"];
					command.Parameters.Add("@RTSPTunneling", SqlDbType.Int).Value = ipInfo["RTSPTunneling"];
					command.Parameters.Add("@StreamNumber", SqlDbType.Int).Value = ipInfo["StreamNumber"];
					command.Parameters.Add("@CustomUrl", SqlDbType.NVarChar, 512).Value = ipInfo["CustomUrl"];
					command.Parameters.Add("@RecordAudio", SqlDbType.Bit).Value = ipInfo["RecordAudio"];
					command.Parameters.Add("@AudioPort", SqlDbType.Int).Value = ipInfo["AudioPort"];

					if(dbIsMinVer730)
					{
						command.Parameters.Add("@MotionDetectionDoneOnServer", SqlDbType.Int).Value = ipInfo["MotionDetectionDoneOnServer"];
					}

					command.ExecuteNonQuery();
				}

			}
		}

		/// <summary>
		/// Saves the camera settings to the database.
		/// </summary>
		/// <param name="settings"></param>
		protected void SaveToDatabase(DataRow settings)
		{
			// Read once into a local so the connection settings and the version check below use
			// the same system object.
			DSSystem system = this.System;

			using (dalteVia.clsMyConnection myConn = new dalteVia.clsMyConnection(system.UseWindowsAuth))
			{
				myConn.ServerIP = system.IPAddress;
				myConn.UserName = system.Username;
				myConn.Password = system.Password;

				using (SqlCommand command = myConn.CreateSqlCommand())
				{
					command.CommandType = CommandType.StoredProcedure;
					command.CommandText = "sp_Camera_update";
					command.CommandTimeout = 10;

					// Each parameter copies its column from the settings row unchanged, except the
					// four values Save overwrote and the few set explicitly below.
					command.Parameters.Add("@CameraName", SqlDbType.NVarChar, 60).Value = settings["CameraName"];
					command.Parameters.Add("@Description", SqlDbType.NVarChar, 256).Value = settings["Description"];
					command.Parameters.Add("@DisplayText", SqlDbType.NVarChar, 40).Value = settings["DisplayText"];
					command.Parameters.Add("@VideoInputNumber", SqlDbType.SmallInt).Value = settings["VideoInputNumber"];
					command.Parameters.Add("@TimeDisplayX", SqlDbType.Int).Value = settings["TimeDisplayX"];
					command.Parameters.Add("@TimeDisplayY", SqlDbType.Int).Value = settings["TimeDisplayY"];
					command.Parameters.Add("@TimeDisplayOn", SqlDbType.Bit).Value = settings["TimeDisplayOn"];
					command.Parameters.Add("@DateDisplayX", SqlDbType.Int).Value = settings["DateDisplayX"];
					command.Parameters.Add("@DateDisplayY", SqlDbType.Int).Value = settings["DateDisplayY"];
					command.Parameters.Add("@DateDisplayOn", SqlDbType.Bit).Value = settings["DateDisplayOn"];
					command.Parameters.Add("@TextDisplayX", SqlDbType.Int).Value = settings["TextDisplayX"];
					command.Parameters.Add("@TextDisplayY", SqlDbType.Int).Value = settings["TextDisplayY"];
					command.Parameters.Add("@TextDisplayOn", SqlDbType.Bit).Value = settings["TextDisplayOn"];
					command.Parameters.Add("@ImageMask", SqlDbType.Char, 416).Value = settings["ImageMask"];
					command.Parameters.Add("@MaxDiskStorageSpace", SqlDbType.Int).Value = settings["MaxDiskStorageSpace"];
					command.Parameters.Add("@NormalImageSize", SqlDbType.Int).Value = settings["NormalImageSize"];
					command.Parameters.Add("@AlarmImageSize", SqlDbType.Int).Value = settings["AlarmImageSize"];
					command.Parameters.Add("@FastStorageRate", SqlDbType.Int).Value = settings["FastStorageRate"];
					command.Parameters.Add("@MediumStorageRate", SqlDbType.Int).Value = settings["MediumStorageRate"];
					command.Parameters.Add("@SlowStorageRate", SqlDbType.Int).Value = settings["SlowStorageRate"];
					command.Parameters.Add("@MotionSensitivityChange", SqlDbType.SmallInt).Value = settings["MotionSensitivityChange"];
					command.Parameters.Add("@MotionAreaChange", SqlDbType.SmallInt).Value = settings["MotionAreaChange"];
					command.Parameters.Add("@RefCount", SqlDbType.SmallInt).Value = settings["RefCount"];
					command.Parameters.Add("@RepeatMotionFramesToAlarm", SqlDbType.SmallInt).Value = settings["RepeatMotionFramesToAlarm"];
					command.Parameters.Add("@CachedPreAlarmTime", SqlDbType.Int).Value = settings["CachedPreAlarmTime"];
					command.Parameters.Add("@ArchiveAll", SqlDbType.Bit).Value = settings["ArchiveAll"];
					command.Parameters.Add("@ArchiveAlarms", SqlDbType.Bit).Value = settings["ArchiveAlarms"];
					command.Parameters.Add("@Active", SqlDbType.Bit).Value = settings["Active"];
					command.Parameters.Add("@ChangedFlag", SqlDbType.Bit).Value = settings["ChangedFlag"];
					command.Parameters.Add("@NormalFileRetensionDays", SqlDbType.Int).Value = settings["NormalFileRetensionDays"];
					command.Parameters.Add("@AlarmFileRetensionDays", SqlDbType.Int).Value = settings["AlarmFileRetensionDays"];
					command.Parameters.Add("@Hue", SqlDbType.SmallInt).Value = settings["Hue"];
					command.Parameters.Add("@Saturation", SqlDbType.SmallInt).Value = settings["Saturation"];
					command.Parameters.Add("@Brightness", SqlDbType.SmallInt).Value = settings["Brightness"];
					command.Parameters.Add("@Contrast", SqlDbType.SmallInt).Value = settings["Contrast"];
					command.Parameters.Add("@Sharpness", SqlDbType.SmallInt).Value = settings["Sharpness"];
					command.Parameters.Add("@Compmono", SqlDbType.SmallInt).Value = settings["Compmono"];
					command.Parameters.Add("@SyncMode", SqlDbType.SmallInt).Value = settings["SyncMode"];
					command.Parameters.Add("@Gain", SqlDbType.SmallInt).Value = settings["Gain"];
					command.Parameters.Add("@RestrictedView", SqlDbType.Bit).Value = settings["RestrictedView"];
					command.Parameters.Add("@AreaId", SqlDbType.Int).Value = settings["AreaId"];
					command.Parameters.Add("@PTZCamera", SqlDbType.Bit).Value = settings["PTZCamera"];
					command.Parameters.Add("@CameraId", SqlDbType.Int).Value = settings["CameraId"];
					command.Parameters.Add("@VideoDeviceInputId", SqlDbType.Int).Value = settings["VideoDeviceInputId"];
					command.Parameters.Add("@LocationId", SqlDbType.Int).Value = settings["LocationId"];
					// @SetAsDefault is always sent as false, whatever the row holds.
					command.Parameters.Add("@SetAsDefault", SqlDbType.Bit).Value = false;
					command.Parameters.Add("@Disabled", SqlDbType.Bit).Value = settings["Disabled"];
					command.Parameters.Add("@ContinuousScale", SqlDbType.Int).Value = settings["ContinuousScale"];
					command.Parameters.Add("@PreMotion", SqlDbType.Int).Value = settings["PreMotion"];
					command.Parameters.Add("@PostMotion", SqlDbType.Int).Value = settings["PostMotion"];
					command.Parameters.Add("@RepeatMotionFramesForMotion", SqlDbType.SmallInt).Value = settings["RepeatMotionFramesForMotion"];
					command.Parameters.Add("@RepeatNonMotionFramesForNonMotion", SqlDbType.SmallInt).Value = settings["RepeatNonMotionFramesForNonMotion"];
					command.Parameters.Add("@RepeatNonMotionFramesToReset", SqlDbType.SmallInt).Value = settings["RepeatNonMotionFramesToReset"];
					command.Parameters.Add("@PTZAddress", SqlDbType.SmallInt).Value = settings["PTZAddress"];
					// Several parameters take differently named columns: @PTZSerialInputId from
					// PTZSerialInputDeviceId, @Progressive from ProgressiveScan, @ResolutionFast
					// from ResolutionHigh.
					command.Parameters.Add("@PTZSerialInputId", SqlDbType.Int).Value = settings["PTZSerialInputDeviceId"];
					// As in the IP save, the local machine's address is recorded as the user
					// address.
					command.Parameters.Add("@UserTCPIP", SqlDbType.NVarChar, 50).Value = Integral.Common.Net.NetworkUtility.MyIPAddress;
					command.Parameters.Add("@UserX", SqlDbType.Int).Value = settings["UserX"];
					command.Parameters.Add("@UserY", SqlDbType.Int).Value = settings["UserY"];
					command.Parameters.Add("@UserXYON", SqlDbType.Bit).Value = settings["UserXYON"];
					command.Parameters.Add("@Progressive", SqlDbType.Bit).Value = settings["ProgressiveScan"];
					command.Parameters.Add("@ResolutionFast", SqlDbType.SmallInt).Value = settings["ResolutionHigh"];
					command.Parameters.Add("@ResolutionMedium", SqlDbType.SmallInt).Value = settings["ResolutionMedium"];
					command.Parameters.Add("@ResolutionLow", SqlDbType.SmallInt).Value = settings["ResolutionLow"];
					command.Parameters.Add("@ImageQualityFast", SqlDbType.SmallInt).Value = settings["ImageQualityFast"];
					command.Parameters.Add("@ImageQualityMedium", SqlDbType.SmallInt).Value = settings["ImageQualityMedium"];
					command.Parameters.Add("@ImageQualitySlow", SqlDbType.SmallInt).Value = settings["ImageQualitySlow"];

					// The six analytics parameters are sent only to databases that pass this
					// version check.
					if (system.DatabaseVersionCheck("7.3.0.0"))
					{
						command.Parameters.Add("@AnalyticFramesToAlarm", SqlDbType.SmallInt).Value = settings["AnalyticFramesToAlarm"];
						command.Parameters.Add("@NonAnalyticFramesToReset", SqlDbType.SmallInt).Value = settings["NonAnalyticFramesToReset"];
						command.Parameters.Add("@AnalyticFramesForAnalytics", SqlDbType.SmallInt).Value = settings["AnalyticFramesForAnalytics"];
						command.Parameters.Add("@PreAnalytics", SqlDbType.SmallInt).Value = settings["PreAnalytics"];
						command.Parameters.Add("@PostAnalytics", SqlDbType.SmallInt).Value = settings["PostAnalytics"];
						command.Parameters.Add("@NonAnalyticFramesToNonAnalytics", SqlDbType.SmallInt).Value = settings["NonAnalyticFramesToNonAnalytics"];
						
					}

					command.Parameters.Add("@RETURN_VALUE", SqlDbType.Int, 4).Direction = ParameterDirection.Output;

					command.ExecuteNonQuery();

				}
			}
		}

		/// <summary>
		/// Retrieves a DataRow that contains the camera configuration information from the database.
		/// </summary>
		/// <returns></returns>
		protected DataRow GetSettings(int pCameraId)
		{
			// The settings row is found in two steps. The first query gives the camera's name from
			// its summary. The second query looks up the input detail by that name and returns its
			// first row. Null is returned when either step finds nothing.
			using (dalteVia.clsMyConnection myConn = new dalteVia.clsMyConnection(this.System.UseWindowsAuth))
			{
				myConn.ServerIP = this.System.IPAddress;
				myConn.UserName = this.System.Username;
				myConn.Password = this.System.Password;
				// The name stays empty when the first query returns no rows, which skips the
				// second query.
				string cameraName = string.Empty;

				using (SqlCommand command = myConn.CreateSqlCommand())
				{
					command.CommandType = CommandType.StoredProcedure;
					command.CommandText = "sp_GetCameraSummaryForCamera";
					command.CommandTimeout = 10;
					command.Parameters.Add("@CameraID", SqlDbType.Int).Value = this.Camera.CameraID;
					DataSet data = myConn.GetDataSet(command, true);
					if (data != null && data.Tables.Count > 0)
					{
						// Only the first row is read; the break ends the loop after it.
						foreach (DataRow row in data.Tables[0].Rows)
						{
							cameraName = Convert.ToString(row["CameraName"]);
							break;
						}
					}
				}

				// An empty or null name means no detail lookup, and the method falls through to
				// return null.
				if (!string.IsNullOrEmpty(cameraName))
				{
					using (SqlCommand command = myConn.CreateSqlCommand())
					{
						command.CommandType = CommandType.StoredProcedure;
						command.CommandText = "sp_GetCameraInputDetail";
						command.CommandTimeout = 10;
						command.Parameters.Add("@CameraPortName", SqlDbType.NVarChar, 60).Value = cameraName;
						DataSet data = myConn.GetDataSet(command, true);
						if (data != null && data.Tables.Count > 0)
						{
							foreach (DataRow row in data.Tables[0].Rows)
							{
                                // The first matching row is returned. It still refers to its
                                // DataTable, which Read and Save use to test which columns exist.
                                return row;
							}
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Get the Ip camera information.
		/// </summary>
		/// <param name="cameraId"></param>
		/// <returns></returns>
		protected DataRow GetIpInfo(int cameraId)
		{
			using (dalteVia.clsMyConnection myConn = new dalteVia.clsMyConnection(this.System.UseWindowsAuth))
			{
				myConn.ServerIP = this.System.IPAddress;
				myConn.UserName = this.System.Username;
				myConn.Password = this.System.Password;

				using (SqlCommand sqlCommand = myConn.CreateSqlCommand())
				{
					sqlCommand.CommandType = CommandType.StoredProcedure;
					sqlCommand.CommandText = "sp_GetIPCameras";
					sqlCommand.CommandTimeout = 10;

					// All IP cameras are fetched, and the one wanted is picked locally below.
					DataSet data = myConn.GetDataSet(sqlCommand, true);

					if (data != null && data.Tables.Count > 0)
					{
						// DataTable.Select filters with an expression such as "CameraId = 12".
						// FirstOrDefault returns the first match, or null when no row matches.
						return data.Tables[0].Select("CameraId = " + cameraId).FirstOrDefault();
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Updates the DS System.
		/// </summary>
		/// <param name="pCameraConfig"></param>
		private void UpdateDSSystem(ICameraConfiguration pCameraConfig)
		{
			// This is a separate direct connection to the system's address and port, not the
			// database. It is disposed after the four setters run.
			using (RVConnection connection = new RVConnection())
			{
				// Connecteds the specified system for updating
				if (!connection.Connect(this.System.IPAddress, this.System.Port, this.System.Username, this.System.Password))
				{
					// A failed connection ends the update without an error, so the caller cannot
					// tell that the live values were not applied.
					return;
				}

				// Updates the camera (with values from the user)
				connection.SetBrightness((uint)pCameraConfig.Brightness);
				// The values are cast to uint for the connection's setters, in the order
				// brightness, contrast, hue, saturation.
				connection.SetContrast((uint)pCameraConfig.Contrast);
				connection.SetHue((uint)pCameraConfig.Hue);
				connection.SetSaturation((uint)pCameraConfig.Saturation);
			}
		}

		#endregion Protected Methods 
	}
}
