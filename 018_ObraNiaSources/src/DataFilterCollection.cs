using System;
using System.Collections.Generic;

namespace ObraNia.Sources
{
    /// <summary>
    /// A collection for storing and manipulating instances of <see cref="IDataFilter"/>
    /// </summary>
    [Serializable]
    public class DataFilterCollection : BaseCollection<IDataFilter>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataFilterCollection"/> class.
        /// </summary>
        public DataFilterCollection()
            : base(new List<IDataFilter>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataFilterCollection"/> class.
        /// </summary>
        /// <param name="items">the initial contents of the collection.</param>
        public DataFilterCollection(IEnumerable<IDataFilter> items)
            : base(new List<IDataFilter>(items))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataFilterCollection"/> class.
        /// </summary>
        /// <param name="items">the initial contents of the collection.</param>
        public DataFilterCollection(IList<IDataFilter> items)
            : base(items)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets a value by Name from the collection.
        /// </summary>
        public IDataFilter this[string name]
        {
            get { return FindByName(name); }
        }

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

        /// <summary>
        /// Finds the first element that matches the specified <see cref="IDataFilter.Name"/> value.
        /// </summary>
        /// <param name="name">the name to locate</param>
        /// <returns>The first element that matches the value, otherwise, returns null.</returns>
        public IDataFilter FindByName(string name)
        {
            if (string.IsNullOrEmpty(name) == true)
            {
                return null;
            }

            // An item with a null Name throws here, because only the argument is checked for null.
            return Find(f => string.Compare(f.Name.Trim(), name.Trim()) == 0);
        }

        /// <summary>
        /// Finds all elements that match the specified <see cref="IDataSource"/>
        /// </summary>
        /// <param name="source">The <see cref="IDataSource"/> to locate.</param>
        /// <returns>A collection of <see cref="IDataFilter"/> instances whose source value match the specified</returns>
        public DataFilterCollection FindAllBySource(IDataSource source)
        {
            return FindAll<DataFilterCollection, IDataFilter>(filter => object.Equals(filter.Source, source));
        }

        /// <summary>
        /// Finds all elements that match the specified <see cref="IDataChannelType"/>
        /// </summary>
        /// <param name="type">The <see cref="IDataChannelType"/> to locate.</param>
        /// <returns>A collection of <see cref="IDataFilter"/> instances whose type value match the specified type.</returns>
        public DataFilterCollection FindAllByChannelType(IDataChannelType type)
        {
            return FindAll<DataFilterCollection, IDataFilter>(filter => object.Equals(filter.ChannelType, type));
        }

        /// <summary>
        /// Finds all elements that match the specified <see cref="DataFilterUsageTypes"/>
        /// </summary>
        /// <param name="usage">The <see cref="DataFilterUsageTypes"/> to locate.</param>
        /// <returns>A collection of <see cref="IDataFilter"/> instances whose usage value match the specified</returns>
        public DataFilterCollection FindAllByUsageType(DataFilterUsageTypes usage)
        {
            // Every flag in usage must be set on the filter. For example, asking for A|B matches a
            // filter with A|B|C but not one with only A. A zero usage matches every filter.
            return FindAll<DataFilterCollection, IDataFilter>(filter => (filter.UsageType & usage) == usage);
        }

        /// <summary>
        /// Sorts the elements in the entire <see cref="DataFilterCollection"/> using the name value of the elements.
        /// </summary>
        public void SortByName()
        {
            Sort((a, b) => { return string.Compare(a.Name, b.Name); });
        }

        #endregion
    }
}
