/*
 * Internal search contract. It holds the time range, page size, criteria and a single input
 * channel, runs Search, and exposes one result together with its owning IDataSearch and a disposed
 * flag.
 */
using System;

namespace ObraNia.Sources
{ 
    interface IDataSearchProvider : IDisposable
    {
        DateTime StartTime { get; set; }

        DateTime EndTime { get; set; }

        int PageSize { get; set; }

        object SearchCriteria { get; set; }

        IDataChannel InputChannel { get; set; }

        IDataSearchResult SearchResult { get; }

        bool IsDisposed { get; }

        void Search();

        IDataSearch SearchSource { get; set; }
    }
}
