using FileBurner.Interop;

namespace FileBurner.MediaItem
{
    /// <summary>
    /// An item queued for writing to a disc.
    /// </summary>
    public interface IMediaItem
    {
        /// <summary>
        /// The item's path on this machine.
        /// </summary>
        string Path { get; }

        /// <summary>
        /// Bytes the item takes on the disc.
        /// </summary>
        long SizeOnDisc { get; }

        /// <summary>
        /// Adds the item under rootItem of the image to write.
        /// </summary>
        void AddToFileSystem(IFsiDirectoryItem rootItem);
    }
}
