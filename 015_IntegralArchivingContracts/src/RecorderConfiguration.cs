using System;

namespace Integral.Archiving.Contracts
{
    /// <summary>
    /// Represents the configurable settings for a Recorder source.
    /// </summary>
    [Serializable]
    public class RecorderConfiguration
    {
        #region [ Members ]

        // Fields
        private Guid sourceGuid;
        /// <summary>
        /// Holds the connection details by reference; the source guid here and in ConnectInfo are
        /// kept separately and not checked to match.
        /// </summary>
        private RecorderConnectInfo connectInfo;

        #endregion

        #region [ Properties ]

        /// <summary>
        /// The unique identifier of the source.
        /// </summary>
        public Guid SourceGuid
        {
            get
            {
                return sourceGuid;
            }
            set
            {
                sourceGuid = value;
            }
        }

        /// <summary>
        /// The connect information for this source's database.
        /// </summary>
        public RecorderConnectInfo ConnectInfo
        {
            get
            {
                return connectInfo;
            }
            set
            {
                connectInfo = value;
            }
        }

        #endregion
    }
}
