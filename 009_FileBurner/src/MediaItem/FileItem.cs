using System.IO;
using FileBurner.Interop;

namespace FileBurner.MediaItem
{
    /// <summary>
    /// A file queued for writing: it goes to the root of the disc under its own name.
    /// </summary>
    public class FileItem : IMediaItem
    {
        /// <summary>
        /// Bytes in one block of the disc; a file takes whole blocks.
        /// </summary>
        private const long SECTOR_SIZE = 2048;

        private readonly long _fileLength;

        public FileItem(string path)
        {
            Path = path;
            _fileLength = new FileInfo(path).Length;
        }

        public string Path { get; }

        /// <summary>
        /// The file's length rounded up to whole blocks: 1 byte takes 2048, 2049 bytes take 4096.
        /// </summary>
        public long SizeOnDisc
        {
            get { return (_fileLength + SECTOR_SIZE - 1) / SECTOR_SIZE * SECTOR_SIZE; }
        }

        public void AddToFileSystem(IFsiDirectoryItem rootItem)
        {
            rootItem.AddFile(System.IO.Path.GetFileName(Path), new FileDataStream(Path));
        }
    }
}
