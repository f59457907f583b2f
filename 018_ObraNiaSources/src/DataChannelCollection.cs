namespace ObraNia.Sources
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a collection of <see cref="IDataChannel"/> instances.
    /// </summary>
    [Serializable]
    public class DataChannelCollection : GenericStreamCollection<IDataChannel>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataChannelCollection"/> class.
        /// </summary>
        public DataChannelCollection()
            : base(new List<IDataChannel>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataChannelCollection"/> class.
        /// </summary>
        /// <param name="items">the initial contents of the collection.</param>
        public DataChannelCollection(IEnumerable<IDataChannel> items)
            : base(new List<IDataChannel>(items))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataChannelCollection"/> class.
        /// </summary>
        /// <param name="capacity">the initial contents of the collection.</param>
        public DataChannelCollection(IList<IDataChannel> capacity)
            : base(capacity)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates a new <see cref="DataChannelCollection"/> instance containing all channels that match the specified <see cref="IDataChannelType"/> value.
        /// </summary>
        /// <param name="type">the type of the channels to search for.</param>
        /// <returns>a new collection containing those channels that match the specified type value</returns>
        public DataChannelCollection FindAllByChannelType(IDataChannelType type)
        {
            // object.Equals also treats two null types as a match, so passing null finds channels
            // with no type.
            return FindAll<DataChannelCollection, IDataChannel>(channel => object.Equals(channel.Type, type));
        }

        #endregion
    }
}
