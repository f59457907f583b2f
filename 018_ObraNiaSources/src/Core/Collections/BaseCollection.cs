namespace ObraNia.Sources
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;

    /// <summary>
    /// Base of the typed collections: a list with search helpers that can be turned into a
    /// read-only copy of the same collection type.
    /// </summary>
    [Serializable]
    public class BaseCollection<T> : Collection<T>
    {
        private bool _isReadOnly;

        public BaseCollection()
            : base(new List<T>())
        {
        }

        public BaseCollection(int capacity)
            : base(new List<T>(capacity))
        {
        }

        public BaseCollection(IEnumerable<T> items)
            : base(new List<T>())
        {
            if (items != null)
                AddRange(items);
        }

        /// <summary>
        /// Gets whether the collection refuses changes (see <see cref="ToReadonly"/>).
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
        }

        private List<T> List
        {
            get { return (List<T>)Items; }
        }

        public void AddRange(IEnumerable<T> items)
        {
            if (items == null)
                throw new ArgumentNullException("items");

            foreach (T item in new List<T>(items))
                Add(item);
        }

        public T Find(Predicate<T> match)
        {
            return List.Find(match);
        }

        public int FindIndex(Predicate<T> match)
        {
            return List.FindIndex(match);
        }

        public bool Exists(Predicate<T> match)
        {
            return List.Exists(match);
        }

        public void ForEach(Action<T> action)
        {
            List.ForEach(action);
        }

        public List<T> FindAll(Predicate<T> match)
        {
            return List.FindAll(match);
        }

        /// <summary>
        /// Adds the items that match to <paramref name="result"/> (a new list when null) and
        /// returns it.
        /// </summary>
        protected IList<T> FindAll(IList<T> result, Predicate<T> match)
        {
            if (result == null)
                result = new List<T>();

            foreach (T item in Items)
            {
                if (match(item))
                    result.Add(item);
            }

            return result;
        }

        /// <summary>
        /// Returns a new collection of type <typeparamref name="TCollection"/> with the items
        /// that are <typeparamref name="TItem"/> and match.
        /// </summary>
        public TCollection FindAll<TCollection, TItem>(Predicate<TItem> match)
            where TCollection : BaseCollection<TItem>, new()
        {
            TCollection result = new TCollection();

            foreach (T item in Items)
            {
                if (item is TItem && match((TItem)(object)item))
                    result.Add((TItem)(object)item);
            }

            return result;
        }

        public void Sort(Comparison<T> comparison)
        {
            CheckWritable();
            List.Sort(comparison);
        }

        public void Sort(IComparer<T> comparer)
        {
            CheckWritable();
            List.Sort(comparer);
        }

        public T[] ToArray()
        {
            return List.ToArray();
        }

        /// <summary>
        /// Copies <paramref name="count"/> items from <paramref name="index"/> on to the start of
        /// <paramref name="array"/>.
        /// </summary>
        public void CopyTo(int index, T[] array, int count)
        {
            List.CopyTo(index, array, 0, count);
        }

        /// <summary>
        /// Returns a copy of this collection, of the same type, that refuses any change.
        /// </summary>
        public BaseCollection<T> ToReadonly()
        {
            BaseCollection<T> copy = (BaseCollection<T>)Activator.CreateInstance(GetType(), true);
            copy.AddRange(this);
            copy._isReadOnly = true;
            return copy;
        }

        /// <summary>
        /// Raised before a change, while the item concerned is still at e.NewIndex.
        /// </summary>
        [field: NonSerialized]
        public event ListChangedEventHandler ListChanging;

        /// <summary>
        /// Raised after a change; for an added item e.NewIndex is where it now is.
        /// </summary>
        [field: NonSerialized]
        public event ListChangedEventHandler ListChanged;

        protected override void InsertItem(int index, T item)
        {
            CheckWritable();
            OnListChanging(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
            base.InsertItem(index, item);
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
        }

        protected override void SetItem(int index, T item)
        {
            CheckWritable();
            OnListChanging(new ListChangedEventArgs(ListChangedType.ItemChanged, index));
            base.SetItem(index, item);
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index));
        }

        protected override void RemoveItem(int index)
        {
            CheckWritable();
            OnListChanging(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
            base.RemoveItem(index);
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
        }

        protected override void ClearItems()
        {
            CheckWritable();
            OnListChanging(new ListChangedEventArgs(ListChangedType.Reset, -1));
            base.ClearItems();
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected virtual void OnListChanging(ListChangedEventArgs e)
        {
            ListChangedEventHandler handler = ListChanging;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnListChanged(ListChangedEventArgs e)
        {
            ListChangedEventHandler handler = ListChanged;
            if (handler != null)
                handler(this, e);
        }

        private void CheckWritable()
        {
            if (_isReadOnly)
                throw new NotSupportedException("The collection is read-only.");
        }
    }
}
