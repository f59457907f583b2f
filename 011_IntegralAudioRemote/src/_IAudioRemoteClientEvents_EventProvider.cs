/*
 * Connects .NET handlers for the OnStatusChange event to a COM connection point. The container
 * passed to the constructor is held only through a weak reference, and its connection point is
 * looked up the first time a handler is added. Each added handler gets its own sink helper, which
 * is advised separately and keeps the cookie needed to unadvise it later. Add and remove lock on
 * the instance, which guards the sink list and the connection point between them.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace IntegralAudioRemote;

internal sealed partial class _IAudioRemoteClientEvents_EventProvider : _IAudioRemoteClientEvents_Event, IDisposable
{
    private WeakReference m_wkConnectionPointContainer;

    private ArrayList m_aEventSinkHelpers;

    private IConnectionPoint m_ConnectionPoint;

    private void Init()
    {
        IConnectionPoint connectionPoint = null;
        // Identifies the outgoing interface whose connection point is requested from the
        // container.
        Guid guid = new Guid(new byte[16]
        {
            136, 88, 51, 171, 200, 113, 50, 67, 160, 117,
            31, 234, 149, 219, 152, 41
        });
        ((IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref guid, out connectionPoint);
        m_ConnectionPoint = connectionPoint;
        m_aEventSinkHelpers = new ArrayList();
    }

    public void add_OnStatusChange(_IAudioRemoteClientEvents_OnStatusChangeEventHandler value)
    {
        lock (this)
        {
            if (m_ConnectionPoint == null)
            {
                Init();
            }
            _IAudioRemoteClientEvents_SinkHelper obj = new _IAudioRemoteClientEvents_SinkHelper
            {
                m_dwCookie = 0
            };
            // Advise writes its cookie straight into the helper's field, and that cookie is what
            // remove later passes to Unadvise.
            m_ConnectionPoint.Advise(obj, out obj.m_dwCookie);
            obj.m_OnStatusChangeDelegate = value;
            m_aEventSinkHelpers.Add(obj);
        }
    }

    public void remove_OnStatusChange(_IAudioRemoteClientEvents_OnStatusChangeEventHandler value)
    {
        lock (this)
        {
            if (m_aEventSinkHelpers == null)
            {
                return;
            }
            int count = m_aEventSinkHelpers.Count;
            int num = 0;
            if (num >= count)
            {
                return;
            }
            while (true)
            {
                _IAudioRemoteClientEvents_SinkHelper obj = (_IAudioRemoteClientEvents_SinkHelper)m_aEventSinkHelpers[num];
                // Only the first sink whose delegate equals the handler is removed, so a handler
                // added twice needs two removals.
                if (obj.m_OnStatusChangeDelegate != null && obj.m_OnStatusChangeDelegate.Equals(value))
                {
                    m_aEventSinkHelpers.RemoveAt(num);
                    m_ConnectionPoint.Unadvise(obj.m_dwCookie);
                    // count was read before RemoveAt, so count <= 1 means the list is now empty;
                    // the connection point and the list are set to null, so the next add runs Init
                    // again.
                    if (count <= 1)
                    {
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                    }
                    break;
                }
                num++;
                if (num >= count)
                {
                    break;
                }
            }
        }
    }

    public _IAudioRemoteClientEvents_EventProvider(object container)
    {
        m_wkConnectionPointContainer = new WeakReference((IConnectionPointContainer)container, trackResurrection: false);
    }

    public void Dispose()
    {
        Release();
        GC.SuppressFinalize(this);
    }
}
