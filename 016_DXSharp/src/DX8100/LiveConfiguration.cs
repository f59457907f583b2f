/*
 * Live video setup: a minimum interval in milliseconds, 32 per-channel bytes, an output format and
 * two delegates.
 */
using System.Runtime.InteropServices;

namespace DXSharp.DX8100
{
    public struct LiveConfiguration
    {
        public uint MinimumStreamIntervalMS;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] ChannelsEnabled;
        /// <summary>
        /// Marshaled as a 4-byte integer, which matches VideoFormat's int base type.
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public VideoFormat VideoFormat;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public DX8100Invoke.VideoCallback VideoStreamCallback;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public DX8100Invoke.LiveVideoAbortCallback AbortedCallback;
        
    }
}
