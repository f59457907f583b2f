using System;
using System.Collections.Generic;

namespace ObraNia.Sources
{
    // Finding a transaction-data filter by its id, apart from DataFilterCollection.cs because it needs DataPointFilter.
    public partial class DataFilterCollection
    {
        /// <summary>
        /// Finds the first element that matches the specified <see cref="DataPointFilter.Id"/> value.
        /// </summary>
        /// <param name="id">The <see cref="DataPointFilter.Id"/> value to locate.</param>
        /// <returns>The first element that matches the value, otherwise, returns null.</returns>
        internal IDataFilter FindByID(Guid id)
        {
            DataPointFilter filter = null;

            return Find(f =>
            {
                // Only DataPointFilter entries carry an Id; any other filter is skipped.
                filter = f as DataPointFilter;

                // object.Equals boxes both Guids and compares them by value.
                return filter != null && object.Equals(filter.Id, id);
            });
        }
    }
}
