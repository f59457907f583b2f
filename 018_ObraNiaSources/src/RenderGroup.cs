/*
 * Builds and persists a group of render slots for a video grid: a dictionary maps slot numbers to
 * RenderGroupItem entries, and a layout says how they are arranged. FromDVRSystem, FromSource and
 * FromStream gather up to 36 streams and pass them to FromStreams. FromStreams numbers them from
 * 0, picks the smallest square grid and pairs a camera with its audio channel when that is
 * allowed. For serialization the dictionary is flattened into the _items list, with each item's
 * Index set to its key. After reading, that list is turned back into the dictionary and cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;

namespace ObraNia.Sources {
    [DataContract(
        Namespace = "http://schemas.videosuite.example/2007/07/Persistence"
    )]
    public sealed class RenderGroup : IExtensibleDataObject {
        /// <summary>
        /// Name is a required data member, so reading data that has no Name element fails.
        /// </summary>
        [DataMember(
            Name = "Name",
            IsRequired = true,
            Order = 0)]
        private String _name;

        /// <summary>
        /// The layout is not written when it holds the enum's zero value.
        /// </summary>
        [DataMember(
            Name = "Layout",
            IsRequired = false,
            Order = 1,
            EmitDefaultValue = false)]
        private LayoutFormat _layout;

        /// <summary>
        /// Holds data only around serialization. OnSerializing fills it from _itemsDictionary and
        /// OnSerialized clears it again. After reading, OnDeserialized moves its contents into the
        /// dictionary and sets it to null.
        /// </summary>
        [DataMember(
            Name = "Items",
            IsRequired = false,
            Order = 2,
            EmitDefaultValue = false)]
        private List<RenderGroupItem> _items;
        /// <summary>
        /// This is the run-time slot map, keyed by slot number. DataContractSerializer does not run
        /// field initializers, which is why OnDeserialized has to create a new dictionary.
        /// </summary>
        private Dictionary<Int32, RenderGroupItem> _itemsDictionary = new Dictionary<Int32, RenderGroupItem>();

        public RenderGroup() {
        }

        public RenderGroup(LayoutFormat layout) {
            Layout = layout;
        }

        /// <summary>
        /// Slots are numbered 0, 1, 2 and so on in enumeration order. Null entries are stored as
        /// they are.
        /// </summary>
        public RenderGroup(LayoutFormat layout, IEnumerable<RenderGroupItem> items) {
            Layout = layout;

            if (items != null) {
                Int32 index = 0;

                foreach (var item in items) {
                    Items.Add(index++, item);
                }
            }
        }

        /// <summary>
        /// Keys are copied unchanged, so gaps are kept. For example, keys {0, 5} with an Auto
        /// layout report 3x3, because Max + 1 = 6.
        /// </summary>
        public RenderGroup(LayoutFormat layout, IDictionary<Int32, RenderGroupItem> items) {
            Layout = layout;

            if (items != null) {
                foreach (var kvp in items) {
                    Items.Add(kvp.Key, kvp.Value);
                }
            }
        }

        /// <summary>
        /// Layout is read through the property, so cloning an Auto group stores the concrete grid
        /// worked out from the source's keys. Each item is deep-copied with the RenderGroupItem
        /// copy constructor under the same key. A null clone gives an empty group.
        /// </summary>
        public RenderGroup(RenderGroup clone) {
            if (clone != null) {
                Name = clone.Name;
                Layout = clone.Layout;

                foreach (var kvp in clone.Items) {
                    var item = new RenderGroupItem(kvp.Value);
                    Items.Add(kvp.Key, item);
                }
            }
        }

        public String Name {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// For <see cref="LayoutFormat.Auto"/>, the square grid that holds every slot in use.
        /// </summary>
        public LayoutFormat Layout {
            // Examples: keys {0, 3} give Max + 1 = 4, which is 2x2. With no slots the count is
            // taken as 1, which is 1x1.
            get { return _layout == LayoutFormat.Auto ? SquareGridFor(_itemsDictionary.Count == 0 ? 1 : _itemsDictionary.Keys.Max() + 1) : _layout; }
            set { _layout = value; }
        }

        public IDictionary<Int32, RenderGroupItem> Items {
            get { return _itemsDictionary; }
        }

        /// <summary>
        /// True when the source of any stream in any slot implements ISeekableSource.
        /// </summary>
        public Boolean IsSeekable {
            get { return (GetSeekableSource(Items.Values) != null); }
        }

        /// <summary>
        /// True when no slot holds any render items, and also when there are no slots. A slot whose
        /// render items all have null streams still counts as not empty here.
        /// </summary>
        public Boolean IsEmpty {
            get {
                foreach (var item in Items.Values) {
                    if (item.Items.Count > 0) {
                        return false;
                    }
                }

                return true;
            }
        }

        public ISeekableSource GetSeekableSource() {
            return GetSeekableSource(Items.Values);
        }

        /// <summary>
        /// Walks the items in order and each item's streams in order, and returns the first source
        /// that implements ISeekableSource. Returns null for a null argument or when no source
        /// qualifies.
        /// </summary>
        public static ISeekableSource GetSeekableSource(IEnumerable<RenderGroupItem> renderGroupItems) {
            if (renderGroupItems == null) {
                return null;
            }

            foreach (var renderGroupItem in renderGroupItems) {
                foreach (var stream in renderGroupItem.Streams) {
                    if (stream.Source is ISeekableSource) {
                        return stream.Source as ISeekableSource;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Each key is written into the item's Index so the slot number survives in the flat list.
        /// The capacity is the slot count.
        /// </summary>
        [OnSerializing()]
        private void OnSerializing(StreamingContext context) {
            _items = new List<RenderGroupItem>(Items.Count);

            foreach (var kvp in Items) {
                kvp.Value.Index = kvp.Key;
                _items.Add(kvp.Value);
            }
        }

        [OnSerialized()]
        private void OnSerialized(StreamingContext context) {
            _items = null;
        }

        /// <summary>
        /// A negative Index, such as the -1 of an item never placed, is clamped to 0. When two
        /// items share an index, the later one replaces the earlier. An item written with Index 0
        /// has no Index element, and because initializers do not run it reads back as 0.
        /// </summary>
        [OnDeserialized()]
        private void OnDeserialized(StreamingContext context) {
            _itemsDictionary = new Dictionary<int, RenderGroupItem>();

            if (_items != null) {
                foreach (var item in _items) {
                    if (item.Index < 0) { item.Index = 0; }

                    if (_itemsDictionary.ContainsKey(item.Index)) {
                        _itemsDictionary[item.Index] = item;
                    } else {
                        _itemsDictionary.Add(item.Index, item);
                    }
                }

                _items = null;
            }
        }

        private ExtensionDataObject _extensionData;

        ExtensionDataObject IExtensibleDataObject.ExtensionData {
            get { return _extensionData; }
            set { _extensionData = value; }
        }

        public override String ToString() {
            return Name;
        }

        /// <summary>
        /// Name is compared with String.Compare, which is culture-sensitive. Layout is compared
        /// through the property, so an Auto group with 4 slots equals an otherwise identical group
        /// set to _2x2.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj == null || GetType() != obj.GetType()) {
                return false;
            }

            var rg = obj as RenderGroup;

            if (String.Compare(Name, rg.Name) != 0) {
                return false;
            }

            if (Layout != rg.Layout) {
                return false;
            }

            if (Items.Count != rg.Items.Count) {
                return false;
            }

            // With equal counts, requiring every key to exist in the other group with an equal
            // item means both key sets are identical.
            foreach (var index in Items.Keys) {
                var item = Items[index];
                RenderGroupItem other;

                if (rg.Items.TryGetValue(index, out other)) {
                    if (Object.Equals(item, other)) {
                        continue;
                    }
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// The hash comes from text built from the name, the resolved layout and "key:itemHash"
        /// pairs in dictionary enumeration order.
        /// </summary>
        public override int GetHashCode() {
            var asString = new StringBuilder();
            asString.Append(Name);
            asString.Append(Layout);

            foreach (var item in Items) {
                asString.AppendFormat("{0}:{1}", item.Key, item.Value.GetHashCode());
            }

            return asString.ToString().GetHashCode();
        }

        /// <summary>
        /// Throws when sys is null. Takes at most 36 cameras from the connected recorders; when
        /// nothing qualifies, FromStreams returns null and so does this.
        /// </summary>
        public static RenderGroup FromDVRSystem(IDVRSystem sys) {
            if (sys == null) {
                throw new ArgumentNullException("sys");
            }

            var streams = new List<IStream>();
            streams.AddRange(GetLiveStreamsFromSystem(sys));

            var rg = FromStreams(streams);
            if (rg != null) {
                rg.Name = sys.Name;
            }

            return rg;
        }

        /// <summary>
        /// A source that is not an INetworkSource is treated as connected. A disconnected network
        /// source yields no streams, so FromStreams returns null.
        /// </summary>
        public static RenderGroup FromSource(ISource src) {
            if (src == null) {
                throw new ArgumentNullException("src");
            }

            var streams = new List<IStream>();

            var connected = true;
            if (src is INetworkSource) {
                connected = (src as INetworkSource).IsConnected;
            }

            if (connected) {
                foreach (var cam in src.Cameras) {
                    streams.Add(cam);

                    // The cap of 36 matches the largest grid, 6x6.
                    if (streams.Count >= 36) {
                        break;
                    }
                }
            }

            var rg = FromStreams(streams);
            if (rg != null) {
                rg.Name = src.Name;
            }
            return rg;
        }

        /// <summary>
        /// Throws on null. Streams after the 36th are ignored, and an empty sequence returns null.
        /// For example, 7 streams give a 3x3 grid with slots 0 to 6, leaving two cells free.
        /// </summary>
        public static RenderGroup FromStreams(IEnumerable<IStream> streams) {
            if (streams == null) {
                throw new ArgumentNullException("streams");
            }

            var lStreams = new List<IStream>();
            RenderGroup renderGroup = null;

            foreach (var stream in streams) {
                lStreams.Add(stream);

                if (lStreams.Count >= 36) {
                    break;
                }
            }

            if (lStreams.Count > 0) {
                renderGroup = new RenderGroup(SquareGridFor(lStreams.Count));

                int i = 0;

                foreach (IStream stream in lStreams) {
                    RenderGroupItem item = null;

                    ICamera cam = stream as ICamera;
                    INetworkEndpoint ne = stream.Source as INetworkEndpoint;

                    // open audio
                    if (cam != null && ne != null) {
                        IAudioChannel chan = cam.AssociatedAudioChannel;
                        if (chan != null) {
                            // The DVR system is looked up by the endpoint's address, port and user
                            // name. If none is found, audio is still attached. If one is found,
                            // audio is attached only when that user holds the AudioMonitor right.
                            IDVRSystem dvrSys = SystemFactory.FindSystem<IDVRSystem>(ne.IPAddress, ne.Port, ne.Username);

                            if (dvrSys == null || dvrSys.UserRights.HasRight(dvrSys, UserRightList.AudioMonitor)) {
                                // The item then holds two render items: the video stream first,
                                // then the audio channel.
                                item = new RenderGroupItem(new StreamCollection(new IStream[] { stream, chan }));
                            }
                        }
                    }

                    // This is the video-only case: non-camera streams, sources that are not
                    // network endpoints, cameras without audio, and audio that was refused.
                    if (item == null) {
                        item = new RenderGroupItem(stream);
                    }

                    renderGroup.Items.Add(i++, item);
                }
            }

            return renderGroup;
        }

        /// <summary>
        /// The smallest square grid that fits: 1 gives 1x1, 2 to 4 give 2x2, 5 to 9 give 3x3, and so
        /// on; e.g. 10 streams give 4x4; more than 25 give 6x6.
        /// </summary>
        private static LayoutFormat SquareGridFor(int count) {
            if (count <= 1) {
                return LayoutFormat._1x1;
            } else if (count <= 4) {
                return LayoutFormat._2x2;
            } else if (count <= 9) {
                return LayoutFormat._3x3;
            } else if (count <= 16) {
                return LayoutFormat._4x4;
            } else if (count <= 25) {
                return LayoutFormat._5x5;
            }
            return LayoutFormat._6x6;
        }

        public static RenderGroup FromStream(IStream stream) {
            if (stream == null) {
                throw new ArgumentNullException("stream");
            }

            var lStreams = new List<IStream>();

            lStreams.Add(stream);

            // A single stream always produces a group, so rg is not null here.
            var rg = FromStreams(lStreams);
            rg.Name = stream.Name;

            return rg;
        }

        /// <summary>
        /// The inner break only leaves the camera loop; the second check also stops the recorder
        /// loop at 36. A disconnected system, or a disconnected recorder, contributes no cameras.
        /// </summary>
        static IStream[] GetLiveStreamsFromSystem(IDVRSystem sys) {
            var streams = new List<IStream>();

            if (sys.IsConnected) {
                foreach (var recorder in sys.Recorders) {
                    if (recorder.IsConnected) {
                        foreach (var cam in recorder.Cameras) {
                            streams.Add(cam);

                            if (streams.Count >= 36) {
                                break;
                            }
                        }

                        if (streams.Count >= 36) {
                            break;
                        }
                    }
                }
            }

            return streams.ToArray();
        }
    }
}
