namespace ObraNia.Sources
{
    using System;
    using System.Collections.Generic;
    using ObraNia.Sources.Persistence;

    /// <summary>
    /// Gives saved searches an id and finds them again by it (a saved layout refers to its
    /// search by id); a search that is gone is made again from its input streams and times.
    /// </summary>
    internal sealed class SearchFactory
    {
        private static readonly SearchFactory _instance = new SearchFactory();
        private readonly Dictionary<Guid, WeakReference> _searches = new Dictionary<Guid, WeakReference>();

        private SearchFactory()
        {
        }

        public static SearchFactory Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Gets the id of a search, giving it one on first use.
        /// </summary>
        public Guid IdentifySearch(ISearch search)
        {
            if (search == null)
                throw new ArgumentNullException("search");

            lock (_searches)
            {
                foreach (KeyValuePair<Guid, WeakReference> pair in _searches)
                {
                    if (ReferenceEquals(pair.Value.Target, search))
                        return pair.Key;
                }

                Guid id = Guid.NewGuid();
                _searches.Add(id, new WeakReference(search));
                return id;
            }
        }

        /// <summary>
        /// Finds the search with an id, or makes and runs it again from its input streams and
        /// time range (an unset start searches from the earliest time).
        /// </summary>
        public ISource FindOrCreateSearch(Guid id, StreamReferenceCollection inputStreams, DateTime? timeStart, DateTime timeEnd)
        {
            lock (_searches)
            {
                WeakReference reference;
                if (_searches.TryGetValue(id, out reference))
                {
                    Search found = reference.Target as Search;
                    if (found != null && !found.IsDisposedSearch)
                        return found;
                    _searches.Remove(id);
                }

                Search search = new Search();
                search.TimeStart = timeStart ?? DateTime.MinValue;
                search.TimeEnd = timeEnd;
                if (inputStreams != null)
                {
                    foreach (IStream stream in inputStreams.GetRealObject())
                    {
                        if (stream != null)
                            search.InputStreams.Add(stream);
                    }
                }

                search.PerformSearch();
                _searches.Add(id, new WeakReference(search));
                return search;
            }
        }
    }
}
