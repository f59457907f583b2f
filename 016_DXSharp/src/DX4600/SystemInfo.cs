/*
 * Device description in sequential layout: the four UInt16 fields fill 8 bytes, ServerType takes
 * 4, and the struct totals 20 bytes.
 */
using System;

namespace DXSharp.DX4600
{
    public struct SystemInfo
    {
        public System.UInt16 TimeZone;
        public System.UInt16 Camera;
        public System.UInt16 Audio;
        public System.UInt16 VideoStandard;     // 0: NTSC, 1: PAL, 2: AUTO
        public DXSharp.DX4600.ServerType ServerType;
        public System.UInt16 AlarmIn;
        public System.UInt16 AlarmOut;
        public uint IpCamMask;
    }
}
