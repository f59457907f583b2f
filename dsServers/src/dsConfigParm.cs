using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace dsServers
{
	/// <summary>
	/// A server setting (a row of sp_GetConfigParms / ConfigurationParameter).
	/// </summary>
	public class dsConfigParm
	{
		public string ParentKey { get; private set; }
		public string SubKey { get; private set; }
		public string Value { get; internal set; }
		public bool Hidden { get; private set; }
		public string Description { get; private set; }
		public bool UserUpdate { get; private set; }
		public bool UserDelete { get; private set; }

		internal dsConfigParm(string ParentKey, string SubKey, string Value, bool Hidden, string Description, bool UserUpdate, bool UserDelete)
		{
			this.ParentKey = ParentKey;
			this.SubKey = SubKey;
			this.Value = Value;
			this.Hidden = Hidden;
			this.Description = Description;
			this.UserUpdate = UserUpdate;
			this.UserDelete = UserDelete;
		}

		public static dsConfigParm FromDataRow(DataRow row)
		{
			return new dsConfigParm(dsRow.ToStr(row, "ParentKey"),
			                        dsRow.ToStr(row, "SubKey"),
			                        dsRow.ToStr(row, "Value"),
			                        dsRow.ToBool(row, "Hidden"),
			                        dsRow.ToStr(row, "Description"),
			                        dsRow.ToBool(row, "UserUpdate"),
			                        dsRow.ToBool(row, "UserDelete"));
		}
	}

	/// <summary>
	/// The server settings of a system. GetData reads them again.
	/// </summary>
	public class dsConfigParms : List<dsConfigParm>
	{
		internal dsSystem mobjSystem;

		public void GetData()
		{
			DataTable table = mobjSystem.GetTable("sp_GetConfigParms", CommandType.StoredProcedure);
			Clear();
			foreach (DataRow row in table.Rows)
			{
				Add(dsConfigParm.FromDataRow(row));
			}
		}

		/// <summary>
		/// Stores a new setting (sp_ConfigurationParameters_Insert) and lists it.
		/// </summary>
		public void AddParamater(string ParentKey, string SubKey, string Value, bool Hidden, string Description, bool UserUpdate, bool UserDelete)
		{
			mobjSystem.Execute("sp_ConfigurationParameters_Insert", CommandType.StoredProcedure,
			                   dsSystem.Parameter("@ParentKey", SqlDbType.NVarChar, ParentKey),
			                   dsSystem.Parameter("@SubKey", SqlDbType.NVarChar, SubKey),
			                   dsSystem.Parameter("@Value", SqlDbType.NVarChar, Value),
			                   dsSystem.Parameter("@Hidden", SqlDbType.Bit, Hidden),
			                   dsSystem.Parameter("@Description", SqlDbType.NVarChar, Description),
			                   dsSystem.Parameter("@UserUpdate", SqlDbType.Bit, UserUpdate),
			                   dsSystem.Parameter("@UserDelete", SqlDbType.Bit, UserDelete));
			Add(new dsConfigParm(ParentKey, SubKey, Value, Hidden, Description, UserUpdate, UserDelete));
		}

		/// <summary>
		/// Stores a new value for a listed setting (sp_ConfigurationParameters_Update), keeping
		/// its other fields; keys compare without case, as the database compares them.
		/// </summary>
		public void UpdateParamater(string ParentKey, string SubKey, string Value)
		{
			dsConfigParm param = Find(p => string.Equals(p.ParentKey, ParentKey, StringComparison.OrdinalIgnoreCase) &&
			                               string.Equals(p.SubKey, SubKey, StringComparison.OrdinalIgnoreCase));
			if (param == null)
			{
				throw new ArgumentException("No setting " + ParentKey + "/" + SubKey + " is listed.");
			}

			mobjSystem.Execute("sp_ConfigurationParameters_Update", CommandType.StoredProcedure,
			                   dsSystem.Parameter("@pParentKey", SqlDbType.NVarChar, ParentKey),
			                   dsSystem.Parameter("@pSubKey", SqlDbType.NVarChar, SubKey),
			                   dsSystem.Parameter("@pValue", SqlDbType.NVarChar, Value),
			                   dsSystem.Parameter("@pHidden", SqlDbType.Bit, param.Hidden),
			                   dsSystem.Parameter("@pDescription", SqlDbType.NVarChar, param.Description),
			                   dsSystem.Parameter("@pUserUpdate", SqlDbType.Bit, param.UserUpdate),
			                   dsSystem.Parameter("@pUserDelete", SqlDbType.Bit, param.UserDelete),
			                   dsSystem.Parameter("@UserIP", SqlDbType.NVarChar, mobjSystem.Environment.LocalIPAddress));
			param.Value = Value;
		}
	}
}
