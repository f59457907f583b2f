/*
 * A serializable record of one tab's layout: the render group and tour it shows, whether it was
 * docked, its floating bounds (Width, Height, Top, Left) and its full-screen state. Each public
 * property is a plain get/set over a private field. Only the fields carry DataMember, so the data
 * contract serializer reads and writes the fields directly, in Order 0 to 7, without going through
 * the properties.
 */
using System.Runtime.Serialization;
using ObraNia.Sources;

namespace Integral.Common.Persistence
{
    /// <summary>
    /// Tab item wrapper and state
    /// </summary>
    [DataContract(Name = "TabItem", Namespace = "http://schemas.vendor.example/2007/07/Persistence", IsReference = false)]
    public sealed class CPTabItem
    {
        #region Public Properties
        #region RenderGroup
        /// <summary>
        /// Gets the RenderGroup
        /// </summary>
        public RenderGroup RenderGroup
        {
            get { return _renderGroup; }
            set { _renderGroup = value; }
        }

        /// <summary>
        /// IsRequired=false lets a document with no RenderGroup element load, leaving the field
        /// null. EmitDefaultValue=false leaves a null group out on write instead of writing an
        /// empty element.
        /// </summary>
        [DataMember(Name = "RenderGroup", Order = 0, IsRequired = false, EmitDefaultValue = false)]
        private RenderGroup _renderGroup;
        #endregion
        #region TourName
        /// <summary>
        /// Gets the TourName
        /// </summary>
        public string TourName
        {
            get { return _tourName; }
            set { _tourName = value; }
        }

        [DataMember(Name = "TourName", Order = 1, IsRequired = false, EmitDefaultValue = false)]
        private string _tourName;
        #endregion
        #region WasDocked
        /// <summary>
        /// Gets or sets the WasDocked
        /// </summary>
        public bool WasDocked
        {
            get { return _wasDocked; }
            set { _wasDocked = value; }
        }

        /// <summary>
        /// A new instance starts with this set to true. A false value is not written, and the data
        /// contract serializer does not run field initializers when it reads, so a missing
        /// WasDocked element comes back as false, matching what was saved.
        /// </summary>
        [DataMember(Name = "WasDocked", Order = 2, IsRequired = false, EmitDefaultValue = false)]
        private bool _wasDocked = true;
        #endregion
        #region Width
        /// <summary>
        /// Gets the Width
        /// </summary>
        public double Width
        {
            get { return _width; }
            set { _width = value; }
        }

        /// <summary>
        /// Width, Height, Top and Left follow the same rule: exactly 0.0 is skipped on write and
        /// reads back as 0.0, so a tab at Left = 0 round-trips without the element appearing.
        /// </summary>
        [DataMember(Name = "Width", Order = 3, IsRequired = false, EmitDefaultValue = false)]
        private double _width;
        #endregion
        #region Height
        /// <summary>
        /// Gets the Height
        /// </summary>
        public double Height
        {
            get { return _height; }
            set { _height = value; }
        }

        [DataMember(Name = "Height", Order = 4, IsRequired = false, EmitDefaultValue = false)]
        private double _height;
        #endregion
        #region Top
        /// <summary>
        /// Gets the Top
        /// </summary>
        public double Top
        {
            get { return _top; }
            set { _top = value; }
        }

        [DataMember(Name = "Top", Order = 5, IsRequired = false, EmitDefaultValue = false)]
        private double _top;
        #endregion
        #region Left
        /// <summary>
        /// Gets the Left
        /// </summary>
        public double Left
        {
            get { return _left; }
            set { _left = value; }
        }

        [DataMember(Name = "Left", Order = 6, IsRequired = false, EmitDefaultValue = false)]
        private double _left;
        #endregion
        #region IsFullScreen
        /// <summary>
        /// Gets the IsFullScreen
        /// </summary>
        public bool IsFullScreen
        {
            get { return _isFullScreen; }
            set { _isFullScreen = value; }
        }

        [DataMember(Name = "IsFullScreen", Order = 7, IsRequired = false, EmitDefaultValue = false)]
        private bool _isFullScreen;
        #endregion
        #endregion Public Properties
    }
}
