/*
 * Clip export request for one channel and time span, with an output format, an image count, an
 * interval and an output file name.
 */
using System;
using System.Runtime.InteropServices;

namespace DXSharp.DX8100
{
    public struct ExportClip
    {
        public Int32 Channel;
        public Win32.SYSTEMTIME BeginTime;
        public Win32.SYSTEMTIME EndTime;
        [MarshalAs(UnmanagedType.Bool)]
        public bool RealTime;
        public uint OutputFormat;
        public uint ImageCount;
        public uint ImgaeInterval;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string FileName;
        /// <summary>
        /// A delegate field in a struct marshals as a function pointer even without MarshalAs, and
        /// it must stay referenced for as long as native code may call it.
        /// </summary>
        public DX8100Invoke.ExportCallback ExportCompleteCallback;
        public Int32 Reserved1;
        public Int32 Reserved2;
    }
}
