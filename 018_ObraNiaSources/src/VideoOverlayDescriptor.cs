/*
 * Describes how one overlay item is rendered: whether it is enabled, its position and position
 * format, its font, and a color plus a visibility flag for each layer. The descriptor moves this
 * state between defaults from VideoOverlayDefaults, a live IVideoOverlay and other descriptors.
 * Each public constructor first builds the item's default state and then overwrites it from a copy
 * or from the overlay's getters. The CopyTo methods write the state back out. Equals and
 * GetHashCode cover every field, with the font name compared case-insensitively. For data-contract
 * serialization the colors become hex strings just before writing and are parsed back after
 * reading.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using Integral.Common.Utility;

namespace ObraNia.Sources
{
    /// <summary>
    /// Provides a framework for the persistence of a <see cref="VideoOverlayItems">overlay item</see>'s
    /// rendering format as it is persisted to a serializable data store.
    /// </summary>
    [DataContract(Namespace="http://schemas.vendor.example/2007/07/Persistence")]
    public class VideoOverlayDescriptor : ICloneable, IEquatable<VideoOverlayDescriptor>, IExtensibleDataObject
    {

        // changing these values (and the data members) could have other side-effects; please use
        // caution when making changes.
        [DataMember (Name="Overlay", Order=0)]
        private readonly VideoOverlayItems _item;

        /// <summary>
        /// Maps onto this item's bits in the overlay's EnabledItems when CopyTo writes to an
        /// overlay.
        /// </summary>
        [DataMember(Name = "Enabled", Order = 1)]
        private bool _enabled;

        [DataMember(Name = "Position", Order = 2)]
        private Point _position;

        /// <summary>
        /// Stored, copied and compared next to the position point and passed to the overlay with
        /// it. This class never interprets the value.
        /// </summary>
        [DataMember (Name="Format", Order=3)]
        private int _positionFormat;

        [DataMember(Name = "Size", Order = 4)]
        private int _fontHeight;

        [DataMember(Name = "Font", Order = 5)]
        private string _fontName;

    	/// <summary>
    	/// Has no DataMember, so the serializer never writes it directly. The serialization
    	/// callbacks convert it to and from _layerColorsHtml. Indexed by the integer value of a
    	/// VideoOverlayLayer.
    	/// </summary>
    	private Color[] _layerColors;

        /// <summary>
        /// One flag per layer, indexed the same way as _layerColors.
        /// </summary>
        [DataMember(Name = "LayerVisibility", Order = 7)]
        private bool[] _layerVisibility;

        /// <summary>
        /// Order 6 writes the colors before the visibility flags (Order 7), whatever order the
        /// fields are declared in. This array holds data only between OnSerializing and
        /// OnSerialized, or until OnDeserialized has converted it.
        /// </summary>
        [DataMember(Name="LayerColors", Order=6)]
        private string[] _layerColorsHtml;


        #region --Constructors--

        /// <summary>
        /// Uses the None defaults for font and colors. It never assigns _item, so _item keeps the
        /// enum's zero value, and it does not look up a default position.
        /// </summary>
        internal VideoOverlayDescriptor()
        {
            _enabled = false;
            _position = Point.Empty;
            _positionFormat = 0;
            _fontHeight = VideoOverlayDefaults.FontHeight(VideoOverlayItems.None);
            _fontName = VideoOverlayDefaults.FontName(VideoOverlayItems.None);

            // The arrays are sized by the number of VideoOverlayLayer names, so indexing by
            // (int)layer requires those values to run from 0 upward without gaps.
            int layers = Enum.GetNames(typeof(VideoOverlayLayer)).Length;
            this._layerColors = new Color[layers];

        	this._layerColors[(int) VideoOverlayLayer.Text] = VideoOverlayDefaults.ColorText(VideoOverlayItems.None);
            this._layerColors[(int) VideoOverlayLayer.Shadow] = VideoOverlayDefaults.ColorShadow(VideoOverlayItems.None);
            this._layerColors[(int) VideoOverlayLayer.Background] = VideoOverlayDefaults.ColorBackground(VideoOverlayItems.None);

        	this._layerVisibility = new bool[layers];
            // Background and text layers start visible and the shadow layer starts hidden.
            this._layerVisibility[(int)VideoOverlayLayer.Background] = true;
            this._layerVisibility[(int)VideoOverlayLayer.Text] = true;
            this._layerVisibility[(int)VideoOverlayLayer.Shadow] = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoOverlayDescriptor"/> class.
        /// </summary>
        /// <param name="item">The overlay item for which thie descriptor should be generated.</param>
        public VideoOverlayDescriptor(VideoOverlayItems item)
        {
            // Rejects any value that is not exactly one named member. An OR of two items that has
            // no name of its own therefore throws here.
            if (!Enum.IsDefined(typeof(VideoOverlayItems), item))
                throw new ArgumentException("item must be ONE of the defined overlay items.");
            // None, All and CounterAll pass the IsDefined check above but are refused here as
            // well.
            if (item == VideoOverlayItems.None || item == VideoOverlayItems.All || item == VideoOverlayItems.CounterAll)
                throw new ArgumentException("item cannot be 'None' or 'All' or 'CounterAll'");

            // Set the defaults first to get all the defaults out of the way and then
            // modify against the default state.
            this._enabled = false;
            this._position = Point.Empty;
            this._positionFormat = 0;
            this._fontHeight = VideoOverlayDefaults.FontHeight(item);
            this._fontName = VideoOverlayDefaults.FontName(item);

            int layers = Enum.GetNames(typeof(VideoOverlayLayer)).Length;
            this._layerColors = new Color[layers];

            this._layerColors[(int)VideoOverlayLayer.Text] = VideoOverlayDefaults.ColorText(item);
            this._layerColors[(int)VideoOverlayLayer.Shadow] = VideoOverlayDefaults.ColorShadow(item);
            this._layerColors[(int)VideoOverlayLayer.Background] = VideoOverlayDefaults.ColorBackground(item);

            this._layerVisibility = new bool[layers];
            this._layerVisibility[(int)VideoOverlayLayer.Background] = true;
            this._layerVisibility[(int)VideoOverlayLayer.Text] = true;
            this._layerVisibility[(int)VideoOverlayLayer.Shadow] = false;


            // Set the override values for the individual overlay items.
            this._item = item;
            // The position was set to Point.Empty above and is overwritten with the item's default
            // only after _item has been assigned.
            this._position = VideoOverlayDefaults.Position(item);

            // Only these four items start enabled; every other item keeps _enabled false.
            switch (this._item)
            {
                case VideoOverlayItems.CameraName:
                case VideoOverlayItems.FrameTimeLocal:
                case VideoOverlayItems.FrameDateLocal:
                case VideoOverlayItems.ImageFlags:
                    this.Enabled = true;
                    break;
            }

            // Prepare the colors/fonts of each layer
            _layerColors[(int)VideoOverlayLayer.Text] = VideoOverlayDefaults.ColorText(item);
            _layerColors[(int)VideoOverlayLayer.Background] = VideoOverlayDefaults.ColorBackground(item);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoOverlayDescriptor"/> class.
        /// </summary>
        /// <param name="item">The overlay item for which thie descriptor should be generated.</param>
        /// <param name="copy">The overlay item which contains the data to be used for this item.</param>
        public VideoOverlayDescriptor(VideoOverlayItems item, VideoOverlayDescriptor copy)
            : this(item)
        {
            // A null copy leaves the item defaults from this(item) in place. Otherwise every
            // setting except the item itself is taken from copy, so one descriptor's look can be
            // moved onto another item. VideoOSDSettings does this when it spreads a descriptor
            // over several items.
            if (copy != null)
            {
                // Colors and visibility are written into this descriptor's own arrays, which
                // this(item) has just created, so nothing is shared with copy.
                copy.CopyTo(this);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoOverlayDescriptor"/> class.
        /// </summary>
        /// <param name="item">The overlay item for which thie descriptor should be generated.</param>
        /// <param name="overlay">The overlay item which contains the data to be used for this item.</param>
        public VideoOverlayDescriptor(VideoOverlayItems item, IVideoOverlay overlay)
            : this(item)
        {
            // Each overlay query runs in its own try block, so a failing getter does not stop the
            // ones after it. The messages are collected here and traced once at the end.
            System.Text.StringBuilder nonFatalExceptions = new System.Text.StringBuilder();

            // A null overlay gives the same result as this(item) alone.
            if (overlay == null)
                return;

            try
            {
                // The out arguments write straight into the fields, so a getter that throws before
                // writing leaves the defaults from this(item) in place.
                overlay.GetOverlayPosition(Item, out _position, out _positionFormat);
            }
            catch (Exception ex)
            {
                nonFatalExceptions.AppendLine(ex.Message);
            }

            try
            {
                // The out arguments bind directly to the array elements, so the overlay fills in
                // the text layer's visibility and color in place.
                overlay.GetOverlayColor(Item, VideoOverlayLayer.Text, out _layerVisibility[(int)VideoOverlayLayer.Text], out _layerColors[(int)VideoOverlayLayer.Text]);
            }
            catch (Exception ex)
            {
                nonFatalExceptions.AppendLine(ex.Message);
            }
            try
            {
                overlay.GetOverlayColor(Item, VideoOverlayLayer.Shadow, out _layerVisibility[(int)VideoOverlayLayer.Shadow], out _layerColors[(int)VideoOverlayLayer.Shadow]);
            }
            catch (Exception ex)
            {
                nonFatalExceptions.AppendLine(ex.Message);
            }
            try
            {
                overlay.GetOverlayColor(Item, VideoOverlayLayer.Background, out _layerVisibility[(int)VideoOverlayLayer.Background], out _layerColors[(int)VideoOverlayLayer.Background]);
            }
            catch (Exception ex)
            {
                nonFatalExceptions.AppendLine(ex.Message);
            }
            try
            {
                overlay.GetOverlayFont(Item, out _fontHeight, out _fontName);
            }
            catch (Exception ex)
            {
                nonFatalExceptions.AppendLine(ex.Message);
            }
            try
            {
                // The item counts as enabled when any of its bits is set in the overlay's
                // EnabledItems. For example, an item value of 4 against enabled items 6 gives 4 &
                // 6 = 4, which is greater than 0, so the item is enabled.
                _enabled = ((int)item & (int)overlay.EnabledItems) > 0;
            }
            catch (Exception ex)
            {
                nonFatalExceptions.AppendLine(ex.Message);
            }



            // Failures are only traced and never rethrown, so once this(item) has accepted the
            // item the constructor always returns a descriptor.
            if (nonFatalExceptions.Length > 0)
            {
                System.Diagnostics.Trace.Write(nonFatalExceptions.ToString());
            }
        }

        #endregion


        #region --Properties--

        /// <summary>
        /// A value indicating whether the descriptor represents the system-wide default for
        /// the particular overlay item.
        /// </summary>
        public bool IsDefault
        {
            get
            {
                // The decision is left to VideoOverlayDefaults. VideoOSDSettings relies on it to
                // leave default descriptors out of its serialized list.
                return VideoOverlayDefaults.IsDefault(this);
            }
        }

        /// <summary>
        /// The <see cref="VideoOverlayItems"/> this descriptor belongs to.
        /// </summary>
        public VideoOverlayItems Item
        {
            get { return _item; }
        }

        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
            }
        }

        public int FontHeight
        {
            get
            {
                return _fontHeight;
            }
            set
            {
                _fontHeight = value;
            }
        }

        public string FontName
        {
            get
            {
                return _fontName;
            }
            set
            {
                _fontName = value;
            }
        }

        public Point Position
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
            }
        }

        public int PositionFormat
        {
            get { return _positionFormat; }
            set { _positionFormat = value; }
        }

        /// <summary>
        /// Returns the live array, not a copy. Callers such as VideoOSDSettings.SetOverlayColor
        /// change this descriptor's colors by writing into it.
        /// </summary>
        public Color[] Colors
        {
            get
            {
                return _layerColors;
            }
        }

        /// <summary>
        /// Also the live array, so writing an element changes the layer's visibility directly.
        /// </summary>
        public bool[] Visible
        {
            get
            {
                return _layerVisibility;
            }
        }

        #endregion



        /// <summary>
        /// Copies the current descriptor onto the overlay.
        /// </summary>
        /// <param name="overlay">The destination overlay.</param>
        public void CopyTo(IVideoOverlay overlay)
        {
            if (overlay != null)
            {
                try
                {
                    // All calls share one try block. If an earlier call throws, the later ones,
                    // including the enabled-flag update, are skipped and only the message is
                    // traced.
                    overlay.SetOverlayFont(this.Item, this.FontHeight, this.FontName);
                    overlay.SetOverlayPosition(this.Item, this.Position, this.PositionFormat);
                    overlay.SetOverlayColor(this.Item, VideoOverlayLayer.Text, this.Visible[(int)VideoOverlayLayer.Text], this.Colors[(int)VideoOverlayLayer.Text]);
                    overlay.SetOverlayColor(this.Item, VideoOverlayLayer.Background, this.Visible[(int)VideoOverlayLayer.Background], this.Colors[(int)VideoOverlayLayer.Background]);
                    overlay.SetOverlayColor(this.Item, VideoOverlayLayer.Shadow, this.Visible[(int)VideoOverlayLayer.Shadow], this.Colors[(int)VideoOverlayLayer.Shadow]);

                    // Starts from the overlay's current enabled set and changes only this item's
                    // bits, so other items keep their flags. With enabled 0110 and Item 0010 in
                    // binary, disabling gives 0100 and enabling leaves 0110.
                    VideoOverlayItems enabled = overlay.EnabledItems;
                    if (this.Enabled)
                    {
                        enabled |= this.Item;
                    }
                    else
                    {
                        enabled &= ~this.Item;
                    }
                    overlay.EnabledItems = enabled;
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// Copies the current descriptor onto the destination.
        /// </summary>
        /// <param name="destination">The target descriptor.</param>
        public void CopyTo(VideoOverlayDescriptor destination)
        {
            if (destination != null)
            {

                // Item is readonly and is not copied, so destination keeps its own item.
                destination.Enabled = this.Enabled;
                destination.FontHeight = this.FontHeight;
                destination.FontName = this.FontName;
                destination.PositionFormat = this.PositionFormat;
                destination.Position = this.Position;
                // Array.CopyTo fills destination's existing arrays from index 0, so destination
                // keeps its own array instances. It throws if destination's array is shorter than
                // this one.
                this.Colors.CopyTo(destination.Colors, 0);
                this.Visible.CopyTo(destination.Visible, 0);
            }

        }

        #region IEquatable<VideoOverlayDescriptor> Members

        /// <summary>
        /// Indicates whether the current descriptor is semantically equal to a target descriptor.
        /// </summary>
        /// <param name="other">An overlay descriptor to compare with this object.</param>
        /// <returns>true if the current object is semantically equal to the <paramref name="other"/> parameter;
        /// otherwise, false.</returns>
        public bool Equals(VideoOverlayDescriptor other)
        {
            // Both objects must have exactly the same runtime type, so a derived descriptor never
            // equals a base one even when their fields match.
            if (other == null || this.GetType() != other.GetType())
                return false;


            if (this.Item != other.Item)
                return false;
            if (this.Enabled != other.Enabled)
                return false;
            // With ignoreCase true, "abc" and "ABC" count as the same font. GetHashCode lowercases
            // the name to stay consistent with this comparison.
            if (string.Compare(this.FontName, other.FontName, true) != 0)
                return false;
            if (this.FontHeight != other.FontHeight)
                return false;
            // object.Equals boxes both Point values and compares their X and Y.
            if (!object.Equals(this.Position, other.Position))
                return false;
            if (this.PositionFormat != other.PositionFormat)
                return false;



            // Lengths are checked first so the loop below never indexes past the end of other's
            // array.
            if (this.Colors.Length != other.Colors.Length)
                return false;

            for (int i = 0; i < this.Colors.Length; i++)
            {
                if (!object.Equals(this.Colors[i], other.Colors[i]))
                    return false;
            }

            if (this.Visible.Length != other.Visible.Length)
                return false;

            for (int i = 0; i < this.Visible.Length; i++)
            {
                if (this.Visible[i] != other.Visible[i])
                    return false;
            }

            return true;
        }
        #endregion

        #region --IEquatable<VideoOverlayDescriptor> Members--

        /// <summary>
        /// Anything that is not a VideoOverlayDescriptor becomes null through the as cast and so
        /// compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as VideoOverlayDescriptor);
        }

        #endregion

        #region --IGetHashCode<VideoOverlayDescriptor> Members--

        public override int GetHashCode()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append((int)this.Item);
            sb.Append(this.Enabled);
            // A null or empty font name adds nothing to the string.
            if (!string.IsNullOrEmpty(this.FontName))
            {
                sb.Append(this.FontName.ToLowerInvariant());
            }

            sb.Append(this.FontHeight);
            sb.Append(this.Position.ToString());
            sb.Append(this.PositionFormat);

            foreach (Color c in this.Colors)
            {
                // Each color adds its alpha, red, green and blue bytes joined by colons; opaque
                // white, for example, adds 255:255:255:255.
                sb.AppendFormat("{0}:{1}:{2}:{3}", c.A, c.R, c.G, c.B);
            }

            foreach (bool v in this.Visible)
            {
                sb.Append(v);
            }

            // Equal descriptors build identical strings, so equal objects always get equal hash
            // codes.
            return sb.ToString().GetHashCode();
        }

        #endregion


        /// <summary>
        /// Clones the instance.
        /// </summary>
        /// <returns></returns>
        public VideoOverlayDescriptor Clone()
        {
            // Goes through the item constructor and then copies every setting, so the clone gets
            // new color and visibility arrays instead of sharing this one's.
            return new VideoOverlayDescriptor(this.Item, this);
        }

        #region --ICloneable Members--

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #endregion

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // Example: an enabled CameraName descriptor at (10, 20) with font name F gives
            // "CameraName:[True](10, 20) F".
            return string.Format("{0}:[{1}]({2}, {3}) {4}", 
                Enum.GetName(typeof(VideoOverlayItems), Item),
                Enabled, 
                Position.X, 
                Position.Y,
                FontName
                );

        }

        #region --OnSerializing/DataContractAttribute--

        [OnSerializing]
        void OnSerializing(StreamingContext context)
        {
            // Runs just before writing. The colors have no data member of their own, so they are
            // turned into strings that do.
            this._layerColorsHtml = new string[_layerColors.Length];
            for (int c = 0; c < _layerColors.Length; c++)
            {
                // X8 pads the ARGB integer to eight hex digits, so alpha is kept. Opaque red,
                // whose ToArgb value is 0xFFFF0000, becomes "#FFFF0000".
                _layerColorsHtml[c] = string.Format("#{0:X8}", _layerColors[c].ToArgb());
            }
        }

        [OnSerialized]
        void OnSerialized(StreamingContext context)
        {
            // Clears the strings once writing is done; only _layerColors holds the colors between
            // serializations.
            _layerColorsHtml = null;
        }


        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Data without LayerColors gets an array of Color.Empty values, not the item's default
            // colors.
            if (_layerColorsHtml == null)
            {
                int layers = Enum.GetNames(typeof(VideoOverlayLayer)).Length;
                _layerColors = new Color[layers];
            }
            else
            {
                // The array takes its length from the stored strings, so it can differ from the
                // layer count and from the length of _layerVisibility.
                _layerColors = new Color[_layerColorsHtml.Length];
                for (int c = 0; c < _layerColors.Length; c++)
                {
                    // Reads back the hex strings written by OnSerializing.
                    _layerColors[c] = ColorTranslator.FromHtml(_layerColorsHtml[c]);
                }
            }
            _layerColorsHtml = null;
        }
        #endregion

        #region --IExtensibleDataObject Members--
        /// <summary>
        /// Keeps data members this contract does not recognize while reading, so the serializer can
        /// write them out again.
        /// </summary>
        private ExtensionDataObject _extensionData;

        /// <summary>
        /// Stores unrecognized data as it is being deserialized and stores it back during serialization.
        /// </summary>
        ExtensionDataObject IExtensibleDataObject.ExtensionData
        {
            get
            {
                return _extensionData;
            }
            set
            {
                _extensionData = value;
            }
        }

        #endregion
    }

}
