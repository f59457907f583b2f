using System;

namespace ObraNia.Sources
{
	// The constructor from the recorder database's archive rows, apart from RecordedVideoBlock.cs
	// because it needs the dsServers library.
	public partial class RecordedVideoBlock
	{
		/// <summary>
		/// Times from the archive row are marked as UTC without conversion; an unparsable start
		/// becomes MinValue and an unparsable end becomes start plus 15 minutes.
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
	}
}
