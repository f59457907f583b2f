using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObraNia.Sources
{
    /// <summary>
    /// Represents a collection of <see cref="IDataField"/> instances.
    /// </summary>
    [Serializable]
    public class DataFieldCollection : ReadOnlyCollection<IDataField>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataFieldCollection"/> class.
        /// </summary>
        public DataFieldCollection()
            : base(new List<IDataField>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataFieldCollection"/> class.
        /// </summary>
        /// <param name="items">the initial contents of the collection.</param>
        public DataFieldCollection(IEnumerable<IDataField> items)
            : base(new List<IDataField>(items))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataFieldCollection"/> class.
        /// </summary>
        /// <param name="items">the initial contents of the collection.</param>
        public DataFieldCollection(IList<IDataField> items)
            : base(items)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets a value by Name from the collection.
        /// </summary>
        public IDataField this[string name]
        {
            get { return FindByName(name); }
        }

        /// <summary>
        /// Forwards request to underlying list instance.
        /// </summary>
        public IDataField Find(Predicate<IDataField> match)
        {
            List<IDataField> list = new List<IDataField>(this.Items);

            return list.Find(match);
        }

        /// <summary>
        /// Forwards request to underlying list instance.
        /// </summary>
        public IDataField FindByName(string name)
        {
            if (string.IsNullOrEmpty(name) == true)
            {
                return null;
            }

            // Trims both names and compares case-sensitively; an item with a null Name throws
            // here.
            return this.Find(f => { return string.Compare(f.Name.Trim(), name.Trim()) == 0; });
        }

        /// <summary>
        /// Forwards request to underlying list instance.
        /// </summary>
        public IDataField FindLast(Predicate<IDataField> match)
        {
            List<IDataField> list = new List<IDataField>(this.Items);

            return list.FindLast(match);
        }

        /// <summary>
        /// Forwards request to underlying list instance.
        /// </summary>
        public int FindIndex(Predicate<IDataField> match)
        {
            List<IDataField> list = new List<IDataField>(this.Items);

            return list.FindIndex(match);
        }

        /// <summary>
        /// Forwards request to underlying list instance then creates a new read-only collection to return.
        /// </summary>
        /// <returns>A collection of elements of <see cref="IDataField"/> that match the conditions defined by the specified predicate.</returns>
        public DataFieldCollection FindAll(Predicate<IDataField> match)
        {
            List<IDataField> list = new List<IDataField>(this.Items);

            list = list.FindAll(match);

            return new DataFieldCollection(list);
        }

        /// <summary>
        /// Finds all elements that use a specified <see cref="IDataSource"/> for instantiation
        /// </summary>
        /// <param name="source">The <see cref="IDataSource"/> to search for.</param>
        /// <returns>A collection containing <see cref="IDataField"/>instances whose source match the specified paramater.</returns>
        public DataFieldCollection FindAllBySource(IDataSource source)
        {
            return FindAll(field => object.Equals(field.Source, source));
        }

        /// <summary>
        /// Finds all elements that use a specified <see cref="IDataChannelType"/>.
        /// </summary>
        /// <param name="type">The <see cref="IDataChannelType"/> to search for.</param>
        /// <returns>A collection containing <see cref="IDataField"/>instances whose channel type value match the specified paramater.</returns>
        public DataFieldCollection FindAllByChannelType(IDataChannelType type)
        {
            return FindAll(field => object.Equals(field.ChannelType, type));
        }

        /// <summary>
        /// Finds all elements that use a specified <see cref="DataFieldType"/>.
        /// </summary>
        /// <param name="type">The <see cref="DataFieldType"/> to search for.</param>
        /// <returns>A collection containing <see cref="IDataField"/>instances whose data type match the specified paramater.</returns>
        public DataFieldCollection FindAllByDataType(DataFieldType type)
        {
            return FindAll(field => field.DataType == type);
        }

        /// <summary>
        /// Sorts the elements in the entire <see cref="DataFieldCollection"/> using the specified <see cref="Comparison&lt;>"/> .
        /// </summary>
        public DataFieldCollection Sort(Comparison<IDataField> comparison)
        {
            // Unlike the sort in DataChannelTypeCollection, this returns a new sorted collection
            // and leaves this one in its original order.
            List<IDataField> list = new List<IDataField>(this.Items);

            list.Sort(comparison);

            return new DataFieldCollection(list);
        }

        /// <summary>
        /// Sorts the elements in the entire <see cref="DataFieldCollection"/> using the name value of the elements.
        /// </summary>
        public DataFieldCollection SortByName()
        {
            return Sort((a, b) =>
            {
                // Fields are grouped first by channel type name, ignoring case; a field with a
                // null ChannelType throws here.
                int value = string.Compare(a.ChannelType.Name, b.ChannelType.Name, true);

                if (value == 0)
                {
                    // Within a channel type the field names are compared with case, so "a" and "A"
                    // do not tie.
                    value = string.Compare(a.Name, b.Name);
                }

                return value;
            });
        }

        /// <summary>
        /// Sorts the elements in the entire <see cref="DataFieldCollection"/> using the <see cref="IDataField"/> DisplayPriority value.
        /// </summary>
        public DataFieldCollection SortByDisplayPriority()
        {
            return Sort((a, b) =>
            {
                int value = string.Compare(a.ChannelType.Name, b.ChannelType.Name, true);

                if (value == 0)
                {
                    // Within a channel type a higher DisplayPriority comes first. For example,
                    // priorities 1, 9, 4 end up as 9, 4, 1.
                    value = b.DisplayPriority - a.DisplayPriority;
                }

                return value;
            });
        }

        /// <summary>
        /// Creates a shallow copy of a range of elements in the underlying collection.
        /// </summary>
        /// <returns>An array containing copies of a range of <seealso cref="IDataField"/> elements from the underlying collection.</returns>
        public IDataField[] ToArray()
        {
            IDataField[] array = new IDataField[this.Count];

            this.CopyTo(array, 0);

            return array;
        }

        #endregion
    }
}
