using System;
using System.Collections.Generic;
using System.Data;

namespace dsServers
{
	/// <summary>
	/// The version of the system's database.
	/// </summary>
	public class dsDatabaseInfo
	{
		private readonly dsSystem mobjSystem;
		private readonly Dictionary<string, bool> mcolChecks = new Dictionary<string, bool>();

		internal dsDatabaseInfo(dsSystem System)
		{
			mobjSystem = System;
		}

		/// <summary>
		/// True when the database is at version Version or later, as the database's own
		/// f_DBVersionCheck decides. Each version is asked once per session.
		/// </summary>
		public bool DatabaseVersionCheck(ref string Version)
		{
			bool result;
			lock (mcolChecks)
			{
				if (!mcolChecks.TryGetValue(Version, out result))
				{
					DataTable table = mobjSystem.GetTable("SELECT dbo.f_DBVersionCheck(@dbver)", CommandType.Text,
					                                      dsSystem.Parameter("@dbver", SqlDbType.NVarChar, Version));
					result = table.Rows.Count > 0 && table.Rows[0][0] != DBNull.Value && Convert.ToBoolean(table.Rows[0][0]);
					mcolChecks.Add(Version, result);
				}
			}
			return result;
		}
	}
}
