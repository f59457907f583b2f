using System;
using System.Runtime.Serialization;

namespace Integral.Archiving.Contracts
{
    /// <summary>
    /// Serializable channel source configuration settings.
    /// </summary>
    [DataContract(Namespace="http://Integral.ArchiveUtility")]
    [KnownType(typeof(RecorderSourceSettings))]
    public class SourceSettings
    {
        #region [ Members ]

        /// <summary>
        /// KnownType on this class lets RecorderSourceSettings be sent where SourceSettings is
        /// declared.
        /// </summary>
        private Guid sourceGuid;
        private string name;
        private DateTime endDate;
        /// <summary>
        /// Per-stream settings may be null; the Default members describe the source as a whole.
        /// </summary>
        private StreamSettings[] streamsSettings;
        private bool defaultArchivingEnabled;
        /// <summary>
        /// May be null, since no default instance is created here.
        /// </summary>
        private RetentionSpecification defaultRetention;
        private VideoSampleTypes defaultVideoSampleTypes;
        /// <summary>
        /// A single-precision rate; zero is the unassigned value.
        /// </summary>
        private float defaultMaxFrameRate;

		#endregion

		#region [ Properties ]

		/// <summary>
		/// Gets or sets the guid of this instance.
		/// </summary>
		[DataMember]
        public Guid SourceGuid
        {
            get { return this.sourceGuid; }
            set { this.sourceGuid = value; }
        }

		/// <summary>
		/// Gets or sets the name of this instance.
		/// </summary>
		[DataMember]
        public string Name 
        {
            get { return this.name; }
            set { this.name = value; }
        }

		/// <summary>
		/// Gets or sets the end date of this instance.
		/// </summary>
		[DataMember]
        public DateTime EndDate 
        {
            get { return this.endDate; }
            set { this.endDate = value; }
        }

		/// <summary>
		/// Gets or sets the collection of stream settings of this instance.
		/// </summary>
		[DataMember]
        public StreamSettings[] Streams
        {
            get { return this.streamsSettings; }
            set { this.streamsSettings = value; }
        }

		/// <summary>
		/// Gets or sets the indicator whether the source is archived by default.
		/// </summary>
		[DataMember]
        public bool DefaultArchivingEnabled
        {
            get { return this.defaultArchivingEnabled; }
            set { this.defaultArchivingEnabled = value; }
        }

		/// <summary>
		/// Gets or sets the default retention specification of the source.
		/// </summary>
		[DataMember]
        public RetentionSpecification DefaultRetention
        {
            get { return this.defaultRetention; }
            set { this.defaultRetention = value; }
        }

		/// <summary>
		/// Gets or sets the default (video) sample types of the source.
		/// </summary>
        [DataMember]
        public VideoSampleTypes DefaultVideoSampleTypes
        {
            get { return this.defaultVideoSampleTypes; }
            set { this.defaultVideoSampleTypes = value; }
        }

		/// <summary>
		/// Gets or sets the maximum frame rate of the source.
		/// </summary>
		[DataMember]
        public float DefaultMaxFrameRate
        {
            get { return this.defaultMaxFrameRate; }
            set { this.defaultMaxFrameRate = value; }
        }

		#endregion
    }
}
