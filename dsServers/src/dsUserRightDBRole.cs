using System.Data;

namespace dsServers
{
	/// <summary>
	/// A database role and one of its members (a row of sp_GetUserRightsNew).
	/// </summary>
	public class dsUserRightDBRole
	{
		public string DbRole { get; private set; }
		public string MemberName { get; private set; }

		public static dsUserRightDBRole FromDataRow(DataRow row)
		{
			dsUserRightDBRole role = new dsUserRightDBRole();
			role.DbRole = dsRow.ToStr(row, "DbRole");
			role.MemberName = dsRow.ToStr(row, "MemberName");
			return role;
		}
	}
}
