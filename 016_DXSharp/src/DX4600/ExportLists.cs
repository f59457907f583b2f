/*
 * Status record for one queued export: it repeats DvrExport's request fields and adds an export
 * status, a daylight value, a server type and an error type.
 */
using System;
using System.Runtime.InteropServices;

namespace DXSharp.DX4600
{
    public struct ExportLists
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string Name;
        public Int32 ChannelMask;
        public Int32 ExportStatus;
        /// <summary>
        /// Unlike DvrExport, the times here are raw uint values rather than SYSTEMTIME, so the two
        /// structs cannot be copied field for field.
        /// </summary>
        public uint StartTime;
        public uint EndTime;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string FilePath;
        public ExportSaveType SaveType;
        public bool Audio;
        public bool IFrameOnly;
        public uint DST;
        public uint ServerType;
        public uint ErrorType;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public DX4600Invoke.ExportCallback ExportCallback;
    }
}
