namespace ObraNia.Sources.Core.TypedCollections
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;

    /// <summary>
    /// An observable collection whose change notifications can be held back while a batch of
    /// changes is made (<see cref="DeferChanges"/>); when the last deferral ends, one reset
    /// notification tells of everything that changed.
    /// </summary>
    [Serializable]
    public class DeferrableObservable<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Not serialized, so a copy made while changes are deferred starts with no deferral open.
        /// </summary>
        [NonSerialized]
        private int _deferCount;
        [NonSerialized]
        private bool _changedWhileDeferred;

        public DeferrableObservable()
        {
        }

        public DeferrableObservable(IEnumerable<T> items)
            : base(items)
        {
        }

        /// <summary>
        /// Holds notifications back until the returned object is disposed.
        /// </summary>
        public IDisposable DeferChanges()
        {
            // Deferrals nest. Only the end of the outermost one sends the reset.
            _deferCount++;
            return new Deferral(this);
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (_deferCount > 0)
            {
                // The args are dropped and only the fact that something changed is kept, which is
                // why the end sends a reset.
                _changedWhileDeferred = true;
                return;
            }
            base.OnCollectionChanged(e);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (_deferCount > 0)
            {
                _changedWhileDeferred = true;
                return;
            }
            base.OnPropertyChanged(e);
        }

        private void EndDeferral()
        {
            // An end with no open deferral is ignored. Nothing is sent if nothing changed.
            if (_deferCount == 0 || --_deferCount > 0 || !_changedWhileDeferred)
                return;

            _changedWhileDeferred = false;
            // Count, then the indexer, then the collection: the order ObservableCollection uses
            // for a reset.
            base.OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            base.OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            base.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        private sealed class Deferral : IDisposable
        {
            private DeferrableObservable<T> _owner;

            public Deferral(DeferrableObservable<T> owner)
            {
                _owner = owner;
            }

            public void Dispose()
            {
                DeferrableObservable<T> owner = _owner;
                // Cleared first, so disposing the same deferral twice ends it only once.
                _owner = null;
                if (owner != null)
                    owner.EndDeferral();
            }
        }
    }
}
