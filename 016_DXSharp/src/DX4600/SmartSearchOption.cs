/*
 * Motion-search request over a time span on one channel, with a sensitivity and an area grid.
 */
using System;
using System.Runtime.InteropServices;

namespace DXSharp.DX4600
{
    [StructLayout(LayoutKind.Sequential)]
    public struct SmartSearchOption
    {
        public Win32.SYSTEMTIME StartTime;
        public Win32.SYSTEMTIME EndTime;
        public Int32 Channel;
        public Int32 Sensitivity;
        /// <summary>
        /// A ByValArray field must hold exactly 99 bytes (11 times 9), or marshaling fails.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray,SizeConst=11*9)]
        public byte[] MotionArea;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public DX4600Invoke.SmartSearchCallback SmartSearchCallback;
    }
}
