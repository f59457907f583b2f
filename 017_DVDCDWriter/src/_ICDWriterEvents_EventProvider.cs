/*
 * Bridges a COM source's event interface to .NET delegates through the COM connection-point
 * mechanism. The constructor keeps only a weak reference to the source object. The first add_ call
 * runs Init, which looks up the connection point and creates the list of sinks. Each add_ call
 * then advises one new _ICDWriterEvents_SinkHelper that carries a single delegate and the cookie
 * it was given. The matching remove_ call unadvises that sink, and removing the last sink releases
 * the connection point so a later add_ starts again from Init. All four accessors serialize on a
 * lock on this provider instance.
 */
#pragma warning disable CCR0001
namespace DVDCDWriter
{
    using System;
    using System.Runtime.InteropServices;

    internal sealed partial class _ICDWriterEvents_EventProvider : _ICDWriterEvents_Event, IDisposable
{
        /// <summary>
        /// Weak, so the provider does not keep the source object alive; Init reads its Target each
        /// time a connection point is needed.
        /// </summary>
        private WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// One _ICDWriterEvents_SinkHelper per subscribed handler, in subscription order; null
        /// before the first add_ and again after the last sink is removed.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null means not yet initialized or already released; the add_ methods test it to decide
        /// whether Init must run.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        //---------------------------------------------------
        //  _ICDWriterEvents_EventProvider.Init
        //---------------------------------------------------
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pConnectionPoint = null;
            // The interface ID of the event interface, passed to FindConnectionPoint on the source
            // object to find the matching connection point.
            Guid CLSID_ICDWriterEvents = new Guid(new byte[] {
                0x1c, 0x21, 0x1f, 0x8b, 0xdc, 0x83, 0xc6, 0x46, 0x89, 0x77,
                0x62, 0x75, 0x86, 0xed, 0xe3, 0xa8});
                ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer) m_wkConnectionPointContainer.Target).FindConnectionPoint(ref CLSID_ICDWriterEvents, out pConnectionPoint);
            m_ConnectionPoint = pConnectionPoint;
            // A fresh list on every Init, so sinks from a released connection point are never
            // mixed with new ones.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        //---------------------------------------------------
        //   _ICDWriterEvents_EventProvider.Progress
        //---------------------------------------------------
        public void add_Progress(_ICDWriterEvents_ProgressEventHandler Handler)
        {
            bool __LockTaken = false;
            try
            {
                // The ref flag lets the finally block call Exit only if the lock was really
                // acquired.
                System.Threading.Monitor.Enter(this, ref __LockTaken);
                if (m_ConnectionPoint == null)
                    Init();

                // create the wrapper object
                _ICDWriterEvents_SinkHelper oSink = new _ICDWriterEvents_SinkHelper();
                
                int dwCookie = 0;
                // Advise hooks the sink into the COM source and returns the cookie that Unadvise
                // needs later.
                m_ConnectionPoint.Advise(oSink, out dwCookie);
    
                // we need these to be able to unhook the connection points later
                oSink.m_dwCookie = dwCookie;
                // Only this delegate is set on the sink, so a Progress sink keeps a null
                // HasUserCancelled delegate, and the remove_ methods rely on that.
                oSink.m_ProgressDelegate = Handler;

                // Add it to the list of helper classes
                m_aEventSinkHelpers.Add(oSink);
            }
            finally
            {
                if (__LockTaken) System.Threading.Monitor.Exit(this);
            }
        }

        //---------------------------------------------------
        //    _ICDWriterEvents_EventProvider.Progress
        //---------------------------------------------------
        public void remove_Progress(_ICDWriterEvents_ProgressEventHandler Handler)
        {
            bool __LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref __LockTaken);
                // A null list means nothing is subscribed, so removal does nothing.
                if (m_aEventSinkHelpers != null)
                {
                    // predicted number of connections
                    int nPredictedConnections = m_aEventSinkHelpers.Count;

                    // Search with all cookies
                    for (int i = 0; i < nPredictedConnections; i++)
                    {
                        // Get sink information.
                        _ICDWriterEvents_SinkHelper aiSink = (_ICDWriterEvents_SinkHelper)m_aEventSinkHelpers[i];

                        // Delegate equality finds the sink for this handler. The null test skips
                        // sinks made for the other event, and a handler that was never added
                        // matches nothing.
                        if (aiSink.m_ProgressDelegate != null && aiSink.m_ProgressDelegate.Equals(Handler))
                        {
                            // remove this sink, passing the cookie
                            m_aEventSinkHelpers.RemoveAt(i);
                            // Unadvise uses the cookie saved when the sink was added.
                            m_ConnectionPoint.Unadvise(aiSink.m_dwCookie);
    
                            // found one
                            if (nPredictedConnections == 1)
                            {
                                // we're the last one, clean up
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                // The check uses the count taken before RemoveAt. With two sinks,
                                // removing one leaves the connection point in place; with one
                                // sink, the count is 1, so the connection point is released and
                                // both fields return to their uninitialized state.
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            // Only the first matching sink is removed, so a handler added twice
                            // has to be removed twice.
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (__LockTaken) System.Threading.Monitor.Exit(this);
            }
        }


        //---------------------------------------------------
        //   _ICDWriterEvents_EventProvider.HasUserCancelled
        //---------------------------------------------------
        public void add_HasUserCancelled(_ICDWriterEvents_HasUserCancelledEventHandler Handler)
        {
            bool __LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref __LockTaken);
                if (m_ConnectionPoint == null)
                    Init();

                // create the wrapper object
                _ICDWriterEvents_SinkHelper oSink = new _ICDWriterEvents_SinkHelper();
                
                int dwCookie = 0;
                m_ConnectionPoint.Advise(oSink, out dwCookie);
    
                // we need these to be able to unhook the connection points later
                oSink.m_dwCookie = dwCookie;
                oSink.m_HasUserCancelledDelegate = Handler;

                // Add it to the list of helper classes
                m_aEventSinkHelpers.Add(oSink);
            }
            finally
            {
                if (__LockTaken) System.Threading.Monitor.Exit(this);
            }
        }

        //---------------------------------------------------
        //    _ICDWriterEvents_EventProvider.HasUserCancelled
        //---------------------------------------------------
        public void remove_HasUserCancelled(_ICDWriterEvents_HasUserCancelledEventHandler Handler)
        {
            bool __LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref __LockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    // predicted number of connections
                    int nPredictedConnections = m_aEventSinkHelpers.Count;

                    // Search with all cookies
                    for (int i = 0; i < nPredictedConnections; i++)
                    {
                        // Get sink information.
                        _ICDWriterEvents_SinkHelper aiSink = (_ICDWriterEvents_SinkHelper)m_aEventSinkHelpers[i];

                        // The same matching as for Progress, but on the HasUserCancelled delegate,
                        // so Progress sinks are skipped.
                        if (aiSink.m_HasUserCancelledDelegate != null && aiSink.m_HasUserCancelledDelegate.Equals(Handler))
                        {
                            // remove this sink, passing the cookie
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(aiSink.m_dwCookie);
    
                            // found one
                            if (nPredictedConnections == 1)
                            {
                                // we're the last one, clean up
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (__LockTaken) System.Threading.Monitor.Exit(this);
            }
        }

        public  _ICDWriterEvents_EventProvider(
                    [In]  Object RCWToAdviseTo)
        {
            // The cast makes the constructor fail at once if the object is not an
            // IConnectionPointContainer, instead of waiting for the first subscription.
            m_wkConnectionPointContainer = new WeakReference((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)RCWToAdviseTo, false);
        }

        public void Dispose()
        {
            Release();
            // Finalization is suppressed after Release has run, so the object is not finalized
            // later.
            GC.SuppressFinalize(this);
        }
}
}
#pragma warning restore CCR0001
