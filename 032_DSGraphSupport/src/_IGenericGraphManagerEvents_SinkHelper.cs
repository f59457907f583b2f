namespace DSGraphSupport
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Forwards native event calls to whichever delegate is set; a null delegate means the event is
    /// dropped and the call still returns normally.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
public sealed class _IGenericGraphManagerEvents_SinkHelper : _IGenericGraphManagerEvents
{
    public _IGenericGraphManagerEvents_OnNewSampleEventHandler m_OnNewSampleDelegate;

    public _IGenericGraphManagerEvents_OnNewGraphEventEventHandler m_OnNewGraphEventDelegate;

    public _IGenericGraphManagerEvents_OnNewTDSampleEventHandler m_OnNewTDSampleDelegate;

    public int m_dwCookie;
    /// <summary>
    /// Arguments reach the handler as received, including the decimal amount and the untyped data
    /// object.
    /// </summary>
    public void OnNewSample(int first, int second, int third, int fourth, decimal amount, object data)
    {
        if (m_OnNewSampleDelegate != null)
        {
            m_OnNewSampleDelegate(first, second, third, fourth, amount, data);
            return;
        }

        return;
    }

    public void OnNewGraphEvent(int eventCode)
    {
        if (m_OnNewGraphEventDelegate != null)
        {
            m_OnNewGraphEventDelegate(eventCode);
            return;
        }

        return;
    }

    public void OnNewTDSample(int source, uint firstValue, uint secondValue)
    {
        if (m_OnNewTDSampleDelegate != null)
        {
            m_OnNewTDSampleDelegate(source, firstValue, secondValue);
            return;
        }

        return;
    }

    internal _IGenericGraphManagerEvents_SinkHelper()
    {
        m_dwCookie = 0;
        m_OnNewSampleDelegate = null;
        m_OnNewGraphEventDelegate = null;
        m_OnNewTDSampleDelegate = null;
        return;
    }
}
}
