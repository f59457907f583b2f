/*
 * Holds one slot of a render group. A slot has a list of RenderItem entries (a stream, sometimes
 * followed by its audio channel), optional destination type and state strings, and the slot Index
 * that RenderGroup sets around serialization. It also keeps saved pan, tilt and zoom values and a
 * UniqueId. Streams returns a cached StreamCollection that is brought in line with the current
 * render items on every read. That cache is dropped before serialization and is not a data member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Integral.Common.Utility;

namespace ObraNia.Sources {
    [DataContract(
        Namespace = "http://schemas.videosuite.example/2007/07/Persistence"
    )]
    public sealed class RenderGroupItem : IExtensibleDataObject, IPtzSavedCoordinates {
        /// <summary>
        /// -1 marks an item not yet placed in a group. EmitDefaultValue only skips 0, so -1 is
        /// written, and RenderGroup turns it into 0 when reading.
        /// </summary>
        [DataMember(
            Name = "Index",
            IsRequired = false,
            Order = 0,
            EmitDefaultValue = false)]
        private Int32 _index = -1;

        [DataMember(
            Name = "RenderDestinationType",
            IsRequired = false,
            Order = 1,
            EmitDefaultValue = false)]
        private String _renderDestinationType;

        [DataMember(
            Name = "RenderDestinationState",
            IsRequired = false,
            Order = 2,
            EmitDefaultValue = false)]
        private String _renderDestinationState;

        /// <summary>
        /// Stays null until Items first creates the list. It can also be null after reading data
        /// that had no Items element.
        /// </summary>
        [DataMember(
            Name = "Items",
            IsRequired = false,
            Order = 3,
            EmitDefaultValue = false)]
        private List<RenderItem> _items;

        //contains the streams of each RenderItem in _items. this is a performance assistant, not actually a serialized field
        private StreamCollection _streams;

        public RenderGroupItem() {
        }

        public RenderGroupItem(IStream stream)
            : this() {
            Items.Add(new RenderItem(stream));
        }

        public RenderGroupItem(IStream stream, String renderDestinationType)
            : this(stream) {
            RenderDestinationType = renderDestinationType;
        }

        /// <summary>
        /// Adds one RenderItem per stream, in collection order. A null collection gives an item
        /// with no render items.
        /// </summary>
        public RenderGroupItem(StreamCollection streams) {
            if (streams != null) {
                foreach (var stream in streams) {
                    Items.Add(new RenderItem(stream));
                }
            }
        }

        public RenderGroupItem(StreamCollection streams, String renderDestinationType)
            : this(streams) {
            RenderDestinationType = renderDestinationType;
        }

        /// <summary>
        /// Makes a deep copy: render items are cloned one by one, and the index, strings, PTZ
        /// values and UniqueId are copied. The copy therefore carries the same UniqueId as the
        /// original. The Streams cache is rebuilt on first read, and a null clone gives an empty
        /// item.
        /// </summary>
        public RenderGroupItem(RenderGroupItem clone) {

            RenderDestinationType = null;

            if (clone != null) {

                UniqueId = clone.UniqueId;
                _index = clone.Index;
                _renderDestinationType = clone.RenderDestinationType;
                _renderDestinationState = clone._renderDestinationState;
                _items = new List<RenderItem>(clone.Items.Count);

                foreach (var itemClone in clone.Items) {
                    _items.Add(new RenderItem(itemClone));
                }

                Pan = clone.Pan;
                Tilt = clone.Tilt;
                Zoom = clone.Zoom;
                ValidPtz = clone.ValidPtz;
            }
        }

        /// <summary>
        /// This counter is shared by every instance.
        /// </summary>
        private static int g_currItemNumber = 1;

        /// <summary>
        /// The counter advances before use, so the first id handed out is 2. When the counter
        /// stands at Int32.MaxValue - 2 it wraps, so that call assigns 1 and the next assigns 2.
        /// Each call also writes the id to the console.
        /// </summary>
        public void AssignUniqueIdentifier() {

            if (g_currItemNumber < (Int32.MaxValue - 2))
                g_currItemNumber++;
            else
                g_currItemNumber = 1;

            UniqueId = g_currItemNumber;

            Console.WriteLine("################### RenderGroupItem at AssignUniqueIdentifier() : [" 
                + g_currItemNumber.ToString() + "] ###################");
        }
        internal Int32 Index {
            get { return _index; }
            set { _index = value; }
        }

        public String RenderDestinationType {
            get { return _renderDestinationType; }
            set { _renderDestinationType = value; }
        }

        public String RenderDestinationState {
            get { return _renderDestinationState; }
            set { _renderDestinationState = value; }
        }

        public IList<RenderItem> Items {
            get {
                if (_items == null) {
                    _items = new List<RenderItem>();
                }

                return _items;
            }
        }

        /// <summary>
        /// True when no render item has a stream, including when there are no render items.
        /// RenderGroup.IsEmpty instead checks only whether render items exist.
        /// </summary>
        public Boolean IsEmpty {
            get {
                foreach (var item in Items) {
                    if (item.Stream != null) {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Returns the same collection each time, updated in place. For example, with a cache of
        /// {A, B} and render items A and C: A is found and dropped from oldStreams, C is appended,
        /// and the leftover B is removed, giving {A, C}. Any stream a caller adds that no render
        /// item holds is removed on the next read.
        /// </summary>
        public StreamCollection Streams {
            get {
                if (_streams == null) {
                    _streams = new StreamCollection();
                }

                //create a cloned stream set
                var oldStreams = new StreamCollection(_streams);

                foreach (var ri in Items) {
                    var stream = ri.Stream;
                    if (stream != null) {
                        //if this stream is already in the list of temp _streams entries, then remove it from oldStreams
                        var idx = oldStreams.IndexOf(stream);
                        if (idx >= 0) {
                            oldStreams.RemoveAt(idx);
                        } else {
                            _streams.Add(stream);
                        }
                    }
                }

                //anything left in oldStreams should be removed from _streams
                foreach (var stream in oldStreams) {
                    _streams.Remove(stream);
                }

                return _streams;
            }
        }


        [OnSerializing()]
        private void OnSerializing(StreamingContext context) {
            _streams = null;
        }

        private ExtensionDataObject _extensionData;

        ExtensionDataObject IExtensibleDataObject.ExtensionData {
            get { return _extensionData; }
            set { _extensionData = value; }
        }

        /// <summary>
        /// The two strings are compared with String.Compare. Render items must match in count, and
        /// each of the other's items must be found in this list by RenderItem.Equals, regardless of
        /// order.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj == null || GetType() != obj.GetType()) {
                return false;
            }

            var rgi = obj as RenderGroupItem;

            if (String.Compare(RenderDestinationType, rgi.RenderDestinationType) != 0) {
                return false;
            }

            if (String.Compare(RenderDestinationState, rgi.RenderDestinationState) != 0) {
                return false;
            }

            if (Items.Count != rgi.Items.Count) {
                return false;
            }

            foreach (var ri in rgi.Items) {
                if (!Items.Contains(ri)) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reading Streams here also refreshes the stream cache before its hash is taken.
        /// </summary>
        public override int GetHashCode() {
            return String.Format("{0}{1}",
                RenderDestinationType,
                Streams.GetHashCode()
            ).GetHashCode();
        }

        #region IPtzSavedCoordinates Members

        public Int32 Pan {
            get;
            set;
        }

        public Int32 Tilt {
            get;
            set;
        }

        public Int32 Zoom {
            get;
            set;
        }

        public Int32 ValidPtz {
            get;
            set;
        }

        public Int32 UniqueId {
            get;
            set;
        }
        #endregion
    }
}
