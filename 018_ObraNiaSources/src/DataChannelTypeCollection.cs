using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObraNia.Sources
{
    /// <summary>
    /// Represents a collection of <see cref="IDataChannelType"/> instances.
    /// </summary>
    [Serializable]
    public class DataChannelTypeCollection : ReadOnlyCollection<IDataChannelType>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataChannelTypeCollection"/> class.
        /// </summary>
        public DataChannelTypeCollection()
            : base(new List<IDataChannelType>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataChannelTypeCollection"/> class.
        /// </summary>
        /// <param name="items">the initial contents of the collection.</param>
        public DataChannelTypeCollection(IEnumerable<IDataChannelType> items)
            : base(new List<IDataChannelType>(items))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataChannelTypeCollection"/> class.
        /// </summary>
        /// <param name="items">the initial contents of the collection.</param>
        public DataChannelTypeCollection(IList<IDataChannelType> items)
            : base(items)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets a value by Name from the collection.
        /// </summary>
        public IDataChannelType this[string name]
        {
            get { return FindByName(name); }
        }

        /// <summary>
        /// Forwards request to underlying list instance.
        /// </summary>
        public IDataChannelType Find(Predicate<IDataChannelType> match)
        {
            // Each lookup copies the wrapped list into a new List to reuse its Find methods, so
            // every call costs O(n) extra memory.
            List<IDataChannelType> list = new List<IDataChannelType>(this.Items);

            return list.Find(match);
        }

        /// <summary>
        /// Forwards request to underlying list instance.
        /// </summary>
        public IDataChannelType FindLast(Predicate<IDataChannelType> match)
        {
            List<IDataChannelType> list = new List<IDataChannelType>(this.Items);

            return list.FindLast(match);
        }

        /// <summary>
        /// Forwards request to underlying list instance.
        /// </summary>
        public int FindIndex(Predicate<IDataChannelType> match)
        {
            List<IDataChannelType> list = new List<IDataChannelType>(this.Items);

            return list.FindIndex(match);
        }

        /// <summary>
        /// Forwards request to underlying list instance.
        /// </summary>
        public IDataChannelType FindByID(int id)
        {
            // Declared outside the lambda and reused for each item; only entries of type
            // DataPointChannelType can match an ID.
            DataPointChannelType dataPointChannelType = null;

            return this.Find(type =>
            {
                dataPointChannelType = type as DataPointChannelType;

                return (dataPointChannelType != null) && (dataPointChannelType.ID == id);
            });
        }

        /// <summary>
        /// Forwards request to underlying list instance.
        /// </summary>
        public IDataChannelType FindByName(string name)
        {
            if (string.IsNullOrEmpty(name) == true)
            {
                return null;
            }

            // Trims both names and compares case-sensitively; an item with a null Name throws
            // here, because only the argument is checked for null.
            return this.Find(t => { return string.Compare(t.Name.Trim(), name.Trim()) == 0; });
        }

        /// <summary>
        /// Forwards request to underlying list instance then creates a new read-only collection to return.
        /// </summary>
        public DataChannelTypeCollection FindAll(Predicate<IDataChannelType> match)
        {
            List<IDataChannelType> list = new List<IDataChannelType>(this.Items);

            list = list.FindAll(match);

            // Returns a new collection built from the filtered copy; this collection is left
            // unchanged.
            return new DataChannelTypeCollection(list);
        }
        
        /// <summary>
        /// Finds all items that use a particular source for instantiation.
        /// </summary>
        /// <param name="source">Locates objects that were created by the specified source</param>
        public DataChannelTypeCollection FindAllBySource(IDataSource source)
        {
            return this.FindAll(type => object.Equals(type.Source, source));
        }

        /// <summary>
        /// Forwards request to underlying list instance.
        /// </summary>
        public void Sort(Comparison<IDataChannelType> comparison)
        {
            // Sorts a copy, then rewrites the wrapped list in place, so the sort goes around the
            // read-only wrapper and changes what every holder of the same list sees.
            List<IDataChannelType> list = new List<IDataChannelType>(this.Items);

            list.Sort(comparison);

            // Clear and re-add need a wrapped list that accepts changes; a fixed-size list such as
            // an array throws here.
            this.Items.Clear();

            foreach (IDataChannelType item in list)
            {
                this.Items.Add(item);
            }
        }

        /// <summary>
        /// Sorts the elements in the entire <see cref="DataChannelTypeCollection"/> using the name value of the elements.
        /// </summary>
        public void SortByName()
        {
            this.Sort((a, b) => { return string.Compare(a.Name, b.Name); });
        }

        /// <summary>
        /// Creates a shallow copy of a range of elements in the underlying collection.
        /// </summary>
        /// <returns>
        /// An array containing copies of a range of elements from the underlying collection.
        /// </returns>
        public IDataChannelType[] ToArray()
        {
            IDataChannelType[] array = new IDataChannelType[this.Count];

            this.CopyTo(array, 0);

            return array;
        }

        #endregion
    }
}
