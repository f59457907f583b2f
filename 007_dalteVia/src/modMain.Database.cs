using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace dalteVia
{
	internal static partial class modMain
	{
		/// <summary>
		/// Reads the version text from sp_DatabaseVersion (its DatabaseVersion column). Returns ""
		/// when the connection details are incomplete or no version comes back.
		/// </summary>
		public static string GetDBVersion(clsMyConnection objConnection)
		{
			string sVersion = "";
			if (objConnection.ConnectionInfoValid())
			{
				string sSQL = "sp_DatabaseVersion";
				ADODB.Recordset recVersion = objConnection.GetRecordsetFromSQL(ref sSQL);
				if (!recVersion.EOF && !Information.IsDBNull(recVersion.Fields["DatabaseVersion"].Value))
				{
					sVersion = Strings.Trim(Conversions.ToString(recVersion.Fields["DatabaseVersion"].Value));
				}
				recVersion = null;
			}
			return sVersion;
		}

		/// <summary>
		/// Gives (AddUser true) or takes away (false) the user's access to the FLLog database,
		/// logged in as the administrator. Returns false when the connection details are
		/// incomplete or the change fails. The user name comes with its quotes doubled for SQL
		/// text; it is passed as a parameter here, so the doubling is undone first.
		/// </summary>
		public static bool FLLogAddDeleteUser(string UserName, bool AddUser, string AdminUserName, string AdminPassword, string ServerIP)
		{
			string sSQL;
			if (AddUser)
			{
				sSQL = "if not exists (select * from dbo.sysusers where name = @UserName) exec sp_grantdbaccess @UserName";
			}
			else
			{
				sSQL = "if exists (select * from dbo.sysusers where name = @UserName) exec sp_revokedbaccess @UserName";
			}
			return ExecFLLog(sSQL, UserName, AdminUserName, AdminPassword, ServerIP);
		}

		/// <summary>
		/// Lets the user read the FLLog database (the db_datareader role) when the user may run
		/// reports in the client or manage the configuration, and takes that role away otherwise.
		/// IsVersion200 (database exactly 2.0.0) changes nothing here.
		/// </summary>
		public static bool ReportUserSet(string UserName, bool ReportsInClient, string AdminUserName, string AdminPassword, string ServerIP, bool IsVersion200, bool ConfigManager)
		{
			string sSQL;
			if (ReportsInClient || ConfigManager)
			{
				sSQL = "exec sp_addrolemember 'db_datareader', @UserName";
			}
			else
			{
				sSQL = "exec sp_droprolemember 'db_datareader', @UserName";
			}
			return ExecFLLog(sSQL, UserName, AdminUserName, AdminPassword, ServerIP);
		}

		private static bool ExecFLLog(string sSQL, string UserName, string AdminUserName, string AdminPassword, string ServerIP)
		{
			var objConnection = new clsMyConnection();
			objConnection.UserName = AdminUserName;
			objConnection.Password = AdminPassword;
			objConnection.ServerIP = ServerIP;
			if (!objConnection.ConnectionInfoValidFLLog())
			{
				return false;
			}
			// OpenConnection sets the DigitalSENTRY catalog again, so the batch itself switches to
			// the FLLog catalog that ConnectionInfoValidFLLog chose.
			string sCatalog = objConnection.CatalogName;
			try
			{
				using (SqlCommand cmd = objConnection.CreateSqlCommand())
				{
					cmd.CommandText = "use [" + sCatalog + "]; " + sSQL;
					cmd.Parameters.Add("@UserName", SqlDbType.NVarChar, 128).Value = UserName.Replace("''", "'");
					objConnection.ExecCommandNoReturnVal(cmd);
				}
				return true;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				ProjectData.ClearProjectError();
				return false;
			}
			finally
			{
				objConnection.CloseConnection();
			}
		}
	}
}
