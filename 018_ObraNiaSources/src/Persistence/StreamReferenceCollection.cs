using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;

using ObraNia.Sources;
using Integral.Common.Utility;

namespace ObraNia.Sources.Persistence
{
    /// <summary>
    /// A collection of serializeable stream references.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Provided here as a convenience to a collection of stream references
    /// for binding a collection of streams.
    /// </para>
    /// </remarks>
    [CollectionDataContract(Namespace = "http://schemas.vendor.example/2007/07/Persistence", Name = "Streams",
        ItemName = "Stream")]
    internal class StreamReferenceCollection : List<StreamReference>
    {
        public StreamReferenceCollection()
        {
        }

        /// <summary>
        /// Constructor creating a serializeable stream reference collection
        /// from the specified stream collection.
        /// </summary>
        /// <param name="collection">Stream collection to serialize (reference).</param>
        public StreamReferenceCollection(StreamCollection collection)
        {
            // A null collection throws here, unlike the clone constructor and SetRealObject.
            foreach (IStream streamObj in collection)
            {
                this.Add(new StreamReference(streamObj));
            }
        }

        /// <summary>
        /// Constructor, creating a clone.
        /// </summary>
        /// <param name="clone">The source object to convert (no parameter copy).</param>
        /// <remarks>
        /// This is the same as copy, though the member elements of this object
        /// are deep clones of the other object's members.
        /// </remarks>
        public StreamReferenceCollection(StreamReferenceCollection clone)
        {
            if (clone != null)
            {
                foreach (StreamReference sref in clone)
                {
                    this.Add(new StreamReference(sref));
                }
            }
        }

        /// <summary>
        /// Gets or sets the real object (a wrapper function GetRealObject, SetRealObject).
        /// </summary>
        public StreamCollection Actual
        {
            get
            {
                return this.GetRealObject();
            }
            set
            {
                this.SetRealObject(value);
            }
        }

        /// <summary>
        /// Resolves the collection into a real serializeable object.
        /// </summary>
        /// <returns>The stream collection object resolved on the client.</returns>
        public StreamCollection GetRealObject()
        {
            StreamCollection streams = new StreamCollection(this.Count);

            IStream actual;
            foreach (StreamReference sref in this)
            {
                actual = sref.GetRealObject();

                // Unresolvable references are skipped, so the result can hold fewer streams than
                // the saved count, and the order of the rest is kept.
                if (actual != null)
                {
                    streams.Add(actual);
                }
            }

            return streams;
        }

        /// <summary>
        /// Sets the real object (a wrapper function GetRealObject, SetRealObject).
        /// </summary>
        /// <param name="streams">Stream collection to convert.</param>
        public void SetRealObject(StreamCollection streams)
        {
            Clear();

            if (streams != null)
            {
                foreach (IStream stream in streams)
                {
                    this.Add(new StreamReference(stream));
                }
            }
        }

        /// <summary>
        /// Gets a hash string.
        /// </summary>
        public string GetHashString()
        {
            if (Count > 0)
            {
                StringBuilder hashString = new StringBuilder();

                hashString.Append("{");
                foreach (StreamReference sref in this)
                {
                    // Each entry is wrapped in brackets so adjacent references cannot run together
                    // into the same string.
                    hashString.AppendFormat("[{0}]", sref);
                }

                hashString.Append("}");
                return hashString.ToString();
            }

            // NOTE: Cannot return an empty string for this unless it means 'no stream'
            // (becomes too much of a catchall otherwise).
            return null;
        }
        public override string ToString()
        {
            return this.GetHashString();
        }
    }
}
