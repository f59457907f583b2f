using System.Drawing;
using JpegExportAPI.Tcp;
using System.Net.Sockets;
using System.Drawing.Imaging;

namespace JpegExportAPI
{
    #region Delegates

    #region Internal Delegates

    // Signature for an object that's trying to get at a finished jpeg, or any other bitmap.
    // 
    // This should not be happening, since there is not a whole lot of development data on the cross appdomain architecture
    // i figured that this was a prudent action to have.
    internal delegate void BitmapAvailableHandler(object obj, Bitmap bmp);

    #endregion

    #region External Delegates

    // Signature that a method will get that wants to be 'notified' when a file has been written.
    // (be it 1 or 20 files written).  Mostly this is so that automated processes can kick off.
    public delegate void FileHasBeenWrittenHandler(string filename);

    // Signature that a method will get that wants to be 'notified' when a message from a user has come in.
    public delegate void ComplelyDoneExportingHandler(object obj, DSAlarmItem almItem);

    #endregion
    #endregion
}
