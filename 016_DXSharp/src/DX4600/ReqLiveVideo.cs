/*
 * Same shape as ReqLiveAudio but with ChannelMask in place of Channel; both delegates also go to
 * native code as function pointers.
 */
using System;
using System.Runtime.InteropServices;

namespace DXSharp.DX4600
{
    public struct ReqLiveVideo
    {
        public Int32 ChannelMask;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public DX4600Invoke.VideoCallback LiveCallback;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public DX4600Invoke.StopLiveCallback StopLiveCallback;
    }
}
