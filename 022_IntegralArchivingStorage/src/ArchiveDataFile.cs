using System;
using System.IO;

using Integral.Archiving.Contracts;

namespace Integral.Archiving.Storage
{
    /// <summary>
    /// A data file of the archive, made by Archive.NewDataFile under a temporary ".tmp" name and
    /// registered by Archive.AddDataFiles, which renames it to ".xpa". It holds one stream per
    /// StreamSettings given, at the same index. The writer of the file reports each stream's
    /// sample times (FILETIME, UTC) through RecordStreamSampleTime; a stream with no sample keeps
    /// 0 for both times, which Archive.EarliestSampleTime skips.
    /// </summary>
    public class ArchiveDataFile
    {
        private readonly string storagePath;
        private string relativePath;
        private readonly StreamSettings[] streamsSettings;
        private readonly long[] streamMinimumSampleTimes;
        private readonly long[] streamMaximumSampleTimes;
        private bool isTemporary;

        /// <param name="storagePath">The archive root folder.</param>
        /// <param name="relativePath">The file's path relative to the archive root.</param>
        /// <param name="streamsSettings">The settings of the streams held in the file, by index.</param>
        /// <param name="isTemporary">Whether the file still has its temporary name.</param>
        public ArchiveDataFile(string storagePath, string relativePath, StreamSettings[] streamsSettings, bool isTemporary)
        {
            this.storagePath = storagePath;
            this.relativePath = relativePath;
            this.streamsSettings = streamsSettings;
            this.streamMinimumSampleTimes = new long[streamsSettings.Length];
            this.streamMaximumSampleTimes = new long[streamsSettings.Length];
            this.isTemporary = isTemporary;
        }

        /// <summary>
        /// The path relative to the archive root; ChangeExtension changes it.
        /// </summary>
        public string RelativePath
        {
            get { return this.relativePath; }
        }

        /// <summary>
        /// The current length of the file on disk, in bytes.
        /// </summary>
        public long Size
        {
            get { return new System.IO.FileInfo(Path.Combine(this.storagePath, this.relativePath)).Length; }
        }

        /// <summary>
        /// True until the file is registered in the archive.
        /// </summary>
        public bool IsTemporary
        {
            get { return this.isTemporary; }
            set { this.isTemporary = value; }
        }

        public int StreamCount
        {
            get { return this.streamsSettings.Length; }
        }

        public StreamType GetStreamType(int streamIndex)
        {
            return Archive.GetStreamType(this.streamsSettings[streamIndex]);
        }

        public int GetStreamNumber(int streamIndex)
        {
            return this.streamsSettings[streamIndex].StreamNumber;
        }

        public string GetStreamName(int streamIndex)
        {
            return this.streamsSettings[streamIndex].Name;
        }

        /// <summary>
        /// Widens the stream's sample time range to take in a sample written at sampleTime.
        /// </summary>
        public void RecordStreamSampleTime(int streamIndex, long sampleTime)
        {
            if (this.streamMinimumSampleTimes[streamIndex] == 0 || sampleTime < this.streamMinimumSampleTimes[streamIndex])
                this.streamMinimumSampleTimes[streamIndex] = sampleTime;
            if (this.streamMaximumSampleTimes[streamIndex] == 0 || sampleTime > this.streamMaximumSampleTimes[streamIndex])
                this.streamMaximumSampleTimes[streamIndex] = sampleTime;
        }

        public long GetStreamMinimumSampleTime(int streamIndex)
        {
            return this.streamMinimumSampleTimes[streamIndex];
        }

        public long GetStreamMaximumSampleTime(int streamIndex)
        {
            return this.streamMaximumSampleTimes[streamIndex];
        }

        /// <summary>
        /// The earliest sample time of any stream, or 0 when no stream has a sample.
        /// </summary>
        public long MinimumSampleTime
        {
            get
            {
                long min = 0;
                foreach (long t in this.streamMinimumSampleTimes)
                    if (t != 0 && (min == 0 || t < min))
                        min = t;
                return min;
            }
        }

        /// <summary>
        /// The latest sample time of any stream, or 0 when no stream has a sample.
        /// </summary>
        public long MaximumSampleTime
        {
            get
            {
                long max = 0;
                foreach (long t in this.streamMaximumSampleTimes)
                    if (t > max)
                        max = t;
                return max;
            }
        }

        /// <summary>
        /// Renames the file on disk to the given extension (e.g. ".xpa") and keeps the new path.
        /// Fails, leaving the path as it was, when a file of the new name exists.
        /// </summary>
        public void ChangeExtension(string extension)
        {
            string newRelativePath = Path.ChangeExtension(this.relativePath, extension);
            File.Move(Path.Combine(this.storagePath, this.relativePath), Path.Combine(this.storagePath, newRelativePath));
            this.relativePath = newRelativePath;
        }
    }
}
