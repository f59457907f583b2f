/*
 * Declares the byte-sized downloader command and state codes, and an interface to read device
 * status and product id and to send a file to the device.
 */
using System;

namespace Dranetia.UniversalKeyboard.Downloader
{
    public enum DownloaderCommands : byte
    {
        GetStatus = 0, StartDownload = 2, Download = 3, EndDownload = 4, StartCode = 5,
        StartUpload = 6, Upload = 7, EndUpload = 8, GetProductId = 9 
    }

    public enum DownloaderStates : byte
    { 
        /// <summary>
        /// Members without explicit values count up from Idle, so Uploading is 8; Error is fixed at
        /// 255.
        /// </summary>
        Idle = 0, Downloading, UnknownCommand, ParameterError, AddressError, CodeError,
        EraseError, ProgrammingError, Uploading, Error = 255
    }
    
    public interface IHidDownload
    {
        DownloaderStates GetStatus();
        UInt16 GetProductId();
        bool DownloadFile(DownloadFileReader reader);
        TimeSpan Timeout { get; set; }
    }
}
