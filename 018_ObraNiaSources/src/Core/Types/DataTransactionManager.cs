namespace ObraNia.Sources
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Listens to data channels (a recorder's event channels, a system's recorders): each channel
    /// is rendered with this manager as its destination, and every item that arrives is kept and
    /// raised as Event and as the event of its recorder event type.
    /// </summary>
    internal sealed class DataTransactionManager : IDataTransactionManager
    {
        private readonly List<DataTransactionItem> _items = new List<DataTransactionItem>();
        private readonly List<IStreamRenderInfo> _renders = new List<IStreamRenderInfo>();

        public event EventHandler<DataTransactionItemEventArgs> Event;
        public event EventHandler<DataTransactionItemEventArgs> VideoLossEvent;
        public event EventHandler<DataTransactionItemEventArgs> SoftAlarmEvent;
        public event EventHandler<DataTransactionItemEventArgs> HardAlarmEvent;
        public event EventHandler<DataTransactionItemEventArgs> TriggerEvent;
        public event EventHandler<DataTransactionItemEventArgs> MotionEvent;
        public event EventHandler<DataTransactionItemEventArgs> AnalyticsEvent;
        public event EventHandler<DataTransactionItemEventArgs> ManualEvent;
        public event EventHandler<DataTransactionItemEventArgs> SerialEvent;

        #region The channels listened to

        /// <summary>
        /// Renders the channel to this manager; a channel that cannot be rendered is left out.
        /// </summary>
        public void Add(IDataChannel channel)
        {
            IStreamRenderInfo info = channel.Render(this);
            if (info != null)
            {
                lock (_renders)
                    _renders.Add(info);
            }
        }

        public void Add(IEnumerable<IDataChannel> channels)
        {
            foreach (IDataChannel channel in channels)
                Add(channel);
        }

        public void Add(IDVRSystem system)
        {
            Add(system.Recorders);
        }

        public void Add(IEnumerable<IRecorder> recorders)
        {
            foreach (IRecorder recorder in recorders)
                Add(recorder);
        }

        public void Add(IRecorder recorder)
        {
            Add(recorder.DataChannels);
        }

        #endregion

        #region IDataTransactionItemDestination

        public void Add(DataTransactionItem item)
        {
            if (item == null)
                return;

            lock (_items)
                _items.Add(item);

            Raise(Event, item);
            string type = null;
            RecorderEventType eventType;
            if (item.TryGetValue("RecorderEventType", ref type) && Enum.TryParse(type, out eventType))
                Raise(EventOf(eventType), item);
        }

        public void AddRange(DataTransactionItem[] items)
        {
            foreach (DataTransactionItem item in items ?? new DataTransactionItem[0])
                Add(item);
        }

        /// <summary>
        /// Selecting an item tells of nothing new; selecting none clears the items kept.
        /// </summary>
        public void Select(DataTransactionItem item)
        {
            if (item == null)
                Clear();
        }

        public void Clear()
        {
            lock (_items)
                _items.Clear();
        }

        #endregion

        private EventHandler<DataTransactionItemEventArgs> EventOf(RecorderEventType type)
        {
            switch (type)
            {
                case RecorderEventType.HardAlarm: return HardAlarmEvent;
                case RecorderEventType.Trigger: return TriggerEvent;
                case RecorderEventType.Motion: return MotionEvent;
                case RecorderEventType.VideoLoss: return VideoLossEvent;
                case RecorderEventType.Serial: return SerialEvent;
                case RecorderEventType.SoftAlarm: return SoftAlarmEvent;
                case RecorderEventType.Manual: return ManualEvent;
                case RecorderEventType.Analytics: return AnalyticsEvent;
                default: return null;
            }
        }

        private void Raise(EventHandler<DataTransactionItemEventArgs> handler, DataTransactionItem item)
        {
            if (handler != null)
                handler(this, new DataTransactionItemEventArgs(item));
        }

        /// <summary>
        /// Enumerates the items received, oldest first.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            lock (_items)
                return _items.ToArray().GetEnumerator();
        }

        /// <summary>
        /// Stops listening: every channel rendered to this manager is unrendered.
        /// </summary>
        public void Dispose()
        {
            List<IStreamRenderInfo> renders;
            lock (_renders)
            {
                renders = new List<IStreamRenderInfo>(_renders);
                _renders.Clear();
            }
            foreach (IStreamRenderInfo info in renders)
                info.Unrender();
            Clear();
        }
    }
}
