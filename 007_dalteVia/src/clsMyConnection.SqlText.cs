using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace dalteVia
{
	public partial class clsMyConnection
	{
		/// <summary>
		/// Runs one statement that returns no rows. Returns false when it fails, and the error is
		/// then kept for ErrorNumber, ErrorSource and ErrorDescription. A connection that is
		/// already open (SaveRoles opens it once around many statements) is used and left open;
		/// otherwise one is opened for this statement and closed again.
		/// </summary>
		public bool ExecSQL(ref string astrSQL)
		{
			bool blnOpened = false;
			try
			{
				if (mcnConnection.State != ConnectionState.Open)
				{
					OpenConnection();
					blnOpened = true;
				}
				var cmd = new SqlCommand(astrSQL, mcnConnection);
				cmd.CommandType = System.Data.CommandType.Text;
				ExecCommandNoReturnVal(cmd);
				return true;
			}
			catch (Exception exc)
			{
				ProjectData.SetProjectError(exc);
				mlErrorNumber = Information.Err().Number;
				msErrorSource = Information.Err().Source;
				msErrorString = Information.Err().Description;
				ProjectData.ClearProjectError();
				return false;
			}
			finally
			{
				if (blnOpened)
				{
					CloseConnection();
				}
			}
		}

		/// <summary>
		/// Runs the SQL text and returns its rows as a client-side recordset positioned on the
		/// first row. Opens a connection that is always closed again, as GetDataSetFromSQL does.
		/// </summary>
		public ADODB.Recordset GetRecordsetFromSQL(ref string astrSQL)
		{
			OpenConnection();
			var cmd = new SqlCommand(astrSQL, mcnConnection);
			cmd.CommandType = System.Data.CommandType.Text;
			try
			{
				SQLMutex.WaitOne();
				return GetRecordSet(cmd);
			}
			finally
			{
				SQLMutex.ReleaseMutex();
				CloseConnection();
			}
		}
	}
}
