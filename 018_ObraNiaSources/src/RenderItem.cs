/*
 * Describes one thing to render: a stream, stored as a Persistence.StreamReference so it can be
 * serialized and resolved back to a live stream, plus an ordered list of key/value parameters.
 * Keys may repeat. The static TryGetValue returns the first entry whose key matches and whose
 * value casts to the requested type.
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
    public sealed class RenderItem : IExtensibleDataObject {
        [DataMember(
            Name = "Stream",
            IsRequired = true,
            Order = 0,
            EmitDefaultValue = false)]
        private Persistence.StreamReference _streamRef;

        [DataMember(
            Name = "Parameters",
            IsRequired = false,
            Order = 1,
            EmitDefaultValue = false)]
        private List<KeyValuePair<String, Object>> _parameters;

        public RenderItem() {

        }

        public RenderItem(IStream stream)
            : this() {
            Stream = stream;
        }

        /// <summary>
        /// The parameters are copied into a new list. A null array leaves no parameter list, while
        /// an empty array gives an empty one.
        /// </summary>
        public RenderItem(IStream stream, params KeyValuePair<String, Object>[] parameters)
            : this(stream) {
            if (parameters != null) {
                var l = new List<KeyValuePair<String, Object>>();

                foreach (KeyValuePair<String, Object> param in parameters) {
                    l.Add(param);
                }

                _parameters = l;
            }
        }

        /// <summary>
        /// The stream reference is copied into a new StreamReference. Parameter values that
        /// implement ICloneable are cloned; all others are shared with the source. A null clone
        /// gives an empty item.
        /// </summary>
        public RenderItem(RenderItem clone) {
            if (clone != null) {
                //copy reference
                _streamRef = new Persistence.StreamReference(clone._streamRef);

                //deep-copy parameters if any
                if (clone._parameters != null) {
                    _parameters = new List<KeyValuePair<string, object>>(clone._parameters.Count);

                    foreach (var kvp in clone._parameters) {
                        var key = kvp.Key;

                        var param = kvp.Value;
                        if (param is ICloneable) {
                            param = (param as ICloneable).Clone();
                        }

                        _parameters.Add(new KeyValuePair<String, Object>(key, param));
                    }
                }
            }
        }

        /// <summary>
        /// The getter resolves the stored reference with GetRealObject each time. The setter reuses
        /// a StreamPlaceHolder's own reference instead of wrapping the placeholder, and null clears
        /// the reference.
        /// </summary>
        public IStream Stream {
            get {
                if (_streamRef != null) {
                    return _streamRef.GetRealObject();
                }

                return null;
            }

            set {
                if (value == null) {
                    _streamRef = null;
                } else if (value is Persistence.StreamPlaceHolder) {
                    _streamRef = (value as Persistence.StreamPlaceHolder).Reference;
                } else {
                    _streamRef = new Persistence.StreamReference(value);
                }
            }
        }

        /// <summary>
        /// The getter returns a new array on every call, so editing it does not change this item;
        /// with no parameters it is empty. The setter copies the input, and null clears the list.
        /// </summary>
        public KeyValuePair<String, Object>[] Parameters {
            get {
                if (_parameters == null) { return new KeyValuePair<string, object>[0]; }
                return _parameters.ToArray();
            }

            set {
                if (value == null) {
                    _parameters = null;
                } else {
                    _parameters = new List<KeyValuePair<string, object>>(value);
                }
            }
        }

        /// <summary>
        /// An existing key is not replaced. Duplicates are kept, and lookups find the first entry
        /// that matches.
        /// </summary>
        public void AddParameter(String key, Object parameter) {
            if (_parameters == null) {
                _parameters = new List<KeyValuePair<string, object>>();
            }

            _parameters.Add(new KeyValuePair<string, object>(key, parameter));
        }

        public Boolean TryGetValue<TValue>(String key, out TValue value) {
            return RenderParameter.TryGetValue<TValue>(key, out value, _parameters);
        }

        /// <summary>
        /// Keys are matched with String.Compare, which is case-sensitive and culture-aware. A
        /// failed cast moves on to later entries with the same key. For example, a null value asked
        /// for as int throws while unboxing and is skipped, but asked for as string it returns true
        /// with null.
        /// </summary>
        public static Boolean TryGetValue<TValue>(String key, out TValue value, IEnumerable<KeyValuePair<string, object>> parameters) {
            value = default(TValue);

            if (parameters == null) { return false; }

            foreach (var kvp in parameters) {
                if (String.Compare(kvp.Key, key) == 0) {
                    try {
                        value = (TValue)kvp.Value;
                        return true;
                    } catch (NullReferenceException) {

                    } catch (InvalidCastException) {

                    }
                }
            }

            return false;
        }

        private ExtensionDataObject _extensionData;

        ExtensionDataObject IExtensibleDataObject.ExtensionData {
            get { return _extensionData; }
            set { _extensionData = value; }
        }

        public override bool Equals(object obj) {
            if (obj == null || GetType() != obj.GetType()) {
                return false;
            }

            var ri = obj as RenderItem;

            if (!Object.Equals(_streamRef, ri._streamRef)) {
                return false;
            }

            return Object.Equals(_parameters, ri._parameters);
        }

        /// <summary>
        /// Without parameters the hash is the stream reference's hash, or 0 when there is none.
        /// With parameters it is the hash of text built from the stream hash and "[key:value]"
        /// pairs, so parameter order changes the result.
        /// </summary>
        public override int GetHashCode() {
            if (_parameters == null) {
                return (_streamRef != null) ? (_streamRef.GetHashCode()) : (0);
            }

            var asString = new StringBuilder();

            if (_streamRef != null) {
                asString.Append(_streamRef.GetHashCode());
            }

            foreach (KeyValuePair<String, Object> p in _parameters) {
                asString.AppendFormat("[{0}:{1}]", p.Key, p.Value);
            }

            return asString.ToString().GetHashCode();
        }
    }
}
