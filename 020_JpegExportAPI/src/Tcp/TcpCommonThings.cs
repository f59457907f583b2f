using System.Net.Sockets;

namespace JpegExportAPI.Tcp
{
    #region Delegates

    // Signature that a client will get when it's trying to get a notification of the server is
    // saying they are unable to process the request and the reason why.
    public delegate void InfoReceivedHandler(object obj, bool success, string info);

    #endregion

    #region Tcp Classes

    public static class Invokeable
    {
        /// <summary>
        /// The functions that can be invoked for the Jpeg Export
        /// </summary>
        public enum Functions
        {
            /// <summary>
            /// Values start at 0 and follow declaration order, so inserting or reordering a member
            /// shifts the numeric value of every member after it.
            /// </summary>
            START_JPEG_EXPORT = 0,
            START_JPEG_EXPORT_PLAYBACK,
            ADD_TEXT_MESSAGE,
            REAL_ALARM_TEXT_MESSAGE,
            FALSE_ALARM_TEXT_MESSAGE,
            STOP_JPEG_EXPORT_ALL,
            STOP_JPEG_EXPORT_LIVE,
            STOP_JPEG_EXPORT_PLAYBACK,
            TEST,
        }
    }
    #endregion
}
