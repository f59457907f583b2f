namespace DVDCDWriter
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The rest of the provider: the events of _ICDWriterEvents_Event forward to the add_/remove_
    /// methods, and the finalizer (and Dispose) unadvise every sink still attached.
    /// </summary>
    internal sealed partial class _ICDWriterEvents_EventProvider
    {
        event _ICDWriterEvents_ProgressEventHandler _ICDWriterEvents_Event.Progress
        {
            add { add_Progress(value); }
            remove { remove_Progress(value); }
        }

        event _ICDWriterEvents_HasUserCancelledEventHandler _ICDWriterEvents_Event.HasUserCancelled
        {
            add { add_HasUserCancelled(value); }
            remove { remove_HasUserCancelled(value); }
        }

        ~_ICDWriterEvents_EventProvider()
        {
            Release();
        }

        private void Release()
        {
            bool __LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref __LockTaken);
                if (m_ConnectionPoint == null)
                    return;
                for (int i = 0; i < m_aEventSinkHelpers.Count; i++)
                {
                    _ICDWriterEvents_SinkHelper aiSink = (_ICDWriterEvents_SinkHelper)m_aEventSinkHelpers[i];
                    m_ConnectionPoint.Unadvise(aiSink.m_dwCookie);
                }
                Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
            catch (Exception)
            {
                // The component may already be gone; there is nothing left to unadvise.
            }
            finally
            {
                if (__LockTaken) System.Threading.Monitor.Exit(this);
            }
        }
    }
}
