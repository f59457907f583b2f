/*
 * Live audio request for a single Channel, with one delegate for data and one for the stop, both
 * passed to native code as function pointers.
 */
using System;
using System.Runtime.InteropServices;

namespace DXSharp.DX4600
{
    public struct ReqLiveAudio
    {
        public Int32 Channel;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public DX4600Invoke.VideoCallback LiveCallback;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public DX4600Invoke.StopLiveCallback StopLiveCallback;
    }
}
