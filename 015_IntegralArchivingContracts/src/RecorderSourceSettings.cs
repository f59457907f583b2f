using System;
using System.Runtime.Serialization;

namespace Integral.Archiving.Contracts
{
    /// <summary>
    /// Represents configurable settings for a recorder source.
    /// </summary>
    [DataContract(Namespace="http://Integral.ArchiveUtility")]
    public class RecorderSourceSettings : SourceSettings
    {
        #region [ Members ]

        /// <summary>
        /// Stored as a tick count so it serializes as a plain long.
        /// </summary>
        private long recorderToArchiverTimeDif;

        #endregion

        #region [ Properties ]

        /// <summary>
        /// The difference between the recorder time on this source's channels
        /// and the archiver time on recorded data.
        /// </summary>
        [DataMember]
        public long RecorderToArchiverTimeDifference
        {
            get
            {
                return recorderToArchiverTimeDif;
            }
            set
            {
                recorderToArchiverTimeDif = value;
            }
        }

        #endregion

        #region [ Constructors ]

        /// <summary>
        /// Constructs a new instance of the <see cref="RecorderSourceSettings"/> class.
        /// </summary>
        public RecorderSourceSettings()
        {
            // TimeSpan.MinValue ticks mark the difference as not yet measured, distinct from a
            // real zero offset.
            recorderToArchiverTimeDif = TimeSpan.MinValue.Ticks;
        }

        #endregion
    }
}
