/*
 * Receives callbacks from a COM event source and passes each one to a managed delegate held in a
 * public field. Each callback checks its own delegate and calls it only when one is set, so an
 * event with no handler is dropped without error. The three delegates are independent, so setting
 * a handler for one event does not affect the others.
 */
namespace DSGraphSupport
{
    using System.Runtime.InteropServices;

    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
public sealed class _IGenericGraphManagerEvents_SinkHelper : _IGenericGraphManagerEvents
{
    public _IGenericGraphManagerEvents_OnNewSampleEventHandler m_OnNewSampleDelegate;

    public _IGenericGraphManagerEvents_OnNewGraphEventEventHandler m_OnNewGraphEventDelegate;

    public _IGenericGraphManagerEvents_OnNewTDSampleEventHandler m_OnNewTDSampleDelegate;

    public int m_dwCookie;
    /// <summary>
    /// Arguments reach the handler as received, including the decimal sample time and the untyped
    /// extended data.
    /// </summary>
    public void OnNewSample(int StreamID, int ChannelType, int SampleNumber, int SampleSize, decimal SampleTime, object vtExtendedData)
    {
        if (m_OnNewSampleDelegate != null)
        {
            m_OnNewSampleDelegate(StreamID, ChannelType, SampleNumber, SampleSize, SampleTime, vtExtendedData);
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

    /// <summary>
    /// The stream time arrives as separate high and low 32-bit halves and is passed on without
    /// being combined.
    /// </summary>
    public void OnNewTDSample(int StreamID, uint StreamTimeHigh, uint StreamTimeLow)
    {
        if (m_OnNewTDSampleDelegate != null)
        {
            m_OnNewTDSampleDelegate(StreamID, StreamTimeHigh, StreamTimeLow);
            return;
        }

        return;
    }

    /// <summary>
    /// Every delegate starts as null, so no event reaches managed code until a handler is assigned;
    /// m_dwCookie starts at 0.
    /// </summary>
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
