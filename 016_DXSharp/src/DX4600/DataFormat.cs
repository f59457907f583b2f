using System;
using System.Runtime.InteropServices;

namespace DXSharp.DX4600
{
    /// <summary>
    /// Describes the frame handed to a VideoCallback; the frame bytes follow in a separate buffer
    /// of DataSize bytes. The native header is not in this source tree: the fields are the ones the
    /// frame handling needs, typed after the enums of this namespace (CodecType, DataType and
    /// SaveType are one byte each, FrameType four).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DataFormat
    {
        /// <summary>
        /// 0-based channel index, as the other DX4600 requests use.
        /// </summary>
        public byte Channel;
        public DataType DataType;
        public CodecType CodecType;
        public SaveType SaveType;
        public FrameType FrameType;
        public UInt16 Width;
        public UInt16 Height;
        /// <summary>
        /// Recorder local time, whole seconds.
        /// </summary>
        public Win32.SYSTEMTIME Time;
        public Int32 DataSize;
    }
}
