/*
 * Bundles a destination object with an ordered list of string-keyed values used as render options,
 * and looks values up by key with a typed cast. Entries are appended rather than replaced, so a
 * key may appear more than once, and lookups scan in insertion order. The list stays null until a
 * value is added or set, and every accessor treats null as empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObraNia.Sources
{
    public sealed class RenderParameter
    {
        #region constants...
        /// <summary>
        /// Well-known keys for the parameter list; AddParameter accepts any key, not only these.
        /// </summary>
        public const string VIDEO_Transform = "VIDEO_TRANSFORM";
        public const string VIDEO_Renderer = "VIDEO_RENDERER";

        public const string DATA_Count = "DATA_COUNT";
        public const string DATA_Filter = "DATA_FILTER";
        public const string DATA_PollingFrequency = "DATA_POLLINGFREQUENCY";
        public const string DATA_OverlayItem = "DATA_OVERLAYITEM";
        public const string DATA_CountTimeRange = "DATA_COUNT_TIMERANGE";
        public const string DATA_InitalHistoricalItemsLimit = "DATA_INITIALHISTORICALITEMS";
        public const string DATA_InitalHistoricalTimeLimit = "DATA_INITIALHISTORICALTIME";
        public const string DATA_MaxHistoricalItemsLimit = "DATA_MAXHISTORICALITEMS";
        public const string DATA_MaxHistoricalTimeLimit = "DATA_MAXHISTORICALTIME";
        public const string DATA_MotionCameraFilter = "DATA_MOTIONCAMERAFILTER";

        public const string CONTEXT_Pan = "CONTEXT_PAN";
        public const string CONTEXT_Tilt = "CONTEXT_TILT";
        public const string CONTEXT_Zoom = "CONTEXT_ZOOM";
        public const string CONTEXT_UsePTZ = "CONTEXT_USEPTZ";

        public const string CONTEXT_UniqueId = "CONTEXT_UNIQUEIDENTIFIER";
        #endregion

        private Object _destination;
        /// <summary>
        /// Null until first needed; may hold duplicate keys, kept in insertion order.
        /// </summary>
        private List<KeyValuePair<String, Object>> _parameters;

        public RenderParameter()
        {}
        public RenderParameter(Object destination)
            : this()
        {
            _destination = destination;
        }

        public RenderParameter(Object destination, params KeyValuePair<String, Object>[] parameters )
            : this(destination)
        {
            // A null params array leaves the list null, while an empty array gives an empty list;
            // both read back as an empty Parameters array.
            if (parameters != null)
            {
                List<KeyValuePair<String, Object>> list = new List<KeyValuePair<String, Object>>();
                foreach (KeyValuePair<String, Object> kvp in parameters)
                    list.Add(kvp);
                _parameters = list;
            }
        }


        public Object Destination { get { return _destination; } set { _destination = value; } }
        /// <summary>
        /// Get and set both copy, so changing the array passed in or returned does not change the
        /// stored entries.
        /// </summary>
        public KeyValuePair<String,Object>[] Parameters
        {
            get
            {
                if (_parameters == null)
                    return new KeyValuePair<string, object>[0];
                else
                    return _parameters.ToArray();
            }

            set
            {
                if (value == null)
                    _parameters = null;
                else _parameters = new List<KeyValuePair<String, Object>>(value);
            }
        }

        public void AddParameter(String key, Object parameter)
        {
            if (_parameters == null) _parameters = new List<KeyValuePair<string, object>>();
            // Appends even when the key already exists; TryGetValue returns the earliest matching
            // entry whose value casts to T.
            _parameters.Add(new KeyValuePair<String, Object>(key, parameter));
        }

        public Boolean TryGetValue<T>(String key, out T value)
        {
            return RenderParameter.TryGetValue<T>(key, out value, _parameters);
        }

        /// <summary>
        /// Scans in order and returns true for the first entry whose key compares equal
        /// (case-sensitive) and whose value casts to T; if none does, value stays default(T) and
        /// the result is false.
        /// </summary>
        public static Boolean TryGetValue<T>(String key, out T value, IEnumerable<KeyValuePair<String, Object>> parameters)
        {
            value = default(T);
            if (parameters == null) return false;

            foreach (KeyValuePair<String, Object> kvp in parameters)
            {
                if (String.Compare(kvp.Key, key) == 0)
                {
                    try
                    {
                        // This is a plain cast, so a boxed int does not become a long: with
                        // entries (DATA_COUNT, "5") then (DATA_COUNT, 5), TryGetValue<int> fails
                        // on the string, moves on and returns 5. A null value yields null for a
                        // reference T but throws for a value T, which is caught and skipped.
                        value = (T)kvp.Value;
                        return true;
                    }
                    catch (InvalidCastException) { }
                    catch (NullReferenceException) { }
                }
            }
            return false;
        }
    }
}
