/*
 * Managed copies of native SDK structures that are passed by ref to the imports, plus a lookup
 * from event type to status enum. Field order, types and marshalling attributes must match the
 * native layout, because the default sequential layout places fields in declaration order.
 * Properties add no fields, so they do not change the layout.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;

namespace DXSharp.DX8100
{
    /// <summary>
    /// The bool fields marshal as 4-byte BOOLs by default. CameraName is an inline buffer of
    /// MAX_CAMERA_NAME_LEN characters.
    /// </summary>
    public struct CameraInfo
    {
        public byte Brightness;
        public byte Contrast;
        public byte Hue;
        public byte Saturation;
        public byte Vertical;
        public byte Horizontal;
        // Camera NULL:0, Off:1 ,On:2
        public int CameraStatus;

        public bool AudioEnable;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DX8100Invoke.MAX_CAMERA_NAME_LEN)]
        public string CameraName;

        public bool PTZEnable;
        public byte PTZStatus;
        public int SecurePolarity;

        // Camera Record 
        public byte RecordMode;//eRecordMode_Continue = 0,	ERecordMode_Event,	ERecordMode_Off,	ERecordMode_Alarm,
        public CameraSetting ScheduleNormalSettings;
        public CameraSetting ScheduleMotionSettings;
        public CameraSetting ScheduleAlarmSettings;
        public CameraSetting ScheduleEventsSettings;

        //IpCamera
        public IPCameraSettings IPCameraSettings;
        //Computed Helpers
        public bool CameraEnable { get { return CameraStatus != 0; } }
        /// <summary>
        /// CameraEnable is true for any non-zero status, while IsIPCamera is true only when
        /// CameraStatus is 2.
        /// </summary>
        public bool IsIPCamera { get { return CameraStatus == 2; } }
    }

    public struct IPCameraSettings
    {
        /// <summary>
        /// The field stays private in its native position, and Resolution exposes it as a
        /// System.Drawing.Size.
        /// </summary>
        private SizeStruct ImageResolution;
        public byte ImageQuality;
        public byte FrameRate;

        public Size Resolution
        {
            get
            {
                return new Size(ImageResolution.Width, ImageResolution.Height);
            }
            set
            {
                ImageResolution.Width = value.Width;
                ImageResolution.Height = value.Height;
            }
        }
    }

    public class EventTypeStatus
    {
        /// <summary>
        /// Example: ALARM with status 1 returns the AlarmStatus value 1, boxed as Enum. Enum.Parse
        /// also accepts numbers that have no named member. An event type missing from StatusLookup
        /// throws KeyNotFoundException.
        /// </summary>
        public static Enum GetEventStatus(EventType type, int status)
        {
            return (Enum)Enum.Parse(StatusLookup[type], status.ToString());
        }
        public static readonly Dictionary<EventType, Type> StatusLookup = new Dictionary<EventType, Type>()
        {
            { EventType.DXSDK_EVENT_TYPE_ALARM, typeof(AlarmStatus) },
            { EventType.DXSDK_EVENT_TYPE_RELAY, typeof(RelayStatus) },
            { EventType.DXSDK_EVENT_TYPE_VLOSS, typeof(VideoLossStatus) },
            { EventType.DXSDK_EVENT_TYPE_ATMPOS, typeof(AtmPosStatus) },
            { EventType.DXSDK_EVENT_TYPE_MOTION, typeof(MotionStatus) }
        };
    }
}
