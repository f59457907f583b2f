using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;

namespace dalteVia
{
	public partial class dsUserRights
	{
		/// <summary>
		/// Creates a SQL Server login for the user on the given system, with the system's
		/// catalog as default database, and gives it access to that database. With
		/// UseEncryptedPassword the first PasswordSize bytes of EncryptedPassword are the
		/// password already hashed (skip_encryption); otherwise Password is used. Returns false
		/// when the connection details are incomplete or a step fails; the error is then kept in
		/// ExtendedErrorNumber and ExtendedErrorString.
		/// </summary>
		private bool AddUserEx(int SystemId, string UserName, string Password, bool UseEncryptedPassword, object EncryptedPassword, int PasswordSize)
		{
			bool result = false;
			clsMyConnection objConnection = (clsMyConnection)mobjMyConnections[Conversions.ToString(SystemId)];
			ProjectData.ClearProjectError();
			try
			{
				if (objConnection.ConnectionInfoValid())
				{
					try
					{
						using (SqlCommand cmd = objConnection.CreateSqlCommand())
						{
							if (UseEncryptedPassword)
							{
								byte[] abPassword = new byte[PasswordSize];
								Array.Copy((byte[])EncryptedPassword, abPassword, PasswordSize);
								cmd.CommandText = "declare @HashedPassword sysname set @HashedPassword = convert(sysname, @EncryptedPassword) " +
									"exec sp_addlogin @UserName, @HashedPassword, @DefaultDB, null, null, 'skip_encryption'";
								cmd.Parameters.Add("@EncryptedPassword", SqlDbType.VarBinary, PasswordSize).Value = abPassword;
							}
							else
							{
								cmd.CommandText = "exec sp_addlogin @UserName, @Password, @DefaultDB";
								cmd.Parameters.Add("@Password", SqlDbType.NVarChar, 128).Value = Password;
							}
							cmd.Parameters.Add("@UserName", SqlDbType.NVarChar, 128).Value = UserName;
							cmd.Parameters.Add("@DefaultDB", SqlDbType.NVarChar, 128).Value = objConnection.CatalogName;
							objConnection.ExecCommandNoReturnVal(cmd);

							cmd.Parameters.Clear();
							cmd.CommandText = "exec sp_grantdbaccess @UserName";
							cmd.Parameters.Add("@UserName", SqlDbType.NVarChar, 128).Value = UserName;
							objConnection.ExecCommandNoReturnVal(cmd);
						}
						result = true;
					}
					finally
					{
						objConnection.CloseConnection();
					}
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				sExtendedErrorNumber = Microsoft.VisualBasic.Information.Err().Number;
				sExtendedErrorString = Microsoft.VisualBasic.Information.Err().Description;
				ProjectData.ClearProjectError();
				result = false;
			}
			return result;
		}

		private string GetDBVersion(int SystemId)
		{
			return modMain.GetDBVersion((clsMyConnection)mobjMyConnections[Conversions.ToString(SystemId)]);
		}
	}
}
