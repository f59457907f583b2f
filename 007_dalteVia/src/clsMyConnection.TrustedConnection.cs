using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace dalteVia
{
	/// <summary>
	/// The newer form of the connection that 010, 012, 018 and dsServers use: made with the
	/// authentication mode, disposed when done, and able to log in with the Windows account
	/// (trusted connection) instead of a SQL login.
	/// </summary>
	public partial class clsMyConnection : IDisposable
	{
		private bool mbUseTrustedConnection;

		public clsMyConnection(bool UseTrustedConnection) : this()
		{
			mbUseTrustedConnection = UseTrustedConnection;
		}

		/// <summary>
		/// True logs in with the Windows account of the process; UserName and Password are then
		/// ignored.
		/// </summary>
		public bool UseTrustedConnection
		{
			get
			{
				return mbUseTrustedConnection;
			}
			set
			{
				mbUseTrustedConnection = value;
			}
		}

		/// <summary>
		/// Fills a DataSet from a command made by CreateSqlCommand, serialised on the shared
		/// mutex as GetDataSetFromSQL is. With bTrapErrors a failure returns null and is kept for
		/// ErrorNumber, ErrorSource and ErrorDescription, as ExecSQL keeps it; otherwise the
		/// exception reaches the caller. The connection is left as it is.
		/// </summary>
		public DataSet GetDataSet(SqlCommand cmd, bool bTrapErrors)
		{
			SQLMutex.WaitOne();
			try
			{
				return GetDataSet(cmd);
			}
			catch (Exception exc) when (bTrapErrors)
			{
				ProjectData.SetProjectError(exc);
				mlErrorNumber = Information.Err().Number;
				msErrorSource = Information.Err().Source;
				msErrorString = Information.Err().Description;
				ProjectData.ClearProjectError();
				return null;
			}
			finally
			{
				SQLMutex.ReleaseMutex();
			}
		}

		/// <summary>
		/// Closes the connection and frees it.
		/// </summary>
		public void Dispose()
		{
			CloseConnection();
			mcnConnection.Dispose();
		}
	}
}
