using System.Data;
using System.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace dalteVia
{
	public partial class dsUserRight
	{
		/// <summary>
		/// Loads the database roles of UserName into RoleString (names joined by ";"), which sets
		/// every right flag. A member of the sysadmin server role also gets the Database Admin
		/// right. LoggedUserAdmin becomes true when the connected login is a sysadmin or a member
		/// of User Administrator; only then may SaveRoles change roles.
		/// </summary>
		internal void GetMyRoles()
		{
			string sRoles = "";
			bool bUserAdmin = false;
			if (ConnectionInfoValid())
			{
				try
				{
					using (SqlCommand cmd = mobjMyConnection.CreateSqlCommand())
					{
						cmd.CommandText = "select r.name RoleName from dbo.sysusers u " +
							"join dbo.sysmembers m on m.memberuid = u.uid " +
							"join dbo.sysusers r on r.uid = m.groupuid " +
							"where u.name = @UserName " +
							"union all select @DatabaseAdmin where IS_SRVROLEMEMBER('sysadmin', @UserName) = 1";
						cmd.Parameters.Add("@UserName", SqlDbType.NVarChar, 128).Value = msUserName;
						cmd.Parameters.Add("@DatabaseAdmin", SqlDbType.NVarChar, 128).Value = DatabaseAdminText;
						ADODB.Recordset recRoles = clsMyConnection.GetRecordSet(cmd);
						while (!recRoles.EOF)
						{
							if (sRoles != "")
							{
								sRoles = sRoles + ";";
							}
							sRoles = sRoles + Conversions.ToString(recRoles.Fields["RoleName"].Value);
							recRoles.MoveNext();
						}

						cmd.Parameters.Clear();
						cmd.CommandText = "select case when IS_SRVROLEMEMBER('sysadmin') = 1 or IS_MEMBER(@UserAdmin) = 1 then 1 else 0 end IsAdmin";
						cmd.Parameters.Add("@UserAdmin", SqlDbType.NVarChar, 128).Value = UserAdminText;
						ADODB.Recordset recAdmin = clsMyConnection.GetRecordSet(cmd);
						bUserAdmin = !recAdmin.EOF && Conversions.ToInteger(recAdmin.Fields["IsAdmin"].Value) == 1;
					}
				}
				finally
				{
					mobjMyConnection.CloseConnection();
				}
			}
			RoleString = sRoles;
			mbUserAdmin = bUserAdmin;
		}

		private string GetDBVersion()
		{
			return modMain.GetDBVersion(mobjMyConnection);
		}
	}
}
