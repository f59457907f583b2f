namespace Integral.Archiving.Storage
{
    /// <summary>
    /// A row of the FileStreams table: one stream held in one data file, at a stream index within
    /// that file. Sample times are FILETIME values (UTC); the retention period is in days.
    /// </summary>
    public class FileStreamInfo
    {
        private readonly int streamID;
        private readonly int fileID;
        private readonly int streamIndex;

        public FileStreamInfo(int streamID, int fileID, int streamIndex)
        {
            this.streamID = streamID;
            this.fileID = fileID;
            this.streamIndex = streamIndex;
        }

        public int StreamID
        {
            get { return this.streamID; }
        }

        public int FileID
        {
            get { return this.fileID; }
        }

        public int StreamIndex
        {
            get { return this.streamIndex; }
        }

        public long FirstSampleTime { get; set; }

        public long LastSampleTime { get; set; }

        public int RetentionPeriod { get; set; }
    }
}
