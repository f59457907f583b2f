using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Drawing;

namespace ObraNia.Sources
{
    /// <summary>
    /// Provides a framework for the persistence of a <see cref="VideoOverlayItems">overlay item</see>'s
    /// rendering format as it is persisted to a serializable data store.
    /// </summary>
    [DataContract(Name = "VideoOverlaySettings", Namespace = "http://schemas.vendor.example/2007/07/Persistence")]
    public class VideoOSDSettings : IEnumerable<VideoOverlayDescriptor>, IExtensibleDataObject
    {
        /// <summary>
        /// Keys are the browsable items present when the instance was built. The indexer setter can
        /// still add non-browsable single-bit items.
        /// </summary>
        private IDictionary<VideoOverlayItems, VideoOverlayDescriptor> _settings;

        /// <summary>
        /// This field is filled only for the duration of a serialization pass, holding just the
        /// descriptors that differ from the defaults.
        /// </summary>
        [DataMember(Name = "Items", IsRequired = false, EmitDefaultValue = false)]
        private List<VideoOverlayDescriptor> _items;

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoOSDSettings"/> class.
        /// </summary>
        public VideoOSDSettings()
        {
            // Every browsable item starts with a default descriptor, so the getter finds an entry
            // for each of them.
            _settings = new Dictionary<VideoOverlayItems, VideoOverlayDescriptor>(VideoOverlay.BrowsableItems.Count);
            foreach (VideoOverlayItems item in VideoOverlay.BrowsableItems.Keys)
            {
                _settings.Add(item, new VideoOverlayDescriptor(item));
            }
        }

        #region --Properties--

        /// <summary>
        /// Gets the <see cref="ObraNia.Sources.VideoOverlayDescriptor"/> with the specified item.
        /// </summary>
        /// <param name="item">The overlay item for which to find a rendering descriptor.</param>
        public VideoOverlayDescriptor this[VideoOverlayItems item]
        {
            // Returns null for combined flag values and for items that are not browsable, because
            // only the keys added at construction exist.
            get
            {
                if(_settings.ContainsKey(item))
                {
                    return _settings[item];
                }
                return null;
            }
            set
            {
                // Evaluate the request for faults
                if (item == VideoOverlayItems.None)
                    return;

                // Apply the descriptor to every overlay item that contains the requested item
                foreach (VideoOverlayItems i in Enum.GetValues(typeof(VideoOverlayItems)))
                {
                    // Validate the individual item for usage
                    if (i == VideoOverlayItems.None || i == VideoOverlayItems.All || i == VideoOverlayItems.CounterAll
                        || i == VideoOverlayItems.DateTime || i == VideoOverlayItems.ClientDateTime || i == VideoOverlayItems.BothDateTime || i == VideoOverlayItems.BothAnalogs)
                        continue;

                    // Skip target items that do not contain the requested item.
                    if ((i & item) != item) continue; 
                    // A descriptor whose Item already equals the target is stored by reference, so
                    // later edits to it affect these settings. Any other descriptor is copied into
                    // a new one for that item.
                    if (value != null)
                    {
                        // Avoid generating a copy of the descriptor
                        // if it already belongs to the target item.
                        if(value.Item == i)
                        {
                            _settings[i] = value;
                        }
                        else
                        {
                            _settings[i] = new VideoOverlayDescriptor(i, value);
                        }
                    }
                    else
                    {
                        // A null value resets every matched item to its defaults.
                        _settings[i] = new VideoOverlayDescriptor(i);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the overlay item that are default-enabled.
        /// </summary>
        /// <value>The enabled item.</value>
        /// <remarks>If the specified item does not match an <see cref="VideoOverlayItems"/> enumeration
        /// then the corresponding item is not modified.</remarks>
        public VideoOverlayItems EnabledItems
        {
            // ORs together the flags of all enabled descriptors. If none are enabled, the result
            // is None.
            get
            {
                VideoOverlayItems enabled = VideoOverlayItems.None;

                foreach (VideoOverlayDescriptor descriptor in _settings.Values)
                {
                    if (descriptor.Enabled) enabled |= descriptor.Item;
                }

                return enabled;
            }
            set
            {
                foreach (VideoOverlayDescriptor descriptor in _settings.Values)
                {
                    // An item counts as enabled when it shares any bit with the value. The setter
                    // always writes every descriptor, so items that are not in the value get
                    // disabled.
                    if (((int)descriptor.Item & (int)value) > 0)
                        descriptor.Enabled = true;
                    else
                        descriptor.Enabled = false;
                }
            }
        }

        #endregion

        #region --Methods--

        /// <summary>
        /// Sets the color of the overlay item.
        /// </summary>
        /// <param name="item">The overlay items.</param>
        /// <param name="layer">The overlay item layer.</param>
        /// <param name="visible">A value indicating the visiblity of the item's overlay layer.</param>
        /// <param name="color">The overlay item color.</param>
        public void SetOverlayColor(VideoOverlayItems item, VideoOverlayLayer layer, bool visible, Color color)
        {
            // Only descriptors whose flag lies fully inside the item mask are updated. Passing a
            // combined mask sets the colour on every item it contains.
            foreach (VideoOverlayDescriptor descriptor in _settings.Values)
            {
                if ((descriptor.Item & item) == descriptor.Item)
                {
                    descriptor.Colors[(int)layer] = color;
                    descriptor.Visible[(int)layer] = visible;
                }
            }
        }

        /// <summary>
        /// Sets the font details for a video overlay item.
        /// </summary>
        /// <param name="item">The overlay items.</param>
        /// <param name="height">The overlay item's font height.</param>
        /// <param name="fontName">Name of the overlay item's font.</param>
        public void SetOverlayFont(VideoOverlayItems item, int height, string fontName)
        {
            foreach (VideoOverlayDescriptor descriptor in _settings.Values)
            {
                if ((descriptor.Item & item) == descriptor.Item)
                {
                    descriptor.FontHeight = height;
                    descriptor.FontName = fontName;
                }
            }
        }

        /// <summary>
        /// Sets the overlay item position.
        /// </summary>
        /// <param name="item">The overlay items.</param>
        /// <param name="position">The overlay item's origin position.</param>
        /// <param name="format">The overlay item's origin formatter.</param>
        public void SetOverlayPosition(VideoOverlayItems item, Point position, int format)
        {
            foreach (VideoOverlayDescriptor descriptor in _settings.Values)
            {
                if ((descriptor.Item & item) == descriptor.Item)
                {
                    descriptor.Position = position;
                    descriptor.PositionFormat = format;
                }
            }
        }

        /// <summary>
        /// Gets the color of the overlay item.
        /// </summary>
        /// <param name="item">The overlay item.</param>
        /// <param name="layer">The overlay item layer.</param>
        /// <param name="visible">A value indicating the visiblity of the item's overlay layer.</param>
        /// <param name="color">The overlay item color.</param>
        public void GetOverlayColor(VideoOverlayItems item, VideoOverlayLayer layer, out bool visible, out Color color)
        {
            // An unknown or combined item falls back to a fresh CameraName default, so the out
            // values are always assigned and no exception is thrown.
            VideoOverlayDescriptor descriptor = this[item];
            if(descriptor == null)
            {
                descriptor = new VideoOverlayDescriptor(VideoOverlayItems.CameraName);
            }

            visible = descriptor.Visible[(int)layer];
            color = descriptor.Colors[(int)layer];
        }

        /// <summary>
        /// Gets the font details for a video overlay item.
        /// </summary>
        /// <param name="item">The overlay item.</param>
        /// <param name="height">The overlay item's font height.</param>
        /// <param name="fontName">Name of the overlay item's font.</param>
        public void GetOverlayFont(VideoOverlayItems item, out int height, out string fontName)
        {
            VideoOverlayDescriptor descriptor = this[item];
            if (descriptor == null)
            {
                descriptor = new VideoOverlayDescriptor(VideoOverlayItems.CameraName);
            }

            height = descriptor.FontHeight;
            fontName = descriptor.FontName;
        }

        /// <summary>
        /// Gets the overlay item position.
        /// </summary>
        /// <param name="item">The overlay item.</param>
        /// <param name="position">The overlay item's origin position.</param>
        /// <param name="format">The overlay item's origin formatter.</param>
        public void GetOverlayPosition(VideoOverlayItems item, out Point position, out int format)
        {
            VideoOverlayDescriptor descriptor = this[item];
            if (descriptor == null)
            {
                descriptor = new VideoOverlayDescriptor(VideoOverlayItems.CameraName);
            }

            position = descriptor.Position;
            format = descriptor.PositionFormat;
        }

        /// <summary>
        /// Copies the current OSD settings to the overlay.
        /// </summary>
        /// <param name="overlay">The destination overlay.</param>
        public void CopyTo(IVideoOverlay overlay)
        {
            if(overlay != null)
            {
                // Each descriptor pushes its own font, position, colours and enabled bit onto the
                // overlay.
                foreach(VideoOverlayDescriptor descriptor in this)
                {
                    descriptor.CopyTo(overlay);
                }
            }
        }

        /// <summary>
        /// Copies the current settings to the destination.
        /// </summary>
        /// <param name="destination">The destination settings.</param>
        public void CopyTo(VideoOSDSettings destination)
        {
            if(destination != null)
            {
                // Iterates over the destination's keys. If the destination has an item this
                // instance lacks, for example after the browsable set changed, the indexer returns
                // null and that item is left as it is.
                foreach(VideoOverlayDescriptor target in destination)
                {
                    VideoOverlayDescriptor source = this[target.Item];
                    if (source != null)
                        source.CopyTo(target);
                }
            }
        }

        #endregion

        #region IEnumerable<VideoOverlayDescriptor> Members


        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// An <see cref="IEnumerator{T}"/>containing the configured overlay item descriptors.
        /// </returns>
        public IEnumerator<VideoOverlayDescriptor> GetEnumerator()
        {
            // The enumeration order follows the dictionary and is not guaranteed to match the enum
            // order.
            return _settings.Values.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region --OnSerializing/DataContractAttribute--

        /// <summary>
        /// Only non-default descriptors are written. The defaults are rebuilt when the data is read
        /// back, which keeps the stored data small.
        /// </summary>
        [OnSerializing]
        void OnSerializing(StreamingContext context)
        {
            _items = new List<VideoOverlayDescriptor>();

            foreach (KeyValuePair<VideoOverlayItems, VideoOverlayDescriptor> kvp in _settings)
            {
                if (!kvp.Value.IsDefault)
                    _items.Add(kvp.Value);
            }
        }

        [OnSerialized]
        void OnSerialized(StreamingContext context)
        {
            // Dropping the list afterwards keeps a second copy from staying alive alongside the
            // dictionary.
            _items = null;
        }

        /// <summary>
        /// The data contract serializer does not run the constructor, so the dictionary must be
        /// rebuilt here before the stored overrides are applied.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            _settings = new Dictionary<VideoOverlayItems, VideoOverlayDescriptor>(VideoOverlay.BrowsableItems.Count);
            foreach (VideoOverlayItems item in VideoOverlay.BrowsableItems.Keys)
            {
                _settings.Add(item, new VideoOverlayDescriptor(item));
            }

            if(_items != null)
            {
                foreach (VideoOverlayDescriptor descriptor in _items)
                {
                    // A stored item that is no longer browsable is dropped rather than added back.
                    if (_settings.ContainsKey(descriptor.Item))
                    {
                        _settings[descriptor.Item] = descriptor;
                    }
                }

                _items = null;
            }
        }

        #endregion

        #region IExtensibleDataObject Members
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



    ///<summary>
    /// Maps <see cref="IStream">streams</see> to the <see cref="VideoOSDSettings"/> they use.
    /// </summary>
    [KnownType(typeof(VideoOSDSettingsMapItem))]
    [CollectionDataContract(Name="MappedVideoOverlaySettings", Namespace="http://schemas.vendor.example/2007/07/Persistence", ItemName="MappedVideoOverlaySetting")]
    public class VideoOSDSettingsMap : System.Collections.IEnumerable, IExtensibleDataObject
    {
        /// <summary>
        /// This is created lazily through Items, because deserialization skips the constructor.
        /// </summary>
        private List<VideoOSDSettingsMapItem> _items;

        #region --Constructors/Initializers--

		/// <summary>
		/// Initializes a new instance of the <see cref="VideoOSDSettingsMap"/> class.
		/// </summary>
		public VideoOSDSettingsMap()
		{}

        #endregion


        #region --Methods--

        /// <summary>
        /// Adds an entry to the map.
        /// </summary>
        /// <param name="stream">The <see cref="IStream"/> with which the settings are associated.</param>
        /// <param name="settings">The <see cref="VideoOSDSettings"/> the stream uses.</param>
        public void Add(IStream stream, VideoOSDSettings settings)
        {
            // An existing stream has its settings replaced, so each stream appears at most once
            // when added through this method.
            if (this.ContainsKey(stream))
            {
                this[stream] = settings;
            }
            else
            {
                this.Items.Add(new VideoOSDSettingsMapItem(stream, settings));
            }
        }

        /// <summary>
        /// Removes an entry from the map.
        /// </summary>
        /// <param name="stream">The <see cref="IStream"/> to remove.</param>
        public void Remove(IStream stream)
        {
            // Matching uses StreamReference equality, not reference identity, and removes every
            // entry for the stream.
            this.Items.RemoveAll(delegate(VideoOSDSettingsMapItem item) 
            { 
                return item.Equals(stream); 
            });            
        }

        /// <summary>
        /// Removes all of the items from the collection.
        /// </summary>
        public void Clear()
        {
            this.Items.Clear();
        }

        /// <summary>
        /// Indicates whether the critera is present within the dictionary keys.
        /// </summary>
        /// <param name="stream"></param>
        /// <returns>boolean TRUE if found</returns>
        public bool ContainsKey(IStream stream)
        {
            return this.Items.Exists(delegate(VideoOSDSettingsMapItem item) { return item.Equals(stream); });
        }

        /// <summary>
        /// Indicates whether the critera is present within the dictionary values.
        /// </summary>
        /// <param name="value"></param>
        /// <returns>boolean TRUE if found</returns>
        public bool ContainsValue(VideoOSDSettings value)
        {
            return this.Items.Exists(delegate(VideoOSDSettingsMapItem item) 
            { 
                // This is a reference comparison because VideoOSDSettings does not override
                // Equals.
                return object.Equals(item.Settings, value);
            });
        }

        /// <summary>
        /// Attempts to retrieve the settings associated with the specified
        /// <see cref="IStream"/>.
        /// </summary>
        /// <param name="key">The <see cref="IStream"/>.</param>
        /// <param name="value">The associated value.</param>
        /// <returns>Boolean value indicating whether ther matching <see paramref="key"/> was found.</returns>
        public bool TryGetValue(IStream key, out VideoOSDSettings value)
        {
            VideoOSDSettingsMapItem match = this.Items.Find(delegate(VideoOSDSettingsMapItem i) { return i.Equals(key); });
            if (match != null)
            {
                value = match.Settings;
                return true;
            }
            value = null;
            return false;
        }

        /// <summary>
        /// Returns a <see cref="ICollection{T}"/> of all <see cref="IStream">stream</see> reference
        /// that are mapped to settings.
        /// </summary>
        public System.Collections.Generic.ICollection<IStream> Keys
        {
            get 
            { 
                List<IStream> mapping = new List<IStream>();

                foreach (VideoOSDSettingsMapItem descriptor in Items)
                {
                    IStream target = descriptor.Stream;
                    // Entries whose reference no longer resolves to an actual stream are left out,
                    // so Count can be smaller than the number of entries.
                    if (target != null) 
                        mapping.Add(target);
                }

                return mapping;
            }
        }

        /// <summary>
        /// Returns a <see cref="ICollection{T}"/> of all <see cref="VideoOSDSettings">settings</see>
        /// that are mapped to a stream.
        /// </summary>
        public ICollection<VideoOSDSettings> Values
        {
            get 
            {
                List<VideoOSDSettings> mapping = new List<VideoOSDSettings>();

                foreach (VideoOSDSettingsMapItem descriptor in Items)
                {
                    VideoOSDSettings value = descriptor.Settings;
                    if (value != null)
                        mapping.Add(value);
                }

                return mapping;
            }
        }

        #endregion

        #region --Properties--

        /// <summary>
        /// Setting a value to null removes the entry. Setting a value for a stream that is not
        /// mapped does nothing; use Add to create the entry.
        /// </summary>
        public VideoOSDSettings this[IStream stream]
        {
            get
            {
                VideoOSDSettingsMapItem match = this.Items.Find(delegate(VideoOSDSettingsMapItem i) { return i.Equals(stream); });
                if (match != null)
                    return match.Settings;

                return null;
            }
            set
            {
                if(value == null)
                {
                    this.Remove(stream);
                    return;
                }

                Predicate<VideoOSDSettingsMapItem> finder = delegate(VideoOSDSettingsMapItem i) { return i.Equals(stream); };


                VideoOSDSettingsMapItem match = this.Items.Find(finder);
                if(match != null)
                {
                    match.Settings = value;
                }
            }
        }


        /// <summary>
        /// Returns an enumerator object over the collection of mapped settings.
        /// </summary>
        /// <returns>An <see cref="System.Collections.IEnumerator"/> object.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        #endregion

        #region --Protected Methods--

        private List<VideoOSDSettingsMapItem> Items
        {
            get
            {
                if (_items == null)
                {
                    _items = new List<VideoOSDSettingsMapItem>();
                }
                return _items;
            }
        }
        #endregion

        #region IExtensibleDataObject Members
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

        /// <summary>
        /// The serializer calls this Add for collection contracts during deserialization. It
        /// accepts only exact VideoOSDSettingsMapItem instances.
        /// </summary>
        private void Add(object item)
        {
            if(item == null)
                throw new ArgumentNullException("item");

            if (item.GetType() != typeof(VideoOSDSettingsMapItem))
                throw new ArgumentException("typeof(item) != typeof(VideoOSDSettingsMapItem)");

            Items.Add(item as VideoOSDSettingsMapItem);
        }
    }



    /// <summary>
    /// Provides an association between a <see cref="VideoOSDSettings"/> model and a <see cref="IStream">stream</see>.
    /// </summary>
    /// <remarks>This object is for internal use only by the run-time serializer, it should not be used
    /// from client code expecting to have an opaque view of the associations between streams/settings.</remarks>
    [DataContract(Name = "MappedVideoOverlaySetting", Namespace = "http://schemas.vendor.example/2007/07/Persistence")]
    class VideoOSDSettingsMapItem : IExtensibleDataObject, IEquatable<IStream>
    {
        /// <summary>
        /// Both members are required, so deserialization fails if either is missing.
        /// </summary>
        [DataMember(Name="Stream", IsRequired=true, Order=0)]
        private ObraNia.Sources.Persistence.StreamReference _stream;

        [DataMember(Name="VideoOverlaySetting", IsRequired=true, Order=1)]
        private VideoOSDSettings _settings;

        public VideoOSDSettingsMapItem() { }

        public VideoOSDSettingsMapItem(IStream stream, VideoOSDSettings settings)
        {
            _stream = new ObraNia.Sources.Persistence.StreamReference(stream);
            _settings = settings;
        }

        #region --IExtensibleDataObject Members--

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

        #region --IEquatable<IStream> Members--

        /// <summary>
        /// Wraps the stream in a new StreamReference and relies on StreamReference equality to
        /// match.
        /// </summary>
        public bool Equals(IStream other)
        {
            return object.Equals(_stream, new ObraNia.Sources.Persistence.StreamReference(other));
        }

        #endregion

        #region --Properties--

        public IStream Stream
        {
            get
            {
                if (_stream != null)
                    return _stream.Actual;
                return null;
            }
        }

        internal ObraNia.Sources.Persistence.StreamReference StreamReference
        {
            get { return _stream; }
            set { _stream = value; }
        }


        public VideoOSDSettings Settings
        {
            get { return _settings; }
            set { _settings = value; }
        }

        #endregion
    }




	/// <summary>
	/// Returns information about <see cref="VideoOverlayItems"/>.
	/// </summary>
	public static class VideoOverlay
	{
		/// <summary>
		/// Built on first access and cached afterwards. Browsable changes only take effect after
		/// ReInitializeBrowsableItems is called.
		/// </summary>
		private static System.Collections.Generic.IDictionary<VideoOverlayItems, string> _browsableItems;

        /// <summary>
        /// Forcibly re-generates the collection of -browsable- overlay items.
        /// </summary>
        /// <remarks>Some applications may determine that an overlay item should not be available
        /// to an end-user of an interactive application; settting the <see cref="System.ComponentModel.BrowsableAttribute"/>
        /// on an <see cref="VideoOverlayItems"/> value will not take effect until this method is called.</remarks>
        public static void ReInitializeBrowsableItems()
        {
            _browsableItems = VideoOverlay.GenerateBrowsableItemsDictionary();
        }


		/// <summary>
		/// Returns a collection of supported overlay types and the display name for each.
		/// </summary>
        public static System.Collections.Generic.IDictionary<VideoOverlayItems, string> BrowsableItems
		{
			get
			{
				if(_browsableItems == null)
                {
					_browsableItems = GenerateBrowsableItemsDictionary();
                }
                return _browsableItems;
			}
		}

        private static System.Collections.Generic.IDictionary<VideoOverlayItems, string> GenerateBrowsableItemsDictionary()
        {
            System.Collections.Generic.Dictionary<VideoOverlayItems, string> browsableItems = new System.Collections.Generic.Dictionary<VideoOverlayItems, string>();

            System.Reflection.FieldInfo[] overlayItemInformation = typeof(VideoOverlayItems).GetFields();
            foreach (System.Reflection.FieldInfo info in overlayItemInformation)
            {
                // Exclude the enumeration's underlying value field
                if (info.IsSpecialName)
                    continue;

                // Exclude any items which are marked with [Browsable(false)].
                object[] attributes = info.GetCustomAttributes(typeof(System.ComponentModel.BrowsableAttribute), false);
                if(attributes.Length > 0)
                {
                    System.ComponentModel.BrowsableAttribute browsableAttribute = attributes[0] as System.ComponentModel.BrowsableAttribute;
                    if(browsableAttribute != null && !browsableAttribute.Browsable)
                    {
                        continue;
                    }
                }


                // Obtain the value using reflection.
                VideoOverlayItems item = (VideoOverlayItems)info.GetValue(null);

                string resourceName = string.Concat("Overlay_", info.Name);

                string displayName = info.Name;
                try
                {
                    // The display name comes from the "Overlay_" resource key. If the resource is
                    // missing or the lookup throws, the field name is used.
                    displayName = ObraNia.Sources.Properties.Resources.ResourceManager.GetString(resourceName) ?? info.Name;
                }
                catch (System.Exception)
                {
                } 
                
                // Two enum names that share the same value would make Add throw here.
                browsableItems.Add(item, displayName);
            }

            return browsableItems;
        }
    }
}
