using System;

namespace ObraNia.Sources
{
    /// <summary>
    /// The set of flags used to describe the general category of a transaction search filter.
    /// </summary>
    [Flags]
    public enum DataFilterUsageTypes : int
    {
        /// <summary>
        /// The filter has no intended use.
        /// </summary>
        None = 0,
        /// <summary>
        /// The filter is intended for use in searching, namely obtaining a collection of data transactions matching a given filter.
        /// </summary>
        Search = 1,
        /// <summary>
        /// The filter is intended for use in counting, namely calculating the number of data transactions matching a given filter.
        /// </summary>
        Count = 2,
        /// <summary>
        /// The filter is intended for vendor-specific action, such as clearing a database of data transactions not matching a given filter.
        /// </summary>
        Action = 4,
        /// <summary>
        /// Any and all use of the given filter.
        /// </summary>
        All = 0xFFFFFFF
    }

}
