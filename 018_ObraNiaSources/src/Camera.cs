using System;
using System.ComponentModel;
using Integral.Common;
using Type = System.Type;

namespace ObraNia.Sources
{
    /// <summary>
    /// Provides a base implementation for a camera.
    /// </summary>
    [Serializable]
    internal abstract class Camera : Stream, ICamera
    {
        /// <summary>
        /// Gets the type of camera.
        /// </summary>
        public abstract CameraSourceType CameraSourceType { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Camera"/> class.
        /// </summary>
        protected Camera()
        {
            this.HasVideo = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Camera"/> class.
        /// </summary>
        /// <param name="source">A <see cref="Source"/> object that represents the source of this camera.</param>
        /// <param name="name">A string that represents the name of this camera.</param>
        /// <param name="number">A integer that represents the number of this camera.</param>
        /// <param name="detected">A integer that represents the detected ID of this camera.</param>
        protected Camera(ISource source, string name, int number, int detected)
            : base(source, name, number)
        {
            _detected = detected;
            this.HasVideo = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Camera"/> class.
        /// </summary>
        /// <param name="parent">A <see cref="Camera"/> object that represents the parent of this camera. The properties
        /// of this camera will be derived from <paramref name="parent"/> unless explicitly assigned.</param>
        /// <remarks>This constructor acts as a copy constructor.</remarks>
        protected Camera(Camera parent)
            : base(parent)
        {
            _detected = parent.Detected;
            this._audioChannel = parent.AssociatedAudioChannel;
            this.HasVideo = true;
        }

        /// <summary>
        /// Gets the type of this <see cref="Stream"/>.
        /// </summary>
        [Browsable(false)]
        public sealed override StreamType Type { get { return StreamType.Video; } }

        /// <summary>
        /// Creates the provider for this stream.
        /// </summary>
        /// <param name="parameter">Render parameters</param>
        /// <returns>Created provider.</returns>
        /// <remarks>Deriving classes should override this operation to provide proper provider creation.
        /// The platform automatically calls this method when necessary.</remarks>
        internal override object CreateProvider(RenderParameter parameter)
        {
            throw new NotSupportedException("This camera does not support rendering.");
        }

        #region Properties

        /// <summary>
        /// Gets or sets the detected ID of this <see cref="Camera"/>.
        /// </summary>
        /// <remarks>The detected ID of a <see cref="Camera"/> is a unique identifier for the camera. When searching, this value
        /// allows cross referencing of cameras between different sources.</remarks>
        public virtual int Detected
        {
            get { return _detected; }
            set { _detected = value; }
        }
        private int _detected;

        /// <summary>
        /// Gets or sets the audio channel associated with this <see cref="Camera"/>.
        /// </summary>
        /// <remarks>This property should be GET only, but due to the fact that a <see cref="Camera"/> is required to be
        /// serialized, the SET method is allowed.</remarks>
        public virtual IAudioChannel AssociatedAudioChannel
        {
            get
            {
                // The channel found by looking up the association is not stored, so the search
                // runs on every get until a channel is assigned.
                if (_audioChannel == null && AudioAssociation() != null && Source != null)
                    return Source.AudioChannels.FindByNumber(_audioAssoc.ChannelNumber);

                return _audioChannel;
            }
            set { _audioChannel = value; }
        }
        private IAudioChannel _audioChannel;
        
        /// <summary>
        /// Loads the association only once per instance, and caches a null result as well, so a
        /// camera with no association is never queried again.
        /// </summary>
        private IAudioAssociation AudioAssociation()
        {
            // The flag is kept apart from the value because a null association is a valid result.
            // Checking the value alone would query again each time.
            if (!_loadedAudioAssoc)
            {
                _audioAssoc = GetAssociatedAudioChannel();
                _loadedAudioAssoc = true;
            }
            return _audioAssoc;
        }

        private bool _loadedAudioAssoc;
        private IAudioAssociation _audioAssoc;
        
        /// <summary>
        /// Gets the PTZControl for this <see cref="Camera"/>.
        /// </summary>
        /// <remarks>A value of NULL indicates this camera does not support PTZ control.</remarks>
        /// <seealso cref="IPTZControl"/>
        public virtual IPTZControl PTZControl
        {
            get { return null; }
            internal set { throw new NotImplementedException(); }
        }

    	/// <summary>
    	/// This is an alias for Number. Setting it changes the Number used in equality and hashing.
    	/// </summary>
    	public virtual int CameraID
    	{
    		get 
    		{ 
    			return Number; 
    		}
    		protected internal set 
    		{ 
    			Number = value; 
    		}
    	}

    	public virtual double AspectRatio
    	{
    		get
    		{
                double aspectRatio = 0;
                StreamPlayer player = null;
                try
                {
                    //This is a bit weird (creating a new StreamPlayer) however, the calculation of the AspectRatio is dependent upon the StreamVideoFormat
                    //for the IStreamPlayer used to render the stream. Since StreamPlayer is in control of the StreamVideoFormat, we need to create a player
                    //simply to calculate the aspect ratio.
                    var info = StreamRenderInfoCollection.Instance.FindByStream(this);
                    // The aspect ratio comes from an existing render if there is one. Otherwise a
                    // temporary render is made and then disposed, which is costly on every read.
                    if (info == null)
                    {
                        player = new StreamPlayer();
                        info = player.Render(this, null);
                    }

                    if (info != null)
                    {
                        var renderInfo = ((StreamRenderInfo) info);
                        // The cast fails unless the collection stores StreamRenderInfo instances.
                        // The result stays 0 when no render info can be had.
                        aspectRatio = renderInfo.Player.StreamVideoFormat.GetAspectRatio(info);
                    }
                }
                finally
                {
                    // Only a player created here is disposed. A player that belongs to an existing
                    // render is left alone.
                    if (player != null)
                        player.Dispose();
                }

                return aspectRatio;
    		}
    	}

    	public virtual VideoOSDSettings OSDDefaults
    	{
    		get
    		{
                return new VideoOSDSettings();
    		}
    		// Assignments are ignored, and every get returns new default settings.
    		set { ; }
    	}

    	public virtual CaptureHardware CaptureHardware
    	{
            get { return new CaptureHardware(CaptureHardwareCompression.Unknown, CaptureHardwareCategory.Unknown, null); }
    	}

        /// <summary>
        /// Gets or sets a bool indicating whether or not this Camera is an IPCamera.
        /// </summary>
        public virtual bool IsIpCamera { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the Camera has video.
        /// </summary>
        public virtual bool HasVideo { get; set; }

        #endregion

        #region Public Functions

        public virtual System.Drawing.Image GetImage(DateTime imageTime)
        {
            return SnapshotProvider.GetSnapshot(this, imageTime);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to the current <see cref="object"/>.
        /// </summary>
        /// <param name="obj">The <see cref="Object"/> to compare with the current <see cref="Object"/>.</param>
        /// <returns>
        /// <b>true</b> if the specified <see cref="Object"/> is equal to the current <see cref="Object"/>; otherwise, <b>false</b>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // If parameter is null, or they are not the same type, return false.
            if (obj == null || this.GetType() != obj.GetType())
                return false;

            var camera = obj as Camera;
            // Detected is compared first, and then the base stream fields. Two cameras are equal
            // only when both checks match.
            if (this.Detected != camera.Detected)
                return false;


            return base.Equals(obj);
        }

        #endregion

        #region Private/Internal Methods

        protected IAudioAssociation GetAssociatedAudioChannel()
        {
            var videoServ = this.Source as IVideoServer;
            if (videoServ == null)
                return null;

            var audioAssoc = videoServ.GetAudioAssociation(this.Number) ;
            // An association with no IP address is treated the same as having none.
            if (audioAssoc != null && !String.IsNullOrEmpty(audioAssoc.IPAddress))
                return audioAssoc;

            return null;
        }

        public override int GetHashCode()
        {
            // Mixes Detected into the base hash, so cameras that are equal under Equals still hash
            // the same.
            return String.Format("{0}{1}", this.Detected.GetHashCode(), base.GetHashCode()).GetHashCode();
        }

        #endregion
    }
}
