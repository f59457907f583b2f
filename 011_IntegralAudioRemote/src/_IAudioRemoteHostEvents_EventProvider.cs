/*
 * Holds a weak reference to a COM connection point container. Init looks up one connection point
 * by a fixed interface GUID and starts an empty sink list. Dispose calls Release and then
 * suppresses finalization.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices.ComTypes;

namespace IntegralAudioRemote;

internal sealed partial class _IAudioRemoteHostEvents_EventProvider : _IAudioRemoteHostEvents_Event, IDisposable
{
    private WeakReference m_wkConnectionPointContainer;

    private ArrayList m_aEventSinkHelpers;

    private IConnectionPoint m_ConnectionPoint;

    private void Init()
    {
        IConnectionPoint connectionPoint = null;
        Guid guid = new Guid(new byte[16]
        {
            47, 244, 190, 233, 109, 185, 57, 68, 165, 198,
            23, 57, 159, 157, 151, 164
        });
        ((IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref guid, out connectionPoint);
        m_ConnectionPoint = connectionPoint;
        m_aEventSinkHelpers = new ArrayList();
    }

    public _IAudioRemoteHostEvents_EventProvider(object container)
    {
        // Because the reference is weak, the container can still be collected; Init reads Target,
        // so the container must still be alive when Init runs.
        m_wkConnectionPointContainer = new WeakReference((IConnectionPointContainer)container, trackResurrection: false);
    }

    public void Dispose()
    {
        Release();
        GC.SuppressFinalize(this);
    }
}
