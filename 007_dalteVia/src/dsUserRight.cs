/*
 * Holds one user's application role flags and writes them to a SQL Server database as role
 * memberships. Setting RoleString turns role text into the public boolean flags by substring
 * search. The *Text properties supply the exact role names used both for that parsing and inside
 * the generated SQL. SaveRoles needs mbUserAdmin and a usable mobjMyConnection; it opens the
 * connection, and BlockForRoles drops the user from the managed roles, re-adds those whose flags
 * are set, then closes the connection. Per-role failures build up in the drop and add messages
 * read through RoleMsgString, while connection and permission failures go to ErrorString and
 * ErrorExtendedString. Database version checks, cached after the first lookup, decide which newer
 * roles take part.
 */
using System;
using Microsoft.VisualBasic;
using System.Runtime.InteropServices;

namespace dalteVia
{
	[ProgId("dsUserRight_NET.dsUserRight")]
	public partial class dsUserRight
	{
		/// <summary>
		/// Database version text, fetched once by DBVersion and then reused; an empty result is not
		/// kept, so the next DBVersion call tries GetDBVersion again.
		/// </summary>
		private string msDatabaseVersion;
		private clsMyConnection mobjMyConnection;
		/// <summary>
		/// Raw role text last given to RoleString. DefineSecurity derives the flags from it, but
		/// setting a flag by hand never rewrites this text.
		/// </summary>
		private string msRoleString;
		private string msUserName;
		/// <summary>
		/// Gate for SaveRoles: the constructor sets it false, and SaveRoles refuses with
		/// "Insufficient Rights" while it is false.
		/// </summary>
		private bool mbUserAdmin;
		/// <summary>
		/// Short and detailed messages for open, close or permission failures in SaveRoles; both
		/// are cleared at the start of every SaveRoles call.
		/// </summary>
		private string msErrorString;
		private string msExtendedErrorString;
		private string msRoleMsgString;
		/// <summary>
		/// Per-role failure lists filled by DropRolesError and AddRolesError, cleared by SaveRoles
		/// and joined by RoleMsgString.
		/// </summary>
		private string msDropRolesMsg;
		private string msAddRolesMsg;

		/// <summary>
		/// Role names used as search text by DefineSecurity and, for the roles BlockForRoles
		/// handles, as the database role name in the SQL, so editing one changes both the parsing
		/// and the role that is dropped or added.
		/// </summary>
		private const string mANALOG_OUTPUT_USER = "Analog Output User";
		private const string mCHANGE_COLORS = "Change Colors";
		private const string mREPORTS_IN_CLIENT = "Reports in Client";
		private const string mPTZ_USER = "PTZ User";
		private const string mZONE_ADMIN = "Zone Administrator";
		private const string mALARM_ACTIVITY = "Alarm Activity";
		private const string mALARM_CLEARER = "Alarm Clearer";
		private const string mAPPLICATION_EXIT = "Application Exit";
		private const string mCONFIGURATION_MANAGER = "Configuration Manager";
		private const string mCONFIGURATION_VIEWER = "Configuration Viewer";
		private const string mEVENT_VIEWER = "Event Viewer";
		private const string mEXPORT_USER = "Export User";
		private const string mLIVE_VIDEO = "Live Video";
		private const string mNO_CONFIGURATION = "No Configuration";
		private const string mPOINT_STATUS = "Point Status";
		private const string mPOINT_STATUS_VIEWER = "Point Status Viewer";
		private const string mPRINT_USER = "Print User";
		private const string mRECORDED_VIDEO_VIEWER = "Recorded Video Viewer";
		private const string mUSER_ADMINISTRATOR = "User Administrator";
		private const string mERROR_VIEWER = "Error Viewer";
		private const string mMANUAL_RECORD = "Manual Record";
		private const string mCHANGE_PASSWORD = "Change Password";
		private const string mDISABLE_EVENT_MONITOR = "Disable Event Monitor";
		private const string mDISABLE_ERROR_MONITOR = "Disable System Messages";
		private const string mTAPE_INFO = "Tape Info";
		private const string mTAPE_REQUEST = "Tape Request";
		private const string mDATABASE_ADMIN = "Database Admin";
		private const string mDELETE_COMPUTER = "Delete Computer";
		private const string mERROR_INFO = "Informational Messages";
		private const string mERROR_WARNING = "Warning Messages";
		private const string mERROR_CRITICAL = "Critical Messages";
		private const string mAUDIO_MONITOR = "Audio Monitor";
		private const string mAUDIO_DEFAULT_ON = "Audio Default On";

		/// <summary>
		/// Flags set by DefineSecurity when RoleString is assigned and read by BlockForRoles to
		/// choose which roles to add; callers may also set them directly before calling SaveRoles.
		/// </summary>
		public bool AudioDefaultOn;
		public bool AudioMonitor;
		public bool AnalogOutputUser;
		public bool ChangeColors;
		public bool ReportsInClient;
		public bool PTZUser;
		public bool ZoneAdmin;
		public bool CriticalMessage;
		public bool WarningMessage;
		public bool InformationalMessage;
		public bool DeleteComputer;
		public bool AlarmActivity;
		public bool AlarmClearer;
		public bool ConfigManager;
		public bool ConfigViewer;
		public bool EventViewer;
		public bool ExportUser;
		public bool LiveVideo;
		public bool NoConfig;
		public bool PointStatus;
		public bool PointStatusViewer;
		public bool PrintUser;
		public bool RecordedVideoViewer;
		public bool UserAdmin;
		public bool ApplicationExit;
		public bool ErrorViewer;
		public bool ManualRecord;
		public bool ChangePassword;
		public bool DisableErrorMonitor;
		public bool DisableEventMonitor;
		public bool TapeInfo;
		public bool TapeRequest;
		public bool DatabaseAdmin;

		/// <summary>
		/// Joins 25 role names with semicolons and no trailing separator, e.g. "Alarm
		/// Activity;Alarm Clearer;...;Zone Administrator". Application Exit, Audio Default On,
		/// Database Admin, No Configuration, Point Status, Point Status Viewer, Tape Info and Tape
		/// Request are not included.
		/// </summary>
		public string AllRolesTextAsString()
		{
			string functionReturnValue = null;
			string tempAllRoles = "";
			string tempCommaPrefix = "";

			// The prefix is empty, so the result starts directly with the first role name.
			tempAllRoles = tempCommaPrefix + AlarmActivityText + ";";
			tempAllRoles = tempAllRoles + AlarmClearerText + ";";
			tempAllRoles = tempAllRoles + AnalogOutputUserText + ";";
			tempAllRoles = tempAllRoles + AudioMonitorText + ";";
			tempAllRoles = tempAllRoles + ChangeColorsText + ";";
			tempAllRoles = tempAllRoles + ChangePasswordText + ";";
			tempAllRoles = tempAllRoles + ConfigManagerText + ";";
			tempAllRoles = tempAllRoles + ConfigViewerText + ";";
			tempAllRoles = tempAllRoles + CriticalMessageText + ";";
			tempAllRoles = tempAllRoles + DeleteComputerText + ";";
			tempAllRoles = tempAllRoles + DisableErrorMonitorText + ";";
			tempAllRoles = tempAllRoles + DisableEventMonitorText + ";";
			tempAllRoles = tempAllRoles + ErrorViewerText + ";";
			tempAllRoles = tempAllRoles + EventViewerText + ";";
			tempAllRoles = tempAllRoles + ExportUserText + ";";
			tempAllRoles = tempAllRoles + InformationalMessageText + ";";
			tempAllRoles = tempAllRoles + LiveVideoText + ";";
			tempAllRoles = tempAllRoles + ManualRecordText + ";";
			tempAllRoles = tempAllRoles + PrintUserText + ";";
			tempAllRoles = tempAllRoles + PTZUserText + ";";
			tempAllRoles = tempAllRoles + RecordedVideoViewerText + ";";
			tempAllRoles = tempAllRoles + ReportsInClientText + ";";
			tempAllRoles = tempAllRoles + UserAdminText + ";";
			tempAllRoles = tempAllRoles + WarningMessageText + ";";
			tempAllRoles = tempAllRoles + ZoneAdminText;

			functionReturnValue = tempAllRoles;
			return functionReturnValue;
		}


		/// <summary>
		/// Drop failures come first, then add failures, with a CRLF between them only when both
		/// exist; e.g. drop text D and add text A give D, CRLF, A. With no failures the result is
		/// an empty string, which SaveRoles needs in order to report success.
		/// </summary>
		internal string RoleMsgString
		{
			get
			{
				string functionReturnValue = null;
				string TempRoleMsgString = "";

				if (!string.IsNullOrEmpty(msDropRolesMsg))
				{
					TempRoleMsgString = msDropRolesMsg;
				}
				if (!string.IsNullOrEmpty(msAddRolesMsg))
				{
					if (!string.IsNullOrEmpty(TempRoleMsgString))
					{
						TempRoleMsgString = TempRoleMsgString + "\r\n";
					}
					TempRoleMsgString = TempRoleMsgString + msAddRolesMsg;
				}

				functionReturnValue = TempRoleMsgString;
				return functionReturnValue;
			}

		}

		/// <summary>
		/// Set by SaveRoles or BlockForRoles only for connection or permission failures, not for
		/// single role statements.
		/// </summary>
		internal string ErrorString
		{
			get
			{
				return msErrorString;
			}

		}

		internal string ErrorExtendedString
		{
			get
			{
				return msExtendedErrorString;
			}

		}

		/// <summary>
		/// Read-only view of mbUserAdmin, the same value that gates SaveRoles.
		/// </summary>
		public bool LoggedUserAdmin
		{
			get
			{
				return mbUserAdmin;
			}

		}

		/// <summary>
		/// Assigning recomputes every flag at once, overwriting any flags changed by hand before.
		/// </summary>
		public string RoleString
		{
			get
			{
				return msRoleString;
			}

			set
			{
				msRoleString = value;
				// Must run on every assignment so the flags match the new text before SaveRoles
				// reads them.
				DefineSecurity();
			}

		}

		/// <summary>
		/// In BlockForRoles this flag maps to the server role sysadmin, not to a database role with
		/// this name.
		/// </summary>
		public string DatabaseAdminText
		{
			get
			{
				return mDATABASE_ADMIN;
			}

		}



		/// <summary>
		/// Login whose roles SaveRoles changes; BlockForRoles trims and lowercases it for the
		/// self-check and passes it through modMain.FixQuotes before putting it into SQL.
		/// </summary>
		internal string UserName
		{
			get
			{
				return msUserName;
			}

			set
			{
				msUserName = value;
			}

		}

		/// <summary>
		/// Tape Request and Tape Info are only parsed by DefineSecurity; BlockForRoles neither
		/// drops nor adds them.
		/// </summary>
		public string TapeRequestText
		{
			get
			{
				return mTAPE_REQUEST;
			}

		}

		public string TapeInfoText
		{
			get
			{
				return mTAPE_INFO;
			}

		}

		public string DisableEventMonitorText
		{
			get
			{
				return mDISABLE_EVENT_MONITOR;
			}

		}

		public string DisableErrorMonitorText
		{
			get
			{
				return mDISABLE_ERROR_MONITOR;
			}

		}

		public string ChangePasswordText
		{
			get
			{
				return mCHANGE_PASSWORD;
			}

		}

		public string ManualRecordText
		{
			get
			{
				return mMANUAL_RECORD;
			}

		}

		/// <summary>
		/// Parsed into ErrorViewer and listed by AllRolesTextAsString, but BlockForRoles has no
		/// drop or add statement for it.
		/// </summary>
		public string ErrorViewerText
		{
			get
			{
				return mERROR_VIEWER;
			}

		}

		/// <summary>
		/// Application Exit is only parsed; BlockForRoles never sends it to the database.
		/// </summary>
		public string ApplicationExitText
		{
			get
			{
				return mAPPLICATION_EXIT;
			}

		}

		public string UserAdminText
		{
			get
			{
				return mUSER_ADMINISTRATOR;
			}

		}

		public string RecordedVideoViewerText
		{
			get
			{
				return mRECORDED_VIDEO_VIEWER;
			}

		}

		public string PrintUserText
		{
			get
			{
				return mPRINT_USER;
			}

		}

		/// <summary>
		/// "Point Status" is contained in "Point Status Viewer", so any role text holding the
		/// viewer name also sets PointStatus in DefineSecurity.
		/// </summary>
		public string PointStatusViewerText
		{
			get
			{
				return mPOINT_STATUS_VIEWER;
			}

		}

		public string PointStatusText
		{
			get
			{
				return mPOINT_STATUS;
			}

		}

		/// <summary>
		/// Parsed into AudioDefaultOn only; BlockForRoles neither drops nor adds this role.
		/// </summary>
		public string AudioDefaultOnText
		{
			get
			{
				return mAUDIO_DEFAULT_ON;
			}

		}

		/// <summary>
		/// Also the name ProcessAudioRoles looks up in sysusers and creates as a database role when
		/// it is missing.
		/// </summary>
		public string AudioMonitorText
		{
			get
			{
				return mAUDIO_MONITOR;
			}

		}

		public string CriticalMessageText
		{
			get
			{
				return mERROR_CRITICAL;
			}

		}

		public string WarningMessageText
		{
			get
			{
				return mERROR_WARNING;
			}

		}

		public string InformationalMessageText
		{
			get
			{
				return mERROR_INFO;
			}

		}

		/// <summary>
		/// No Configuration is only parsed and is not written by BlockForRoles.
		/// </summary>
		public string NoConfigText
		{
			get
			{
				return mNO_CONFIGURATION;
			}

		}

		public string LiveVideoText
		{
			get
			{
				return mLIVE_VIDEO;
			}

		}

		public string ExportUserText
		{
			get
			{
				return mEXPORT_USER;
			}

		}

		public string EventViewerText
		{
			get
			{
				return mEVENT_VIEWER;
			}

		}

		public string ConfigViewerText
		{
			get
			{
				return mCONFIGURATION_VIEWER;
			}

		}

		public string ConfigManagerText
		{
			get
			{
				return mCONFIGURATION_MANAGER;
			}

		}

		public string AlarmClearerText
		{
			get
			{
				return mALARM_CLEARER;
			}

		}

		public string DeleteComputerText
		{
			get
			{
				return mDELETE_COMPUTER;
			}

		}

		public string AlarmActivityText
		{
			get
			{
				return mALARM_ACTIVITY;
			}

		}

		public string ZoneAdminText
		{
			get
			{
				return mZONE_ADMIN;
			}

		}

		public string PTZUserText
		{
			get
			{
				return mPTZ_USER;
			}

		}

		public string AnalogOutputUserText
		{
			get
			{
				return mANALOG_OUTPUT_USER;
			}

		}

		public string ReportsInClientText
		{
			get
			{
				return mREPORTS_IN_CLIENT;
			}

		}

		public string ChangeColorsText
		{
			get
			{
				return mCHANGE_COLORS;
			}

		}

		/// <summary>
		/// Returns the same connection instance that SaveRoles opens and closes, so settings
		/// changed on it apply to the next save.
		/// </summary>
		internal clsMyConnection ConnectionInfo
		{
			get
			{
				return mobjMyConnection;
			}

		}

		/// <summary>
		/// The first failure writes a header line and then "role - description"; each later failure
		/// adds a CRLF and another such line. The description is read from the connection at call
		/// time, so this must run right after the failed ExecSQL.
		/// </summary>
		void AddRolesError(string WorkingRole)
		{
			if (string.IsNullOrEmpty(msAddRolesMsg))
			{
				msAddRolesMsg = "Error trying to add the following role(s):" + "\r\n" + WorkingRole + " - " + mobjMyConnection.ErrorDescription;
			}
			else
			{
				msAddRolesMsg = msAddRolesMsg + "\r\n" + WorkingRole + " - " + mobjMyConnection.ErrorDescription;
			}
		}

		/// <summary>
		/// Same pattern as AddRolesError for the drop list, e.g. the header line, CRLF, then "Zone
		/// Administrator - &lt;connection error description&gt;".
		/// </summary>
		void DropRolesError(string WorkingRole)
		{
			if (string.IsNullOrEmpty(msDropRolesMsg))
			{
				msDropRolesMsg = "Error trying to drop the following role(s):" + "\r\n" + WorkingRole + " - " + mobjMyConnection.ErrorDescription;
			}
			else
			{
				msDropRolesMsg = msDropRolesMsg + "\r\n" + WorkingRole + " - " + mobjMyConnection.ErrorDescription;
			}
		}

		/// <summary>
		/// Returns true only when the connection opened and closed cleanly and every role statement
		/// succeeded; otherwise details are in RoleMsgString or ErrorString.
		/// </summary>
		internal bool SaveRoles()
		{

			// Clearing the four messages makes RoleMsgString and the error properties describe
			// only this call.
			msAddRolesMsg = "";
			msDropRolesMsg = "";
			msErrorString = "";
			msExtendedErrorString = "";

			bool TempResult = false;
			bool bIsZoneAdmin = false;
			bool bIsPTZUser = false;
			bool bIsAnalogOutput = false;
			bool bIsAudioMonitor = false;
			bool bIsReportUser = false;
			bool bIsChangeColors = false;

			bool bOuterResult = false;

			string sCurrentUser = null;
			string sEscapedUser = null;
			string sSQLString = null;

			if (mbUserAdmin)
			{
				// Each flag is a version threshold check through DBVersion, and the first one here
				// triggers the version fetch. bIsReportUser and bIsChangeColors only affect
				// whether the audio role is prepared in BlockForRoles.
				bIsZoneAdmin = DBVersion("1.4.2");
				bIsPTZUser = DBVersion("2.0.0");
				bIsAnalogOutput = DBVersion("2.2.0");
				bIsAudioMonitor = DBVersion("2.3.0");
				bIsReportUser = DBVersion("4.0.0.0");
				bIsChangeColors = DBVersion("3.0.0");

				// If the connection is null or its info is invalid nothing runs and no message is
				// set, so the method returns false while ErrorString stays empty.
				if (ConnectionInfoValid())
				{
					if (mobjMyConnection.OpenConnection())
					{
						// sCurrentUser, sEscapedUser and sSQLString are still null here;
						// BlockForRoles assigns its own copies, and the caller never reads them
						// afterwards.
						bOuterResult = BlockForRoles(ref bIsReportUser, ref bIsChangeColors, ref bIsZoneAdmin, ref bIsPTZUser, ref bIsAnalogOutput, ref bIsAudioMonitor, sCurrentUser, sEscapedUser, sSQLString);
					}
					else
					{
						// On an open failure no role statement runs and bOuterResult stays false.
						msErrorString = "Error saving roles.";
						msExtendedErrorString = "Error Number: " + Convert.ToString(mobjMyConnection.ErrorNumber) + "\r\n" + mobjMyConnection.ErrorSource + "\r\n" + mobjMyConnection.ErrorDescription;
					}
				}
			}
			else
			{
				msErrorString = "Insufficient Rights";
				msExtendedErrorString = "Insufficient Rights";
			}

			//=================================================================
			if (string.CompareOrdinal(RoleMsgString, "") == 0 && bOuterResult == true)
			{

				// Needs both a clean close from BlockForRoles and an empty RoleMsgString, so one
				// failed drop or add makes the result false even though every other statement
				// still ran.
				TempResult = true;
			}
			else
			{
				TempResult = false;
			}

			return TempResult;
		}
		/// <summary>
		/// Runs the whole drop-then-add sequence on the already open connection and then closes it.
		/// Every statement runs even after earlier ones fail; a failure only adds to the drop or
		/// add message. The return value reflects only whether CloseConnection succeeded.
		/// </summary>
		private bool BlockForRoles(ref bool bIsReportUser, ref bool bIsChangeColors, ref bool bIsZoneAdmin, ref bool bIsPTZUser, ref bool bIsAnalogOutput, ref bool bIsAudioMonitor, string sCurrentUser, string sEscapedUser, string sSQLString)
		{
			var result = false;

			// Trimmed, lowercased form used only to compare with the connection login; e.g. "
			// Admin " and "admin" are treated as the same login.
			sCurrentUser = Strings.LCase(Strings.Trim(msUserName));

			// This form, built from the untrimmed name, is what every statement below embeds.
			sEscapedUser = modMain.FixQuotes(UserName);

			// sysadmin is dropped only when the target differs from the connection's own login, so
			// the login doing the work keeps its sysadmin membership when it edits itself.
			if (string.CompareOrdinal(sCurrentUser, Strings.LCase(Strings.Trim(mobjMyConnection.UserName))) != 0)
			{
				sSQLString = "sp_dropsrvrolemember '" + sEscapedUser + "', 'sysadmin'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{

					DropRolesError("sysadmin");
				}
			}

			// Newer roles are dropped only when the database version includes them. Reports in
			// Client and Change Colors are dropped under the same 2.0.0 check as PTZ User, not
			// under their own version flags.
			if (bIsZoneAdmin)
			{
				sSQLString = "sp_droprolemember '" + ZoneAdminText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{

					DropRolesError(ZoneAdminText);
				}
			}

			if (bIsPTZUser)
			{
				sSQLString = "sp_droprolemember '" + PTZUserText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{

					DropRolesError(PTZUserText);
				}

				sSQLString = "sp_droprolemember '" + ReportsInClientText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{

					DropRolesError(ReportsInClientText);
				}

				sSQLString = "sp_droprolemember '" + ChangeColorsText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{

					DropRolesError(ChangeColorsText);
				}
			}

			if (bIsAnalogOutput)
			{
				sSQLString = "sp_droprolemember '" + AnalogOutputUserText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{

					DropRolesError(AnalogOutputUserText);
				}
			}

			// Makes sure the Audio Monitor role exists first. bIsAudioMonitor is replaced by that
			// step's result, so when creation fails or no version check passes, both the drop and
			// the add of Audio Monitor are skipped; through ref the caller's variable changes too.
			if (bIsAudioMonitor || bIsReportUser || bIsChangeColors)
			{
				bIsAudioMonitor = ProcessAudioRoles();
			}
			else
			{
				bIsAudioMonitor = false;
			}

			if (bIsAudioMonitor)
			{
				sSQLString = "sp_droprolemember '" + AudioMonitorText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{

					DropRolesError(AudioMonitorText);
				}
			}

			// These drops run unconditionally, one statement per role, so afterwards the user
			// holds none of the managed roles except where a drop failed.
			sSQLString = "sp_droprolemember '" + InformationalMessageText + "', '" + sEscapedUser + "'";
			if (!mobjMyConnection.ExecSQL(ref sSQLString))
			{

				DropRolesError(InformationalMessageText);
			}

			sSQLString = "sp_droprolemember '" + WarningMessageText + "', '" + sEscapedUser + "'";
			if (!mobjMyConnection.ExecSQL(ref sSQLString))
			{

				DropRolesError(WarningMessageText);
			}

			sSQLString = "sp_droprolemember '" + CriticalMessageText + "', '" + sEscapedUser + "'";
			if (!mobjMyConnection.ExecSQL(ref sSQLString))
			{

				DropRolesError(CriticalMessageText);
			}

			sSQLString = "sp_droprolemember '" + DeleteComputerText + "', '" + sEscapedUser + "'";
			if (!mobjMyConnection.ExecSQL(ref sSQLString))
			{

				DropRolesError(DeleteComputerText);
			}

			sSQLString = "sp_droprolemember '" + AlarmActivityText + "', '" + sEscapedUser + "'";
			if (!mobjMyConnection.ExecSQL(ref sSQLString))
			{

				DropRolesError(AlarmActivityText);
			}

			sSQLString = "sp_droprolemember '" + AlarmClearerText + "', '" + sEscapedUser + "'";
			if (!mobjMyConnection.ExecSQL(ref sSQLString))
			{

				DropRolesError(AlarmClearerText);
			}

			sSQLString = "sp_droprolemember '" + ConfigManagerText + "', '" + sEscapedUser + "'";
			if (!mobjMyConnection.ExecSQL(ref sSQLString))
			{

				DropRolesError(ConfigManagerText);
			}

			sSQLString = "sp_droprolemember '" + ConfigViewerText + "', '" + sEscapedUser + "'";
			if (!mobjMyConnection.ExecSQL(ref sSQLString))
			{

				DropRolesError(ConfigViewerText);
			}


			sSQLString = "sp_droprolemember '" + EventViewerText + "', '" + sEscapedUser + "'";
			if (!mobjMyConnection.ExecSQL(ref sSQLString))
			{

				DropRolesError(EventViewerText);
			}


			sSQLString = "sp_droprolemember '" + ExportUserText + "', '" + sEscapedUser + "'";
			if (!mobjMyConnection.ExecSQL(ref sSQLString))
			{

				DropRolesError(ExportUserText);
			}

			sSQLString = "sp_droprolemember '" + LiveVideoText + "', '" + sEscapedUser + "'";
			if (!mobjMyConnection.ExecSQL(ref sSQLString))
			{

				DropRolesError(LiveVideoText);
			}


			sSQLString = "sp_droprolemember '" + PrintUserText + "', '" + sEscapedUser + "'";
			if (!mobjMyConnection.ExecSQL(ref sSQLString))
			{

				DropRolesError(PrintUserText);
			}

			sSQLString = "sp_droprolemember '" + RecordedVideoViewerText + "', '" + sEscapedUser + "'";
			if (!mobjMyConnection.ExecSQL(ref sSQLString))
			{

				DropRolesError(RecordedVideoViewerText);
			}

			sSQLString = "sp_droprolemember '" + UserAdminText + "', '" + sEscapedUser + "'";
			if (!mobjMyConnection.ExecSQL(ref sSQLString))
			{

				DropRolesError(UserAdminText);
			}

			sSQLString = "sp_droprolemember '" + ManualRecordText + "', '" + sEscapedUser + "'";
			if (!mobjMyConnection.ExecSQL(ref sSQLString))
			{

				DropRolesError(ManualRecordText);
			}

			sSQLString = "sp_droprolemember '" + ChangePasswordText + "', '" + sEscapedUser + "'";
			if (!mobjMyConnection.ExecSQL(ref sSQLString))
			{

				DropRolesError(ChangePasswordText);
			}

			sSQLString = "sp_droprolemember '" + DisableErrorMonitorText + "', '" + sEscapedUser + "'";
			if (!mobjMyConnection.ExecSQL(ref sSQLString))
			{

				DropRolesError(DisableErrorMonitorText);
			}

			sSQLString = "sp_droprolemember '" + DisableEventMonitorText + "', '" + sEscapedUser + "'";
			if (!mobjMyConnection.ExecSQL(ref sSQLString))
			{

				DropRolesError(DisableEventMonitorText);
			}


			//====================================================
			//  Start adding the roles
			//
			if (DatabaseAdmin)
			{
				// Adds run only after all drops, so the resulting membership matches the flags
				// instead of merging with earlier roles. sysadmin is added as a server role, the
				// rest as database roles.
				sSQLString = "sp_addsrvrolemember '" + sEscapedUser + "', 'sysadmin'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{

					AddRolesError("sysadmin");
				}
			}

			if (InformationalMessage)
			{
				sSQLString = "sp_addrolemember '" + InformationalMessageText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{

					AddRolesError(InformationalMessageText);
				}
			}

			if (WarningMessage)
			{
				sSQLString = "sp_addrolemember '" + WarningMessageText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{

					AddRolesError(WarningMessageText);
				}
			}

			if (CriticalMessage)
			{
				sSQLString = "sp_addrolemember '" + CriticalMessageText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{

					AddRolesError(CriticalMessageText);
				}
			}

			if (DeleteComputer)
			{
				sSQLString = "sp_addrolemember '" + DeleteComputerText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{

					AddRolesError(DeleteComputerText);
				}
			}

			if (AlarmActivity)
			{
				sSQLString = "sp_addrolemember '" + AlarmActivityText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{

					AddRolesError(AlarmActivityText);
				}
			}

			if (AlarmClearer)
			{
				sSQLString = "sp_addrolemember '" + AlarmClearerText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{

					AddRolesError(AlarmClearerText);
				}
			}

			if (ConfigManager)
			{
				sSQLString = "sp_addrolemember '" + ConfigManagerText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{

					AddRolesError(ConfigManagerText);
				}
			}

			if (ConfigViewer)
			{
				sSQLString = "sp_addrolemember '" + ConfigViewerText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{

					AddRolesError(ConfigViewerText);
				}
			}

			if (EventViewer)
			{
				sSQLString = "sp_addrolemember '" + EventViewerText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{

					AddRolesError(EventViewerText);
				}
			}

			if (ExportUser)
			{
				sSQLString = "sp_addrolemember '" + ExportUserText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{

					AddRolesError(ExportUserText);
				}
			}

			if (LiveVideo)
			{
				sSQLString = "sp_addrolemember '" + LiveVideoText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{

					AddRolesError(LiveVideoText);
				}
			}

			// Version-gated adds need both the version check and the flag. On an older database a
			// set flag is skipped without being recorded as a failure.
			if (bIsZoneAdmin && ZoneAdmin)
			{
				sSQLString = "sp_addrolemember '" + ZoneAdminText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{
					AddRolesError(ZoneAdminText);
				}
			}



			if (bIsPTZUser && PTZUser)
			{
				sSQLString = "sp_addrolemember '" + PTZUserText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{

					AddRolesError(PTZUserText);
				}
			}

			// Reports in Client and Change Colors are added under the 2.0.0 PTZ check, matching
			// how they were dropped above.
			if (bIsPTZUser && ReportsInClient)
			{
				sSQLString = "sp_addrolemember '" + ReportsInClientText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{

					AddRolesError(ReportsInClientText);
				}
			}

			if (bIsPTZUser && ChangeColors)
			{
				sSQLString = "sp_addrolemember '" + ChangeColorsText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{
					AddRolesError(ChangeColorsText);
				}

			}

			if (bIsAnalogOutput && AnalogOutputUser)
			{
				sSQLString = "sp_addrolemember '" + AnalogOutputUserText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{
					AddRolesError(AnalogOutputUserText);
				}
			}

			if (PrintUser)
			{
				sSQLString = "sp_addrolemember '" + PrintUserText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{

					AddRolesError(PrintUserText);
				}
			}

			if (RecordedVideoViewer)
			{
				sSQLString = "sp_addrolemember '" + RecordedVideoViewerText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{

					AddRolesError(RecordedVideoViewerText);
				}
			}

			if (UserAdmin)
			{
				sSQLString = "sp_addrolemember '" + UserAdminText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{

					AddRolesError(UserAdminText);
				}
			}

			if (ManualRecord)
			{
				sSQLString = "sp_addrolemember '" + ManualRecordText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{

					AddRolesError(ManualRecordText);
				}
			}

			if (ChangePassword)
			{
				sSQLString = "sp_addrolemember '" + ChangePasswordText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{

					AddRolesError(ChangePasswordText);
				}
			}

			if (DisableErrorMonitor)
			{
				sSQLString = "sp_addrolemember '" + DisableErrorMonitorText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{

					AddRolesError(DisableErrorMonitorText);
				}
			}

			if (DisableEventMonitor)
			{
				sSQLString = "sp_addrolemember '" + DisableEventMonitorText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{
					AddRolesError(DisableEventMonitorText);
				}
			}

			// Uses bIsAudioMonitor after ProcessAudioRoles replaced it, not the original version
			// check.
			if (bIsAudioMonitor && AudioMonitor)
			{
				sSQLString = "sp_addrolemember '" + AudioMonitorText + "', '" + sEscapedUser + "'";
				if (!mobjMyConnection.ExecSQL(ref sSQLString))
				{

					AddRolesError(AudioMonitorText);
				}
			}
			//
			//====================================================
			if (mobjMyConnection.CloseConnection())
			{
				result = true;
			}
			else
			{
				// A close failure overwrites both error strings and makes the method return false
				// even if every role statement succeeded.
				result = false;

				msErrorString = "Error saving roles.";
				msExtendedErrorString = "Error Number: " + Convert.ToString(mobjMyConnection.ErrorNumber) + "\r\n" + mobjMyConnection.ErrorSource + "\r\n" + mobjMyConnection.ErrorDescription;
			}
			// After a clean close, and only when the 2.0.0 check passed, the user goes to
			// modMain.FLLogAddDeleteUser with the connection credentials. Only when that returns
			// true is modMain.ReportUserSet called with ReportsInClient, an exact ordinal match of
			// the version text with "2.0.0", and ConfigManager. Neither call changes the returned
			// result.
			if (result && bIsPTZUser)
			{
				if (modMain.FLLogAddDeleteUser(sEscapedUser, true, mobjMyConnection.UserName, mobjMyConnection.Password, mobjMyConnection.ServerIP))
				{
					modMain.ReportUserSet(sEscapedUser, ReportsInClient, mobjMyConnection.UserName, mobjMyConnection.Password, mobjMyConnection.ServerIP, string.CompareOrdinal(msDatabaseVersion, "2.0.0") == 0, ConfigManager);
				}
			}
			return result;
		}

		/// <summary>
		/// Fetches the version through GetDBVersion on first use and caches it. Returns false while
		/// no version can be read; otherwise returns modMain.DBVersionCheck for the cached text and
		/// CheckVersion.
		/// </summary>
		private bool DBVersion(string CheckVersion)
		{
			if (string.IsNullOrEmpty(msDatabaseVersion))
			{
				msDatabaseVersion = GetDBVersion();
				if (!string.IsNullOrEmpty(msDatabaseVersion))
				{
					return modMain.DBVersionCheck(msDatabaseVersion, CheckVersion);
				}
				else
				{
					return false;
				}
			}
			else
			{
				return modMain.DBVersionCheck(msDatabaseVersion, CheckVersion);
			}
		}

		/// <summary>
		/// Builds one T-SQL batch that creates the Audio Monitor database role only when no
		/// sysusers row has that name, so repeated runs do not create it again. Returns the ExecSQL
		/// result, or false if anything throws.
		/// </summary>
		private bool ProcessAudioRoles()
		{
			try
			{
				string SQLString = "if not exists (select * from dbo.sysusers where name = N'" + AudioMonitorText + "')  ";
				SQLString = SQLString + " EXEC sp_addrole N'" + AudioMonitorText + "'";
				return mobjMyConnection.ExecSQL(ref SQLString);
			}
			catch
			{
				return false;
			}
		}
		/// <summary>
		/// Recomputes all 33 public flags from msRoleString with a case-sensitive substring search,
		/// so separators and order do not matter. For example, "Point Status Viewer" alone sets
		/// both PointStatusViewer and PointStatus, while "live video" in lower case sets nothing. A
		/// null or empty role string clears every flag.
		/// </summary>
		private void DefineSecurity()
		{
			AnalogOutputUser = Strings.InStr(msRoleString, AnalogOutputUserText) > 0;
			AudioMonitor = Strings.InStr(msRoleString, AudioMonitorText) > 0;
			AudioDefaultOn = Strings.InStr(msRoleString, AudioDefaultOnText) > 0;
			ChangeColors = Strings.InStr(msRoleString, ChangeColorsText) > 0;
			ReportsInClient = Strings.InStr(msRoleString, ReportsInClientText) > 0;
			PTZUser = Strings.InStr(msRoleString, PTZUserText) > 0;
			ZoneAdmin = Strings.InStr(msRoleString, ZoneAdminText) > 0;
			CriticalMessage = Strings.InStr(msRoleString, CriticalMessageText) > 0;
			WarningMessage = Strings.InStr(msRoleString, WarningMessageText) > 0;
			InformationalMessage = Strings.InStr(msRoleString, InformationalMessageText) > 0;
			DeleteComputer = Strings.InStr(msRoleString, DeleteComputerText) > 0;
			AlarmActivity = Strings.InStr(msRoleString, AlarmActivityText) > 0;
			AlarmClearer = Strings.InStr(msRoleString, AlarmClearerText) > 0;
			ApplicationExit = Strings.InStr(msRoleString, ApplicationExitText) > 0;
			ConfigManager = Strings.InStr(msRoleString, ConfigManagerText) > 0;
			ConfigViewer = Strings.InStr(msRoleString, ConfigViewerText) > 0;
			EventViewer = Strings.InStr(msRoleString, EventViewerText) > 0;
			ExportUser = Strings.InStr(msRoleString, ExportUserText) > 0;
			LiveVideo = Strings.InStr(msRoleString, LiveVideoText) > 0;
			NoConfig = Strings.InStr(msRoleString, NoConfigText) > 0;
			PointStatus = Strings.InStr(msRoleString, PointStatusText) > 0;
			PointStatusViewer = Strings.InStr(msRoleString, PointStatusViewerText) > 0;
			PrintUser = Strings.InStr(msRoleString, PrintUserText) > 0;
			RecordedVideoViewer = Strings.InStr(msRoleString, RecordedVideoViewerText) > 0;
			UserAdmin = Strings.InStr(msRoleString, UserAdminText) > 0;
			ErrorViewer = Strings.InStr(msRoleString, ErrorViewerText) > 0;
			ManualRecord = Strings.InStr(msRoleString, ManualRecordText) > 0;
			ChangePassword = Strings.InStr(msRoleString, ChangePasswordText) > 0;
			DisableErrorMonitor = Strings.InStr(msRoleString, DisableErrorMonitorText) > 0;
			DisableEventMonitor = Strings.InStr(msRoleString, DisableEventMonitorText) > 0;
			TapeInfo = Strings.InStr(msRoleString, TapeInfoText) > 0;
			TapeRequest = Strings.InStr(msRoleString, TapeRequestText) > 0;
			DatabaseAdmin = Strings.InStr(msRoleString, DatabaseAdminText) > 0;

		}


		/// <summary>
		/// Treats a missing connection object as invalid; otherwise the connection's own check
		/// decides.
		/// </summary>
		private bool ConnectionInfoValid()
		{
			if (mobjMyConnection == null)
			{
				return false;
			}
			else
			{
				return mobjMyConnection.ConnectionInfoValid();
			}
		}

		/// <summary>
		/// Gives each instance its own connection object and starts without admin rights, so
		/// SaveRoles refuses until mbUserAdmin becomes true.
		/// </summary>
		private void Class_Initialize_Renamed()
		{
			mobjMyConnection = new clsMyConnection();
			mbUserAdmin = false;
		}
		/// <summary>
		/// Construction only runs the initializer; role flags stay false until RoleString is
		/// assigned or set directly.
		/// </summary>
		public dsUserRight()
		{
			Class_Initialize_Renamed();
		}
	}
}
