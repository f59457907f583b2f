namespace Integral.Archiving.Storage
{
    /// <summary>
    /// One piece of an archived stream found by Archive.SearchStreams: the data file that holds
    /// it (path relative to the archive root), the stream's index within that file and the
    /// file stream's own sample times (FILETIME, UTC).
    /// </summary>
    public class ArchiveStreamSegmentInfo
    {
        private readonly int fileID;
        private readonly string filePath;
        private readonly int fileStreamIndex;
        private readonly long minimumSampleTime;
        private readonly long maximumSampleTime;

        public ArchiveStreamSegmentInfo(int fileID, string filePath, int fileStreamIndex, long minimumSampleTime, long maximumSampleTime)
        {
            this.fileID = fileID;
            this.filePath = filePath;
            this.fileStreamIndex = fileStreamIndex;
            this.minimumSampleTime = minimumSampleTime;
            this.maximumSampleTime = maximumSampleTime;
        }

        public int FileID
        {
            get { return this.fileID; }
        }

        public string FilePath
        {
            get { return this.filePath; }
        }

        public int FileStreamIndex
        {
            get { return this.fileStreamIndex; }
        }

        public long MinimumSampleTime
        {
            get { return this.minimumSampleTime; }
        }

        public long MaximumSampleTime
        {
            get { return this.maximumSampleTime; }
        }
    }
}
