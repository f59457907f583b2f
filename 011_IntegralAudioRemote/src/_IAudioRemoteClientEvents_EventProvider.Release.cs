using System;
using System.Runtime.InteropServices;

namespace IntegralAudioRemote;

/// <summary>
/// The rest of the provider: the event of _IAudioRemoteClientEvents_Event forwards to the
/// add_/remove_ methods, and the finalizer (and Dispose) unadvise every sink still attached.
/// </summary>
internal sealed partial class _IAudioRemoteClientEvents_EventProvider
{
    event _IAudioRemoteClientEvents_OnStatusChangeEventHandler _IAudioRemoteClientEvents_Event.OnStatusChange
    {
        add { add_OnStatusChange(value); }
        remove { remove_OnStatusChange(value); }
    }

    ~_IAudioRemoteClientEvents_EventProvider()
    {
        Release();
    }

    private void Release()
    {
        lock (this)
        {
            if (m_ConnectionPoint == null)
            {
                return;
            }
            try
            {
                foreach (_IAudioRemoteClientEvents_SinkHelper obj in m_aEventSinkHelpers)
                {
                    m_ConnectionPoint.Unadvise(obj.m_dwCookie);
                }
                Marshal.ReleaseComObject(m_ConnectionPoint);
            }
            catch (Exception)
            {
                // The component may already be gone; there is nothing left to unadvise.
            }
            m_ConnectionPoint = null;
            m_aEventSinkHelpers = null;
        }
    }
}
