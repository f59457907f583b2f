/*
 * Event hub contract: one general Event plus an event for each category, namely video loss, soft
 * alarm, hard alarm, trigger, motion, analytics, manual and serial. Every event carries
 * DataTransactionItemEventArgs, so a single handler type serves all of them.
 */
using System;

namespace ObraNia.Sources
{
    public interface IEventAggregate
    {
        event EventHandler<DataTransactionItemEventArgs> Event;
        event EventHandler<DataTransactionItemEventArgs> VideoLossEvent;
        event EventHandler<DataTransactionItemEventArgs> SoftAlarmEvent;
        event EventHandler<DataTransactionItemEventArgs> HardAlarmEvent;
        event EventHandler<DataTransactionItemEventArgs> TriggerEvent;
        event EventHandler<DataTransactionItemEventArgs> MotionEvent;
        event EventHandler<DataTransactionItemEventArgs> AnalyticsEvent;
        event EventHandler<DataTransactionItemEventArgs> ManualEvent;
        event EventHandler<DataTransactionItemEventArgs> SerialEvent;
    }
}
