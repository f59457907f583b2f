using System;
using System.Runtime.Serialization;

namespace Integral.Archiving.Contracts
{
    /// <summary>
    /// Bit flags indicating days of the week.
    /// </summary>
    [DataContract(Namespace = "http://Integral.ArchiveUtility")]
    [Flags()]
    public enum DaysOfTheWeek : short
    {
        /// <summary>Sunday</summary>
        [EnumMember]
        Sunday = 0x0001,
        /// <summary>Monday</summary>
        [EnumMember]
        Monday = 0x0002,
        /// <summary>Tuesday</summary>
        [EnumMember]
        Tuesday = 0x0004,
        /// <summary>Wednesday</summary>
        [EnumMember]
        Wednesday = 0x0008,
        /// <summary>Thursday</summary>
        [EnumMember]
        Thursday = 0x0010,
        /// <summary>Friday</summary>
        [EnumMember]
        Friday = 0x0020,
        /// <summary>Saturday</summary>
        [EnumMember]
        Saturday = 0x0040
    }
    /// <summary>
    /// Selects which weeks of the month are affected by the DayOfWeek and DayOfMonth properties.
    /// </summary>
    [DataContract(Namespace = "http://Integral.ArchiveUtility")]
    public enum WhichWeek : short
    {
        /// <summary>First week</summary>
        [EnumMember]
        FirstWeek = 0x0001,
        /// <summary>Second week</summary>
        [EnumMember] 
        SecondWeek = 0x0002,
        /// <summary>Third week</summary>
        [EnumMember] 
        ThirdWeek = 0x0003,
        /// <summary>Fourth week</summary>
        [EnumMember]
        FourthWeek = 0x0004,
        /// <summary>Last week</summary>
        [EnumMember] 
        LastWeek = 0x0005
    }
    /// <summary>
    /// Bit flags indicating months of the year.
    /// </summary>
    [DataContract(Namespace = "http://Integral.ArchiveUtility")]
    [Flags()]
    public enum MonthsOfTheYear : short
    {
        /// <summary>January</summary>
        [EnumMember]
        January = 0x0001,
        /// <summary>February</summary>
        [EnumMember]
        February = 0x0002,
        /// <summary>March</summary>
        [EnumMember]
        March = 0x0004,
        /// <summary>April</summary>
        [EnumMember]
        April = 0x0008,
        /// <summary>May</summary>
        [EnumMember]
        May = 0x0010,
        /// <summary>June</summary>
        [EnumMember]
        June = 0x0020,
        /// <summary>July</summary>
        [EnumMember]
        July = 0x0040,
        /// <summary>August</summary>
        [EnumMember]
        August = 0x0080,
        /// <summary>September</summary>
        [EnumMember]
        September = 0x0100,
        /// <summary>October</summary>
        [EnumMember]
        October = 0x0200,
        /// <summary>November</summary>
        [EnumMember]
        November = 0x0400,
        /// <summary>December</summary>
        [EnumMember]
        December = 0x0800
    }
    /// <summary>
    /// Specifies the data retention policy for an archive.
    /// </summary>
    [DataContract(Namespace = "http://Integral.ArchiveUtility")]
    public enum RetentionPolicy
    {
        /// <summary>The archived data will be retained indefinitely.</summary>
        [EnumMember]
        RetainForever = 0,
        /// <summary>Data older than a specified number of days will be periodically removed.</summary>
        [EnumMember]
        RetainForAtLeast = 1,
        /// <summary>Data older than a specified number of days will be immediately removed, upon each archive update.</summary>
        [EnumMember]
        RetainForExactly = 2
    }
    /// <summary>
    /// Specifies whether an archive update operation follows either a normal or paused schedule.
    /// </summary>
    [DataContract(Namespace = "http://Integral.ArchiveUtility")]
    public enum RecurrenceMode
    {
        /// <summary>The update operation follows its normal schedule.</summary>
        [EnumMember]
        Normal = 0,
        /// <summary>The update operation is paused.</summary>
        [EnumMember]
        Paused = 1
    }
    /// <summary>
    /// Bit flags indicating video sample types.
    /// </summary>
    [DataContract(Namespace = "http://Integral.ArchiveUtility")]
    public enum VideoSampleTypes
    {
        /// <summary>
        /// Capturing of video disabled.
        /// </summary>
        [EnumMember]
        NoVideo = -1,
        /// <summary>
        /// Capture all video but without synchronization to alarms/motion
        /// </summary>
        [EnumMember]
        AllVideo = 0,
        /// <summary>
        /// Only capture motion video.
        /// </summary>
        [EnumMember]
        MotionVideo = 0x0001, 
        /// <summary>
        /// Only capture video relating to an alarm
        /// </summary>
        [EnumMember]
        AlarmVideo = 0x0002,               
        /// <summary>
        /// Capture video relating to alarms and motion
        /// </summary>
        [EnumMember]
        MotionAlarmVideo = 0x0003           
    }
    /// <summary>
    /// Represents the archiving settings of a media stream.
    /// </summary>
    [KnownType(typeof(AudioStreamSettings))]
    [KnownType(typeof(VideoStreamSettings))]
    [DataContract(Namespace = "http://Integral.ArchiveUtility")]
    public class StreamSettings
    {
        /// <summary>
        /// The contract is built from the DataMember properties, so renaming a property changes the
        /// data exchanged with clients. Derived stream types cross the wire only because they are
        /// listed as known types on this class.
        /// </summary>
        private int streamId;
        /// <summary>
        /// The identifier of the media stream.
        /// </summary>
        [DataMember]
        public int StreamId
        {
            get { return streamId; }
            set { streamId = value; }
        }
        /// <summary>
        /// Kept apart from StreamId, and nothing here relates the two. Both default to zero when
        /// unset.
        /// </summary>
        private int streamNumber;
        /// <summary>
        /// The number of the media stream.
        /// </summary>
        [DataMember]
        public int StreamNumber
        {
            get { return streamNumber; }
            set { streamNumber = value; }
        }
        /// <summary>
        /// Null until assigned. Any string is accepted, including an empty one.
        /// </summary>
        private string name;
        /// <summary>
        /// The name of the media stream.
        /// </summary>
        [DataMember]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        /// <summary>
        /// Defaults to false, so a new stream is not archived until this is set.
        /// </summary>
        private bool archivingEnabled;
        /// <summary>
        /// Indicates whether media content archiving has been enabled for the stream.
        /// </summary>
        [DataMember]
        public bool ArchivingEnabled
        {
            get { return archivingEnabled; }
            set { archivingEnabled = value; }
        }
        /// <summary>
        /// Each stream carries its own retention. The setter checks nothing.
        /// </summary>
        private RetentionSpecification retention;
        /// <summary>
        /// The per media stream archive retention specification.
        /// </summary>
        [DataMember]
        public RetentionSpecification Retention
        {
            get { return retention; }
            set { retention = value; }
        }
    }
    /// <summary>
    /// Defines the type and configuration of an audio stream to be archived.
    /// </summary>
    [DataContract(Namespace = "http://Integral.ArchiveUtility")]
    public class AudioStreamSettings : StreamSettings
    {

    }
    /// <summary>
    /// Defines the type and configuration of a video stream to be archived.
    /// </summary>
    [DataContract(Namespace = "http://Integral.ArchiveUtility")]
    public class VideoStreamSettings : StreamSettings
    {
        /// <summary>
        /// The enum has no Flags attribute, yet its values combine as bits. MotionAlarmVideo is 3,
        /// which is MotionVideo (1) OR AlarmVideo (2). NoVideo is -1 and has every bit set, so a
        /// masked test such as (value &amp; MotionVideo) != 0 is also true for NoVideo. Compare for
        /// equality when NoVideo can occur. An unset field is 0, which is AllVideo.
        /// </summary>
        private VideoSampleTypes videoSampleTypes;
        /// <summary>
        /// The sample types to be archived for a video stream.
        /// </summary>
        [DataMember]
        public VideoSampleTypes VideoSampleTypes
        {
            get { return videoSampleTypes; }
            set { videoSampleTypes = value; }
        }
        /// <summary>
        /// An unset value is 0. Pass float.PositiveInfinity for no limit; the data contract
        /// serializer writes it as INF. The setter does not reject negative or NaN values.
        /// </summary>
        private float maxFrameRate;
        /// <summary>
        /// The maximum frame rate per second for the video stream 
        /// </summary>
        /// <remarks>
        /// Use this setting to limit the number of video frames archived.
        /// Set to infinity to not limit the frame rate.
        /// </remarks>
        [DataMember]
        public float MaxFrameRate
        {
            get { return maxFrameRate; }
            set { maxFrameRate = value; }
        }
    }
}
