/*
 * Represents one camera of an RViewSource. It registers lazily built motion and camera
 * configuration services, and it forwards name, OSD and provider requests to the owning source and
 * its DVR system. OSD defaults and a PTZ control are cached on first use. RenderAssociatedStreams
 * looks up data-count overlays for this camera on the DVR's data-point source and renders the
 * matching data channels. It keeps the results keyed by render info so UnrenderAssociatedStreams
 * can tear them down later.
 */
namespace ObraNia.Sources
{
    #region References

    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Integral.Common.Utility;
    using Integral.Rview;
    using Integral.Time;
    using GardaRia.ServiceReferences.TD;

    #endregion

    [Serializable]
    internal sealed class RViewCamera : Camera, ICameraDetails
    {
        #region Fields

        /// <summary>
        /// Fields marked NonSerialized are null after deserialization, so OSDDefaults reloads from
        /// the source and the rendered-stream map starts empty.
        /// </summary>
        [NonSerialized]
        private VideoOSDSettings _osdSettings;
        private bool _isaptzcamera;
        private int _ptzmaxpresets;
        private bool _hasPTZAdminRight;

        /// <summary>
        /// Maps each render info passed to RenderAssociatedStreams to the data streams rendered for
        /// it; null whenever no entry exists.
        /// </summary>
        [NonSerialized]
        private Dictionary<IStreamRenderInfo, StreamRenderInfoCollection> _renderedAssociatedStreams;

        /// <summary>
        /// Created lazily by PTZControl and then cached; stays null while the source reports PTZ
        /// disabled.
        /// </summary>
        private IPTZControl _ptzControl;

        #endregion

        #region Constructors

        /// <summary>
        /// Registers the same service builders as the other constructors but sets no source, name
        /// or ID.
        /// </summary>
        internal RViewCamera()
        {
            this.InitializeServices();
        }

        /// <summary>
        /// Uses the camera number as its ID as well, with a single stream.
        /// </summary>
        internal RViewCamera(RViewSource source, string name, int number) : this(source, name, number, number)
        {
        }

        internal RViewCamera(RViewSource source, string name, int number, int id, int totalStreams = 1)
            : base(source, name, number, 1)
        {
            this.CameraID = id;

            // Only more than one stream marks the camera multi-stream, and stream ids are 1-based,
            // so totalStreams 3 gives MultiStreamIds {1, 2, 3}. With 1 or less, both properties
            // keep whatever the base set.
            if (totalStreams > 1)
            {
                this.IsMultiStream = true;
                this.MultiStreamIds = new int[totalStreams];
                for (var i = 1; i <= totalStreams; i++)
                {
                    this.MultiStreamIds[i - 1] = i;
                }
            }
            this.InitializeServices();
        }

        private void InitializeServices()
        {
            // Builders are deferred lambdas, so the Source cast runs only when a service is first
            // built. By then Source must be an RViewSource whose DVRSystem is a DSSystem, or the
            // cast throws InvalidCastException.
            this.ServiceBuilders.Add(
                typeof(IMotionConfigurationService),
                () =>
                {
                    var dvrSystem = (DSSystem)((RViewSource)this.Source).DVRSystem;
                    return new RViewMotionConfigurationService(dvrSystem, this);
                });

            this.ServiceBuilders.Add(
                typeof(ICameraConfigurationService),
                () =>
                {
                    var dvrSystem = (DSSystem)((RViewSource)this.Source).DVRSystem;
                    return new RViewCameraConfigurationService(dvrSystem, this);
                });
        }

        #endregion

        #region Methods

        /// <summary>
        /// The render parameter is not used; the owning source builds the provider for this camera.
        /// </summary>
        internal override object CreateProvider(RenderParameter parameter)
        {
            var source = (RViewSource)Source;
            return source.CreateProvider(this);
        }

        #endregion

        #region Public Variables

        /// <summary>
        /// Stores PTZ state supplied from outside. The admin right is read only when PTZControl
        /// first creates its control, so changing it afterwards does not affect a control that
        /// already exists.
        /// </summary>
        internal void SetPTZData(bool IsPTZCamera, int MaxPresets, bool hasPTZAdminRight)
        {
            this._isaptzcamera = IsPTZCamera;
            this._ptzmaxpresets = MaxPresets;
            this._hasPTZAdminRight = hasPTZAdminRight;
        }

        internal int MaxPTZPresets
        {
            get { return this._ptzmaxpresets; }
            set { this._ptzmaxpresets = value;}
        }

        /// <summary>
        /// Backed by the same field that SetPTZData writes; it is separate from the IsPtzCamera
        /// detail property below.
        /// </summary>
        internal bool IsPTZCamera
        {
            get { return this._isaptzcamera; }
            set { this._isaptzcamera = value; }
        }

        #endregion

        #region Public Methods and Operators

        public override int CameraID
        {
            get;
            protected internal set;
        }

        public override string Name
        {
            get
            {
                return base.Name;
            }

            set
            {
                // string.Compare is case-sensitive, so a change in case alone still counts as a
                // rename. The DVR system is updated first; if SetCameraName throws, base.Name
                // keeps the old value. With no source, the name changes only locally.
                if (string.Compare(this.Name, value) != 0)
                {
                    if (this.Source != null)
                    {
                        var source = (RViewSource)this.Source;
                        DVRSystem sys = (DVRSystem)source.DVRSystem;
                        sys.SetCameraName(this, value);
                    }

                    base.Name = value;
                }
            }
        }

        /// <summary>
        /// OSD Settings for the camera
        /// </summary>
        public override VideoOSDSettings OSDDefaults
        {
            get
            {
                // Fetched from the source once and cached. A null result is replaced by default
                // settings, so later reads do not ask the source again.
                if (this._osdSettings == null)
                {
                    var source = (RViewSource)Source;
                    this._osdSettings = source.GetOSDDefaults(this);

                    if (this._osdSettings == null)
                    {
                        _osdSettings = new VideoOSDSettings();
                    }
                }

                return this._osdSettings;
            }

            set
            {
                // Caches the value and then saves it through the source; Source must be an
                // RViewSource here.
                this._osdSettings = value;

                var source = (RViewSource)this.Source;
                source.SaveOSDDefaults(this, this._osdSettings);
            }
        }

        public override IPTZControl PTZControl
        {
            get
            {
                // While the source reports PTZ disabled, this returns null and checks again on the
                // next read.
                if (this._ptzControl == null)
                {
                    var source = (RViewSource)this.Source;
                    if (source.IsPtzEnabled(this))
                    {
                        this._ptzControl = new RviewPTZControl(this, this._hasPTZAdminRight);
                    }
                }

                return this._ptzControl;
            }

            internal set
            {
                this._ptzControl = value;
            }
        }

        internal override void RenderAssociatedStreams(IStreamRenderInfo info)
        {
            if (info == null)
            {
                return;
            }

            // A render info that already has rendered streams recorded is rejected, which also
            // keeps the Add at the end from meeting a duplicate key.
            if (this._renderedAssociatedStreams != null && this._renderedAssociatedStreams.ContainsKey(info))
            {
                throw new InvalidOperationException("Cannot have nested RenderAssociatedStreams calls.");
            }

            var renderDestination = info.RenderDestination;
            StreamCollection streams = new StreamCollection();
            List<RenderParameter> parameters = new List<RenderParameter>();

            RViewSource source = this.Source as RViewSource;
            // Each link from source to DVR system to data-point source must exist and be
            // connected; otherwise nothing is rendered and nothing is recorded.
            if (source != null && source.IsConnected)
            {
                var dvrSystem = source.DVRSystem;
                if (dvrSystem != null && dvrSystem.IsConnected)
                {
                    var dpSource = dvrSystem.DataSource as DataPointSource;
                    if (dpSource != null && dpSource.IsConnected)
                    {
                        OSDCountDisplay[] displayItems = dpSource.GetDataCountOverlaysByCamera(this.Number, source.IPAddress, source.Port);

                        if (displayItems != null)
                        {
                            foreach (OSDCountDisplay osd in displayItems)
                            {
                                // Data channels are looked up by the hash code of the overlay's
                                // device ID; overlays with no matching channel are skipped.
                                var stream = dpSource.DataChannels.FindByNumber(osd.DeviceId.GetHashCode());

                                if (stream != null)
                                {
                                    var p = new RenderParameter(renderDestination);
                                    p.AddParameter("DATA_COUNT", null);
                                    p.AddParameter("DATA_OVERLAYITEM", osd);

                                    if (osd.FilterId != Guid.Empty)
                                    {
                                        var filter = dpSource.Filters.FindByID(osd.FilterId);
                                        if (filter != null)
                                        {
                                            p.AddParameter("DATA_FILTER", filter);
                                        }
                                    }

                                    Integral.Time.ITimeRange timeRange = null;
                                    // With a reset duration, the count covers the current period
                                    // ending at NextReset. For example, a next reset at 12:00 with
                                    // a one-hour duration gives a window starting at 11:00 and
                                    // lasting one hour. Without a reset duration, counting starts
                                    // now in UTC.
                                    if (osd.HasResetDuration)
                                    {
                                        var n = osd.NextReset;
                                        timeRange = new DiscreteStartTimeRange(n.Subtract(osd.ResetDuration), osd.ResetDuration);
                                    }
                                    else
                                    {
                                        timeRange = new FixedStartTimeRange(DateTime.UtcNow);
                                    }

                                    p.AddParameter("DATA_COUNT_TIMERANGE", timeRange);
                                    // Stream and parameter are added together so each parameter
                                    // stays at the same index as its stream.
                                    streams.Add(stream);
                                    parameters.Add(p);
                                }
                            }
                        }
                    }
                }
            }

            if (streams.Count > 0)
            {
                StreamRenderInfoCollection rendered = null;
                try
                {
                    // Only RenderRangeException is handled, and its partial successes are kept.
                    // Any other exception propagates and nothing is recorded for this info.
                    rendered = streams.RenderRange(parameters);
                }
                catch (RenderRangeException rrEx)
                {
                    // If any successfully rendered, we should use those.
                    if (rrEx.Successes.Length > 0)
                    {
                        if (rendered == null)
                        {
                            rendered = new StreamRenderInfoCollection();
                        }

                        rendered.AddRange(rrEx.Successes);
                    }
                }

                // Only a non-empty result is recorded, so an info whose overlays all failed to
                // render can be rendered again later.
                if (rendered != null && rendered.Count > 0)
                {
                    if (this._renderedAssociatedStreams == null)
                    {
                        this._renderedAssociatedStreams = new Dictionary<IStreamRenderInfo, StreamRenderInfoCollection>();
                    }

                    this._renderedAssociatedStreams.Add(info, rendered);
                }
            }
        }

        internal override void UnrenderAssociatedStreams(IStreamRenderInfo info)
        {
            StreamRenderInfoCollection rendered = null;
            // Unrendering an info that was never recorded only runs the Remove. The map is dropped
            // once empty, returning the camera to the same state as one with nothing rendered.
            if (this._renderedAssociatedStreams != null)
            {
                if (this._renderedAssociatedStreams.TryGetValue(info, out rendered))
                {
                    rendered.UnrenderRange(null);
                }

                this._renderedAssociatedStreams.Remove(info);
                if (this._renderedAssociatedStreams.Count == 0)
                {
                    this._renderedAssociatedStreams = null;
                }
            }
        }

        #endregion

        public override Image GetImage(DateTime imageTime)
        {
            // The snapshot size comes from the Width and Height detail properties below, which are
            // 0 until set internally.
            return SnapshotProvider.GetSnapshot(this, new Size(this.Width, this.Height), imageTime);
        }

        #region Properties

        public override CameraSourceType CameraSourceType
        {
            get { return CameraSourceType.DigitalSentry; }
        }

        /// <summary>
        /// Plain auto-properties with internal setters: code outside this assembly can read them
        /// but not change them.
        /// </summary>
        public string CameraName
        {
            get;
            internal set;
        }

        public string CameraType
        {
            get;
            internal set;
        }

        public string Compression
        {
            get;
            internal set;
        }

        public string Description
        {
            get;
            internal set;
        }

        public int FrameRate
        {
            get;
            internal set;
        }

        public bool InCameraMotionEnabled
        {
            get;
            internal set;
        }

        public bool IsPtzCamera
        {
            get;
            internal set;
        }

        public int Height
        {
            get;
            internal set;
        }

        public string IPAddress
        {
            get;
            internal set;
        }

        public string Manufacturer
        {
            get;
            internal set;
        }

        public int Quality
        {
            get;
            internal set;
        }

        /// <summary>
        /// Set independently of the MultiStreamIds the constructor fills in.
        /// </summary>
        public int StreamNumber
        {
            get;
            internal set;
        }

        public int Width
        {
            get;
            internal set;
        }

        #endregion
    }
}
