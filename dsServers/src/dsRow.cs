using System;
using System.Data;

namespace dsServers
{
	/// <summary>
	/// Reads one column of a result row. A column the result does not have, or a NULL, reads as
	/// 0, false or ""; text is right-trimmed because fixed-width columns pad it with spaces.
	/// </summary>
	internal static class dsRow
	{
		internal static bool Has(DataRow row, string column)
		{
			return row.Table.Columns.Contains(column) && row[column] != DBNull.Value;
		}

		internal static int ToInt(DataRow row, string column)
		{
			return Has(row, column) ? Convert.ToInt32(row[column]) : 0;
		}

		internal static bool ToBool(DataRow row, string column)
		{
			return Has(row, column) && Convert.ToBoolean(row[column]);
		}

		internal static string ToStr(DataRow row, string column)
		{
			return Has(row, column) ? Convert.ToString(row[column]).TrimEnd() : "";
		}
	}
}
