using System;
using System.Collections.Generic;

namespace Integral.Archiving.Storage
{
    /// <summary>
    /// An archived stream found by Archive.SearchStreams, with the segments that cover the search
    /// interval. Times are FILETIME values (UTC). The stream's first and last sample times are
    /// those of its segments, kept within the search interval given at construction: a search
    /// from 10:00 to 11:00 over segments from 9:30 to 10:20 and 10:40 to 11:15 gives 10:00 to 11:00.
    /// </summary>
    public class ArchiveStreamInfo
    {
        private readonly StreamType type;
        private readonly int streamID;
        private readonly string name;
        private readonly long startTime;
        private readonly long endTime;
        private readonly List<ArchiveStreamSegmentInfo> segments = new List<ArchiveStreamSegmentInfo>();

        public ArchiveStreamInfo(StreamType type, int streamID, string name, long startTime, long endTime)
        {
            this.type = type;
            this.streamID = streamID;
            this.name = name;
            this.startTime = startTime;
            this.endTime = endTime;
        }

        public StreamType Type
        {
            get { return this.type; }
        }

        public int StreamID
        {
            get { return this.streamID; }
        }

        public string Name
        {
            get { return this.name; }
        }

        /// <summary>
        /// The earliest segment sample time, or the search start when that is later. With no
        /// segments it is the search start.
        /// </summary>
        public long FirstSampleTime
        {
            get
            {
                long first = long.MaxValue;
                foreach (ArchiveStreamSegmentInfo segment in this.segments)
                    first = Math.Min(first, segment.MinimumSampleTime);
                return this.segments.Count == 0 ? this.startTime : Math.Max(this.startTime, first);
            }
        }

        /// <summary>
        /// The latest segment sample time, or the search end when that is earlier. With no
        /// segments it is the search end.
        /// </summary>
        public long LastSampleTime
        {
            get
            {
                long last = long.MinValue;
                foreach (ArchiveStreamSegmentInfo segment in this.segments)
                    last = Math.Max(last, segment.MaximumSampleTime);
                return this.segments.Count == 0 ? this.endTime : Math.Min(this.endTime, last);
            }
        }

        /// <summary>
        /// The segments in the order they were added (SearchStreams adds them by start time).
        /// </summary>
        public ArchiveStreamSegmentInfo[] Segments
        {
            get { return this.segments.ToArray(); }
        }

        public void AddSegment(ArchiveStreamSegmentInfo segment)
        {
            this.segments.Add(segment);
        }
    }
}
