/*
 * Search request: 32 channel bytes, a start time, an event type held as a plain Int32, an output
 * format and a result delegate.
 */
using System;
using System.Runtime.InteropServices;

namespace DXSharp.DX8100
{
    public struct SearchInfo
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] Channels;
        public Win32.SYSTEMTIME StartTime;
        public Int32 EventType;
        public VideoFormat VideoFormat;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public DX8100Invoke.MultiSearchCallback SearchResultCallback;
    }
}
