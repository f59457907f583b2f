using System;
using System.ComponentModel;

namespace ObraNia.Sources
{   
    /// <summary>
    /// <para>The public interface for a DataTransaction search.</para>
    /// 
    /// </summary>
    public interface IDataSearchResult
    {
        /// <summary>
        /// Gets the earliest data transaction returned by the search, assuming not restricted by InputChannel
        /// </summary>
        DateTime StartTime { get; }

        /// <summary>
        /// Gets the latest data transaction returned by the search, assuming not restricted by InputChannel
        /// </summary>
        DateTime EndTime { get; }

        /// <summary>
        /// Gets the search criteria of this search. May be null, indicating all data transactions. May be another object type if
        /// the data source uses native search database results
        /// </summary>
        object SearchCriteria { get; }

        /// <summary>
        /// Gets the specific capture card input channel associated with this search. May be null indicating all capture card channels.
        /// </summary>
        IDataChannel InputChannel { get; }

        /// <summary>
        /// Returns an array of data transactions matching the search criteria
        /// </summary>
        DataTransaction[] Results { get; }

        /// <summary>
        /// Gets the specific <see cref="IDataSearch"/> used for this search result
        /// </summary>
        IDataSearch SearchSource { get; }

        /// <summary>
        /// <para>Gets or sets the direction the search results are sorted.</para>
        /// 
        /// <para>This property is typically used by user-interface controls such as a DataViewControl, which loads data collections and wants to maintain a specific order.</para>
        /// </summary>
        ListSortDirection SortDirection { get; set; }

        /// <summary>
        /// Gets the total number of data transactions resulting from the search
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets or sets the current data transaction page number (assuming PageSize specified when data search was initiated).
        /// Setting PageNumber may result in the Results property being changed.
        /// </summary>
        int PageNumber { get; set; }

        /// <summary>
        /// Gets or sets the number of data transactions to be returned by the Results property (and each invocation of First, Last, Next, and Previous)
        /// </summary>
        int PageSize { get; set; }

        /// <summary>
        /// Gets the number of pages = Count / PageSize
        /// </summary>
        int PageCount { get; }

        /// <summary>
        /// OnClicked returns the first data transaction page (i.e. the first transaction where Results = Transaction[] (first through PageSize))
        /// </summary>
        void First();

        /// <summary>
        /// OnClicked returns the last data transaction page (i.e. the first transaction where Results = Transaction[] (last - PageSize, last)
        /// </summary>
        void Last();

        /// <summary>
        /// Goes to the next data transaction page.
        /// </summary>
        void Next();

        /// <summary>
        /// Goes to previous data transaction page.
        /// </summary>
        void Previous();

        /// <summary>
        /// Occurs when the Results collection has completed being initialized. Typically handled by controls to allow to
        /// display to refresh as the results are processed.
        /// </summary>
        event EventHandler ResultsChanged;

        /// <summary>
        /// Occurs when the Count property has changed. Typically handled by controls to allow to
        /// display to refresh as the results are processed.
        /// </summary>
        event EventHandler CountChanged;

        /// <summary>
        /// Occurs when the PageNumber has been changed.
        /// </summary>
        event EventHandler PageNumberChanged;

        /// <summary>
        /// Occurs when the PageSize has been changed.
        /// </summary>
        event EventHandler PageSizeChanged;

        /// <summary>
        /// Occurs when the PageCount has been changed due to the source Count property changing.
        /// </summary>
        event EventHandler PageCountChanged;

    }

}
