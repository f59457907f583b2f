using System;
using System.Collections.Generic;

namespace ObraNia.Sources
{
    /// <summary>
    /// Represents a collection of <see cref="IAudioChannel"/> instances
    /// </summary>
    [Serializable]
    public class AudioChannelCollection : GenericStreamCollection<IAudioChannel>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AudioChannelCollection"/> class.
        /// </summary>
        public AudioChannelCollection():base()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="AudioChannelCollection"/> class.
        /// </summary>
        /// <param name="audioChannels">the initial contents of the collection.</param>
        public AudioChannelCollection(IEnumerable<IAudioChannel> audioChannels)
            : base(audioChannels)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AudioChannelCollection"/> class.
        /// </summary>
        /// <param name="capacity">The number of elements that the new list can initially store.</param>
        public AudioChannelCollection(int capacity)
            : base(capacity)
        {
        }

        #endregion
    }
}
