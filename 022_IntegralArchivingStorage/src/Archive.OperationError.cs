using System.Data.OleDb;

using Integral.Archiving.Contracts;

namespace Integral.Archiving.Storage
{
	public partial class Archive
	{
		/// <summary>
		/// Inserts one OperationError row. Times are stored as DateTime ticks, as
		/// GetLastUpdateOperationError reads them back. The caller supplies the transaction.
		/// </summary>
		private void AddOperationErrorRow(OleDbCommand cmd, ArchiveOperationError error)
		{
			cmd.CommandText = "INSERT INTO OperationError (OperationID, SourceID, ErrorSourceType, IntervalStartTime, "
				+ "IntervalEndTime, RetryCount, ErrorStackTrace) VALUES (?, ?, ?, ?, ?, ?, ?)";

			cmd.Parameters.Clear();
			cmd.Parameters.AddWithValue("OperationID", (int)error.OperationID);
			cmd.Parameters.AddWithValue("SourceID", error.RecorderSourceGuid);
			cmd.Parameters.AddWithValue("ErrorSourceType", (int)error.ErrorSource);
			cmd.Parameters.AddWithValue("IntervalStartTime", (decimal)error.StartInterval.Ticks);
			cmd.Parameters.AddWithValue("IntervalEndTime", (decimal)error.EndInterval.Ticks);
			cmd.Parameters.AddWithValue("RetryCount", error.RetryCount);
			cmd.Parameters.AddWithValue("ErrorStackTrace", error.ErrorStackTrace);

			cmd.ExecuteNonQuery();
		}
	}
}
