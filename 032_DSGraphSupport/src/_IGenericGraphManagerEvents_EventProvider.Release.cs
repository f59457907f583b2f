namespace DSGraphSupport
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The rest of the provider: the events of _IGenericGraphManagerEvents_Event forward to the
    /// add_/remove_ methods, and the finalizer (and Dispose) unadvise every sink still attached.
    /// </summary>
    internal sealed partial class _IGenericGraphManagerEvents_EventProvider
    {
        event _IGenericGraphManagerEvents_OnNewSampleEventHandler _IGenericGraphManagerEvents_Event.OnNewSample
        {
            add { this.add_OnNewSample(value); }
            remove { this.remove_OnNewSample(value); }
        }

        event _IGenericGraphManagerEvents_OnNewGraphEventEventHandler _IGenericGraphManagerEvents_Event.OnNewGraphEvent
        {
            add { this.add_OnNewGraphEvent(value); }
            remove { this.remove_OnNewGraphEvent(value); }
        }

        event _IGenericGraphManagerEvents_OnNewTDSampleEventHandler _IGenericGraphManagerEvents_Event.OnNewTDSample
        {
            add { this.add_OnNewTDSample(value); }
            remove { this.remove_OnNewTDSample(value); }
        }

        ~_IGenericGraphManagerEvents_EventProvider()
        {
            this.Release();
        }

        private void Release()
        {
            lock (this)
            {
                if ((this.m_ConnectionPoint == null))
                {
                    return;
                }
                try
                {
                    foreach (_IGenericGraphManagerEvents_SinkHelper EventSinkHelper in this.m_aEventSinkHelpers)
                    {
                        this.m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                    }
                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                }
                catch (Exception)
                {
                    // The component may already be gone; there is nothing left to unadvise.
                }
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
            }
        }
    }
}
