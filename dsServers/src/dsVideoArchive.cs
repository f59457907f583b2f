using System.Collections.Generic;
using System.Data;

namespace dsServers
{
	/// <summary>
	/// A recorded span of video (a row of sp_getVideoFiles or sp_getVideoFiles2). Times are the
	/// text the procedure returns.
	/// </summary>
	public class dsVideoArchive
	{
		public string StartTime { get; private set; }
		public string EndTime { get; private set; }

		/// <summary>
		/// Megabytes.
		/// </summary>
		public int FileSize { get; private set; }

		public int FileStatus { get; private set; }

		/// <summary>
		/// Where the video is kept (values of 018's VideoLocation); 0 when the result does not
		/// say.
		/// </summary>
		public int LocationOfVideo { get; private set; }

		public int NumberFileImages { get; private set; }
		public int NumberAlarmImages { get; private set; }
		public int NumberMotionImages { get; private set; }
		public int NumberEventImages { get; private set; }

		/// <summary>
		/// Why the video was recorded (values of 018's VideoRecordInfo); 0 (not set) when the
		/// result does not say.
		/// </summary>
		public int RecordInfo { get; private set; }

		/// <summary>
		/// sp_getVideoFiles gives NumberFileImages, NumberAlarmImages, NumberMotionImages and
		/// FileSize in MB; sp_getVideoFiles2 gives ImageCount, AlarmCount, MotionCount,
		/// EventCount, RecordInfo and VideoSize in bytes (as VideoArchive2.VideoSize, which 010
		/// divides by 1024 twice for MB).
		/// </summary>
		public static dsVideoArchive FromDataRow(DataRow row)
		{
			dsVideoArchive archive = new dsVideoArchive();
			archive.StartTime = dsRow.ToStr(row, "StartTime");
			archive.EndTime = dsRow.ToStr(row, "EndTime");
			archive.FileStatus = dsRow.ToInt(row, "FileStatus");
			archive.LocationOfVideo = dsRow.ToInt(row, "LocationOfVideo");
			archive.RecordInfo = dsRow.ToInt(row, "RecordInfo");
			if (row.Table.Columns.Contains("VideoSize"))
			{
				archive.FileSize = dsRow.ToInt(row, "VideoSize") / (1024 * 1024);
				archive.NumberFileImages = dsRow.ToInt(row, "ImageCount");
				archive.NumberAlarmImages = dsRow.ToInt(row, "AlarmCount");
				archive.NumberMotionImages = dsRow.ToInt(row, "MotionCount");
				archive.NumberEventImages = dsRow.ToInt(row, "EventCount");
			}
			else
			{
				archive.FileSize = dsRow.ToInt(row, "FileSize");
				archive.NumberFileImages = dsRow.ToInt(row, "NumberFileImages");
				archive.NumberAlarmImages = dsRow.ToInt(row, "NumberAlarmImages");
				archive.NumberMotionImages = dsRow.ToInt(row, "NumberMotionImages");
				archive.NumberEventImages = dsRow.ToInt(row, "NumberEventImages");
			}
			return archive;
		}
	}

	public class dsVideoArchives : List<dsVideoArchive>
	{
		public static dsVideoArchives FromDataTable(DataTable table)
		{
			dsVideoArchives archives = new dsVideoArchives();
			foreach (DataRow row in table.Rows)
			{
				archives.Add(dsVideoArchive.FromDataRow(row));
			}
			return archives;
		}
	}
}
