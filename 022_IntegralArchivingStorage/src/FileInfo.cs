using System;
using System.Collections.Generic;

namespace Integral.Archiving.Storage
{
    /// <summary>
    /// A row of the Files table: a registered data file, its path relative to the archive root,
    /// and the file streams it holds. Sample times are FILETIME values (UTC).
    /// </summary>
    public class FileInfo
    {
        private readonly int fileID;
        private readonly string path;
        private readonly List<FileStreamInfo> fileStreams = new List<FileStreamInfo>();

        public FileInfo(int fileID, string path)
        {
            this.fileID = fileID;
            this.path = path;
        }

        public int FileID
        {
            get { return this.fileID; }
        }

        public string Path
        {
            get { return this.path; }
        }

        public long Size { get; set; }

        public DateTime DateAdded { get; set; }

        public long MinSampleTime { get; set; }

        public long MaxSampleTime { get; set; }

        /// <summary>
        /// The file streams in the order they were added.
        /// </summary>
        public FileStreamInfo[] FileStreams
        {
            get { return this.fileStreams.ToArray(); }
        }

        public void AddFileStream(FileStreamInfo fileStream)
        {
            this.fileStreams.Add(fileStream);
        }
    }
}
