/*
 * Wraps one SqlConnection, built from a server address, credentials, a catalog and an instance
 * name kept per server by InstanceHelper, and converts between SqlClient and ADODB. SetServer
 * writes the connection string, and OpenConnection opens it, retrying without the instance name on
 * most SQL errors. GetDataSetFromSQL opens the connection, runs a text query and closes it.
 * CreateSqlCommand and BuildSqlCommand return commands bound to the same connection, and
 * BuildSqlCommand translates an ADODB command. A static mutex shared by every instance serialises
 * connection-string rewrites and command execution.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using ADODB;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;


namespace dalteVia
{
	[ProgId("clsMyConnection_NET.clsMyConnection" )]
	public partial class clsMyConnection
	{
		private string msErrorString;
		private int mlErrorNumber;
		private string msErrorSource;
		private string msUserName;
		private string msPassword;
		private string msServerIP;
		private string msCatalogName;
		private SqlConnection mcnConnection;
		/// <summary>
		/// Static, so one lock is shared by all instances in the process; it guards SetServer's
		/// rewrite of the connection string and the execution in GetDataSetFromSQL and
		/// ExecCommandNoReturnVal.
		/// </summary>
		private static Mutex SQLMutex = new Mutex();
		
		public string UserName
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
		
		public string Password
		{
			get
			{
				return msPassword;
			}
			set
			{
				msPassword = value;
			}
		}
		
		public string ServerIP
		{
			get
			{
				return msServerIP;
			}
			set
			{
				msServerIP = value;
			}
		}
		
		public string CatalogName
		{
			get
			{
				return msCatalogName;
			}
			set
			{
				msCatalogName = value;
			}
		}
		
		/// <summary>
		/// Not stored in this object: reads and writes go through InstanceHelper keyed by the
		/// current ServerIP, so changing ServerIP changes which instance name is seen.
		/// </summary>
		public string InstanceName
		{
			get
			{
				return InstanceHelper.GetInstanceName(ServerIP);
			}
			set
			{
				InstanceHelper.SetInstanceName(ServerIP, value);
			}
		}
		
		internal string ErrorSource
		{
			get
			{
				return msErrorSource;
			}
		}
		
		internal int ErrorNumber
		{
			get
			{
				return mlErrorNumber;
			}
		}
		
		internal string ErrorDescription
		{
			get
			{
				return msErrorString;
			}
		}
		
		private void SetServerFLLog(string astrServerName)
		{
			SetServer(astrServerName, "FLLog");
		}
		
		/// <summary>
		/// Rebuilds the connection string for the given server, appending a backslash and the
		/// instance name when one exists; server HOST with instance INST gives data source
		/// HOST\INST. It also overwrites CatalogName, which defaults to DigitalSENTRY.
		/// </summary>
		private void SetServer(string astrServerName, string strCatalogName = "DigitalSENTRY")
		{
			var instanceName = InstanceName;
			if (!string.IsNullOrEmpty(instanceName))
			{
				astrServerName = astrServerName + "\\" + instanceName;
			}
			
			// The shared lock keeps the CatalogName change and the connection-string swap from
			// interleaving with another thread's update or query.
			SQLMutex.WaitOne();
			try
			{
			var builder = new SqlConnectionStringBuilder();
			CatalogName = strCatalogName;
			builder.DataSource = astrServerName;
			builder.InitialCatalog = CatalogName;
			// A five-second login timeout keeps each failed attempt short, which matters because
			// OpenConnection may make two attempts.
			builder.ConnectTimeout = 5;
			builder.UserID = msUserName;
			builder.Password = msPassword;
			// A trusted connection logs in with the Windows account of the process; SqlClient
			// then ignores the user ID and password.
			builder.IntegratedSecurity = mbUseTrustedConnection;
			mcnConnection.ConnectionString = builder.ConnectionString;
			}
			finally
			{
				SQLMutex.ReleaseMutex();
			}
		}
		
		/// <summary>
		/// Opens the connection, first with the instance name stored for ServerIP. It returns true
		/// on success and never returns false; every failure leaves as an exception.
		/// </summary>
		internal bool OpenConnection()
		{
			// Captured before the retry so the original instance name can be restored if the
			// second attempt also fails.
			string instanceName = InstanceName;

			// First try with the configured instance name.
			// If that fails, retry without an instance name.
			SetServer(ServerIP);
			
			try
			{
				mcnConnection.Open();
				return true;
			}
			catch (SqlException exc)
			{
				Trace.WriteLine(exc.ToString());
				// Rethrows without retrying only when the stored instance is DS_MSSQLSERVER and
				// the message lacks "instance-specific"; any other SqlException falls through to
				// the retry below.
				if (!exc.Message.Contains("instance-specific") && 
					Operators.CompareString(InstanceName, "DS_MSSQLSERVER", false) == 0)
				{
					throw;
				}
			}
			
			// Clears the stored instance so that SetServer omits the backslash suffix. Whether
			// empty or null is stored depends on whether a name was set before; SetServer treats
			// both the same.
			if (!string.IsNullOrEmpty(instanceName))
			{
				InstanceName = string.Empty;
			}
			else
			{
				InstanceName = null;
			}
			
			SetServer(ServerIP);
			try
			{
				mcnConnection.Open();
				return true;
			}
			catch (SqlException exc)
			{
				Trace.WriteLine(exc.ToString());
				// After a second failure the original instance name and connection string are
				// restored before rethrowing, so the next call starts again from the configured
				// instance.
				InstanceName = instanceName;
				SetServer(ServerIP);
				throw;
			}
		}
		
		/// <summary>
		/// Closes only an open connection. Any exception is swallowed and reported as false, so a
		/// close error in a finally block never replaces the exception already in flight.
		/// </summary>
		internal bool CloseConnection()
		{
			try
			{
				if (mcnConnection.State == ConnectionState.Open)
				{
					mcnConnection.Close();
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
		
		/// <summary>
		/// Each call opens the connection, runs the text query under the shared lock and closes the
		/// connection in finally, even when the query throws. OpenConnection rebuilds the
		/// connection string with the default catalog, which replaces a catalog set earlier by
		/// ConnectionInfoValidFLLog.
		/// </summary>
		public DataSet GetDataSetFromSQL(string astrSQL)
		{
			OpenConnection();
			var cmd = new SqlCommand(astrSQL, mcnConnection);
			cmd.CommandType = System.Data.CommandType.Text;
			try
			{
				SQLMutex.WaitOne();
				return GetDataSet(cmd);
			}
			finally
			{
				SQLMutex.ReleaseMutex();
				CloseConnection();
			}
		}
		
		/// <summary>
		/// Runs the command under the shared lock but neither opens nor closes a connection. The
		/// command's connection must already be open, for example one returned by CreateSqlCommand.
		/// </summary>
		public void ExecCommandNoReturnVal(SqlCommand acmdCommand)
		{
			try
			{
				SQLMutex.WaitOne();
				acmdCommand.ExecuteNonQuery();
			}
			finally
			{
				SQLMutex.ReleaseMutex();
			}
		}
		
		/// <summary>
		/// Same test as ConnectionInfoValid, but it points the connection at the FLLog catalog. The
		/// non-short-circuit &amp; evaluates all three comparisons, and a null field compares equal
		/// to empty, so it fails the test.
		/// </summary>
		public bool ConnectionInfoValidFLLog()
		{
			bool result;
			
			if (Operators.CompareString(msServerIP, "", TextCompare:false) != 0 & 
				Operators.CompareString(msUserName, "", TextCompare:false) != 0 & 
				Operators.CompareString(msPassword, "", TextCompare:false) != 0)
			{
				result = true;
				SetServerFLLog(msServerIP);
			}
			else
			{
				result = false;
			}
			return result;
		}
		
		/// <summary>
		/// Returns true and rebuilds the connection string for the default catalog only when
		/// server, user name and password are all non-empty; otherwise the connection is left as it
		/// was.
		/// </summary>
		public bool ConnectionInfoValid()
		{
			bool result;
			if (Operators.CompareString(msServerIP, "", TextCompare:false) != 0 & 
				Operators.CompareString(msUserName, "", TextCompare:false) != 0 & 
				Operators.CompareString(msPassword, "", TextCompare:false) != 0)
			{
				result = true;
				SetServer(msServerIP);
			}
			else
			{
				result = false;
			}
			return result;
		}
		
		private void Class_Initialize()
		{
			msUserName = "";
			msPassword = "";
			msServerIP = "";
			// The connection object is created once and reused; later calls change only its
			// connection string.
			mcnConnection = new SqlConnection();
		}
		
		public clsMyConnection()
		{
			Class_Initialize();
		}
		
		/// <summary>
		/// Opens the connection if it is not already open and leaves it open; nothing here closes
		/// it afterwards.
		/// </summary>
		public SqlCommand CreateSqlCommand()
		{
			if (mcnConnection.State != ConnectionState.Open)
			{
				OpenConnection();
			}

			var cmd = mcnConnection.CreateCommand();

			return cmd;
		}
		
		/// <summary>
		/// Builds a SqlCommand on this connection from an ADODB command, copying text, timeout and
		/// parameters. For stored procedures the call escape is stripped to a bare name: "{ ? =
		/// call dbo.GetItems(?, ?) }" loses its prefix, then " }", then everything from the last
		/// "(", leaving "dbo.GetItems".
		/// </summary>
		public SqlCommand BuildSqlCommand(ADODB.Command aCmd)
		{
			var result = new SqlCommand(aCmd.CommandText, mcnConnection);
			result.CommandTimeout = aCmd.CommandTimeout;
			if (Debugger.IsAttached)
			{
				Debugger.Break();
			}
			if (aCmd.CommandType == ADODB.CommandTypeEnum.adCmdStoredProc)
			{
				string queryString = aCmd.CommandText;
				if (queryString.StartsWith("{ ? = call "))
				{
					// Replace removes every occurrence of the text, not only the leading one; the
					// same holds for the " }" removal below.
					queryString = queryString.Replace("{ ? = call ", "");
				}
				if (queryString.StartsWith("{ call "))
				{
					queryString = queryString.Replace("{ call ", "");
				}
				if (queryString.EndsWith(" }"))
				{
					queryString = queryString.Replace(" }", "");
				}
				if (queryString.EndsWith(")"))
				{
					// LastIndexOf finds the start of the final parenthesised argument list, so
					// only that trailing part is cut off.
					int argIndex1 = queryString.LastIndexOf("(");
					if (argIndex1 >= 0)
					{
						queryString = queryString.Substring(0, argIndex1);
					}
				}
				result.CommandText = queryString;
			}
			foreach (ADODB.Parameter parameter in aCmd.Parameters)
			{
				// Each ADODB parameter becomes a SqlParameter with the same name, size and value
				// and a SqlDbType from the ADODB-to-SqlDbType overload.
				result.Parameters.Add(parameter.Name, TranslateType(parameter.Type), parameter.Size).Value = parameter.Value;
			}
			// Any command type other than the five listed throws NotSupportedException, after the
			// parameters have already been added to the new command.
			switch (aCmd.CommandType)
			{
				case ADODB.CommandTypeEnum.adCmdStoredProc:
					result.CommandType = System.Data.CommandType.StoredProcedure;
					break;
				case ADODB.CommandTypeEnum.adCmdTableDirect:
					result.CommandType = System.Data.CommandType.TableDirect;
					break;
				case ADODB.CommandTypeEnum.adCmdText:
				case ADODB.CommandTypeEnum.adCmdUnknown:
				case ADODB.CommandTypeEnum.adCmdUnspecified:
					result.CommandType = System.Data.CommandType.Text;
					break;
				default:
					throw new NotSupportedException("Unsupported ADODB command type.");
			}
			return result;
		}
		
		/// <summary>
		/// Fill opens and closes the command's connection itself when it is closed, and leaves an
		/// open connection open.
		/// </summary>
		public static DataSet GetDataSet(SqlCommand cmd)
		{
			using (var adapter = new SqlDataAdapter(cmd))
			{
				var dataSet = new DataSet();
				adapter.Fill(dataSet);
				return dataSet;
			}
		}
		
		public static ADODB.Recordset GetRecordSet(SqlCommand cmd)
		{
			using (var adapter = new SqlDataAdapter(cmd))
			{
				var table = new DataTable();
				adapter.Fill(table);
				return ConvertToRecordset(table);
			}
		}
		
		/// <summary>
		/// Builds a disconnected client-side recordset. Fields are appended from the table's
		/// columns, the recordset is opened with no source, each row is added, and UpdateBatch
		/// commits the added rows locally before the cursor returns to the first record.
		/// </summary>
		public static ADODB.Recordset ConvertToRecordset(DataTable inTable)
		{
			//creating a record set
			if (Debugger.IsAttached)
			{
				Debugger.Break();
			}

			var result = new ADODB.Recordset();
			result.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
			ADODB.Fields resultFields = result.Fields;

			DataColumnCollection inColumns = inTable.Columns;
			foreach (DataColumn column in inColumns)
			{
				// Field types come from each column's CLR type, so string columns become
				// adVarChar. MaxLength is passed as is; a column with no set limit has -1.
				resultFields.Append(column.ColumnName, TranslateType(column.DataType), 
					column.MaxLength, column.AllowDBNull ? 
					ADODB.FieldAttributeEnum.adFldIsNullable : 
					ADODB.FieldAttributeEnum.adFldUnspecified, null);
			}
			result.Open(System.Reflection.Missing.Value, 
				System.Reflection.Missing.Value, 
				ADODB.CursorTypeEnum.adOpenStatic, 
				ADODB.LockTypeEnum.adLockOptimistic, 0);
			foreach (DataRow dataRow in inTable.Rows)
			{
				result.AddNew(System.Reflection.Missing.Value, System.Reflection.Missing.Value);
				// Fields are read by index, which relies on their having been appended in the same
				// order as the table's columns.
				for (int columnIndex = 0; columnIndex <= inColumns.Count - 1; columnIndex++)
				{
					switch (resultFields[columnIndex].Type)
					{
						case ADODB.DataTypeEnum.adVarChar:
						case ADODB.DataTypeEnum.adBSTR:
						case ADODB.DataTypeEnum.adLongVarChar:
						case ADODB.DataTypeEnum.adLongVarWChar:
						case ADODB.DataTypeEnum.adVarWChar:
							// Use the short-form of the string built in VB.
							// Otherwise if the record contains Null, the
							// ADODB recordset builder complains that it
							// wasn't explicitly assigned.
							if (dataRow[columnIndex] != null && dataRow[columnIndex] != System.DBNull.Value)
							{
								resultFields[columnIndex].Value = dataRow[columnIndex].ToString();
							}
							continue;
						default:
							// Non-string fields get the raw cell value, DBNull included.
							resultFields[columnIndex].Value = dataRow[columnIndex];
							break;
					}
				}
			}
			result.UpdateBatch(ADODB.AffectEnum.adAffectAll);
			// MoveFirst is called only when rows exist, so an empty table yields an empty
			// recordset without any cursor move.
			if (result.RecordCount > 0)
			{
				result.MoveFirst();
			}
			return result;
		}
		
		/// <summary>
		/// Maps ADODB types to SqlDbType for parameters. Several ADODB types collapse into one:
		/// adDate, adDBDate, adFileTime and adDBTimeStamp all give DateTime, and any type not
		/// listed gives NVarChar.
		/// </summary>
		private static SqlDbType TranslateType(ADODB.DataTypeEnum columnType)
		{
			switch (columnType)
			{
				case ADODB.DataTypeEnum.adBigInt:
				case ADODB.DataTypeEnum.adUnsignedBigInt:
					return SqlDbType.BigInt;
				case ADODB.DataTypeEnum.adBinary:
					return SqlDbType.Binary;
				case ADODB.DataTypeEnum.adBoolean:
					return SqlDbType.Bit;
				case ADODB.DataTypeEnum.adBSTR:
					return SqlDbType.NVarChar;
				case ADODB.DataTypeEnum.adChar:
					return SqlDbType.Char;
				case ADODB.DataTypeEnum.adCurrency:
					return SqlDbType.Money;
				case ADODB.DataTypeEnum.adDate:
					return SqlDbType.DateTime;
				case ADODB.DataTypeEnum.adFileTime:
				case ADODB.DataTypeEnum.adDBDate:
					return SqlDbType.DateTime;
				case ADODB.DataTypeEnum.adDBTime:
					return SqlDbType.Time;
				case ADODB.DataTypeEnum.adDBTimeStamp:
					return SqlDbType.DateTime;
				case ADODB.DataTypeEnum.adDecimal:
					return SqlDbType.Decimal;
				case ADODB.DataTypeEnum.adDouble:
					return SqlDbType.Float;
				case ADODB.DataTypeEnum.adGUID:
					return SqlDbType.UniqueIdentifier;
				case ADODB.DataTypeEnum.adInteger:
				case ADODB.DataTypeEnum.adUnsignedInt:
					return SqlDbType.Int;
				case ADODB.DataTypeEnum.adVarBinary: //Raw bytes
				case ADODB.DataTypeEnum.adLongVarBinary:
					return SqlDbType.VarBinary;
				case ADODB.DataTypeEnum.adLongVarChar: //Long string data
					return SqlDbType.Text;
				case ADODB.DataTypeEnum.adVarChar:
					return SqlDbType.VarChar;
				case ADODB.DataTypeEnum.adLongVarWChar: //Long dtring data, wide chars
					return SqlDbType.NText;
				case ADODB.DataTypeEnum.adVarWChar:
					return SqlDbType.NVarChar;
				case ADODB.DataTypeEnum.adNumeric: //Note this is too ambiguous to convert at present.
				case ADODB.DataTypeEnum.adVarNumeric:
					return SqlDbType.Real;
				case ADODB.DataTypeEnum.adSingle: //? got no match
					return SqlDbType.Float;
				case ADODB.DataTypeEnum.adSmallInt:
				case ADODB.DataTypeEnum.adUnsignedSmallInt:
					return SqlDbType.SmallInt;
				case ADODB.DataTypeEnum.adTinyInt:
				case ADODB.DataTypeEnum.adUnsignedTinyInt:
					return SqlDbType.TinyInt;
				case ADODB.DataTypeEnum.adEmpty:
				case ADODB.DataTypeEnum.adVariant:
					return SqlDbType.Variant;
				case ADODB.DataTypeEnum.adArray:
				case ADODB.DataTypeEnum.adChapter:
				case ADODB.DataTypeEnum.adError:
				case ADODB.DataTypeEnum.adIDispatch:
				case ADODB.DataTypeEnum.adIUnknown:
				case ADODB.DataTypeEnum.adPropVariant:
				case ADODB.DataTypeEnum.adUserDefined:
				default: //Most others seem to be unhandled by default
					return SqlDbType.NVarChar;
			}
		}
		
		/// <summary>
		/// Maps SqlDbType back to ADODB, and a round trip does not always return the starting type:
		/// adVarWChar gives NVarChar, which gives adBSTR. Types not listed, such as NChar, give
		/// adVariant.
		/// </summary>
		private static ADODB.DataTypeEnum TranslateType(SqlDbType columnType)
		{
			switch (columnType)
			{
				case SqlDbType.BigInt:
					return ADODB.DataTypeEnum.adBigInt;
				case SqlDbType.Binary:
					return ADODB.DataTypeEnum.adBinary;
				case SqlDbType.Bit:
					return ADODB.DataTypeEnum.adBoolean;
				case SqlDbType.NVarChar:
					return ADODB.DataTypeEnum.adBSTR;
				case SqlDbType.Char:
					return ADODB.DataTypeEnum.adChar;
				case SqlDbType.Money:
					return ADODB.DataTypeEnum.adCurrency;
				case SqlDbType.Date:
					return ADODB.DataTypeEnum.adDate;
				case SqlDbType.DateTime:
				case SqlDbType.DateTime2:
					return ADODB.DataTypeEnum.adDBDate;
				case SqlDbType.Time:
					return ADODB.DataTypeEnum.adDBTime;
				case SqlDbType.Timestamp:
					return ADODB.DataTypeEnum.adDBTimeStamp;
				case SqlDbType.Decimal:
					return ADODB.DataTypeEnum.adDecimal;
				case SqlDbType.Real:
					return ADODB.DataTypeEnum.adDouble;
				case SqlDbType.UniqueIdentifier:
					return ADODB.DataTypeEnum.adGUID;
				case SqlDbType.Int:
					return ADODB.DataTypeEnum.adInteger;
				case SqlDbType.VarBinary: //Raw bytes
					return ADODB.DataTypeEnum.adLongVarBinary;
				case SqlDbType.Text: //Long string data
					return ADODB.DataTypeEnum.adLongVarChar;
				case SqlDbType.VarChar:
					return ADODB.DataTypeEnum.adVarChar;
				case SqlDbType.NText: //Long dtring data, wide chars
					return ADODB.DataTypeEnum.adLongVarWChar;
				case SqlDbType.Float:
					return ADODB.DataTypeEnum.adSingle;
				case SqlDbType.SmallInt:
					return ADODB.DataTypeEnum.adSmallInt;
				case SqlDbType.TinyInt:
					return ADODB.DataTypeEnum.adTinyInt;
				case SqlDbType.Variant:
					return ADODB.DataTypeEnum.adVariant;
				default:
					return ADODB.DataTypeEnum.adVariant;
			}
		}
		
		/// <summary>
		/// ConvertToRecordset uses this to pick each field's ADODB type from the column's CLR type;
		/// for example, Decimal becomes adCurrency and Byte[] becomes adLongVarBinary.
		/// </summary>
		private static ADODB.DataTypeEnum TranslateType(System.Type columnType)
		{
			// Matches on the full type name. Unlisted types, including string and Guid,
			// become adVarChar.
			switch (columnType.UnderlyingSystemType.ToString())
			{
				case "System.Boolean":
					return ADODB.DataTypeEnum.adBoolean;
				case "System.Byte":
					return ADODB.DataTypeEnum.adUnsignedTinyInt;
				case "System.Char":
					return ADODB.DataTypeEnum.adChar;
				case "System.DateTime":
					return ADODB.DataTypeEnum.adDate;
				case "System.Decimal":
					return ADODB.DataTypeEnum.adCurrency;
				case "System.Double":
					return ADODB.DataTypeEnum.adDouble;
				case "System.Int16":
					return ADODB.DataTypeEnum.adSmallInt;
				case "System.Int32":
					return ADODB.DataTypeEnum.adInteger;
				case "System.Int64":
					return ADODB.DataTypeEnum.adBigInt;
				case "System.SByte":
					return ADODB.DataTypeEnum.adTinyInt;
				case "System.Single":
					return ADODB.DataTypeEnum.adSingle;
				case "System.UInt16":
					return ADODB.DataTypeEnum.adUnsignedSmallInt;
				case "System.UInt32":
					return ADODB.DataTypeEnum.adUnsignedInt;
				case "System.UInt64":
					return ADODB.DataTypeEnum.adUnsignedBigInt;
				case "System.Byte[]":
					return ADODB.DataTypeEnum.adLongVarBinary;
				default:
					return ADODB.DataTypeEnum.adVarChar;
			}
		}
	}
}
