/*
 * Runs each DxConnect call on its own background thread, so the caller waits at most the timeout,
 * and keeps that thread alive until Disconnect. Connect and its thread hand off through a per-call
 * lock object with Monitor wait and pulse. ConnectionLocks maps each handle to that object, and
 * Disconnect pulses it so the thread closes the handle itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace DXSharp.DX8100
{
    public sealed class DX8100ConnectionHelper
    {
        public static IntPtr Connect(TimeSpan timeout, ref ServerBaseInfo info)
        {
            const string trStr = @"DxConnect failed to return. Thread has been orphaned and will probably never exit.";
            // A new object for each call, so this lock only pairs this call with its own thread.
            object ConnectHackLock = new object();
            lock (ConnectHackLock)
            {
                IntPtr handle = IntPtr.Zero;
                bool isWaiting = true;
                ServerBaseInfo myInfo = info;
                new Thread(data =>
                {
                    lock (typeof(DX8100ConnectionHelper))
                    {
                        DX8100Invoke.DxSetSocketTimeOut((int)timeout.TotalSeconds);
                        handle = DX8100Invoke.DxConnect(ref myInfo);
                    }
                    lock (ConnectHackLock)
                    {
                        if (isWaiting)
                        {
                            Monitor.Pulse(ConnectHackLock);
                            // The thread holds the open connection here until Disconnect or the
                            // zero-handle check pulses it, then runs DxClose itself.
                            Monitor.Wait(ConnectHackLock);
                        }
                        lock (typeof(DX8100ConnectionHelper)) DX8100Invoke.DxClose(handle);
                    }
                }) { IsBackground = true }.Start();
                if (!Monitor.Wait(ConnectHackLock, timeout))
                {
                    Trace.WriteLine(trStr);
                    // The lock is held again here, so a thread whose DxConnect returns late sees
                    // false, skips waiting and closes its handle at once.
                    isWaiting = false;
                    return IntPtr.Zero;
                }
                if (handle == IntPtr.Zero)
                {
                    Monitor.Pulse(ConnectHackLock);
                    return IntPtr.Zero;
                }
                lock (ConnectionLocks)
                    ConnectionLocks.Add(handle, ConnectHackLock);
                info = myInfo;
                return handle;
            }
        }

        public static void Disconnect(IntPtr handle)
        {
            object syncLock = null;

            lock (ConnectionLocks)
            {
                if (!ConnectionLocks.TryGetValue(handle, out syncLock)) return;
                ConnectionLocks.Remove(handle);
            }

            lock (syncLock) Monitor.Pulse(syncLock);
        }

        private static Dictionary<IntPtr, object> ConnectionLocks = new Dictionary<IntPtr, object>();
    }
}
