/*---------------------------------------------------------------------------
//
// Module Name: 
//
//      RView.CS
//
// Abstract:
//
//      This source file contains prototypes for the RView user mode DLL
//      entry points and data structures.
//
//      Note that in the prototype data type cheat sheet,(code to pops conversion)
//      that is used with DLLs, we use the following terms:
//
//    			16 bits = WORD
//    			32 bits = DWORD
//    			char[] or string .NET structure to be in ASCII format
//
//---------------------------------------------------------------------------
*/

using System;
using System.Runtime.InteropServices;
using Integral.Time;

namespace Integral.Rview
{
    /// <summary>
    /// Every entry point here is imported from rview.dll with the default ANSI character set, so
    /// string arguments go out as single-byte text, as the header note asks. Handles are plain ints
    /// returned through RV_CreateConnection or RV_CreateConnectionEx.
    /// </summary>
    public class RViewInvoke
    {
        #region Pinvokes
        /// <summary>
        /// initSockets is an int used as a flag. The library is presumably set up once before any
        /// connection is made, and torn down with RV_Cleanup after all connections are closed.
        /// </summary>
        [DllImport("rview.dll")]
        public static extern RetValue RV_Init(int initSockets);
        [DllImport("rview.dll")]
        public static extern RetValue RV_Ping(int hConnection);
        [DllImport("rview.dll")]
        public static extern RetValue RV_CreateConnection(ref int hConnection, string ipAddress, int dontCare);
        [DllImport("rview.dll")]
        public static extern RetValue RV_CreateConnectionEx(ref int hConnection, string ipAddress, int dontCare, int Port);
        [DllImport("rview.dll")]
        public static extern RetValue RV_LoginNoAdmin(int hConnection, string login, byte[] password,
                                                             ref uint pServerCaps, ref uint pUserCaps,
                                                             ref uint pServerVersion);
        [DllImport("rview.dll")]
        public static extern RetValue RV_Login(int hConnection, string login, byte[] password,
                                                         ref uint pServerCaps, ref uint pUserCaps,
                                                         ref uint pServerVersion);

        [DllImport("rview.dll")]
        public static extern RetValue RV_CloseConnection(int hConnection);

        [DllImport("rview.dll")]
        public static extern RetValue RV_Cleanup();

        [DllImport("rview.dll")]
        public static extern int RV_GetCameraNames(int hConnection, byte[] pCameraNames, uint numCameras);

        [DllImport("rview.dll")]
        public static extern RetValue RV_GetServerTime(int hConnection, ref SYSTEMTIME stBegin);

        [DllImport("rview.dll")]
        public static extern RetValue RV_SendConnectInfo(int hConnection, uint dwType, uint dwMajorVersion,
                                                                   uint dwMinorVersion, uint dwInternalVersion,
                                                                   uint dwBuild, string lpszConnectString);

        [DllImport("rview.dll")]
        public static extern RetValue RV_CreateSearch(int hConnection, SearchType dwSearchType, ref SYSTEMTIME stBegin,
                                                                ref SYSTEMTIME stEnd, byte[] pCameraFilter);

        /// <summary>
        /// The progress delegate must stay referenced by managed code for as long as the search can
        /// call it. Otherwise the garbage collector may reclaim it while native code still holds
        /// the pointer.
        /// </summary>
        [DllImport("rview.dll")]
        public static extern RetValue RV_CreateSearchEx(int hConnection, SearchType dwSearchType,
                                                               ref SYSTEMTIME stBegin, ref SYSTEMTIME stEnd,
                                                               byte[] pCameraFilter, ref uint pbTruncated,
                                                               SEARCHPROGRESSPROC pSearchProgress, IntPtr lpUser);

        [DllImport("rview.dll")]
        public static extern RetValue RV_CloseSearch(int hConnection);

        [DllImport("rview.dll")]
        public static extern RetValue RV_GetSearchResults(int hConnection, uint dwIndex, ref SEARCHRESULT sr);

        [DllImport("rview.dll")]
        public static extern RetValue RV_GetSearchResultDetails(int hConnection, uint dwIndex, ref SYSTEMTIME stTimes,
                                                                          uint dwBufferSize);

        [DllImport("rview.dll")]
        public static extern RetValue RV_GetFrameInfo(int hConnection, uint dwIndex, uint dwFrame, ref FRAMEINFO fi);

        [DllImport("rview.dll")]
        public static extern RetValue RV_GetLiveFrameDynSize(int hConnection, uint dwCamera, uint dwScaleLevel,
                                                                   ref SYSTEMTIME stAfter, ref FRAMEINFO fi, byte[] pFrame,
                                                                   ref uint pdwFrameBufferSize);

        [DllImport("rview.dll")]
        public static extern RetValue RV_GetLiveFrameExInfo(int hConnection, uint dwCamera, uint dwScaleLevel,
                                                                      ref SYSTEMTIME stAfter, ref FRAMEINFO fi,
                                                                      byte[] pFrame, ref RV_FRAMEREQUEST fr,
                                                                      ref uint pdwFrameBufferSize);

        [DllImport("rview.dll")]
        public static extern RetValue RV_GetFrameDynSize(int hConnection, uint dwIndex, uint dwFrame, uint dwScaleLevel,
                                                               ref FRAMEINFO fi, byte[] pFrame, byte[] lpMisc,
                                                               ref uint pdwFrameBufferSize);

        [DllImport("rview.dll")]
        public static extern RetValue RV_GetServerCaps(int hConnection, [In, Out] uint[] pServerCaps, ref uint pServerVersion);


        [DllImport("rview.dll")]
        public static extern RetValue RV_CreateAudioSearch(int hConnection, ref long ftBegin, ref long ftEnd,
                                                                 uint dwFilterSize, byte[] pFilter, ref int Truncated,
                                                                 IntPtr SearchProgressFunc, IntPtr pUser);

        [DllImport("rview.dll")]
        public static extern RetValue RV_GetAudioSearchResult(int hConnection, uint dwIndex, ref AUDIOSEARCHRESULT sr);

        [DllImport("rview.dll")]
        public static extern int RV_GetConnectedUsers(int hConnection, [In, Out] RVUSERINFO[] pUsers);

        [DllImport("rview.dll")]
        public static extern RetValue RV_CloseAudioSearch(int hConnection);

        [DllImport("rview.dll")]
        public static extern RetValue RV_ConfigCommand(int hConnection, uint dwCommand, uint dwParam1, uint dwParam2,
                                                             [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] byte[] lpIn, ref int dwRetSize,
                                                             byte[] lpOut, ref int dwOutSize);

        [DllImport("rview.dll")]
        public static extern RetValue RV_StreamCommand(int hConnection, uint dwCommand, uint dwParam1, uint dwParam2,
                                                             byte[] lpIn, ref int pRet, byte[] lpOut, ref int pdwSize);

        [DllImport("rview.dll")]
        public static extern RetValue RV_GetLiveFrame(
            [In] int hConnection,
            [In] uint dwCamera,
            [In] uint dwScaleLevel,
            [In] int stAfter,
            [In] int fi,
            [In] byte[] pFrame);

        [DllImport("rview.dll")]
        public static extern RetValue RV_SendRawMessage(int hConnection, byte[] pTXBuf, byte[] pRXBuf, uint dwTXSize, ref uint dwRXSize);

        [DllImport("rview.dll")]
        public static extern RetValue RV_POSCommand(int hConnection, uint dwStartOrStop, uint dwAlarm, uint dwInBufSize,
                                                          uint[] lpIn, ref int pRet, uint[] lpOut, ref uint dwSize);

        [DllImport("rview.dll")]
        public static extern RetValue RV_SetSoftAlarmEx(int hConnection, uint dwCamera, uint dwStartOrStop, string pDescription, ref double pRet, ref uint dwBias);

        [DllImport("rview.dll")]
        public static extern IntPtr RV_GetSocket(int hConnection);

        [DllImport("rview.dll")]
        public static extern RetValue RV_CheckAlarmManagementConnectionEx(int hConnection, ref ALARMEVENT eventBuffer, byte[] miscBuffer, uint size);

        [DllImport("rview.dll")]
        public static extern RetValue RV_SetAlarmManagementConnectionEx(int hConnection, ref ALARMCONNECTINFO connInfo);

        [DllImport("rview.dll")]
        public static extern RetValue RV_GetServerInfo(int hConnection, ref RVSERVERINFO ServerInfo);

        [DllImport("rview.dll")]
        public static extern RetValue RV_SendPTZCommand(
            Int32 hConnection,
            Int32 PhilipsCommandType,							// Phillips, LiLin or ... ?
            Int32 Size,											// how many bytes are inside Command, these are RView data bytes (not serial data bytes)
            Int32 TimeBetweenCommands,							// allows override of inter-serial command delay time
            //  (pass 0 for use of default in registry)
            ref RVPTZCommandPacket Command,
            short[] EndCommand //This is a null-terminated of varable size
        );

        [DllImport("rview.dll")]
        public static extern RetValue RV_RecordCameraEx(int hConnection, Guid guid,
                                                                      ref RECORDCAMERAEX pRecordCamera, IntPtr pData,
                                                                      int dwDataSize, ref SYSTEMTIME pstActualBeginTime);

        [DllImport("rview.dll")]
        public static extern RetValue RV_EndRecordCameraEx(int hConnection, Guid guid, ref SYSTEMTIME pstActualBeginTime);

        [DllImport("rview.dll")]
        public static extern RetValue RV_GetServerCapsEnums(int hConnection, uint[] pServerCaps, ref uint pCount);

        [DllImport("rview.dll")]
        public static extern RetValue RV_GetImage(int hConn, ref SYSTEMTIME stBegin, ref SYSTEMTIME stEnd, uint dwCamera, GetImageType imageType, 
                                                        ref FRAMEINFO fi, byte[] pFrame, ref uint pdwFrameBufferSize);

        //lpMisc is a blob of data. It's optional (use null)
        //at this time it may be a RVFRAMESERVERINFO structure.
        [DllImport("rview.dll")]
        public static extern RetValue RV_FrameServer(int hConn, /* [in][out] */ ref RVFRAMESERVERINFO fi, /* [in] */ uint dwFlags);

        //Output commands use extra output device, Ex. Multi-Monitor (or) Splitter.
        //If null is passed in lpIn, Current Layout settings are returned in lpOut.
        //If lpIn is not null, Ouput Command start feeding the device with data.
        //A valid pointer should be passed in lpOut parameter always.
        //
        //If lpOut is returned with NULL, Call RV_GetLastError function for
        //what went wrong.
        [DllImport("rview.dll")]
        public static extern RetValue RV_OutputCommand(int hConn, uint dwCommand, uint dwParam1, uint dwParam2,
                                                             IntPtr lpIn, ref int pRet, IntPtr lpOut, ref uint pdwSize);

        [DllImport("rview.dll")]
        public static extern RetValue RV_CreateAudioSearchv2(int hConnection, ref long ftBegin, ref long ftEnd,
                                                                 uint dwFilterSize, byte[] pFilter, ref int Truncated,
                                                                 IntPtr SearchProgressFunc, IntPtr pUser);
        #endregion

        #region Enums

        public enum AdvancedServerCapabilities : uint
        {
            Unsupported = 0,
            RecordCameraEx = 0x00000001,
        };

        [Flags]
        public enum ServerCapabilities : uint
        {
            //Enum bitmask values
            Standard = (Live | Version | LiveFeedBack | AlarmFeedBack | SoftAlarms | AVIExport | SmartSearch |
                        MultiConnect | AdvancedSearch | ConnectEx | RemoteConfig |
                        ServerCapsEx | AlarmManagement | Triggers),

            /* Enum bitmask values */
            Live = 0x00000001,
            Version = 0x00000002,
            LiveFeedBack = 0x00000004,
            AlarmFeedBack = 0x00000008,
            SoftAlarms = 0x00000010,
            Oasis = 0x00000020,
            AVIExport = 0x00000040,
            SmartSearch = 0x00000080,
            MultiConnect = 0x00000100,
            RemoteUpdate = 0x00000200,
            UserConfig = 0x00000400,
            AdvancedSearch = 0x00000800,
            ConnectEx = 0x00001000,
            RemoteConfig = 0x00002000,
            RemoteSchedule = 0x00004000,
            ServerCapsEx = 0x00008000,
            CustomSchedule = 0x00010000,
            MultiPlay = 0x00020000,
            AlarmManagement = 0x00040000,
            Triggers = 0x00080000, // Reader, STI, DFO, PLC. Not yet in 3.2
            // 3.2 Patch 2
            PTZ = 0x00100000,
            RecordCamera = 0x00200000,
            MultiOut = 0x00400000,
            AlarmPreset = 0x00800000,
            OutputControl = 0x01000000,
            Bookmarks = 0x02000000,
            Encrypt = 0x04000000,
            VideoScale = 0x08000000, // 3.3 Patch 1
            FrameRequest = 0x10000000,
            FrameType = 0x20000000,
            CameraStatus = 0x40000000,

            // this has to become the last bit for compatibility reasons
            ServerCapsEnum = 0x80000000,
            // Extra Capabilities need to be populated by
            // calling RV_GetServerCapsEnums.
        }

        /* Searching engine constants */
        public enum SearchType : uint
        {
            /// <summary>
            /// Each search type uses only the upper 16 bits, so the low word of every value is
            /// zero. For example, SEARCHTYPE_MOTIONVIDEO is 5 &lt;&lt; 16.
            /// </summary>
            SEARCHTYPE_TIME = 0x00010000,
            SEARCHTYPE_ALARMVIDEO = 0x00020000,
            SEARCHTYPE_ALARMEVENT = 0x00030000,
            SEARCHTYPE_MOTIONEVENT = 0x00040000,
            SEARCHTYPE_MOTIONVIDEO = 0x00050000,
            SEARCHTYPE_MOTIONALARMVIDEO = 0x00060000,
            SEARCHTYPE_NEW = 0x00070000         // Video of the cameras flagged in the list (RV_CreateSearchEx)
        } ;


        public enum RetValue
        {
            /*Success / warning codes */
            RET_SUCCESS = 0,
            RET_LIVEFRAMEOLD = 1,
            RET_SMARTSEARCHDONE = 2,
            RET_INVALIDFRAMEFOUND = 3,
            RET_NOTFOUND = 4,
            RET_LIVEFRAMENOVIDEO = 5,
            RET_LIVEFRAMENOACCESS = 6,
            RET_MAXERROR = 9,
            RET_NOVIDEO_FRAME = 2420,
            RETVAL_LOST_SYNC = 2421,            // The live stream lost sync
            RETVAL_FRAME_LOSS = 2422,           // A frame came, but frames before it were lost
            /*Error codes */
            RET_ERROR = -1,
            RET_TIMEOUT = -2,
            RET_BUFFERTOOSMALL = -3,
            RET_INVALIDUSERNAME = -4,
            RET_INVALIDPASSWORD = -5,
            RET_INVALIDACCESS = -6,
            RET_NOADMINACCESS = -7,
            RET_RECORDIDNOTFOUND = -8,
            RET_RECORDGUIDINUSE = -9,
            RETVAL_ERR_BADARGUMENTS = -10       // An argument names nothing the recorder knows, e.g. a recording's GUID
        };

        public enum RVConfigCommand : int
        {
            /* These config commands allow setting various controls on a digitizer.
        * All input strings are written to the digitizer.
        * This is a temporary method of allowing access to hardware-specific settings
        * until we have a better way of doing so.
        *
        * dwParam1 is always the camera number.  dwParam2 is only used for the audio commands
        *
        * Commands that retrieve data that require lpOut be set to a pre-allocated buffer.
        */
            CFG_GETDISPLAYCONFIG = 1,
            CFG_SETBRIGHTNESS = 2,
            CFG_SETCONTRAST = 3,
            CFG_SETSATURATION = 4,
            CFG_SETHUE = 5,
            CFG_SETSHARPNESS = 6,
            CFG_SETCAMERANAME = 7,
            CFG_GETHWCONFIG = 8,
            CFG_SETHWCONFIG = 9,
            CFG_GETPTZCONFIG = 36,
            CFG_GETRVCAMERACONFIG = 56,
            CFG_SETRVCAMERACONFIG = 57,
            CFG_GETAUDIOCHANNELS = 67,	// Query the number of audio channels
            CFG_SETAUDIORECORD = 68,	// Enable/disable recording for an audio channel
            CFG_SETAUDIONAME = 69,	// Update the name for an audio channel
            CFG_SETAUDIOASSOCIATION = 70,	// for setting audio channel association
            CFG_GETAUDIOASSOCIATION = 71,	// for getting audio channel association

            CFG_SETACTIVEYEDATA = 72,	// Set Active Speaker Data
            CFG_UPDATECAMCONFIG = 73,   // Force server to read updated CAMCFG.INI file (ServerV4 only)
            CFG_INSERTSAMPLEEXTRADATA = 74,
            RVCONFIG_UPDATEAUDIOCHANNELS = 75,  // Re-enumerate the audio channels
        };

        /// <summary>
        /// Client types sent as dwType of RV_SendConnectInfo; CID_CNT_NEWTECH_APP announces this
        /// client to the recorder.
        /// </summary>
        public enum CID_CNT : uint
        {
            CID_CNT_NEWTECH_APP = 4
        }

        /// <summary>
        /// Also sent as dwType of RV_SendConnectInfo: which time the connection's frames, searches
        /// and clock use.
        /// </summary>
        public enum RVConnectInformation : uint
        {
            RVCONN_INFO_UTCTIME = 5,
            RVCONN_INFO_LOCALTIME = 6
        }

        /// <summary>
        /// dwFrameFlags of RV_FRAMEREQUEST; 0 asks for normal frames, BYTEOUT for the frame's bytes
        /// in the caller's buffer.
        /// </summary>
        [Flags]
        public enum RVFrameFlags : uint
        {
            RVFRAMEFLAG_BYTEOUT = 0x00000001
        }

        /// <summary>
        /// dwFrameType of RV_FRAMEREQUEST, as FRAMEINFO.dwFrameType: jpeg(1), mjpeg(2), bmp(3);
        /// none is 0.
        /// </summary>
        public enum RVFrameTypes : uint
        {
            RVFRAMETYPE_NONE = 0,
            FRAMETYPE_M_JPEG = 2,
            FRAMETYPE_M_MPEG_4 = 4,             // MPEG-4 frame
            FRAMETYPE_M_H263 = 5,               // H.263 frame
            FRAMETYPE_M_H264 = 7                // H.264 frame
        }

        /// <summary>
        /// dwCommand of RV_OutputCommand: switch one input to an output, or lay several cameras out
        /// on one output (MULTIOUTCONFIG).
        /// </summary>
        public enum RVOutputCommand : uint
        {
            SWITCH_1to1 = 1,
            LAYOUT_MULTI = 2
        }

        /// <summary>
        /// FunctionType of RVPTZCommandPacket; a move is the variable-speed function.
        /// </summary>
        public enum PTZFunctionType : short
        {
            PTZFT_MOVE = PTZ_VARSPEED
        }

        public enum GetImageType : uint
        {
            GETIMAGETYPE_NATIVE = 0x00000000,
            GETIMAGETYPE_JPEG = 0x00000001
        }
        #endregion
        #region Delegates
        /// <summary>
        /// The int return value goes back to the native search loop on every progress callback.
        /// </summary>
        public delegate int SEARCHPROGRESSPROC(uint dwProgress, uint dwTotal, IntPtr lpUser);
        #endregion

        #region Structs
        public struct ALARMCONNECTINFO
        {
            public int dwSize;
            public int dwFlags;                  // defines which of the following members are valid
            public int dwKey;                    // this key is used for verification, must be there at all times
            public int dwEventTypeMask;          // specifies mask of which alarm/motion events about  events we want to receive
            /// <summary>
            /// Each int is a bit mask covering 32 motion inputs, so four of them cover inputs 1 to
            /// 128.
            /// </summary>
            public int dwMotionInputs1;          // Motion Inputs 1 - 32
            public int dwMotionInputs2;          // Motion Inputs 33 - 64
            public int dwMotionInputs3;          // Motion Inputs 65 - 96
            public int dwMotionInputs4;          // Motion Inputs 97 - 128
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public int[] dwReserved;             // Future extensions
        };

        [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
        public struct AMEVENTEX_ALARMGUIDDATA
        {
            public int dwDataFormat;	// AMEVENTEX_DATA_FORMAT_INTEGRAL
            public Guid guid;				// GUID for alarm
            public int dwCameraNumber;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string CameraName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string AlarmName;
        };


        [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
        public struct AMEVENTEX_ANALYTICDATA
        {
            public int dwDataFormat; 	// AMEVENTEX_DATA_FORMAT_INTEGRAL
            public Int64 i64EventID;	
            public int dwCameraNumber;
            public int dwAnalyticType;	// Specifies the type of the analytic
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string CameraName;
        };

        [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
        public struct AMEVENTEX_HARDALARMDATA
        {
            public int dwDataFormat;	// AMEVENTEX_DATA_FORMAT_INTEGRAL
            public Int64 i64EventID;			// A unique ID for the alarm event
            public int dwCameraNumber;
            public int dwAlarmNumber;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string CameraName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string AlarmName;
        };

        [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
        public struct AMEVENTEX_HARDTRIGGERDATA
        {
            public int dwDataFormat;	// AMEVENTEX_DATA_FORMAT_INTEGRAL
            public Int64 i64EventID;		// A unique ID for the alarm event
            public int dwAlarmNumber;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string AlarmName;
        };

        [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
        public struct AMEVENTEX_MOTIONDATA
        {
            public int dwDataFormat;	// AMEVENTEX_DATA_FORMAT_INTEGRAL
            public Int64 i64EventID;		// A unique ID for the motion event
            public int dwCameraNumber;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string CameraName;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
        public struct AMEVENTEX_SOFTALARMDATA
        {
            public int dwDataFormat;	// AMEVENTEX_DATA_FORMAT_INTEGRAL
            public Int64 i64EventID;		// A unique ID for the alarm event
            public int dwCameraNumber;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string CameraName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string AlarmName;
        };

        [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
        public struct AMEVENTEX_VIDEOLOSSDATA
        {
            public int dwDataFormat;	// AMEVENTEX_DATA_FORMAT_INTEGRAL
            public Int64 i64EventID;		// A unique ID for the alarm event
            public int bVideoLoss; // 10/08/2002: Video loss status yes(1) or no(2)
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string CameraName;
            public int dwCameraNumber; // 10/08/2002: Added camera number here for convenience so that
            // we don't have to strip from the name anymore
        }

        
        public struct ALARMEVENT
        {
            public int dwTrigger;	// Bit mask for the alarm/motion/soft alarm
            public int dwCamera;	// Bit mask for the camera
            public int dwFrameCount; // Used by motion events
            public int dwKey;		// Proper key needed to view the events
            public int bActive;		// Non-zero if alarm is active / in progress
            public SYSTEMTIME stBegin;	// Absolute time that the alarm/motion triggered
            public SYSTEMTIME stEnd;	// Absolute time that the alarm/motion ended
            public int dwEventType;	// Alarm / Motion
            public int dwDataSize;		// Misc data size (optional)
            public int dwMisc;		// Misc data pointer (optional)

            // New 10/15/2002
            // Extended version of tagRVTIME, same reason.
            public int nBias;				// In minutes (tagTIMEZONEINFORMATION.Bias)
            public short nStandardBias;	// In minutes (tagTIMEZONEINFORMATION.StandardBias)
            public short nDaylightBias;	// In minutes (tagTIMEZONEINFORMATION.DaylightBias)

            public byte bDSTActive;				// Non-zero = DST Active
            /// <summary>
            /// The 3 reserved bytes follow the 1-byte bDSTActive so that dwReserved starts on a
            /// 4-byte boundary. This array must hold 3 elements when the struct is marshaled.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] bReserved;			// Padding data, Reserved for future use
            public int dwReserved;			// Reserved for future use
        };

        public struct AUDIOSEARCHRESULT
        {
            // Audio search results
            public Int64 ftBegin;      	// Absolute time that this audio entry occured
            public Int64 ftEnd;       	// Absolute time that the alarm/motion ended
            public int dwSamples;      	// Number of samples
            public int dwChannel;      	// the audio channel that this entry refers to
            public int dwEntryIndex;   	// Audio index used in RV_GetAudio
            /// <summary>
            /// byMediaDesc must hold 256 bytes and dwReserved 8 ints when the struct is marshaled.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public byte[] byMediaDesc;	// Media Type (Optional)
            public int dwMediaType;		// Media Type (Optional)
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public int[] dwReserved;		// For future extensions
        }

        public struct DISPLAYCONFIG
        {
            /* This command gets various display controls for the camera */
            public uint dwSize;
            public ushort wBrightness;
            public ushort wContrast;
            public ushort wSaturation;
            public ushort wHue;
            public ushort wSharpness;
            public byte byteIsBW;
            public byte byteReserved;
        }

        public struct FRAMEINFO
        {
            // SDK Flags
            public uint dwFrame;
            public uint dwCamera;
            public SYSTEMTIME stCaptureTime;
            public int bPal;
            public uint dwTriggerStatus;
            public uint dwScaleLevel;
            // New 4/20/2000
            public uint dwFrameSize;		// Raw frame size from server;
            // New 8/15/2001
            public uint dwFrameType;		// jpeg(1) or mjpeg(2) or bmp(3)
            public ushort wWidth;
            public ushort wHeight;
            public uint dwTDAlarm;		//Is this frame triggered because of td alarm?
            public uint dwFrameExOffset;
            public uint dwStandard;
            public byte byAspectX;
            public byte byAspectY;
            public ushort wFlags;
            public uint dwReserved;
        }

        public struct HWCONFIGHEADER
        {
            /* Header for hw config */
            public uint dwSize;
            public uint dwMaxPreAlarmMem;
            public ushort wReserved;
            public ushort wStandard;
            public uint dwMuxPresent;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public uint[] dwReserved;
        }

        public struct HWCONFIG
        {
            /* This data structure is used for Configuration of Analog cameras.
        * Returns all supported channels.
        * User need to call wCamera value with the proper channel
        * */
            public uint dwSize;    //Size of this structure.
            public ushort wCamera;   // Camera channel (Analog (or) IP). Read Only!
            public short nFrameRate; // Frame rate. Range for Analog 1-30. Range for IP -1(or)1-30
            public uint dwFrameSize; // how many bytes per frames (constant size)? Returns Error if isCompressed is false
            /// <summary>
            /// UnmanagedType.Bool marshals the field as a 4-byte Win32 BOOL, not as a 1-byte value.
            /// </summary>
            [MarshalAs(UnmanagedType.Bool)]
            public bool bMaximizeFPSOnAlarm;
            // bit mask of which area is motion sensitive. 12 x 16 or 768 = 24 dword
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public uint[] dwMotionMask;
            public ushort wPreSeconds;        // Seconds of pre-alarm for this camera
            public ushort wPostSeconds;       // Seconds of post-alarm for this camera
            public ushort wMinTimeBetweenFrames; // Minimum time interval between motion frames
            public ushort wPercentArea;       // Percentage of area that must change for motion to trigger
            public ushort wSensitivity;       // Sensitivity of to change for motion to trigger
            public ushort wRefCount;			// How many frames to re-analyze.
            [MarshalAs(UnmanagedType.Bool)]
            public bool bPTZCapable;			// Capable of PTZ function.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public uint[] dwReserved;			// Reserved.
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct MULTIOUTCONFIG
        {
            public uint Size;				// Size of this structure.
            public uint Layout;			// Requested layout type. (e.g. MO_1X1, MO_4X4)
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string Name;			// Name of this multi-monitor.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public short[] CameraLayout;	// Camera layout per layout type. IP Camera requested (negative value).
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public uint[] Reserved;		// Reserved.
        }

        public struct PTZCONFIG
        {
            public int dwCamera;        // Camera channel
            public int dwPTZType;       // PTZ device - See ptzdef.h for definitions
            public int dwNumPresets;    // 0 - 4.  4 is fixed and hardcoded at this time.
            // Primarily here to support physical controllers that let
            // you save more physical presets than the device itself supports
            // like the Grinders Console or the Cyber Controller
            public int dwCommPort;      // 1 to 4
            public int dwBaud;          // Enumerate - See : ptzdef.h for definitions
            public int dwParity;        // Enumerate - See : ptzdef.h for definitions
            public int dwStopBits;      // Enumerate - See : ptzdef.h for definitions
            public int bSupportTour;    // Set to TRUE if this device supports touring
            public int dwAddress;       // Device address on selected com port
            public int dwDwellTime;     // Dwell time between presets.  in seconds
            public int bTourEnabled;    // Is tour mode currently set.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public int[] dwReserved;    // Reserved for future use
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public byte[] byTour;   // A null terminated string sent to the device to start its tour.

            // Using the RV_ConfigCommand command with CFG_GETPTZCONFIG:
            // Pass the structure into the RV_ConfigCommand in the LPIN paramter. PTZCONFIG contains the result.
        }
        public struct RECORDCAMERAEX
        {
            public int Size;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public uint[] Cameras;						// array of cameras to record
            public int CameraCount;					// size of the above array
            public Int64 BeginRecordingOffsetMS;		// Offset from the current server time (in ms) to begin recording from
            public uint DurationMS;						// Duration in ms to record
            public int Alarmed;						// To structure recording as an alarm - paints Bookmark Marquee
            public int GenerateEventOnManual;			// Alarm Management will automatically generate an Event when this alarm is triggered
            public int PreAlarm;						// If PreAlarm is non-zero, use the value for the pre-alarm seconds - otherwise use the servers pre-alarm
            public int PostAlarm;						// If PostAlarm is non-zero, use the value for the post-alarm seconds - otherwise use the servers post-alarm
            public int RecordSpeed;					// Allows you to override the video playback speed defined for the camera
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public uint[] dwReserved;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct RVAUDIOASSOCIATION
        {
            public int AudioChannel;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string AudioServerIP;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct RVAUDIOINFO
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string Name;
            public int Number;
            public int Record;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
            public int[] dwReserved;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct RVAUDIOMONITORINFO
        {
            public int PortNumber;
            public int MediaSize;
            public int AudioChannel;
            public int Compression;
            public int Frequency;
            public int BitsPerSample;
            public int CompressionEx;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public int[] dwReserved;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct RVAUDIONAME
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string Name;
        }

        public struct RVCAMERACONFIG
        {
            public uint Flags;
            public ushort DateX;
            public ushort DateY;
            public ushort TimeX;
            public ushort TimeY;
            public ushort NameX;
            public ushort NameY;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] CameraName;
            public ushort UserX;
            public ushort UserY;
            [MarshalAs(UnmanagedType.LPStr)]
            public string CameraNameEx;
            [MarshalAs(UnmanagedType.LPStr)]
            public string UserName;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public uint[] Reserved;
        }

        public struct RVCAMERAINFO
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] Name;
            public int CamNum;
            public int Detected;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public int[] dwReserved;
        }

        public struct RVFRAMESERVERINFO
        {
            public uint Flags;
            public ushort Camera;
            public ushort CallMonitor;
            public uint OutputAlarm;
            public uint SerialNumber;
            public ushort OSDBackground;
            public ushort Version;
            public SYSTEMTIME SysTime;
            /// <summary>
            /// RVCAMERACONFIG is embedded inline here, so its two string pointers are marshaled as
            /// part of this structure.
            /// </summary>
            public RVCAMERACONFIG CameraConfig;
            public uint Misc;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public uint[] Reserved;
        }

        public struct RVInsertSampleExtraData
        {
            public uint TotalSizeOfThisStructure;	// Total memory occupied by this structure including size of SampleExtraData
            public Guid InsertionHandle;  			// Handle needed for subsequent EndSampleExtraData call
            /// <summary>
            /// A bool with no MarshalAs attribute is marshaled in a struct as a 4-byte BOOL.
            /// </summary>
            public bool StartInsertion; 			// true - For start marker insertion, false - end marker insertion
            public int DisplayTimeInSeconds; 		// Amount of time to display on Rview player for this sample marker
            public uint SampleExtraDataType;   		// The sample extra data type (provide custom guid)
            public uint SampleExtraDataSize;   		// Size of the data (For example, Text Size if type is text)
        }

        public struct RVPTZCommandPacket
        {
            public short FunctionType;			// FunctionType: JoyStick, Preset Pan, Preset Tour, Save Pre, etc.
            public short CameraAddress;
            public short PanSpeedOrPreset;
            public short TiltSpeed;
            public short Reserved;
            public short PTZFunction;
        }

        public struct RVSERVERINFO
        {
            // Currently the version of RVIEWSERVERINFO is: 3.00   Build 2487
            public uint dwInfoVersion;			// The version of this structure. This allows this structure to be expanded in the future.
            public uint dwVersion;				// Product release version. ["3.20 build 3183"]
            public uint dwSerialNum;			// License serial number
            public uint dwServerCaps;			// Capability bits: ["0x000FFF37"]
            // RVIEW_CAP_ADVANCEDSEARCH
            // RVIEW_CAP_AVIEXPORT
            // RVIEW_CAP_CONNECTEX
            // RVIEW_CAP_ENCRYPTION
            // RVIEW_CAP_FRAMEREQUEST
            // RVIEW_CAP_FRAMETYPE
            // RVIEW_CAP_LIVE
            // RVIEW_CAP_LIVEFEEDBACK
            // RVIEW_CAP_MULTICONNECT
            // RVIEW_CAP_OASIS
            // RVIEW_CAP_REMOTECONFIG
            // RVIEW_CAP_REMOTESCHEDULE
            // RVIEW_CAP_REMOTEUPDATE
            // RVIEW_CAP_SERVERCAPSEX
            // RVIEW_CAP_SMARTSEARCH
            // RVIEW_CAP_VERSION
            // RVIEW_CAP_VIDEOSCALE

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            private char[] szServerName;		// 7.10.08: OBSOLETED. Always returns an empty string.

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            private char[] szHostName;			// Host name
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            private byte[] byMacAddress;		// MAC Address
            public short wServerType;			// Server type (TBD)
            /// <summary>
            /// With the sample value 0x0fa40ba5, the lower word is 0x0ba5, or 2981, and the upper
            /// word is 0x0fa4, or 4004.
            /// </summary>
            public uint dwServerBuild;			// Build number (lower word ServerV4, upper word ASDK3 Build Number) ["0x0fa40ba5"]
            public uint dwSystemVersion;		// Windows OS version
            public uint dwSystemBuild;			// Windows OS build
            public uint dwProductVersion;		// A version for the Product term (eg DMSxx, AlarmManagement, D3000) ["0x80f10000"]
            public uint dwProductBuild;		// Build for the above product licensing product.
            public uint dwComputerId;			// Machine ID. Can query this server for the machine ID of 'this' machine.
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string szDMSAddress;		// IP Address used to connect to a device server ["127.0.0.1"]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public uint[] dwReserved;			// Reserved for future use
        }

        public struct RVUSERINFO
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string UserName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string IPAddress;
        }

        public struct RV_FRAMEREQUEST
        {
            /// <summary>
            /// dwSize is the size of this structure, kept so the structure can be expanded later.
            /// </summary>
            public uint dwSize;				// Size of this structure. Can be used for expansion in the future...
            public uint dwFrameFlags;			// Specific types of frame to request. If this set to 0, then normal frames will be returned. (see FRAMEREQUEST_xxx flags in header)
            public uint dwFrameType;			// Normal frame type
            public uint reserved1;
            public uint reserved2;
            public uint reserved3;
            public uint reserved4;
            public uint reserved5;
            public uint reserved6;
        }

        public struct SEARCHRESULT
        {
            public SYSTEMTIME BeginTime;
            public SYSTEMTIME EndTime;
            public int dwFrameCount;
            public int dwCamera;
            public int dwEntryIndex;
            public int dwTriggerFlags;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public int[] dwReserved;
        }
        #endregion

        #region Constants

        /// <summary>
        /// These values are consecutive from 0 to 5 and are independent of the RVPTZCommandPacket
        /// layout.
        /// </summary>
        public const int PTZ_AUX_ON = 0;
        public const int PTZ_AUX_OFF = 1;
        public const int PTZ_PREPOS = 2;
        public const int PTZ_PREPOS_SET = 3;
        public const int PTZ_VARSPEED = 4;
        public const int PTZ_PAUSETOUR = 5;
        #endregion
    }
}
