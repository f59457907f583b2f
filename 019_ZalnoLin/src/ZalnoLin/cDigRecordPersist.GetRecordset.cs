using System.Data.SqlClient;

namespace ZalnoLin
{
	public partial class cDigRecordPersist
	{
		/// <summary>
		/// Runs the query on the given SQL Server database with a SQL login and returns the rows as
		/// a client-side recordset, converted by dalteVia's clsMyConnection.
		/// </summary>
		private ADODB.Recordset GetRecordset(ref string astrSQL, ref string astrUID, ref string astrPWD, ref string astrServer, ref string astrDatabaseName)
		{
			var builder = new SqlConnectionStringBuilder();
			builder.DataSource = astrServer;
			builder.InitialCatalog = astrDatabaseName;
			builder.UserID = astrUID;
			builder.Password = astrPWD;
			using (var connection = new SqlConnection(builder.ConnectionString))
			using (var command = new SqlCommand(astrSQL, connection))
			{
				return dalteVia.clsMyConnection.GetRecordSet(command);
			}
		}
	}
}
