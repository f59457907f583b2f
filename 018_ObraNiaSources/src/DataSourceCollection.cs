using System;
using System.Collections.Generic;

namespace ObraNia.Sources
{
    /// <summary>
    /// Represents a collection of <see cref="IDataSource"/> instances.
    /// </summary>
    /// <remarks>
    /// All methods that return 'this' or returns new collections implementing 
    /// <see cref="IEnumerable"/> will return the same collection as the caller.
    /// Note that all hash method implementations will return new collections.
    /// On the other hand, all find methods that return new collections will return a
    /// collection of type SourceCollection.
    /// </remarks>
    [Serializable]
    public class DataSourceCollection : GenericSourceCollection<IDataSource>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceCollection"/> class.
        /// </summary>
        public DataSourceCollection()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceCollection"/> class.
        /// </summary>
        /// <param name="items">the initial contents of the collection.</param>
        public DataSourceCollection(IEnumerable<IDataSource> items)
            : base(items)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceCollection"/> class.
        /// </summary>
        /// <param name="capacity">The number of elements that the new list can initially store.</param>
        public DataSourceCollection(int capacity)
            : base(capacity)
        {
        }

        /// <summary>
        /// Adds the elements of the specified collection to the end of the <see cref="DataSourceCollection"/>.
        /// </summary>
        /// <param name="items">the collection whose elements should be added to the end of the <see cref="DataSourceCollection"/>. The collection itself cannot be null, but it can contain elements that are null, if type T is a reference type.</param>
        public void AddRange(DataSourceCollection items)
        {
            // Hides nothing in the base class; it only passes the typed collection on to the base
            // AddRange.
            base.AddRange(items);
        }

        #endregion
    }
}
