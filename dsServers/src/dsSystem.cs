using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using dalteVia;

namespace dsServers
{
	/// <summary>
	/// One DigitalSENTRY system seen through its SQL Server database: the login session, and the
	/// computers, cameras, groups, settings and rights read from it. Each list is read on first
	/// use and kept; each read opens its own connection (dalteVia.clsMyConnection) and closes it.
	/// With a SQL login the given user and password are used; with the Windows account the
	/// server hands out a user name and token (sp_WindowsAuthLogin) that the recorders accept
	/// as user name and password.
	/// </summary>
	public class dsSystem
	{
		/// <summary>
		/// The active analog cameras: CameraAssignment rows marked Active with their input
		/// device, computer, device type and compression; IP cameras (IPCameras) are left to
		/// sp_GetIPCameras.
		/// </summary>
		private const string ACTIVE_CAMERAS_SQL =
			"SELECT CA.CameraId, CA.CameraName, CA.Description, CA.VideoInputNumber, CA.PTZCamera, " +
			"CA.FastStorageRate, CA.ImageQualityFast, " +
			"VideoInputDevice.VideoInputDeviceNumber, VideoInputDevice.ComputerId, " +
			"Computer.ComputerName, Computer.IPAddress AS TCPIPAddress, " +
			"VideoInputDeviceType.DeviceName, VideoInputDeviceType.CompressionTypeId, CompressionType.Description AS CompressionTypeDescription " +
			"FROM CameraAssignment AS CA " +
			"INNER JOIN VideoInputDevice ON CA.VideoDeviceInputId = VideoInputDevice.VideoInputDeviceId " +
			"INNER JOIN Computer ON VideoInputDevice.ComputerId = Computer.ComputerId " +
			"INNER JOIN VideoInputDeviceType ON VideoInputDevice.VideoInputDeviceTypeId = VideoInputDeviceType.VideoInputDeviceTypeId " +
			"LEFT OUTER JOIN CompressionType ON VideoInputDeviceType.CompressionTypeId = CompressionType.CompressionTypeId " +
			"LEFT OUTER JOIN IPCameras ON CA.CameraId = IPCameras.CameraID " +
			"WHERE CA.Active = 1 AND IPCameras.CameraID IS NULL " +
			"ORDER BY VideoInputDevice.ComputerId, VideoInputDevice.VideoInputDeviceNumber, CA.VideoInputNumber";

		private const string OSD_LEGACY_SQL =
			"SELECT TimeDisplayX, TimeDisplayY, TimeDisplayOn, DateDisplayX, DateDisplayY, DateDisplayOn, " +
			"TextDisplayX, TextDisplayY, TextDisplayOn FROM CameraAssignment WHERE CameraId = @CameraId";

		// SQL Server's error number for "Could not find stored procedure".
		private const int SQL_ERROR_NO_PROCEDURE = 2812;

		private readonly object mobjLock = new object();
		private readonly dsEnvironment mobjEnvironment;
		private readonly string msServerIP;
		private readonly string msLoginUserName;
		private readonly string msLoginPassword;
		private readonly bool mbUseTrustedConnection;

		private string msUserName;
		private string msPassword;
		private DateTime mdtExpirationTime;
		private DateTime mdtServerTimeGMT;
		private bool mbConnected;

		private dsActiveCameras mcolActiveCameras;
		private dsComputers mcolComputers;
		private dsIPCameras mcolIPCameras;
		private List<dsCameraGroup> mcolCameraGroups;
		private dsConfigParms mcolConfigParms;
		private List<dsUserRightDBRole> mcolMemberDbRoles;
		private dsUserRight mobjUserRights;
		private dsDatabaseInfo mobjDatabaseInfo;
		private List<dsPTZType> mcolPTZTypes;
		private List<dsCompressionType> mcolCompressionTypes;

		/// <summary>
		/// A system logged in to with a SQL login. SystemName and SystemId name the system to
		/// the caller; the database is reached by ServerIP.
		/// </summary>
		public dsSystem(dsEnvironment Environment, string SystemName, int SystemId, string ServerIP, string UserName, string Password)
		{
			mobjEnvironment = Environment;
			msServerIP = ServerIP;
			msLoginUserName = UserName;
			msLoginPassword = Password;
			msUserName = UserName;
			msPassword = Password;
		}

		/// <summary>
		/// A system logged in to with the Windows account of this process.
		/// </summary>
		public dsSystem(dsEnvironment Environment, string SystemName, int SystemId, string ServerIP)
			: this(Environment, SystemName, SystemId, ServerIP, "", "")
		{
			mbUseTrustedConnection = true;
		}

		internal dsEnvironment Environment
		{
			get { return mobjEnvironment; }
		}

		/// <summary>
		/// The user of the session: the SQL login, or the user name the server gave the Windows
		/// account.
		/// </summary>
		public string GetUserName
		{
			get { return msUserName; }
		}

		/// <summary>
		/// The SQL password, or the token the server gave the Windows account.
		/// </summary>
		public string Password
		{
			get { return msPassword; }
		}

		/// <summary>
		/// When the Windows account's token runs out, in server time (GMT), as text of the
		/// current culture; "" with a SQL login.
		/// </summary>
		public string ExpirationTime
		{
			get { return mbUseTrustedConnection ? mdtExpirationTime.ToString(CultureInfo.CurrentCulture) : ""; }
		}

		/// <summary>
		/// The server's GMT time when the session started or the token was last checked, as text
		/// of the current culture.
		/// </summary>
		public string ServerTimeGMT
		{
			get { return mdtServerTimeGMT.ToString(CultureInfo.CurrentCulture); }
		}

		public bool IsConnected
		{
			get { return mbConnected; }
		}

		/// <summary>
		/// Logs in (with the Windows account: gets its user name and token first) and records
		/// the session on the server (sp_StartSession). Interface marks a session of the client
		/// program. A failed login throws the SqlException.
		/// </summary>
		public void StartSession(bool Interface)
		{
			lock (mobjLock)
			{
				ReadServerTimeGMT();
				if (mbUseTrustedConnection)
				{
					WindowsAuthLogin();
				}
				Execute("sp_StartSession", CommandType.StoredProcedure,
				        Parameter("@UserID", SqlDbType.NVarChar, msUserName),
				        Parameter("@IPAddress", SqlDbType.NVarChar, mobjEnvironment.LocalIPAddress),
				        Parameter("@Interface", SqlDbType.Bit, Interface));
				mbConnected = true;
			}
		}

		/// <summary>
		/// Records the end of the session on the server (sp_EndSession). The session counts as
		/// ended even when that fails.
		/// </summary>
		public void EndSession(bool Interface)
		{
			lock (mobjLock)
			{
				try
				{
					Execute("sp_EndSession", CommandType.StoredProcedure,
					        Parameter("@UserID", SqlDbType.NVarChar, msUserName),
					        Parameter("@IPAddress", SqlDbType.NVarChar, mobjEnvironment.LocalIPAddress),
					        Parameter("@Interface", SqlDbType.Bit, Interface));
				}
				finally
				{
					mbConnected = false;
				}
			}
		}

		/// <summary>
		/// With the Windows account: reads the server time again and, once the token has run out,
		/// gets a new one. A SQL password does not run out.
		/// </summary>
		public void UpdatePasswordIfNecessary()
		{
			if (!mbUseTrustedConnection)
			{
				return;
			}
			lock (mobjLock)
			{
				ReadServerTimeGMT();
				if (mdtServerTimeGMT >= mdtExpirationTime)
				{
					WindowsAuthLogin();
				}
			}
		}

		private void WindowsAuthLogin()
		{
			DataTable table = GetTable("sp_WindowsAuthLogin", CommandType.StoredProcedure);
			if (table.Rows.Count == 0)
			{
				throw new InvalidOperationException("Login failed: the server gave no token for the Windows account.");
			}
			DataRow row = table.Rows[0];
			msUserName = dsRow.ToStr(row, "Username");
			msPassword = dsRow.ToStr(row, "Token");
			// A token without an expiry time is renewed a day later, as DSSystem renews when it
			// cannot schedule the renewal.
			mdtExpirationTime = dsRow.Has(row, "TokenExpires") ? Convert.ToDateTime(row["TokenExpires"]) : mdtServerTimeGMT.AddHours(24);
		}

		private void ReadServerTimeGMT()
		{
			DataTable table = GetTable("SELECT GETUTCDATE()", CommandType.Text);
			mdtServerTimeGMT = Convert.ToDateTime(table.Rows[0][0]);
		}

		public dsActiveCameras ActiveCameras
		{
			get
			{
				lock (mobjLock)
				{
					if (mcolActiveCameras == null)
					{
						dsActiveCameras cameras = new dsActiveCameras();
						foreach (DataRow row in GetTable(ACTIVE_CAMERAS_SQL, CommandType.Text).Rows)
						{
							dsActiveCamera camera = dsActiveCamera.FromDataRow(row);
							camera.mobjSystem = this;
							cameras.Add(camera);
						}
						mcolActiveCameras = cameras;
					}
					return mcolActiveCameras;
				}
			}
		}

		/// <summary>
		/// The computers (sp_GetComputers) with their devices (sp_GetVideoInputDevice) and
		/// active cameras.
		/// </summary>
		public dsComputers Computers
		{
			get
			{
				lock (mobjLock)
				{
					if (mcolComputers == null)
					{
						mcolComputers = dsComputers.FromDataTables(GetTable("sp_GetComputers", CommandType.StoredProcedure),
						                                           GetTable("sp_GetVideoInputDevice", CommandType.StoredProcedure),
						                                           ActiveCameras);
					}
					return mcolComputers;
				}
			}
		}

		public dsIPCameras IPCameras
		{
			get
			{
				lock (mobjLock)
				{
					if (mcolIPCameras == null)
					{
						RefreshIPCameras();
					}
					return mcolIPCameras;
				}
			}
		}

		/// <summary>
		/// Reads the IP cameras again (sp_GetIPCameras), with their compression, PTZ type, camera
		/// model (sp_GetIPCameraTypes), PTZ flag (CameraAssignment) and computer address.
		/// </summary>
		public void RefreshIPCameras()
		{
			lock (mobjLock)
			{
				DataTable cameraTable = GetTable("sp_GetIPCameras", CommandType.StoredProcedure);

				HashSet<int> ptzCameraIds = new HashSet<int>();
				foreach (DataRow row in GetTable("SELECT CameraId FROM CameraAssignment WHERE PTZCamera = 1", CommandType.Text).Rows)
				{
					ptzCameraIds.Add(dsRow.ToInt(row, "CameraId"));
				}

				Dictionary<int, string> cameraTypes = new Dictionary<int, string>();
				foreach (DataRow row in GetTable("sp_GetIPCameraTypes", CommandType.StoredProcedure).Rows)
				{
					cameraTypes[dsRow.ToInt(row, "ID")] = dsRow.ToStr(row, "Description");
				}

				dsIPCameras cameras = new dsIPCameras();
				cameras.mobjSystem = this;
				foreach (DataRow row in cameraTable.Rows)
				{
					dsIPCamera camera = dsIPCamera.FromDataRow(row);
					if (camera.PTZCamera)
					{
						camera.PTZTypeObject = GetPTZType(camera.PTZTypeId);
					}
					camera.PTZCamera = camera.PTZCamera || ptzCameraIds.Contains(camera.CameraID);
					camera.CompressionTypeObject = CompressionTypes.Find(t => t.CompressionTypeId == camera.CompressionTypeId);
					string typeDescription;
					camera.IPCameraTypeDescription = cameraTypes.TryGetValue(camera.IPType, out typeDescription) ? typeDescription : "";
					dsComputer computer = Computers.GetComputerById(camera.ComputerId);
					camera.VAUIPAddress = computer != null ? computer.TCPIPAddress : "";
					cameras.Add(camera);
				}
				mcolIPCameras = cameras;
			}
		}

		/// <summary>
		/// The camera groups (sp_GetCameraGroups, sp_GetCameraGroupAudio) with the computer and
		/// input of each active analog or IP camera in them.
		/// </summary>
		public List<dsCameraGroup> CameraGroups
		{
			get
			{
				lock (mobjLock)
				{
					if (mcolCameraGroups == null)
					{
						Dictionary<int, dsZoneCameraData> cameras = new Dictionary<int, dsZoneCameraData>();
						foreach (dsActiveCamera camera in ActiveCameras)
						{
							cameras[camera.CameraID] = new dsZoneCameraData(camera.ComputerName, camera.InputNumOnVAU_ZeroBased);
						}
						foreach (dsIPCamera camera in IPCameras)
						{
							dsComputer computer = Computers.GetComputerById(camera.ComputerId);
							cameras[camera.CameraID] = new dsZoneCameraData(computer != null ? computer.ComputerName : camera.VAUIPAddress, camera.InputNumOnVAU_ZeroBased);
						}
						mcolCameraGroups = dsCameraGroup.FromDataTables(GetTable("sp_GetCameraGroups", CommandType.StoredProcedure),
						                                                GetTable("sp_GetCameraGroupAudio", CommandType.StoredProcedure),
						                                                cameras);
					}
					return mcolCameraGroups;
				}
			}
		}

		public dsConfigParms ConfigurationParameters
		{
			get
			{
				lock (mobjLock)
				{
					if (mcolConfigParms == null)
					{
						dsConfigParms parms = new dsConfigParms();
						parms.mobjSystem = this;
						parms.GetData();
						mcolConfigParms = parms;
					}
					return mcolConfigParms;
				}
			}
		}

		/// <summary>
		/// The database roles of the session's user and their members (sp_GetUserRightsNew).
		/// </summary>
		public List<dsUserRightDBRole> MemberDbRoles
		{
			get
			{
				lock (mobjLock)
				{
					if (mcolMemberDbRoles == null)
					{
						List<dsUserRightDBRole> roles = new List<dsUserRightDBRole>();
						foreach (DataRow row in GetTable("sp_GetUserRightsNew", CommandType.StoredProcedure,
						                                 Parameter("@UserName", SqlDbType.NVarChar, msUserName)).Rows)
						{
							roles.Add(dsUserRightDBRole.FromDataRow(row));
						}
						mcolMemberDbRoles = roles;
					}
					return mcolMemberDbRoles;
				}
			}
		}

		/// <summary>
		/// The rights of the session's user: its roles among MemberDbRoles, read as dalteVia's
		/// dsUserRight reads a role string.
		/// </summary>
		public dsUserRight UserRights
		{
			get
			{
				lock (mobjLock)
				{
					if (mobjUserRights == null)
					{
						dsUserRight rights = new dsUserRight();
						rights.RoleString = RoleString(MemberDbRoles, msUserName);
						mobjUserRights = rights;
					}
					return mobjUserRights;
				}
			}
		}

		/// <summary>
		/// The roles of UserName (names compared without case) joined by ";", as
		/// dsUserRight.RoleString takes them.
		/// </summary>
		public static string RoleString(IEnumerable<dsUserRightDBRole> Roles, string UserName)
		{
			List<string> names = new List<string>();
			foreach (dsUserRightDBRole role in Roles)
			{
				if (string.Equals(role.MemberName, UserName, StringComparison.OrdinalIgnoreCase))
				{
					names.Add(role.DbRole);
				}
			}
			return string.Join(";", names);
		}

		public dsDatabaseInfo DatabaseInfo
		{
			get
			{
				lock (mobjLock)
				{
					if (mobjDatabaseInfo == null)
					{
						mobjDatabaseInfo = new dsDatabaseInfo(this);
					}
					return mobjDatabaseInfo;
				}
			}
		}

		internal bool DatabaseVersionCheck(string Version)
		{
			return DatabaseInfo.DatabaseVersionCheck(ref Version);
		}

		/// <summary>
		/// The camera's overlays (sp_GetCameraOSDSettings). A database without that procedure
		/// gives the time, date and text positions of the camera's CameraAssignment row instead;
		/// an unknown camera then gives empty settings.
		/// </summary>
		public dsCameraOSDSettings GetCameraOSDSettings(int CameraId)
		{
			try
			{
				return dsCameraOSDSettings.FromDataTable(GetTable("sp_GetCameraOSDSettings", CommandType.StoredProcedure,
				                                                  Parameter("@CameraId", SqlDbType.Int, CameraId)));
			}
			catch (SqlException ex) when (ex.Number == SQL_ERROR_NO_PROCEDURE)
			{
				DataTable table = GetTable(OSD_LEGACY_SQL, CommandType.Text, Parameter("@CameraId", SqlDbType.Int, CameraId));
				return table.Rows.Count > 0 ? dsCameraOSDSettings.FromCameraAssignmentRow(table.Rows[0]) : new dsCameraOSDSettings();
			}
		}

		/// <summary>
		/// Stores each overlay (sp_UpdateCameraOSDSettings); UserTCPIP is logged as the address
		/// of the change.
		/// </summary>
		public void SaveCameraOSDSettings(dsCameraOSDSettings Settings, string UserTCPIP)
		{
			using (clsMyConnection conn = CreateConnection())
			{
				foreach (dsCameraOSDSettingsNew setting in Settings)
				{
					using (SqlCommand cmd = conn.CreateSqlCommand())
					{
						cmd.CommandType = CommandType.StoredProcedure;
						cmd.CommandText = "sp_UpdateCameraOSDSettings";
						cmd.Parameters.Add(Parameter("@CameraId", SqlDbType.Int, setting.CameraId));
						cmd.Parameters.Add(Parameter("@OverlayItem", SqlDbType.Int, setting.VideoOverlayItem));
						cmd.Parameters.Add(Parameter("@X", SqlDbType.Int, setting.PositionX));
						cmd.Parameters.Add(Parameter("@Y", SqlDbType.Int, setting.PositionY));
						cmd.Parameters.Add(Parameter("@PositionFormat", SqlDbType.Int, setting.PositionFormat));
						cmd.Parameters.Add(Parameter("@ColorText", SqlDbType.Int, setting.ColorText));
						cmd.Parameters.Add(Parameter("@ColorBackground", SqlDbType.Int, setting.ColorBackground));
						cmd.Parameters.Add(Parameter("@ColorShadow", SqlDbType.Int, setting.ColorShadow));
						cmd.Parameters.Add(Parameter("@FontName", SqlDbType.NVarChar, setting.FontName));
						cmd.Parameters.Add(Parameter("@FontHeight", SqlDbType.Int, setting.FontHeight));
						cmd.Parameters.Add(Parameter("@VisibleText", SqlDbType.Int, setting.VisibleText ? 1 : 0));
						cmd.Parameters.Add(Parameter("@VisibleBackground", SqlDbType.Int, setting.VisibleBackground ? 1 : 0));
						cmd.Parameters.Add(Parameter("@VisibleShadow", SqlDbType.Int, setting.VisibleShadow ? 1 : 0));
						cmd.Parameters.Add(Parameter("@Enabled", SqlDbType.Int, setting.Enabled ? 1 : 0));
						cmd.Parameters.Add(Parameter("@UserTCPIP", SqlDbType.NVarChar, UserTCPIP));
						conn.ExecCommandNoReturnVal(cmd);
					}
				}
			}
		}

		/// <summary>
		/// Recorded spans of up to nine cameras, by name, between two times (sp_getVideoFiles;
		/// databases before 2.0). Unused camera slots are "".
		/// </summary>
		public dsVideoArchives GetVideoFiles(string StartTime, string EndTime, string Camera1, string Camera2, string Camera3, string Camera4, string Camera5, string Camera6, string Camera7, string Camera8, string Camera9)
		{
			return GetVideoFiles("sp_getVideoFiles", StartTime, EndTime, new string[] { Camera1, Camera2, Camera3, Camera4, Camera5, Camera6, Camera7, Camera8, Camera9 });
		}

		/// <summary>
		/// Recorded spans of up to sixteen cameras (sp_getVideoFiles2; databases from 2.0).
		/// Missing slots are sent as "".
		/// </summary>
		public dsVideoArchives GetVideoFiles2(string StartTime, string EndTime, string[] Cameras)
		{
			string[] slots = new string[16];
			for (int i = 0; i < slots.Length; i++)
			{
				slots[i] = i < Cameras.Length ? Cameras[i] : "";
			}
			return GetVideoFiles("sp_getVideoFiles2", StartTime, EndTime, slots);
		}

		private dsVideoArchives GetVideoFiles(string Procedure, string StartTime, string EndTime, string[] Cameras)
		{
			List<SqlParameter> parameters = new List<SqlParameter>();
			for (int i = 0; i < Cameras.Length; i++)
			{
				parameters.Add(Parameter("@pCamera" + (i + 1), SqlDbType.NVarChar, Cameras[i]));
			}
			parameters.Add(Parameter("@pStartTime", SqlDbType.NVarChar, StartTime));
			parameters.Add(Parameter("@pEndTime", SqlDbType.NVarChar, EndTime));
			return dsVideoArchives.FromDataTable(GetTable(Procedure, CommandType.StoredProcedure, parameters.ToArray()));
		}

		internal DataTable GetCameraInputDetail(string CameraName)
		{
			return GetTable("sp_GetCameraInputDetail", CommandType.StoredProcedure,
			                Parameter("@CameraPortName", SqlDbType.NVarChar, CameraName));
		}

		/// <summary>
		/// The PTZ type with this id among sp_GetPTZTypes; null when none.
		/// </summary>
		internal dsPTZType GetPTZType(int PTZTypeId)
		{
			lock (mobjLock)
			{
				if (mcolPTZTypes == null)
				{
					List<dsPTZType> types = new List<dsPTZType>();
					foreach (DataRow row in GetTable("sp_GetPTZTypes", CommandType.StoredProcedure).Rows)
					{
						types.Add(dsPTZType.FromDataRow(row));
					}
					mcolPTZTypes = types;
				}
				return mcolPTZTypes.Find(t => t.PTZTypeId == PTZTypeId);
			}
		}

		private List<dsCompressionType> CompressionTypes
		{
			get
			{
				if (mcolCompressionTypes == null)
				{
					List<dsCompressionType> types = new List<dsCompressionType>();
					foreach (DataRow row in GetTable("spGetCompressionTypes", CommandType.StoredProcedure).Rows)
					{
						types.Add(dsCompressionType.FromDataRow(row));
					}
					mcolCompressionTypes = types;
				}
				return mcolCompressionTypes;
			}
		}

		/// <summary>
		/// A connection to this system's database with the login of the session.
		/// </summary>
		internal clsMyConnection CreateConnection()
		{
			clsMyConnection conn = new clsMyConnection(mbUseTrustedConnection);
			conn.UserName = msLoginUserName;
			conn.Password = msLoginPassword;
			conn.ServerIP = msServerIP;
			return conn;
		}

		/// <summary>
		/// The first result of a query or procedure. Errors reach the caller.
		/// </summary>
		internal DataTable GetTable(string CommandText, CommandType Type, params SqlParameter[] Parameters)
		{
			using (clsMyConnection conn = CreateConnection())
			{
				using (SqlCommand cmd = conn.CreateSqlCommand())
				{
					cmd.CommandType = Type;
					cmd.CommandText = CommandText;
					cmd.Parameters.AddRange(Parameters);
					DataSet data = conn.GetDataSet(cmd, false);
					return data.Tables.Count > 0 ? data.Tables[0] : new DataTable();
				}
			}
		}

		internal void Execute(string CommandText, CommandType Type, params SqlParameter[] Parameters)
		{
			using (clsMyConnection conn = CreateConnection())
			{
				using (SqlCommand cmd = conn.CreateSqlCommand())
				{
					cmd.CommandType = Type;
					cmd.CommandText = CommandText;
					cmd.Parameters.AddRange(Parameters);
					conn.ExecCommandNoReturnVal(cmd);
				}
			}
		}

		internal static SqlParameter Parameter(string Name, SqlDbType Type, object Value)
		{
			SqlParameter parameter = new SqlParameter(Name, Type);
			parameter.Value = Value ?? DBNull.Value;
			return parameter;
		}
	}
}
