using System;
using System.Runtime.InteropServices;

namespace IntegralAudioRemote;

/// <summary>
/// The rest of the provider: the finalizer (and Dispose) unadvise every sink still attached.
/// </summary>
internal sealed partial class _IAudioRemoteHostEvents_EventProvider
{
    ~_IAudioRemoteHostEvents_EventProvider()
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
                foreach (_IAudioRemoteHostEvents_SinkHelper obj in m_aEventSinkHelpers)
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
