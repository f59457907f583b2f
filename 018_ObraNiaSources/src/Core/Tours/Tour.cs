namespace ObraNia.Sources
{
    using System;
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;

    /// <summary>
    /// A named sequence of layouts shown one after another, each for its dwell time.
    /// </summary>
    [DataContract(Name = "Tour", Namespace = "http://schemas.vendor.example/2007/07/Persistence")]
    public class Tour : IExtensibleDataObject
    {
        /// <summary>
        /// A null name is left out of the file and reads back as null.
        /// </summary>
        [DataMember(Name = "Name", IsRequired = false, Order = 0, EmitDefaultValue = false)]
        private string _name;
        /// <summary>
        /// The list is created here for new tours only, because the serializer runs no field
        /// initializer. See OnDeserialized.
        /// </summary>
        [DataMember(Name = "Items", IsRequired = false, Order = 1, EmitDefaultValue = false)]
        private ObservableCollection<TourItem> _items = new ObservableCollection<TourItem>();
        /// <summary>
        /// Keeps elements this class does not know, so a load followed by a save does not drop
        /// them.
        /// </summary>
        private ExtensionDataObject _extensionData;

        public Tour()
        {
        }

        public Tour(string name)
        {
            _name = name;
        }

        /// <summary>
        /// Copy: each item is copied with a clone of its group, so editing the copy leaves the
        /// source tour unchanged.
        /// </summary>
        public Tour(Tour clone)
        {
            // clone must not be null. The copy gets its own list of new items, so adding or
            // removing items on either tour does not touch the other.
            _name = clone.Name;
            foreach (TourItem item in clone.Items)
                _items.Add(new TourItem(item.Name, new RenderGroup(item.RenderGroup), item.DwellTime));
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public ObservableCollection<TourItem> Items
        {
            get { return _items; }
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // A file without an Items element leaves the field null. Items has no setter, so
            // callers rely on it never being null.
            if (_items == null)
                _items = new ObservableCollection<TourItem>();
        }

        ExtensionDataObject IExtensibleDataObject.ExtensionData
        {
            get { return _extensionData; }
            set { _extensionData = value; }
        }

        public override string ToString()
        {
            // Returns null for a tour without a name.
            return _name;
        }
    }

    /// <summary>
    /// One step of a tour: a layout and how long it stays on screen.
    /// </summary>
    [DataContract(Name = "TourItem", Namespace = "http://schemas.vendor.example/2007/07/Persistence")]
    public class TourItem : IExtensibleDataObject
    {
        [DataMember(Name = "Name", IsRequired = false, Order = 0, EmitDefaultValue = false)]
        private string _name;
        [DataMember(Name = "RenderGroup", IsRequired = false, Order = 1, EmitDefaultValue = false)]
        private RenderGroup _renderGroup;
        /// <summary>
        /// Always written, including a zero span.
        /// </summary>
        [DataMember(Name = "DwellTime", IsRequired = false, Order = 2)]
        private TimeSpan _dwellTime;
        private ExtensionDataObject _extensionData;

        public TourItem()
        {
        }

        public TourItem(string name, RenderGroup renderGroup, TimeSpan dwellTime)
        {
            _name = name;
            _renderGroup = renderGroup;
            _dwellTime = dwellTime;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public RenderGroup RenderGroup
        {
            get { return _renderGroup; }
            set { _renderGroup = value; }
        }

        public TimeSpan DwellTime
        {
            get { return _dwellTime; }
            set { _dwellTime = value; }
        }

        ExtensionDataObject IExtensibleDataObject.ExtensionData
        {
            get { return _extensionData; }
            set { _extensionData = value; }
        }

        public override string ToString()
        {
            return _name;
        }
    }
}
