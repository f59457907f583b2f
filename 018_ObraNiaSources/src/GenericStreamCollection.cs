namespace ObraNia.Sources
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// Represents a collection of streams whose type is dependent on type param constraint.
    /// </summary>
    /// <remarks>
    /// All methods that return 'this' or returns new collections implementing 
    /// <see cref="IEnumerable"/> will return the same collection as the caller.
    /// Note that all hash method implementations will return new collections.
    /// On the other hand, all find methods that return new collections will return a
    /// collection of type StreamCollection.
    /// </remarks>
    [Serializable]
    public abstract class GenericStreamCollection<T> : BaseCollection<T>
        where T : class, IStream
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericStreamCollection&lt;T>"/> class.
        /// </summary>
        public GenericStreamCollection()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericStreamCollection&lt;T>"/> class.
        /// </summary>
        /// <param name="capacity">The number of elements that the new list can initially store.</param>
        public GenericStreamCollection(int capacity)
            : base(capacity)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericStreamCollection&lt;T>"/> class.
        /// </summary>
        /// <param name="streams">the initial contents of the collection.</param>
        public GenericStreamCollection(IEnumerable<T> streams)
            : base(streams)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets a stream that matches the specified name identifier. 
        /// </summary>
        /// <param name="name">The name of the stream that needs to be retrieved.</param>
        /// <returns>A value of type T that matches the specified name.</returns>
        public T this[string name]
        {
            get { return FindByName(name); }
        }

        /// <summary>
        /// Determines whether any <see cref="IStream"/>contains the specified name.
        /// </summary>
        /// <param name="name">The name of the <see cref="IStream"/> to check.</param>
        /// <returns>true if any <see cref="IStream"/> contains the name; false otherwise.</returns>
        public bool Exists(string name)
        {
            // This comparison is case-sensitive and does not trim, unlike IndexOf and FindByName,
            // so the same name can give different results across these methods.
            return Exists(item => string.Compare(item.Name, name) == 0);
        }

        /// <summary>
        /// Gets the index of the first stream that matches the specified name.
        /// </summary>
        /// <param name="name">The name of the stream to search for.</param>
        /// <returns>The index of first stream that matches the specified name.</returns>
        public int IndexOf(string name)
        {
            // Case-insensitive invariant match; returns -1 when no stream matches.
            return FindIndex(item => string.Equals(item.Name, name, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Gets the stream that matches the specified name.
        /// </summary>
        /// <param name="name">The name of the stream to return.</param>
        /// <returns>The stream matching the specified name.</returns>
        public T FindByName(string name)
        {
            // Null or empty names never match and return null rather than being searched.
            if (string.IsNullOrEmpty(name))
            {
                return default(T);
            }

            // Both sides are trimmed and compared case-sensitively; items with null or empty names
            // are skipped so Trim is never called on null.
            return Find(item => (string.IsNullOrEmpty(item.Name) == false) && string.Compare(item.Name.Trim(), name.Trim()) == 0);
        }

        /// <summary>
        /// Gets the stream that matches the specified number.
        /// </summary>
        /// <param name="number">The number of the stream to return.</param>
        /// <returns>The stream matching the specified number.</returns>
        public T FindByNumber(int number)
        {
            return Find(item => item.Number == number);
        }

        /// <summary>
        /// Gets a stream that matches the specified number and provider.
        /// </summary>
        /// <param name="number">The number of the stream to return.</param>
        /// <param name="source">The source of the stream to return.</param>
        /// <returns>The stream matching the specified number and provider.</returns>
        public T FindByNumberAndSource(int number, ISource source)
        {
            // object.Equals also treats two null sources as a match, so passing null finds streams
            // that have no source.
            return Find(item => item.Number == number && object.Equals(item.Source, source));
        }

        /// <summary>
        /// Gets a stream that matches the specified number, and type.
        /// </summary>
        /// <param name="number">The number of the stream to return.</param>
        /// <param name="type">The type of the stream to return</param>
        /// <returns>The stream matching the specified number, and type.</returns>
        public T FindByNumberAndType(int number, StreamType type)
        {
            return Find(item => item.Number == number && item.Type == type);
        }

        /// <summary>
        /// Gets a collection containing streams that match the specified type param.
        /// </summary>
        /// <typeparam name="I">The type to match.</typeparam>
        /// <returns>A collection of streams of type I.</returns>
        public StreamCollection FindAll<I>()
            where I : IStream
        {
            // The null first argument is passed straight to the BaseCollection FindAll overload;
            // the result is always wrapped in a new StreamCollection, whatever the type of this
            // collection.
            return new StreamCollection(FindAll(null, item => item is I));
        }

        /// <summary>
        /// Gets a collection containing streams that match the specified type param and criteria.
        /// </summary>
        /// <typeparam name="I">The type to match.</typeparam>
        /// <param name="match">The criteria to match.</param>
        /// <returns>A collection of streams of type I and whose contents match the specified criteria.</returns>
        public StreamCollection FindAll<I>(Predicate<T> match)
            where I : IStream
        {
            // The caller's match runs before the type test, so it sees items of every type and
            // must not be null.
            return new StreamCollection(FindAll(null, item => { return match(item) && (item is I); }));
        }

        /// <summary>
        /// Gets a collection containing streams that match the specified type.
        /// </summary>
        /// <param name="type">The type of stream to return.</param>
        /// <returns>A collection of streams whose type match the specified type.</returns>
        public StreamCollection FindAllByType(StreamType type)
        {
            return new StreamCollection(FindAll(null, item => item.Type == type));
        }

        /// <summary>
        /// Gets a collection containing streams that match the specified generation.
        /// </summary>
        /// <param name="generation">The generation the stream should have.</param>
        /// <returns>A collection of streams whose generation match the specified generation.</returns>
        public StreamCollection FindAllByGeneration(int generation)
        {
            return new StreamCollection(FindAll(null, item => item.Generation == generation));
        }

        /// <summary>
        /// Gets a collection containing streams that match the specified provider.
        /// </summary>
        /// <param name="source">The <see cref="ISource"/> that the streams should match.</param>
        /// <returns>A collection of streams whose provider property matches the specified provider instance.</returns>
        public StreamCollection FindAllBySource(ISource source)
        {
            // Passing null returns the streams whose Source is null.
            return new StreamCollection(FindAll(null, item => object.Equals(item.Source, source)));
        }

        /// <summary>
        /// Gets a collection containing streams that match the specified provider and type.
        /// </summary>
        /// <param name="source">The <see cref="ISource"/> that the streams should match.</param>
        /// <param name="type">The <see cref="StreamType"/> that the streams should match.</param>
        /// <returns>A collection of streans whose provider is the specified provider and has the specified stream type.</returns>
        public StreamCollection FindAllBySourceAndType(ISource source, StreamType type)
        {
            return new StreamCollection(FindAll(null, item => object.Equals(item.Source, source) && item.Type == type));
        }

        /// <summary>
        /// Sorts the collection elements by their name values.
        /// </summary>
        public void SortByName()
        {
            // Ordinal-culture string comparison; null names sort before non-null names.
            Sort((a, b) => { return string.Compare(a.Name, b.Name); });
        }

        /// <summary>
        /// Sorts the collection elements by their number values.
        /// </summary>
        public void SortByNumber()
        {
            // b minus a sorts by number in descending order. For example, numbers 1, 5, 3 end up
            // as 5, 3, 1. The subtraction can overflow when the numbers lie far apart.
            Sort((a, b) => { return b.Number - a.Number; });
        }

        /// <summary>
        /// Creates a dictionary based on the <see cref="IStream.Source"/> properties of the collection's contents.
        /// </summary>
        /// <returns>A <see cref="IDictionary&lt;,&gt;"/> with the provider instance as the key, and the collection of
        /// all streams that use the provider as its value.</returns>
        public IDictionary<ISource, StreamCollection> HashBySource()
        {
            Dictionary<ISource, StreamCollection> hash = new Dictionary<ISource, StreamCollection>();

            // Streams with a null Source are left out, since Dictionary does not accept a null key.
            ForEach(item =>
            {
                if (item.Source == null)
                {
                    return;
                }

                if (hash.ContainsKey(item.Source) == false)
                {
                    hash.Add(item.Source, new StreamCollection());
                }

                // Each group keeps the streams in the order they appear in this collection.
                hash[item.Source].Add(item);
            });

            return hash;
        }

        /// <summary>
        /// Creates a dictionary based on the <see cref="IStream.Type"/> properties of the collection's contents.
        /// </summary>
        /// <returns>A <see cref="IDictionary&lt;,&gt;"/> with the stream type as the key, and the collection of
        /// all streams of that type as its value.</returns>
        public IDictionary<StreamType, StreamCollection> HashByStreamType()
        {
            Dictionary<StreamType, StreamCollection> hash = new Dictionary<StreamType, StreamCollection>();

            ForEach(item =>
            {
                if (hash.ContainsKey(item.Type) == false)
                {
                    hash.Add(item.Type, new StreamCollection());
                }

                hash[item.Type].Add(item);
            });

            return hash;
        }

        /// <summary>
        /// Creates a dictionary based on the Type of the collection stream items.
        /// </summary>
        /// <returns>A <see cref="IDictionary&lt;,&gt;"/> with the stream type as the
        /// key, and the collection of all streams of that type as its value.</returns>
        public IDictionary<Type, StreamCollection> HashByType()
        {
            Dictionary<Type, StreamCollection> hash = new Dictionary<Type, StreamCollection>();

            ForEach(item =>
            {
                // Groups by runtime class, so subclasses of the same interface land in separate
                // groups.
                Type type = item.GetType();

                if (hash.ContainsKey(type) == false)
                {
                    hash.Add(type, new StreamCollection());
                }

                hash[type].Add(item);
            });

            return hash;
        }

        /// <summary>
        /// Creates a dictionary based on the <see cref="IStream.Generation"/> properties of the collection's contents.
        /// </summary>
        /// <returns>A <see cref="IDictionary&lt;,&gt;"/> with the generation as the key, and the collection of
        /// all streams of that generation as its value.</returns>
        public IDictionary<int, StreamCollection> HashByGeneration()
        {
            Dictionary<int, StreamCollection> hash = new Dictionary<int, StreamCollection>();

            ForEach(item =>
            {
                if (hash.ContainsKey(item.Generation) == false)
                {
                    hash.Add(item.Generation, new StreamCollection());
                }

                hash[item.Generation].Add(item);
            });

            return hash;
        }

        /// <summary>
        /// Performs an equality comparison on two <see cref="GenericStreamCollection&lt;T>"/> instances.
        /// </summary>
        /// <remarks>
        /// This comparison is done by comparing its own type with the incoming instance, and if they
        /// are of the same type, every item in the collection is checked against the other collection, and if 
        /// both contains the same items, then they are considered equal.
        /// </remarks>
        /// <param name="obj">The instance of another <see cref="GenericStreamCollection&lt;T>"/> collection to determine equality against.</param>
        /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            // Collections of different runtime types are never equal, even when they hold the same
            // items.
            if ((obj == null) || (this.GetType() != obj.GetType()))
            {
                return false;
            }

            GenericStreamCollection<T> other = obj as GenericStreamCollection<T>;

            // Equal counts plus a containment check on each item; duplicates are not counted, so
            // [a, a, b] equals [a, b, b].
            if (this.Count != other.Count)
            {
                return false;
            }

            foreach (T stream in this)
            {
                if (other.Contains(stream) == false)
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
