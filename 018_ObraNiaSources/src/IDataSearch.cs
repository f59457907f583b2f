using System;
using Equations;

namespace ObraNia.Sources
{
    /// <summary>
    /// <para>The public interface for a generic data search.</para>
    /// 
    /// </summary>
    public interface IDataSearch : IDisposable
    {
        /// <summary>
        /// Gets or sets the earliest data transaction to be returned from a search
        /// </summary>
        DateTime StartTime { get; set; }

        /// <summary>
        /// Gets or sets the latest data transaction to be returned from a search
        /// </summary>
        DateTime EndTime { get; set; }

        /// <summary>
        /// Gets or sets the number of data transactions to be returned by each invoking of IDataSearchResult.Next
        /// </summary>
        int PageSize { get; set; }

        /// <summary>
        /// Gets or sets the set of DataChannels from each DataChannelType the search should use  
        /// </summary>
        DataChannelCollection InputChannels { get; }

        /// <summary>
        /// Gets an array of objects of the type IDataSearchResult specifying the search results from performing a search.
        /// Null is only returned if a search has not yet been initiated and SearchResults accessed.
        /// </summary>
        IDataSearchResult[] SearchResults { get; }

        /// <summary>
        /// Initiate a search based on the current properties of the data search.
        /// </summary>
        void Search();

        /// <summary>
        /// Initiate a search based on the current properties of the data search, and the general data filter.
        /// </summary>
        /// <param name="query">An Equation accurately describing the data to match in the search.</param>
        void Search(Equation query);

        /// <summary>
        /// Initiate a search based on the current properties of the data search, and the specific data filter.
        /// </summary>
        /// <param name="filter">The filter to apply the search</param>
        void Search(IDataFilter filter);
    }
}
