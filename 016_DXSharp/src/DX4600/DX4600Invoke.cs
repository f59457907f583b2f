using System;
using System.IO;
using System.Runtime.InteropServices;

namespace DXSharp.DX4600
{
    /// <summary>
    /// P/Invoke surface of the DX4600 network SDK. The SDK's headers are not in this source tree:
    /// the callback shapes follow the structures that carry them, the functions the calls made on
    /// them. The DVR_* functions return a Win32 BOOL, nonzero on success.
    /// </summary>
    public static class DX4600Invoke
    {
        #region Fields
        /// <summary>
        /// File name of the SDK library; it sits in the same folder as the DX8100 library.
        /// </summary>
        public const string DllName = "DX4600SDK.dll";
        #endregion
        #region Callbacks
        /// <summary>
        /// Callbacks use Cdecl, as the DX8100 SDK's do. Any delegate handed to native code must stay
        /// referenced for as long as native code can call it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ConnectCallback(IntPtr hServer, ref ConnectCallbackInfo connectInfo);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void DisconnectCallback(IntPtr hServer);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void NotifyCallback(IntPtr hServer, NotifyMessage message, int param);

        /// <summary>
        /// realData points at dataFormat.DataSize bytes, valid only during the call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void VideoCallback(IntPtr hServer, ref DataFormat dataFormat, IntPtr realData);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void VideoErrorCallback(IntPtr hServer, VideoErrorType errorCause);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void StopLiveCallback(IntPtr hServer, int result);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ExportCallback(IntPtr hServer, int resultCode);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void PTZCallback(IntPtr hServer, ref PtzEventInfo eventInfo);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void SmartSearchCallback(IntPtr hServer, ref SmartSearchInfo searchInfo);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CameraInfoCallback(IntPtr hServer, ref CameraInfoRequest cameraInfo);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void AlarmLinkInfoCallback(IntPtr hServer, ref AlarmLinkInfo alarmLinkInfo);
        #endregion
        #region Properties
        /// <summary>
        /// Development folder of the SDK libraries; the same folder as the DX8100 library's.
        /// </summary>
        public static string DebugPath
        {
            get { return DX8100.DX8100Invoke.DebugPath; }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Starts connecting and logging in; the outcome arrives in ServerConnectInfo.ConnectCallback.
        /// Returns the session handle, or zero when the request could not be made.
        /// </summary>
        [DllImport(DllName)]
        public static extern IntPtr DVR_Connect(ref ServerConnectInfo connectInfo);

        [DllImport(DllName)]
        public static extern int DVR_Disconnect(IntPtr hServer);

        [DllImport(DllName)]
        public static extern int DVR_GetSystemInfo(IntPtr hServer, ref SystemInfo systemInfo);

        [DllImport(DllName)]
        public static extern int DVR_GetUserGroupInfo(IntPtr hServer, ref UserGroupInfo userGroupInfo);

        /// <summary>
        /// channel is 0-based.
        /// </summary>
        [DllImport(DllName)]
        public static extern int DVR_GetCameraInfo(IntPtr hServer, int channel, ref CameraInfo cameraInfo);

        [DllImport(DllName)]
        public static extern int DVR_GetTimeZoneInformation(IntPtr hServer, ref Win32.TIME_ZONE_INFORMATION timeZoneInfo);

        [DllImport(DllName)]
        public static extern int DVR_ReqLiveVideo(IntPtr hServer, ref ReqLiveVideo liveVideo);

        [DllImport(DllName)]
        public static extern int DVR_StopLiveVideo(IntPtr hServer);

        [DllImport(DllName)]
        public static extern int DVR_SetPlaybackOption(IntPtr hServer, ref Playback playback);

        [DllImport(DllName)]
        public static extern int DVR_PlaybackControl(IntPtr hServer, PlaybackControlCommand command);

        [DllImport(DllName)]
        public static extern int DVR_PTZControl(IntPtr hServer, ref PTZControl ptzControl);

        /// <summary>
        /// Accepts either the DLL path or the folder that holds it, as DX8100Invoke.SetDllFolder
        /// does; call it before any other import so the DLL loads from this folder.
        /// </summary>
        public static void SetDllFolder(string pathToSdk)
        {
            if (!pathToSdk.EndsWith(DllName))
                pathToSdk = Path.Combine(pathToSdk, DllName);

            var dllDirectory = Path.GetDirectoryName(pathToSdk);
            if (File.Exists(pathToSdk))
            {
                Win32.SetDllDirectory(dllDirectory);
                Marshal.PrelinkAll(typeof(DX4600Invoke));
            }
            else
            {
                throw new FileNotFoundException(string.Empty, pathToSdk);
            }
        }
        #endregion
    }
}
