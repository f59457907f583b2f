using System;
using Equations;

namespace ObraNia.Sources
{
    /// <summary>
    /// Represents a type of data filter supported by a <see cref="IDataChannelType">data channel type</see>, such as "Cash-Only Transaction" from a point-of-sale data channel.
    /// A data filter is uniquely identified by the data channel to which it belongs, and its <see cref="IDataTransaction.NameKeyword"/>.
    /// </summary>
    public interface IDataFilter : IEquatable<IDataFilter>
    {
        /// <summary>
        /// Gets the <see cref="IDataSource">data source</see> that exposes this <see cref="IDataFilter">data filter</see>.
        /// From a <see cref="IDataSource">data source</see>, the most convenient way to enumerate all data filters it exposes 
        /// is to obtain all the <see cref="IDataChannelType">data channel types</see>, enumerate each one of them, 
        /// and read each one of their <see cref="IDataChannelType.Filters">data filter collections</see>.
        /// </summary>
        IDataSource Source { get; }

        /// <summary>
        /// Gets the data <see cref="Name"/> of this <see cref="IDataFilter">data filter</see>, which semantically identifies to the user the type of data 
        /// this <see cref="IDataFilter">data filter</see> contains, 
        /// such as "Cash-Only Transaction" or "Small Purchase" 
        /// or "Check Day with High Fraud."
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the data <see cref="ChannelType"/> of this <see cref="IDataFilter">data filter</see>, which semantically identifies to the user 
        /// the type of information to which this <see cref="IDataFilter">data filter</see> applies, 
        /// such as "PW" to indicate a Dranetia PW <see cref="IDataChannelType">data channel type</see> or "POS" to indicate to a point-of-sale <see cref="IDataChannelType">data channel type</see>.
        /// </summary>
        IDataChannelType ChannelType { get; }

        /// <summary>
        /// Gets the filterExpression of this <see cref="IDataFilter">data filter</see>, which semantically identifies to the user the equation that identifies 
        /// which specific <see cref="DataTransaction"/>s match this <see cref="IDataFilter">data filter</see>.  
        /// For example, point-of-sale (POS) <see cref="IDataFilter">data filters</see> 
        /// would contain filterExpressions such as "high total amount transaction" or "transaction with a coupon" or "return/refund."  
        /// Typically used on the command line to specify search criteria for an explicit filter-based search.
        /// </summary>
        Equation Filter { get; }

        /// <summary>
        /// Gets a flags-based enumeration of ways this filter can be used, for example for Search, Count, or Action (e.g. delete or acknowledge).
        /// Purely informational, and not enforced by the data transaction manager. Vendor-specific data channels can then use this information to ensure this is used appropriately.
        /// </summary>
        DataFilterUsageTypes UsageType { get; }
    }
}
