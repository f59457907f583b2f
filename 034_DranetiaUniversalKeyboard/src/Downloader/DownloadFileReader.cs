namespace Dranetia.UniversalKeyboard.Downloader
{
    /// <summary>
    /// The firmware file handed to IHidDownload.DownloadFile. No class in the tree implements
    /// IHidDownload, so nothing reads from it and it has no members yet.
    /// </summary>
    public class DownloadFileReader
    {
    }
}
