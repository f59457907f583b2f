namespace ObraNia.Sources
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Base of the audio channels.
    /// </summary>
    [Serializable]
    internal abstract class AudioChannel : Stream, IAudioChannel
    {
        protected AudioChannel()
        {
        }

        protected AudioChannel(ISource source, string name, int number)
            : base(source, name, number)
        {
        }

        protected AudioChannel(AudioChannel parent)
            : base(parent)
        {
            // A copy keeps the parent's record option; the other constructors leave the default.
            _recordEnable = parent.RecordEnable;
        }

        [Browsable(false)]
        public sealed override StreamType Type { get { return StreamType.Audio; } }

        /// <summary>
        /// Gets or sets when the channel records.
        /// </summary>
        public virtual AudioRecordOption RecordEnable
        {
            get { return _recordEnable; }
            set { _recordEnable = value; }
        }
        private AudioRecordOption _recordEnable;
    }

    /// <summary>
    /// Base of the data channels.
    /// </summary>
    [Serializable]
    internal abstract class DataChannel : Stream, IDataChannel
    {
        protected DataChannel(ISource source, string name, int number, IDataChannelType channelType)
            : base(source, name, number)
        {
            _channelType = channelType;
        }

        protected DataChannel(DataChannel parent)
            : base(parent)
        {
            _channelType = parent.ChannelType;
        }

        [Browsable(false)]
        public sealed override StreamType Type { get { return StreamType.Data; } }

        /// <summary>
        /// Gets the type of data the channel carries.
        /// </summary>
        public virtual IDataChannelType ChannelType
        {
            get { return _channelType; }
        }
        private IDataChannelType _channelType;

        /// <summary>
        /// Defers to the object override so both Equals overloads always agree.
        /// </summary>
        public bool Equals(IDataChannel other)
        {
            return Equals((object)other);
        }
    }

    /// <summary>
    /// The recorded range of a seekable stream and how it is reached through the player that
    /// renders it.
    /// </summary>
    internal static class SeekableStreamHelper
    {
        /// <summary>
        /// Gets the render of <paramref name="stream"/> and the player behind it, if rendered.
        /// </summary>
        internal static IStreamPlayer GetPlayer(IStream stream, out IStreamRenderInfo info)
        {
            // The collection is only looked up if it already exists, so asking about a stream
            // never creates it; an unrendered stream gives null info.
            info = StreamRenderInfoCollection.IsInstanceCreated ? StreamRenderInfoCollection.Instance.FindByStream(stream) : null;
            StreamRenderInfo sri = info as StreamRenderInfo;
            // Only a StreamRenderInfo carries its player; any other render info gives no player.
            return sri != null ? sri.Player : null;
        }

        internal static AuthenticationStatus GetAuthenticationStatus(IStream stream)
        {
            IStreamRenderInfo info;
            IStreamPlayer player = GetPlayer(stream, out info);
            // Unknown means the stream is not rendered or its player has no authentication;
            // NotSupported means the player says it cannot authenticate this render.
            if (player == null || player.SampleAuthentication == null)
                return AuthenticationStatus.Unknown;
            if (!player.SampleAuthentication.IsAuthenticationSupported(info))
                return AuthenticationStatus.NotSupported;
            return player.SampleAuthentication.GetAuthenticationStatus(info);
        }
    }

    /// <summary>
    /// Base of the recorded cameras (search results, files, archives).
    /// </summary>
    [Serializable]
    internal abstract class SeekableCamera : Camera, ISeekableCamera
    {
        protected SeekableCamera(ISource source, string name, int number, int detected)
            : base(source, name, number, detected)
        {
        }

        protected SeekableCamera(Camera parent)
            : base(parent)
        {
            // The recorded range and count are copied only from a seekable parent; otherwise they
            // stay at MinValue and 0.
            ISeekableStream seekable = parent as ISeekableStream;
            if (seekable != null)
            {
                TimeStart = seekable.TimeStart;
                TimeEnd = seekable.TimeEnd;
                SampleCount = seekable.SampleCount;
            }
        }

        public DateTime TimeStart { get; protected internal set; }
        public DateTime TimeEnd { get; protected internal set; }
        public int SampleCount { get; protected internal set; }

        [Obsolete("Use SeekableSource.Authenticate and SeekableSource.AuthenticateComplete to determine Authentication Status")]
        public AuthenticationStatus AuthenticationStatus
        {
            get { return SeekableStreamHelper.GetAuthenticationStatus(this); }
        }

        /// <summary>
        /// Gets or sets the times of the samples found corrupt by an authentication.
        /// </summary>
        public DateTime[] CorruptSamples
        {
            // Never null: an empty array until an authentication sets the corrupt times.
            get { return _corruptSamples ?? new DateTime[0]; }
            internal set { _corruptSamples = value; }
        }
        private DateTime[] _corruptSamples;

        public virtual int TriggerFlags { get; set; }

        public bool SmartSearchSupported
        {
            get
            {
                // False, not an exception, when the camera is not rendered or its player has no
                // smart search.
                IStreamRenderInfo info;
                IStreamPlayer player = SeekableStreamHelper.GetPlayer(this, out info);
                return player != null && player.SmartSearch != null && player.SmartSearch.IsSmartSearchSupported(info);
            }
        }

        public System.Drawing.Size SmartSearchResolution
        {
            get
            {
                IStreamRenderInfo info;
                IStreamPlayer player = SeekableStreamHelper.GetPlayer(this, out info);
                if (player == null || player.SmartSearch == null)
                    return System.Drawing.Size.Empty;
                return player.SmartSearch.GetSmartSearchResolution(info);
            }
        }

        public int SampleCountBySampleType(SampleTypes sampleTypes)
        {
            // All is answered from the stored count without rendering; any other mix needs the
            // camera rendered by a player that can count by sample type.
            if (sampleTypes == SampleTypes.All)
                return SampleCount;

            IStreamRenderInfo info;
            IStreamPlayer player = SeekableStreamHelper.GetPlayer(this, out info);
            if (player == null || player.StreamVideoFormat == null)
                throw new InvalidOperationException("The camera must be rendered to count its samples by type.");
            return player.StreamVideoFormat.SampleCountBySampleType(info, sampleTypes);
        }
    }

    /// <summary>
    /// Base of the recorded audio channels.
    /// </summary>
    [Serializable]
    internal abstract class SeekableAudioChannel : AudioChannel, ISeekableStream
    {
        protected SeekableAudioChannel(ISource source, string name, int number)
            : base(source, name, number)
        {
        }

        protected SeekableAudioChannel(AudioChannel parent)
            : base(parent)
        {
            // As for cameras, range and count come only from a seekable parent.
            ISeekableStream seekable = parent as ISeekableStream;
            if (seekable != null)
            {
                TimeStart = seekable.TimeStart;
                TimeEnd = seekable.TimeEnd;
                SampleCount = seekable.SampleCount;
            }
        }

        public DateTime TimeStart { get; protected internal set; }
        public DateTime TimeEnd { get; protected internal set; }
        public int SampleCount { get; protected internal set; }

        [Obsolete("Use SeekableSource.Authenticate and SeekableSource.AuthenticateComplete to determine Authentication Status")]
        public AuthenticationStatus AuthenticationStatus
        {
            get { return SeekableStreamHelper.GetAuthenticationStatus(this); }
        }

        public DateTime[] CorruptSamples
        {
            // Never null; empty until an authentication sets it.
            get { return _corruptSamples ?? new DateTime[0]; }
            internal set { _corruptSamples = value; }
        }
        private DateTime[] _corruptSamples;
    }

    /// <summary>
    /// Base of the recorded data channels.
    /// </summary>
    [Serializable]
    internal abstract class SeekableDataChannel : DataChannel, ISeekableStream
    {
        protected SeekableDataChannel(ISource source, string name, int number, IDataChannelType channelType)
            : base(source, name, number, channelType)
        {
        }

        protected SeekableDataChannel(DataChannel parent)
            : base(parent)
        {
            // Range and count come only from a seekable parent; otherwise MinValue and 0.
            ISeekableStream seekable = parent as ISeekableStream;
            if (seekable != null)
            {
                TimeStart = seekable.TimeStart;
                TimeEnd = seekable.TimeEnd;
                SampleCount = seekable.SampleCount;
            }
        }

        public DateTime TimeStart { get; protected internal set; }
        public DateTime TimeEnd { get; protected internal set; }
        public int SampleCount { get; protected internal set; }

        [Obsolete("Use SeekableSource.Authenticate and SeekableSource.AuthenticateComplete to determine Authentication Status")]
        public AuthenticationStatus AuthenticationStatus
        {
            get { return SeekableStreamHelper.GetAuthenticationStatus(this); }
        }

        public DateTime[] CorruptSamples
        {
            // Never null; empty until an authentication sets it.
            get { return _corruptSamples ?? new DateTime[0]; }
            internal set { _corruptSamples = value; }
        }
        private DateTime[] _corruptSamples;
    }
}
