#pragma warning disable 1591

namespace DSGraphSupport
{
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// _IGenericGraphManagerEvents_EventProvider 
    /// </summary>
    internal sealed partial class _IGenericGraphManagerEvents_EventProvider : _IGenericGraphManagerEvents_Event, IDisposable
    {
        
        /// <summary>
        /// WeakReference to the IConnectionPointContainer object.
        /// </summary>
        private System.WeakReference m_wkConnectionPointContainer;
        
        /// <summary>
        /// List of IEventSinkHelper for events (contain Cookie and the Delegate).
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Private member holding the connection point.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// This function initializes the class.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint TempConnectionPoint = null;
            // IID of the event interface to look up on the container; FindConnectionPoint fails if
            // the container does not expose a connection point for it.
            System.Guid TempIID = new System.Guid(new byte[] {
                        207, 178, 219, 152, 194, 111, 110, 69,
                        158, 128, 55, 101, 119, 35, 97, 222});

            // Find the connection point.
            ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(this.m_wkConnectionPointContainer.Target)).FindConnectionPoint(ref TempIID, out TempConnectionPoint);
            // A non-null connection point marks the provider as initialized; the add methods test
            // this field to decide whether Init must run.
            this.m_ConnectionPoint = TempConnectionPoint;

            // We now have the list of manager.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Adds a new event handler for the OnNewSample event.
        /// </summary>
        public void add_OnNewSample(_IGenericGraphManagerEvents_OnNewSampleEventHandler TempDelegate)
        {
            // Lock the current object to ensure no one will use the list of manager while we initialize it.
            lock (this)
            {
                // Init the list of manager if neccessary.
                if ((this.m_ConnectionPoint == null))
                {
                    // Runs on the first add, and again after the last handler was removed, because
                    // removal clears both the connection point and the list.
                    this.Init();
                }

                // Create the new event sink helper.
                _IGenericGraphManagerEvents_SinkHelper EventSinkHelper = new _IGenericGraphManagerEvents_SinkHelper();
                // Advise fills the cookie, which is the only handle Unadvise accepts later, so it
                // must be stored with the helper.
                int Cookie = 0;
                
                // Advise the connection point.
                this.m_ConnectionPoint.Advise(EventSinkHelper, out Cookie);

                // Fill the event sink helper with the cookie and the delegate.
                EventSinkHelper.m_dwCookie = Cookie;
                // Each helper carries exactly one delegate and leaves the other two null, so one
                // sink is registered per handler. If Advise threw, the helper never reaches the
                // list and nothing needs undoing.
                EventSinkHelper.m_OnNewSampleDelegate = TempDelegate;
                
                // Finally add the event sink helper to the list.
                this.m_aEventSinkHelpers.Add(EventSinkHelper);
            }
        }
        
        /// <summary>
        /// Removes an existing event handler for the OnNewSample event.
        /// </summary>
        public void remove_OnNewSample(_IGenericGraphManagerEvents_OnNewSampleEventHandler TempDelegate)
        {
            // The three remove methods share this logic and differ only in which delegate field
            // they compare.
            int Index;
            int SinkCount;
            _IGenericGraphManagerEvents_SinkHelper EventSinkHelper;

            // Lock the current object to ensure no one will use the list of manager while we remove the event handler.
            lock (this)
            {
                // Update SinkCount, this is the number of event sink helpers in the m_aEventSinkHelpers list.
                if ((this.m_aEventSinkHelpers != null))
                {
                    // SinkCount is taken before any removal, so it still counts the helper that is
                    // about to be removed.
                    SinkCount = m_aEventSinkHelpers.Count;
                    Index = 0;
                    // An empty list leaves nothing to do; the guard also keeps the do-while from
                    // reading index 0 of an empty list.
                    if ((0 < SinkCount))
                    {
                        do
                        {
                            // Get the current event sink helper.
                            EventSinkHelper = ((_IGenericGraphManagerEvents_SinkHelper)(this.m_aEventSinkHelpers[Index]));

                            // Check if this is the event sink helper holding the correct delegate.
                            if (((EventSinkHelper.m_OnNewSampleDelegate != null) 
                                        && EventSinkHelper.m_OnNewSampleDelegate.Equals(TempDelegate)))
                            {
                                // Remove this event sink helper from the list.
                                this.m_aEventSinkHelpers.RemoveAt(Index);

                                // Unadvise the connection point.
                                this.m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                                
                                // If this is the last event sink helper, we are not managing any event any more so we should release the connection point.
                                if ((SinkCount == 1))
                                {
                                    // SinkCount of 1 means the list is now empty. Releasing the
                                    // connection point drops this provider's reference to it, and
                                    // the null below makes the next add run Init again.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    // With the list null, further removes return at once until a
                                    // new add recreates it.
                                    this.m_aEventSinkHelpers = null;
                                }
                                // Only the first matching helper is removed, so a delegate added
                                // twice must be removed twice. Leaving the loop also avoids using
                                // indices that shifted after RemoveAt. A delegate that was never
                                // added matches nothing and changes nothing.
                                break;
                            }
                            // Helpers holding a different event's delegate have a null field here
                            // and are skipped.
                            Index = (Index + 1);
                        }
                        while ((Index < SinkCount));
                    }
                }
            }
        }
        
        /// <summary>
        /// Adds a new event handler for the OnNewGraphEvent event.
        /// </summary>
        public void add_OnNewGraphEvent(_IGenericGraphManagerEvents_OnNewGraphEventEventHandler TempDelegate)
        {
            // Lock the current object to ensure no one will use the list of manager while we initialize it.
            lock (this)
            {
                // Init the list of manager if neccessary.
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }

                // Create the new event sink helper.
                _IGenericGraphManagerEvents_SinkHelper EventSinkHelper = new _IGenericGraphManagerEvents_SinkHelper();
                // Filled by Advise and kept for Unadvise, as in add_OnNewSample.
                int Cookie = 0;

                // Advise the connection point.
                this.m_ConnectionPoint.Advise(EventSinkHelper, out Cookie);

                // Fill the event sink helper with the cookie and the delegate.
                EventSinkHelper.m_dwCookie = Cookie;
                // Only this event's field is set, so the remove methods for the other events never
                // match this helper.
                EventSinkHelper.m_OnNewGraphEventDelegate = TempDelegate;

                // Finally add the event sink helper to the list.
                this.m_aEventSinkHelpers.Add(EventSinkHelper);
            }
        }
        
        /// <summary>
        /// Removes an existing event handler for the OnNewGraphEvent event.
        /// </summary>
        public void remove_OnNewGraphEvent(_IGenericGraphManagerEvents_OnNewGraphEventEventHandler TempDelegate)
        {
            // Same pattern as remove_OnNewSample, matched on the graph event delegate.
            int Index;
            int SinkCount;
            _IGenericGraphManagerEvents_SinkHelper EventSinkHelper;

            // Lock the current object to ensure no one will use the list of manager while we remove the event handler.
            lock (this)
            {
                // Update SinkCount, this is the number of event sink helpers in the m_aEventSinkHelpers list.
                if ((this.m_aEventSinkHelpers != null))
                {
                    SinkCount = m_aEventSinkHelpers.Count;
                    Index = 0;
                    if ((0 < SinkCount))
                    {
                        do
                        {
                            // Get the current event sink helper.
                            EventSinkHelper = ((_IGenericGraphManagerEvents_SinkHelper)(this.m_aEventSinkHelpers[Index]));

                            // Check if this is the event sink helper holding the correct delegate.
                            if (((EventSinkHelper.m_OnNewGraphEventDelegate != null) 
                                        && EventSinkHelper.m_OnNewGraphEventDelegate.Equals(TempDelegate)))
                            {
                                // Remove this event sink helper from the list.
                                this.m_aEventSinkHelpers.RemoveAt(Index);

                                // Unadvise the connection point.
                                this.m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                                
                                // If this is the last event sink helper, we are not managing any event any more so we should release the connection point.
                                if ((SinkCount == 1))
                                {
                                    // Last helper gone: release the connection point and reset, so
                                    // the next add calls Init.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                // Stops after the first match; duplicates need one remove each.
                                break;
                            }
                            Index = (Index + 1);
                        }
                        while ((Index < SinkCount));
                    }
                }
            }
        }
        
        /// <summary>
        /// Adds a new event handler for the OnNewTDSample event.
        /// </summary>
        public void add_OnNewTDSample(_IGenericGraphManagerEvents_OnNewTDSampleEventHandler TempDelegate)
        {
            // Lock the current object to ensure no one will use the list of manager while we initialize it.
            lock (this)
            {
                // Init the list of manager if neccessary.
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }

                // Create the new event sink helper.
                _IGenericGraphManagerEvents_SinkHelper EventSinkHelper = new _IGenericGraphManagerEvents_SinkHelper();
                // Filled by Advise and kept for Unadvise, as in add_OnNewSample.
                int Cookie = 0;

                // Advise the connection point.
                this.m_ConnectionPoint.Advise(EventSinkHelper, out Cookie);

                // Fill the event sink helper with the cookie and the delegate.
                EventSinkHelper.m_dwCookie = Cookie;
                // Only this event's field is set, so the remove methods for the other events never
                // match this helper.
                EventSinkHelper.m_OnNewTDSampleDelegate = TempDelegate;

                // Finally add the event sink helper to the list.
                this.m_aEventSinkHelpers.Add(EventSinkHelper);
            }
        }
        
        /// <summary>
        /// Removes an existing event handler for the OnNewTDSample event.
        /// </summary>
        public void remove_OnNewTDSample(_IGenericGraphManagerEvents_OnNewTDSampleEventHandler TempDelegate)
        {
            // Same pattern as remove_OnNewSample, matched on the timed-sample delegate.
            int Index;
            int SinkCount;
            _IGenericGraphManagerEvents_SinkHelper EventSinkHelper;

            // Lock the current object to ensure no one will use the list of manager while we remove the event handler.
            lock (this)
            {
                // Update SinkCount, this is the number of event sink helpers in the m_aEventSinkHelpers list.
                if ((this.m_aEventSinkHelpers != null))
                {
                    SinkCount = m_aEventSinkHelpers.Count;
                    Index = 0;
                    if ((0 < SinkCount))
                    {
                        do
                        {
                            // Get the current event sink helper.
                            EventSinkHelper = ((_IGenericGraphManagerEvents_SinkHelper)(this.m_aEventSinkHelpers[Index]));

                            // Check if this is the event sink helper holding the correct delegate.
                            if (((EventSinkHelper.m_OnNewTDSampleDelegate != null) 
                                        && EventSinkHelper.m_OnNewTDSampleDelegate.Equals(TempDelegate)))
                            {
                                // Remove this event sink helper from the list.
                                this.m_aEventSinkHelpers.RemoveAt(Index);

                                // Unadvise the connection point.
                                this.m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                                
                                // If this is the last event sink helper, we are not managing any event any more so we should release the connection point.
                                if ((SinkCount == 1))
                                {
                                    // Last helper gone: release the connection point and reset, so
                                    // the next add calls Init.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                // Stops after the first match; duplicates need one remove each.
                                break;
                            }
                            Index = (Index + 1);
                        }
                        while ((Index < SinkCount));
                    }
                }
            }
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        public _IGenericGraphManagerEvents_EventProvider(object container)
        {
            // The container is held weakly so the provider does not keep the native object alive,
            // but Init needs it still reachable when the first handler is added. The cast throws
            // InvalidCastException if the container does not implement IConnectionPointContainer.
            this.m_wkConnectionPointContainer = new WeakReference((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container);
        }

        public void Dispose()
        {
            Release();
            GC.SuppressFinalize(this);
        }
    }
}
