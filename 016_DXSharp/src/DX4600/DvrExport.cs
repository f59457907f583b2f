/*
 * Describes one export job for native code: the channels and time span to write, audio and I-frame
 * options, the output format and file path, and a delegate the native side calls back.
 */
using System;
using System.Runtime.InteropServices;

namespace DXSharp.DX4600
{
    public struct DvrExport
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string Name;
        public Int32 ChannelMask;
        public Win32.SYSTEMTIME StartTime;
        public Win32.SYSTEMTIME EndTime;
        public bool Audio;
        public bool IFrameOnly;
        public ExportSaveType SaveType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string FilePath;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public DX4600Invoke.ExportCallback ExportCallback;
    }
}
