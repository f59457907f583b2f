/*
 * Binds the native BasicSDK.dll library into C#. The class holds size constants, the callback
 * delegate types the SDK invokes, and one extern declaration per exported function. Entry points
 * are given as decorated C++ names, and the decoration encodes each parameter list, so a managed
 * signature change needs a matching native export. SetDllFolder points the loader at the DLL and
 * binds every import up front, so it belongs before the first native call. DebugPath and IsDebug
 * find a development copy of the DLL folder from the current directory.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace DXSharp.DX8100
{
    public static class DX8100Invoke
    {
        #region Fields
        /// <summary>
        /// These limits size fixed-length native fields. MAX_CAMERA_NAME_LEN is the SizeConst of
        /// CameraInfo.CameraName.
        /// </summary>
        public const int MAX_SERVER_ADDR_LEN = 256;
        public const int MAX_USER_ID_LEN = 32;
        public const int MAX_USER_PASSWD_LEN = 32;
        public const int MAX_SUPPORT_CH = 32;
        public const int MAX_CAMERA_NAME_LEN = 256;
        public const int MAX_DIR_PATH = 256;
        public const int MAX_EVENT_DEVICE_CH = 32;
        #endregion
        #region Callbacks
        /// <summary>
        /// Every callback type is cdecl. Any delegate handed to native code must stay referenced on
        /// the managed side for as long as the SDK may call it, or the garbage collector can
        /// reclaim it. A ref struct parameter gives the struct the native pointer refers to for the
        /// duration of the call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CameraInfoChangeCallback(IntPtr hServer, ref CameraInfo lpstCamerInfo);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CompleteScanCallback();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ConnectCallback(IntPtr hServer, ref ConnectInfo connectInfo);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void DisconnectCallback(IntPtr hServer);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void EventListLoadCallback(IntPtr hServer, int channel, int loadCount);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ExportCallback(IntPtr hServer, int resultCode);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void FoundSiteCallBack(ref RemoteInformation info);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void LiveAudioCallback(IntPtr hServer, IntPtr data);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void LiveVideoAbortCallback(IntPtr hServer, int errorCode);

        /// <summary>
        /// This type and MultipleSearchResultCallback have the same shape, and both receive the
        /// search ID along with the stream.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void MultiSearchCallback(IntPtr hServer, int searchId, ref VideoStream videoStream);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void MultipleSearchResultCallback(IntPtr hServer, int nSearchID, ref VideoStream videoStream);

        /// <summary>
        /// This is the only callback that returns a value. Its text argument is marshalled from an
        /// ANSI char pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int PosStringCallback(IntPtr hServer, int channel, int subOperation, [MarshalAs(UnmanagedType.LPStr)] string value);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void RemoteEventCallback(IntPtr hServer, ref RemoteEvent remoteEvent);

        /// <summary>
        /// The VideoStream passed here is the input that DX8100FrameData.CreateFrameData splits
        /// into frames.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void VideoCallback(IntPtr hServer, ref VideoStream videoStream);
        #endregion
        #region Properties
        /// <summary>
        /// Finds a development DLL folder by locating "\appsw" in the current directory, matched
        /// case-insensitively. Example: C:\src\appsw\bin gives
        /// C:\src\appsw\3rdPartyCode\Dranetia\NativeAPI\DLLs. When there is no match, or the match is
        /// at index 0, the result is an empty string.
        /// </summary>
        public static string DebugPath
        {
            get
            {
                string path = string.Empty;
                string binPath = "\\appsw";
                // Only the search copy is lowercased. The substring below is cut from the original
                // string, so the returned path keeps its casing and still ends in the matched
                // "\appsw" segment.
                int index = Environment.CurrentDirectory.ToLower().IndexOf(binPath);
                if (index != 0 && index != -1)
                {
                    path = Environment.CurrentDirectory.Substring(0, index + binPath.Length);
                    path = string.Format(@"{0}\3rdPartyCode\Dranetia\NativeAPI\DLLs", path);
                }
                return path;
            }
        }
        public static bool IsDebug
        {
            get
            {
                // When no "\appsw" folder is found, DebugPath is empty and this returns false.
                return Directory.Exists(DebugPath);
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// The int results of these imports are returned to callers unchanged. This function
        /// reports the SDK's last error separately.
        /// </summary>
        [DllImport("BasicSDK.dll", EntryPoint = "?DxGetLastError@@YAHXZ")]
        public static extern int DxGetLastError();

        [DllImport("BasicSDK.dll", EntryPoint = "?DxGetServerInformation@@YAHPAXPAUtagServerBaseInfo@@@Z")]
        public static extern int DxGetServerInformation(IntPtr hServer, ref ServerBaseInfo serverInfo);

        /// <summary>
        /// The handle returned here is the hServer argument of most functions below, including
        /// DxClose.
        /// </summary>
        [DllImport("BasicSDK.dll", EntryPoint = "?DxConnect@@YAPAXPAUtagServerBaseInfo@@@Z")]
        public static extern IntPtr DxConnect(ref ServerBaseInfo serverInfo);



        [DllImport("BasicSDK.dll", EntryPoint = "?DxClose@@YAHPAX@Z")]
        public static extern int DxClose(IntPtr hServer);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxBeginLiveStream@@YAHPAXPAUtagLiveConfiguration@@@Z")]
        public static extern int DxBeginLiveStream(IntPtr hServer, ref LiveConfiguration liveVideoConfig);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxStopLiveStream@@YAHPAX@Z")]
        public static extern int DxStopLiveStream(IntPtr hServer);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxSearchStart@@YAHPAXPAUtagSearchInfo@@@Z")]
        public static extern int DxSearchStart(IntPtr hServer, ref SearchInfo lpSearchInfo);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxSearchStop@@YAHPAX@Z")]
        public static extern int DxSearchStop(IntPtr hServer);

        /// <summary>
        /// Unlike most functions here, this one takes the channel as a byte.
        /// </summary>
        [DllImport("BasicSDK.dll", EntryPoint = "?DxGetCameraInformation@@YAHPAXEPAUtagChannelInfo@@@Z")]
        public static extern int DxGetCameraInformation(IntPtr hServer, byte channel, ref CameraInfo lpstCameraInfo);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxUserLogin@@YAHPAXPAD1@Z")]
        public static extern int DxUserLogin(IntPtr hServer, [MarshalAs(UnmanagedType.LPStr)]string Username, [MarshalAs(UnmanagedType.LPStr)]string Password);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxIsServerOnline@@YAHPAX@Z")]
        public static extern int DxIsServerOnline(IntPtr hServer);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxPTZActCtrl@@YAHPAXEKK@Z")]
        public static extern int DxPTZActCtrl(IntPtr hServer, byte channel, uint accountCtrlCode, uint args);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxGetMaxInstantRecFrameRate@@YAHPAXHAAH@Z")]
        public static extern int DxGetMaxInstantRecFrameRate(IntPtr hServer, int channel, ref int fps);

        /// <summary>
        /// The channel bit mask is a C# long, which is 64 bits. The native parameter is 32 bits,
        /// so only the low 32 bits of the mask are passed.
        /// </summary>
        public static int DxInstantRecordBegin(IntPtr hServer, long nChBitMask, int nFps)
        {
            // An unchecked cast keeps only bits 0 to 31 and never throws, even in a checked build.
            // Example: mask 0x1_0000_0001 passes 1, and 0xFFFFFFFF passes -1 with the same bit
            // pattern.
            return DxInstantRecordBeginNative(hServer, unchecked((int)nChBitMask), nFps);
        }

        [DllImport("BasicSDK.dll", EntryPoint = "?DxInstantRecordBegin@@YAHPAXJH@Z")]
        private static extern int DxInstantRecordBeginNative(IntPtr hServer, int nChBitMask, int nFps);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxInstantRecordEnd@@YAHPAXH@Z")]
        public static extern int DxInstantRecordEnd(IntPtr hServer, int channel);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxGetEventItem@@YAHPAXHHPAUtagEventListItem@@@Z")]
        public static extern int DxGetEventItem(IntPtr hServer, int channel, int index, ref EventListItem eventItem);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxLoadEventList@@YAHPAXPAUtagEventListInfo@@@Z")]
        public static extern int DxLoadEventList(IntPtr hServer, ref EventListInfo eventList);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxLoadEventListAbort@@YAHPAXH@Z")]
        public static extern int DxLoadEventListAbort(IntPtr hServer, int channel);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxExportStillImage@@YAHPAXPAUtagEXPORT_VIDCLIP@@@Z")]
        public static extern int DxExportStillImage(IntPtr hServer, ref ExportClip vidClipConf);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxExportVidClip@@YAHPAXPAUtagEXPORT_VIDCLIP@@@Z")]
        public static extern int DxExportVidClip(IntPtr hServer, ref ExportClip vidClipConf);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxExportVidClipAbort@@YAHPAXH@Z")]
        public static extern int DxExportVidClipAbort(IntPtr hServer, int channel);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxEventMonitorOn@@YAHPAXPAUtagRemoteEventFilter@@@Z")]
        public static extern int DxEventMonitorOn(IntPtr hServer, ref RemoteEventFilter eventFilter);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxEventMonitorOff@@YAXPAX@Z")]
        public static extern void DxEventMonitorOff(IntPtr hServer);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxSearchPlaybackSetOption@@YAHPAXPAUtagPlaybackOption@@@Z")]
        public static extern int DxSearchPlaybackSetOption(IntPtr hServer, ref PlaybackOption playbackOption);

        /// <summary>
        /// The enum is passed as its underlying integer value.
        /// </summary>
        [DllImport("BasicSDK.dll", EntryPoint = "?DxPlaybackCtrl@@YAHPAXH@Z")]
        public static extern int DxPlaybackCtrl(IntPtr hServer, PlaybackControlCommand ctrlCode);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxSetAlarmType@@YAHPAXHH@Z")]
        public static extern int DxSetAlarmType(IntPtr hServer, int channel, int alarmType);

        /// <summary>
        /// alarmType is filled by the native side, while DxSetAlarmType takes it by value.
        /// </summary>
        [DllImport("BasicSDK.dll", EntryPoint = "?DxGetAlarmType@@YAHPAXHPAH@Z")]
        public static extern int DxGetAlarmType(IntPtr hServer, int channel, out int alarmType);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxGetCurrentFPS@@YAHPAXHEAAH@Z")]
        public static extern int DxGetCurrentFPS(IntPtr hServer, int channel, byte type, ref int fps);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxRecordingFPSChange@@YAHPAXHHE@Z")]
        public static extern int DxRecordingFPSChange(IntPtr hServer, int nChannel, int fps, byte type);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxBeginLiveStreamWithAudio@@YAHPAXPAUtagLiveConfiguration@@PAUtagLiveAudioConfiguration@@@Z")]
        public static extern int DxBeginLiveStreamWithAudio(IntPtr hServer, ref LiveConfiguration vidLiveConfig, ref LiveAudioConfiguration audLiveConf);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxRelayOn@@YAHPAXH@Z")]
        public static extern int DxRelayOn(IntPtr hServer, int channel);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxRelayOff@@YAHPAXH@Z")]
        public static extern int DxRelayOff(IntPtr hServer, int channel);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxSearchIndexPlaybackSetOption@@YAHPAXPAUtagPlaybackOption@@PAJ@Z")]
        public static extern int DxSearchIndexPlaybackSetOption(IntPtr hServer, ref PlaybackOption playbackOption, ref int state);

        /// <summary>
        /// The marshaller turns posCallback into a native function pointer. The delegate must stay
        /// referenced until DxATMPOSMonitorOff.
        /// </summary>
        [DllImport("BasicSDK.dll", EntryPoint = "?DxATMPOSMonitorOn@@YAHPAX0@Z")]
        public static extern int DxATMPOSMonitorOn(IntPtr hServer, PosStringCallback posCallback);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxATMPOSMonitorOff@@YAHPAX@Z")]
        public static extern int DxATMPOSMonitorOff(IntPtr hServer);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxGetServerTimeZoneInfomation@@YAHPAXPAU_TIME_ZONE_INFORMATION@@@Z")]
        public static extern int DxGetServerTimeZoneInfomation(IntPtr hServer, ref Win32.TIME_ZONE_INFORMATION timeZoneInfo);

        /// <summary>
        /// The bool is marshalled as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport("BasicSDK.dll", EntryPoint = "?DXInstantPlayback@@YAHPAXH@Z")]
        public static extern int DXInstantPlayback(IntPtr hServer, [MarshalAs(UnmanagedType.Bool)]bool active);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxSetSocketTimeOut@@YAHH@Z")]
        public static extern int DxSetSocketTimeOut(int timeOutSeconds);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxGetSocketStatus@@YAHPAX@Z")]
        public static extern int DxGetSocketStatus(IntPtr hServer);

        /// <summary>
        /// The ID filled in here is the searchID used by the WithSearchID functions and by
        /// DxReleaseSearchID. DxGetSearchIDCount and DxGetSearchIDFromIndex enumerate the existing
        /// IDs.
        /// </summary>
        [DllImport("BasicSDK.dll", EntryPoint = "?DxCreateSearchID@@YAHPAXPAH@Z")]
        public static extern int DxCreateSearchID(IntPtr hServer, out int searchID);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxReleaseSearchID@@YAHPAXH@Z")]
        public static extern int DxReleaseSearchID(IntPtr hServer, int searchID);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxSearchStartWithSearchID@@YAHPAXHPAUtagSearchInfo@@@Z")]
        public static extern int DxSearchStartWithSearchID(IntPtr hServer, int searchID, ref SearchInfo searchInfo);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxSearchStopWithSearchID@@YAHPAXH@Z")]
        public static extern int DxSearchStopWithSearchID(IntPtr hServer, int searchID);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxGetSearchIDCount@@YAHPAXPAH@Z")]
        public static extern int DxGetSearchIDCount(IntPtr hServer, out int count);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxGetSearchIDFromIndex@@YAHPAXHPAH@Z")]
        public static extern int DxGetSearchIDFromIndex(IntPtr hServer, int index, out int searchID);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxSetSearchTimeoutSeconds@@YAHPAXH@Z")]
        public static extern int DxSetSearchTimeoutSeconds(IntPtr hServer, int searchTimeoutSeconds);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxSetPlaybackTimeoutSeconds@@YAHPAXH@Z")]
        public static extern int DxSetPlaybackTimeoutSeconds(IntPtr hServer, int playbackTimeoutSeconds);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxSetSearchTimeoutSecondsWithSearchID@@YAHPAXHH@Z")]
        public static extern int DxSetSearchTimeoutSecondsWithSearchID(IntPtr hServer, int searchID, int searchTimeoutSeconds);

        /// <summary>
        /// The scan functions take no server handle.
        /// </summary>
        [DllImport("BasicSDK.dll", EntryPoint = "?DxScan@@YAHPAUtagScanInfo@@@Z")]
        public static extern int DxScan(ref ScanInfo lpstScanInfo);

        [DllImport("BasicSDK.dll", EntryPoint = "?DxStoptoScan@@YAHXZ")]
        public static extern int DxStoptoScan();

        [DllImport("BasicSDK.dll", EntryPoint = "?DxDestroyScan@@YAHXZ")]
        public static extern int DxDestroyScan();

        /// <summary>
        /// With no MarshalAs attribute, the bool parameter uses the default P/Invoke marshalling as
        /// a 4-byte BOOL.
        /// </summary>
        [DllImport("BasicSDK.dll", EntryPoint = "?DxMulticastLiveOnly@@YAXH@Z")]
        public static extern void DxMulticastLiveOnly(bool bLiveOnly);
        /// <summary>
        /// Accepts either a folder or the full path to BasicSDK.dll. The name check is
        /// case-sensitive, so a path ending in differently cased "basicsdk.dll" is treated as a
        /// folder, and the file name is appended again.
        /// </summary>
        public static void SetDllFolder(string pathToBasicSdk)
        {

            if (!pathToBasicSdk.EndsWith("BasicSDK.dll"))
                pathToBasicSdk = Path.Combine(pathToBasicSdk, "BasicSDK.dll");

            var dllDirectory = Path.GetDirectoryName(pathToBasicSdk);
            if (File.Exists(pathToBasicSdk))
            {
                // The DLL folder is added to the native search path before any import is bound.
                // PrelinkAll then binds every DllImport in this class at once, instead of at each
                // method's first call.
                Win32.SetDllDirectory(dllDirectory);
                Marshal.PrelinkAll(typeof(DX8100Invoke));
            }
            else
            {
                // The exception has an empty message and carries the full DLL path as its
                // FileName.
                throw new FileNotFoundException(string.Empty, pathToBasicSdk);
            }
        }
        #endregion
    }
}
