/*
 * Models one block of recorded video as a time span with image counts, file size, file status,
 * storage location and record flags, built from a dataset row, an archive record or empty
 * defaults. The two data constructors fill every field with a fallback when reading fails, and
 * both stretch the end time to at least 15 minutes after the start. Add and Subtract return new
 * blocks built from Clone, so combining blocks never changes either input. The empty constructor's
 * inverted time range makes it a neutral starting point for a running Add.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;

namespace ObraNia.Sources
{
	public class RecordedVideoBlock
	{
		#region constructors
		/// <summary>
		/// Start is MaxValue and end is MinValue, so the first Add adopts the other block's times:
		/// Add(10:00–10:15) gives 10:00 because MaxValue &gt; 10:00, and 10:15 because MinValue
		/// &lt; 10:15.
		/// </summary>
		public RecordedVideoBlock() 
		{
			_totalImageCount = 0;
			_motionImageCount = 0;
			_eventImageCount = 0;
			_alarmImageCount = 0;
			_timeStart = DateTime.MaxValue;
			_timeEnd = DateTime.MinValue;
			_fileStatus = 0;
			_recordInfo = VideoRecordInfo.RecordInfoNotSet;
			_videoSizeInMB = 0;
		}

		/// <summary>
		/// Every numeric column is parsed separately, so a missing or malformed column falls back
		/// to 0 or RecordInfoNotSet without affecting the others. The cameras are copied into the
		/// field-initialised collection.
		/// </summary>
		internal RecordedVideoBlock(DataRow drow, CameraCollection cameras)
		{
			_cameras.AddRange(cameras);
			// A start time that fails to parse becomes DateTime.MinValue, because the helper
			// returns that instead of throwing.
			_timeStart = DataSetUTC2DateTime(drow["StartTime"].ToString());
			try
			{
				_timeEnd = DataSetUTC2DateTime(drow["EndTime"].ToString()).ToLocalTime();

				// Each block spans at least 15 minutes: a start of 10:00 with an end of 10:05
				// becomes 10:00–10:15.
				if (_timeEnd < _timeStart.AddMinutes(15))
					_timeEnd = _timeStart.AddMinutes(15);
			}
			catch { _timeEnd = _timeStart; }

			try { _videoSizeInMB = int.Parse(drow["FileSize"].ToString()); }
			catch { _videoSizeInMB = 0; }
			try { _fileStatus = int.Parse(drow["FileStatus"].ToString()); }
			catch { _fileStatus = 0; }
			// The integer is cast to the enum without checking that a matching member exists.
			try { _locationOfVideo = (VideoLocation)int.Parse(drow["LocationOfVideo"].ToString()); }
			catch { _locationOfVideo = 0; }
			try { _alarmImageCount = int.Parse(drow["NumberAlarmImages"].ToString()); }
			catch { _alarmImageCount = 0; }
			try { _eventImageCount = int.Parse(drow["NumberEventImages"].ToString()); }
			catch { _eventImageCount = 0; }
			try { _totalImageCount = int.Parse(drow["NumberFileImages"].ToString()); }
			catch { _totalImageCount = 0; }
			try { _motionImageCount = int.Parse(drow["NumberMotionImages"].ToString()); }
			catch { _motionImageCount = 0; }
			try { _recordInfo = (VideoRecordInfo)int.Parse(drow["RecordInfo"].ToString()); }
			catch { _recordInfo = VideoRecordInfo.RecordInfoNotSet; }
		}

		/// <summary>
		/// Parsed times are marked as UTC, not converted. An unparsable start becomes MinValue, and
		/// an unparsable end becomes start plus 15 minutes.
		/// </summary>
		internal RecordedVideoBlock(dsServers.dsVideoArchive archive, CameraCollection cameras)
		{
			_cameras = new CameraCollection();
			_cameras.AddRange(cameras);
			if (DateTime.TryParse(archive.StartTime, out _timeStart))
				_timeStart = DateTime.SpecifyKind(_timeStart, DateTimeKind.Utc);
			else
				_timeStart = DateTime.MinValue;

			if (DateTime.TryParse(archive.EndTime, out _timeEnd))
			{
				_timeEnd = DateTime.SpecifyKind(_timeEnd, DateTimeKind.Utc);

				if (_timeEnd < _timeStart.AddMinutes(15))
					_timeEnd = _timeStart.AddMinutes(15);
			}
			else
				_timeEnd = _timeStart.AddMinutes(15);

			_videoSizeInMB = archive.FileSize;
			_fileStatus = archive.FileStatus;
			_locationOfVideo = (VideoLocation)archive.LocationOfVideo;
			_alarmImageCount = archive.NumberAlarmImages;
			_eventImageCount = archive.NumberEventImages;
			_totalImageCount = archive.NumberFileImages;
			_motionImageCount = archive.NumberMotionImages;
			_recordInfo = (VideoRecordInfo)archive.RecordInfo;
		}
		#endregion

		#region properties
		public DateTime TimeStart
		{
			get { return _timeStart; }
			set { _timeStart = value; }
		}

		public DateTime TimeEnd
		{
			get { return _timeEnd; }
			set { _timeEnd = value; }
		}

		public int VideoSizeInMB
		{
			get { return _videoSizeInMB; }
			set { _videoSizeInMB = value; }
		}
		public int FileStatus
		{
			get { return _fileStatus; }
			set { _fileStatus = value; }
		}
		public VideoLocation LocationOfVideo
		{
			get { return _locationOfVideo; }
			set { _locationOfVideo = value; }
		}
		public int AlarmImageCount
		{
			get { return _alarmImageCount; }
			set { _alarmImageCount = value; }
		}
		public int EventImageCount
		{
			get { return _eventImageCount; }
			set { _eventImageCount = value; }
		}
		public int TotalImageCount
		{
			get { return _totalImageCount; }
			set { _totalImageCount = value; }
		}
		public int MotionImageCount
		{
			get { return _motionImageCount; }
			set { _motionImageCount = value; }
		}
		public VideoRecordInfo RecordInfo
		{
			get { return _recordInfo; }
			set { _recordInfo = value; }
		}

		public CameraCollection Cameras
		{
			get { return _cameras; }
		}

		/// <summary>
		/// True when the size, any image count or the record flags are above zero; FileStatus and
		/// LocationOfVideo do not count.
		/// </summary>
		public bool ContainsAnyVideo
		{
			get
			{
				return (_videoSizeInMB > 0 ||
					_alarmImageCount > 0 ||
					_totalImageCount > 0 ||
					_motionImageCount > 0 ||
					_recordInfo > 0 ||
					_eventImageCount > 0);
			}
		}
		#endregion
		#region methods
		/// <summary>
		/// The copy has an empty camera collection, since Cameras has no setter and is not assigned
		/// here.
		/// </summary>
		public RecordedVideoBlock Clone()
		{
			return new RecordedVideoBlock()
				{
					TimeStart = _timeStart,
					TimeEnd = _timeEnd,
					RecordInfo = _recordInfo,
					AlarmImageCount = _alarmImageCount,
					EventImageCount = _eventImageCount,
					MotionImageCount = _motionImageCount,
					FileStatus = _fileStatus,					
					LocationOfVideo = _locationOfVideo,
					TotalImageCount = _totalImageCount,
					VideoSizeInMB = _videoSizeInMB,
				};
		}

		/// <summary>
		/// Returns the union of both time ranges and the sums of the image counts and sizes, with
		/// no overflow check. RecordInfo, FileStatus and LocationOfVideo come from this block only.
		/// Example: 10:00–10:15 with 10:05–10:30 gives 10:00–10:30.
		/// </summary>
		public RecordedVideoBlock Add(RecordedVideoBlock block)
		{
			RecordedVideoBlock b = this.Clone();
			if (b.TimeStart > block.TimeStart)
				b.TimeStart = block.TimeStart;
			if (b.TimeEnd < block.TimeEnd)
				b.TimeEnd = block.TimeEnd;
			b.AlarmImageCount = _alarmImageCount + block.AlarmImageCount;
			b.EventImageCount = _eventImageCount + block.EventImageCount;
			b.MotionImageCount = _motionImageCount + block.MotionImageCount;
			b.TotalImageCount = _totalImageCount + block.TotalImageCount;
			b.VideoSizeInMB = _videoSizeInMB + block.VideoSizeInMB;

			return b;
		}

		/// <summary>
		/// Each count and the size are clamped at zero: 5 alarm images minus 8 gives 0, not -3.
		/// Times and flags are kept from this block.
		/// </summary>
		public RecordedVideoBlock Subtract(RecordedVideoBlock block)
		{
			RecordedVideoBlock b = this.Clone();
			b.AlarmImageCount = Math.Max(_alarmImageCount - block.AlarmImageCount, 0);
			b.EventImageCount = Math.Max( _eventImageCount - block.EventImageCount, 0);
			b.MotionImageCount = Math.Max(_motionImageCount - block.MotionImageCount, 0);
			b.TotalImageCount = Math.Max(_totalImageCount - block.TotalImageCount, 0);
			b.VideoSizeInMB = Math.Max(_videoSizeInMB - block.VideoSizeInMB, 0);


			return b;
		}
		#endregion
		#region private fields
		private DateTime _timeStart;
		private DateTime _timeEnd;
		private int _videoSizeInMB;
		private int _fileStatus;
		private VideoLocation _locationOfVideo;
		private int _alarmImageCount;
		private int _eventImageCount;
		private int _motionImageCount;
		private int _totalImageCount;
		private VideoRecordInfo _recordInfo;
		/// <summary>
		/// Created with the instance, so Cameras is never null, even for blocks from the empty
		/// constructor or Clone.
		/// </summary>
		private CameraCollection _cameras = new CameraCollection();
		#endregion

		#region helpers
		/// <summary>
		/// Accepts US-style, ISO 8601 and millisecond ISO strings under the invariant culture. It
		/// then adds the hour part of the local UTC offset that "%z" produces; with an offset of -5
		/// the result is 5 hours earlier. On failure it writes a trace line and returns MinValue.
		/// </summary>
		private static DateTime DataSetUTC2DateTime(string utcTimeStr)
		{
			try
			{
                string[] formats = {"M/d/yyyy h:m:s tt", "yyyy-MM-ddTHH:mm:sszzz", "yyyy-MM-ddTHH:mm:ss.fffzzz"};
                DateTime tim = DateTime.ParseExact(utcTimeStr, formats, CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeLocal);

                int hourOffset = int.Parse(tim.ToString("%z"));

                return tim.AddHours(hourOffset);
			}
			catch (Exception)
			{
				Trace.Write("Trouble parsing date: " + utcTimeStr);
			}

			return DateTime.MinValue;
		}
		#endregion helpers
	}
}
