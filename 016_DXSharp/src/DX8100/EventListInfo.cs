/*
 * Event-list request: a channel, a begin and end time, and a completion delegate passed as a
 * function pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace DXSharp.DX8100
{
    public struct EventListInfo
    {
        public Int32 channel;
        public Win32.SYSTEMTIME BeginTime;
        public Win32.SYSTEMTIME EndTime;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public DX8100Invoke.EventListLoadCallback CompleteCallback;
    }
}
