namespace ObraNia.Sources
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// Represents a collection of sources whose type is dependent on type param constraint.
    /// </summary>
    /// <remarks>
    /// All methods that return 'this' or returns new collections implementing 
    /// <see cref="IEnumerable"/> will return the same collection as the caller.
    /// Note that all hash method implementations will return new collections.
    /// On the other hand, all find methods that return new collections will return a
    /// collection of type SourceCollection.
    /// </remarks>
    [Serializable]
    public abstract class GenericSourceCollection<T> : BaseCollection<T>
        where T : class, ISource
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericSourceCollection&lt;T>"/> class.
        /// </summary>
        public GenericSourceCollection()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericSourceCollection&lt;T>"/> class.
        /// </summary>
        /// <param name="capacity">The number of elements that the new list can initially store.</param>
        public GenericSourceCollection(int capacity)
            : base(capacity)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericSourceCollection&lt;T>"/> class.
        /// </summary>
        /// <param name="sources">the initial contents of the collection.</param>
        public GenericSourceCollection(IEnumerable<T> sources)
            : base(sources)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets a source that matches the specified name identifier. 
        /// </summary>
        /// <param name="name">The name of the source that needs to be retrieved.</param>
        /// <returns>A value of type T that matches the specified name.</returns>
        public T this[string name]
        {
            get { return FindByName(name); }
        }

        /// <summary>
        /// Determines whether any <see cref="ISource"/>contains the specified name.
        /// </summary>
        /// <param name="name">The name of the <see cref="ISource"/> to check.</param>
        /// <returns>true if any <see cref="ISource"/> contains the name; false otherwise.</returns>
        public bool Exists(string name)
        {
            // Case-sensitive and untrimmed, unlike FindByName.
            return Exists(item => string.Compare(item.Name, name) == 0);
        }

        /// <summary>
        /// Gets the source that matches the specified name.
        /// </summary>
        /// <param name="name">The name of the source to return.</param>
        /// <returns>The source matching the specified name.</returns>
        public T FindByName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return default(T);
            }

            // Trims both sides and compares case-sensitively; items with null or empty names are
            // skipped.
            return Find(item => (string.IsNullOrEmpty(item.Name) == false) && string.Compare(item.Name.Trim(), name.Trim()) == 0);
        }

        /// <summary>
        /// Gets a collection containing sources that match the specified type param.
        /// </summary>
        /// <typeparam name="I">The type to match.</typeparam>
        /// <returns>A collection of sources of type I.</returns>
        public SourceCollection FindAll<I>()
            where I : ISource
        {
            // The result is always a new SourceCollection, whatever the concrete type of this
            // collection.
            return new SourceCollection(FindAll(null, item => item is I));
        }

        /// <summary>
        /// Gets a collection containing sources that match the specified type param and criteria.
        /// </summary>
        /// <typeparam name="I">The type to match.</typeparam>
        /// <param name="match">The criteria to match.</param>
        /// <returns>A collection of sources of type I and whose contents match the specified criteria.</returns>
        public SourceCollection FindAll<I>(Predicate<T> match)
            where I : ISource
        {
            return new SourceCollection(FindAll(null, item => { return match(item) && (item is I); }));
        }

        /// <summary>
        /// Gets a collection containing sources that match the specified type.
        /// </summary>
        /// <param name="type">The type of source to return.</param>
        /// <returns>A collection of sources whose type match the specified type.</returns>
        public SourceCollection FindAllByType(SourceType type)
        {
            return new SourceCollection(FindAll(null, item => item.Type == type));
        }

        /// <summary>
        /// Sorts the elements in the entire <see cref="GenericSourceCollection&lt;T>"/> using the name value of the elements.
        /// </summary>
        public void SortByName()
        {
            Sort((a, b) => { return string.Compare(a.Name, b.Name); });
        }

        /// <summary>
        /// Creates a dictionary based on the <see cref="ISource.Type"/> properties of the collection's contents.
        /// </summary>
        /// <returns>A <see cref="IDictionary&lt;,&gt;"/> with the <see cref="ISource.Type"/> instance as the key, and the collection of
        /// all sources that use the <see cref="ISource.Type"/> as its value.</returns>
        public IDictionary<SourceType, SourceCollection> HashBySourceType()
        {
            Dictionary<SourceType, SourceCollection> hash = new Dictionary<SourceType, SourceCollection>();
            // Every declared SourceType value gets a key up front, so callers find an empty
            // collection for types no item has.
            SourceType[] types = SourceType.GetValues(typeof(SourceType)) as SourceType[];

            foreach (SourceType type in types)
            {
                hash.Add(type, new SourceCollection());
            }

            ForEach(item =>
            {
                foreach (SourceType type in types)
                {
                    // Flag test: an item is added to every value whose bits it holds, so one
                    // source can show up under several keys. A value of zero passes this test for
                    // every item, so that key holds them all.
                    if ((item.Type & type) == type)
                    {
                        hash[type].Add(item);
                    }
                }
            });

            return hash;
        }

        /// <summary>
        /// Creates a dictionary based on the Type of the collection source items.
        /// </summary>
        /// <returns>A <see cref="IDictionary&lt;,&gt;"/> with the source type as the
        /// key, and the collection of all sources of that type as its value.</returns>
        public IDictionary<Type, SourceCollection> HashByType()
        {
            Dictionary<Type, SourceCollection> hash = new Dictionary<Type, SourceCollection>();

            ForEach(item =>
            {
                Type type = item.GetType();

                if (hash.ContainsKey(type) == false)
                {
                    hash.Add(type, new SourceCollection());
                }

                hash[type].Add(item);
            });

            return hash;
        }

        /// <summary>
        /// Performs an equality comparison on two <see cref="GenericSourceCollection&lt;T>"/> instances.
        /// </summary>
        /// <remarks>
        /// This comparison is done by comparing its own type with the incoming instance, and if they
        /// are of the same type, every item in the collection is checked against the other collection, and if 
        /// both contains the same items, then they are considered equal.
        /// </remarks>
        /// <param name="obj">The instance of another <see cref="GenericSourceCollection&lt;T>"/> collection to determine equality against.</param>
        /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            if ((obj == null) || (this.GetType() != obj.GetType()))
            {
                return false;
            }

            // The runtime types match at this point, so the cast cannot give null.
            GenericSourceCollection<T> other = obj as GenericSourceCollection<T>;

            // As in the stream collection, only counts and containment are checked, so duplicates
            // are not told apart.
            if (this.Count != other.Count)
            {
                return false;
            }

            foreach (T source in this)
            {
                if (other.Contains(source) == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Generates a unique hash code for the current instance of the collection.
        /// </summary>
        /// <remarks>
        /// This method loops though the items contained in the collection, and concatenates its hash
        /// as a string to a created StringBuilder instance, and returns the hash code of the string.
        /// </remarks>
        /// <returns>A hash code for the current object.</returns>
        public override int GetHashCode()
        {
            StringBuilder sb = new StringBuilder();
            SortedSet<int> hashes = new SortedSet<int>();

            ForEach(item =>
            {
                // Item hashes are sorted and deduplicated first, so item order and repeats do not
                // change the result.
                hashes.Add(item.GetHashCode());
            });

            foreach (int hash in hashes)
            {
                sb.Append(hash);
            }

            return sb.ToString().GetHashCode();
        }

        #endregion
    }
}
