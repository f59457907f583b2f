namespace ObraNia.Sources
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// One entry of a data channel (an event, a transaction line): when it happened (UTC) and the
    /// recorder's time-zone biases then, its text, whether it is an alarm, and its values.
    /// </summary>
    [Serializable]
    public class DataTransactionItem : IComparable<DataTransactionItem>
    {
        public DataTransactionItem(IDataChannel channel, long id, DateTime timeStamp, int daylightBias, int standardBias, string text, bool alarmed, object data)
        {
            Channel = channel;
            ID = id;
            TimeStamp = timeStamp;
            DaylightBias = daylightBias;
            StandardBias = standardBias;
            Text = text;
            Alarmed = alarmed;
            Data = data;
            CreationTime = DateTime.UtcNow;
        }

        /// <summary>
        /// An entry read from the TD host; the host's item carries no values beyond its text.
        /// </summary>
        internal DataTransactionItem(IDataChannel channel, GardaRia.ServiceReferences.TD.TransactionItem item)
            : this(channel, item.ID, item.TimeStamp, item.DaylightBias, item.StandardBias, item.Text, item.Alarmed, null)
        {
        }

        public IDataChannel Channel { get; private set; }

        /// <summary>
        /// Gets when this entry was received here (UTC).
        /// </summary>
        public DateTime CreationTime { get; private set; }
        public long ID { get; private set; }

        /// <summary>
        /// Gets the time of the entry (UTC).
        /// </summary>
        public DateTime TimeStamp { get; private set; }

        public int DaylightBias { get; private set; }
        public int StandardBias { get; private set; }
        public string Text { get; private set; }
        public bool Alarmed { get; private set; }

        /// <summary>
        /// Gets the values of the entry (for recorder events, a dictionary of named values).
        /// </summary>
        public object Data { get; private set; }

        /// <summary>
        /// Reads a named value; leaves <paramref name="value"/> as it is and returns false when
        /// the entry has no such value.
        /// </summary>
        public bool TryGetValue(string key, ref string value)
        {
            IDictionary<string, string> values = Data as IDictionary<string, string>;
            string found;
            if (values == null || key == null || !values.TryGetValue(key, out found))
                return false;
            value = found;
            return true;
        }

        /// <summary>
        /// Gets a named value, null when the entry has none.
        /// </summary>
        public string this[string key]
        {
            get
            {
                string value = null;
                TryGetValue(key, ref value);
                return value;
            }
        }

        public int CompareTo(DataTransactionItem other)
        {
            if (other == null)
                return 1;
            int result = TimeStamp.CompareTo(other.TimeStamp);
            return result != 0 ? result : ID.CompareTo(other.ID);
        }

        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>
    /// Entries of a data channel, kept in time order by <see cref="Sort()"/>.
    /// </summary>
    [Serializable]
    public class DataTransactionItemCollection : BaseCollection<DataTransactionItem>
    {
        public DataTransactionItemCollection()
            : base()
        {
        }

        public DataTransactionItemCollection(IEnumerable<DataTransactionItem> items)
            : base(items)
        {
        }

        public DataTransactionItemCollection(int capacity)
            : base(capacity)
        {
        }

        /// <summary>
        /// Puts the entries in time order.
        /// </summary>
        public void Sort()
        {
            Sort((a, b) => a == null ? (b == null ? 0 : -1) : a.CompareTo(b));
        }

        /// <summary>
        /// Finds the entry in force at <paramref name="time"/>: the last one (in time order) that
        /// is not later than it; null when every entry is later.
        /// </summary>
        public DataTransactionItem FindByDate(DateTime time)
        {
            DataTransactionItem found = null;
            foreach (DataTransactionItem item in this)
            {
                if (item.TimeStamp <= time && (found == null || item.CompareTo(found) >= 0))
                    found = item;
            }
            return found;
        }

        /// <summary>
        /// Removes the entries that match; returns how many were removed.
        /// </summary>
        public int RemoveAll(Predicate<DataTransactionItem> match)
        {
            int removed = 0;
            for (int i = Count - 1; i >= 0; i--)
            {
                if (match(this[i]))
                {
                    RemoveAt(i);
                    removed++;
                }
            }
            return removed;
        }

        /// <summary>
        /// Gives <paramref name="count"/> entries with the one at <paramref name="index"/> in the
        /// middle; slots before the first or after the last entry are null.
        /// </summary>
        public DataTransactionItem[] FindNAroundIndex(int index, int count)
        {
            if (count < 0)
                throw new ArgumentOutOfRangeException("count");

            DataTransactionItem[] result = new DataTransactionItem[count];
            int first = index - count / 2;
            for (int i = 0; i < count; i++)
            {
                int at = first + i;
                if (at >= 0 && at < Count)
                    result[i] = this[at];
            }
            return result;
        }

        /// <summary>
        /// Keeps the <paramref name="maxCount"/> newest entries.
        /// </summary>
        public void TrimToCount(int maxCount)
        {
            if (maxCount < 0)
                throw new ArgumentOutOfRangeException("maxCount");

            while (Count > maxCount)
            {
                int oldest = 0;
                for (int i = 1; i < Count; i++)
                {
                    if (this[i].CompareTo(this[oldest]) < 0)
                        oldest = i;
                }
                RemoveAt(oldest);
            }
        }

        /// <summary>
        /// Keeps the entries from <paramref name="start"/> to <paramref name="end"/>.
        /// </summary>
        public void TrimToTime(DateTime start, DateTime end)
        {
            for (int i = Count - 1; i >= 0; i--)
            {
                if (this[i].TimeStamp < start || this[i].TimeStamp > end)
                    RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// An entry of a data channel arriving.
    /// </summary>
    public class DataTransactionItemEventArgs : EventArgs
    {
        public DataTransactionItemEventArgs(DataTransactionItem item)
        {
            Item = item;
        }

        public DataTransactionItem Item { get; private set; }
    }
}
