// Make the StreamReference non-public to avoid polluting the namespace with a non-abstract
// impl of the IStream instance (though for good reason).
using System;
using System.Runtime.Serialization;

using ObraNia.Sources;

namespace ObraNia.Sources.Persistence
{
    /// <summary>
    /// A serializeable reference to a stream.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This is the underlying object exposed by StreamPlaceHolder which is used to
    /// resolve streams in a client configuration.
    /// </para>
    /// </remarks>
    [DataContract(Namespace = "http://schemas.vendor.example/2007/07/Persistence", Name = "Stream")]
    internal sealed class StreamReference : IExtensibleDataObject
    {
        /// <summary>
        /// The member names, order and namespace make up the persisted contract and must stay
        /// stable.
        /// </summary>
        [DataMember(Name = "Type", IsRequired = true, Order = 0)]
        private string _type;
        [DataMember(Name = "Source", IsRequired = true, Order = 1)]
        private SourceReference _source;
        [DataMember(Name = "Id", IsRequired = true, Order = 2)]
        private string _id;
        [DataMember(Name = "Parent", IsRequired = false, EmitDefaultValue = false, Order = 3)]
        private StreamReference _parent;

        private StreamPlaceHolder _placeholder;
        private ExtensionDataObject _extensionData;

        internal StreamReference() 
        {
        }

        /// <summary>
        /// Constructor, converting the stream to a serializeable object.
        /// </summary>
        /// <param name="stream">The stream object to convert.</param>
        internal StreamReference(IStream stream)
        {
            this.SetRealObject(stream);
        }

        /// <summary>
        /// Constructor, creating a new-instantiated clone.
        /// </summary>
        /// <param name="clone">The source object to convert.</param>
        internal StreamReference(StreamReference clone)
        {
            if (clone != null)
            {
                _type = clone._type;
                _id = clone._id;
                // Extension data is shared, while the source and parent references are
                // deep-cloned.
                _extensionData = clone._extensionData;

                if (clone._source != null)
                {
                    _source = new SourceReference(clone._source);
                }

                if (clone._parent != null)
                {
                    _parent = new StreamReference(clone._parent);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        public string Type
        {
            get 
            {
                return this._type;
            }
            set
            {
                this._type = value;
            }
        }

        /// <summary>
        /// Gets or sets the source reference.
        /// </summary>
        public SourceReference Source
        {
            get 
            {
                return this._source;
            }
            set
            {
                this._source = value;
            }
        }

        /// <summary>
        /// Gets or sets the stream ID.
        /// </summary>
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Gets or sets the stream's parent.
        /// </summary>
        public StreamReference Parent
        {
            get { return this._parent; }
            set
            {
                // The parent chain is walked so that assigning a chain containing this reference
                // throws instead of creating a cycle, which would make GetHashString recurse
                // without end. The serializer assigns the field directly and bypasses this check.
                for (StreamReference sref = value; sref != null;
                    sref = sref._parent)
                {
                    if (ReferenceEquals(sref, this))
                    {
                        throw new InvalidOperationException(
                            "Cannot have recursive parent in stream reference");
                    }
                }

                this._parent = value;
            }
        }

        /// <summary>
        /// Gets or sets the real object (a wrapper function GetRealObject, SetRealObject).
        /// </summary>
        public IStream Actual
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
        /// Resolves and returns the stream.
        /// </summary>
        /// <returns>The stream resolved on the client; this could be a StreamPlaceHolder.</returns>
        public IStream GetRealObject()
        {
            // A reference without a Source throws a NullReferenceException here.
            ISource resolvedSource = this.Source.Actual;

            if (resolvedSource != null && !(resolvedSource is SourcePlaceHolder))
            {
                if (resolvedSource.Type == SourceType.Search)
                {
                    // need to iterate through the search output streams to
                    // identify which one is actually being descried by this reference
                    ISearch search = resolvedSource as ISearch;

                    // Search outputs are matched by their parent stream, so a search stream with
                    // no saved parent cannot resolve.
                    if (search != null && this.Parent != null)
                    {
                        // we can't actually look directly at an 'Id' because the
                        // outputstream has this 'uniqueness applied by index'
                        // so we look through the outputs to get the actual streams
                        IStream resolvedParent = this.Parent.GetRealObject();

                        try
                        {
                            foreach (IStream output in search.OutputStreams)
                            {
                                // The match uses reference identity, so the parent has to resolve
                                // to the same live instance the search holds.
                                if (ReferenceEquals(output.Parent, resolvedParent))
                                {
                                    // found it
                                    return output;
                                }
                            }
                        }
                        catch (ObjectDisposedException)
                        {
                            // if the parent is disposed we won't find a stream, NP (the caller(s)
                            // calling validate will fail if this is the issue)
                        }
                    }
                }
                else if (String.Compare(Type, "camera", true) == 0)
                {
                    // If the ID can be parsed as a number (it usually can) then the lookup is more
                    // efficiently done through FindByNumber.
                    int cameraId;
                    // A non-numeric camera or audio ID falls through to the placeholder.
                    if (Int32.TryParse(Id, out cameraId))
                    {
                        return resolvedSource.Cameras.FindByNumber(cameraId);
                    }
                }
                else if (String.Compare(Type, "audiochannel", true) == 0)
                {
                    // If the ID can be parsed as a number (it usually can) then the lookup is more
                    // efficiently done through FindByNumber.
                    int audioChannelId;
                    if (Int32.TryParse(Id, out audioChannelId))
                    {
                        return resolvedSource.AudioChannels.FindByNumber(audioChannelId);
                    }
                }
                else if (String.Compare(Type, "datachannel", true) == 0)
                {
                    // hopefully the ID is serialized as a number ...
                    int dataChannelId;
                    if (Int32.TryParse(Id, out dataChannelId))
                    {
                        return resolvedSource.DataChannels.FindByNumber(dataChannelId);
                    }
                    else
                    {
                        // if the ID is a GUID then look the channel up by the GUID's hash code
                        try
                        {
                            // The lookup uses the GUID's hash code, which assumes the data channel
                            // was numbered with that same value.
                            return resolvedSource.DataChannels.FindByNumber((new Guid(Id)).GetHashCode());
                        }
                        catch (Exception)
                        {
                            // not resolvable; fall back to a place holder below
                        }
                    }
                }
            }

            // Convert to a StreamPlaceHolder (which also happens if the above
            // fails because the component is not available on the client, or if an
            // internal error has occurred).
            if (_placeholder == null)
            {
                // The placeholder is cached so every call returns the same instance.
                _placeholder = new StreamPlaceHolder(this);
            }

            // A placeholder whose source cannot be resolved is returned as null so collections
            // drop it. Search sources are the case that resolves to null.
            return _placeholder.Source == null ? null : _placeholder;
        }

        /// <summary>
        /// Converts the stream to a serializable object for future use.
        /// </summary>
        /// <param name="stream">The stream object to convert.</param>
        public void SetRealObject(IStream stream)
        {
            _id = null;
            _type = null;
            _source = null;
            _parent = null;

            if (stream == null)
            {
                return;
            }

            // Other stream kinds keep a null ID and Type, so they later resolve as Unknown
            // placeholders.
            if (stream is ICamera)
            {
                this._id = stream.Number.ToString();
                this._type = "Camera";
            }
            else if (stream is IAudioChannel)
            {
                this._id = stream.Number.ToString();
                this._type = "AudioChannel";
            }
            else if (stream is IDataChannel)
            {
                this._id = stream.Number.ToString();
                this._type = "DataChannel";
            }

            if (stream.Parent != null)
            {
                // Parents are saved recursively. The search-output lookup relies on them when the
                // configuration is loaded.
                this._parent = new StreamReference(stream.Parent);
            }

            this._source = new SourceReference(stream.Source);
        }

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

        /// <summary>
        /// Determines where this object is equal to another  object.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>True if objects are equal, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            StreamReference sref = obj as StreamReference;
            return String.Compare(this.GetHashString(), sref.GetHashString()) == 0;
        }

        /// <summary>
        /// Gets hash code of this object.
        /// </summary>
        /// <returns>Hash code of this object.</returns>
        public override int GetHashCode()
        {
            return GetHashString().GetHashCode();
        }

        /// <summary>
        /// Gets a hash string for identifying this stream reference in a manner
        /// that this object can be found by scanning a collection.
        /// </summary>
        /// <returns>The hash string.</returns>
        public string GetHashString()
        {
            // The source and parent are formatted recursively through ToString. A null parent
            // formats as "[]".
            return string.Format("{0}:[{1}]:{2}:[{3}]", _type, _source, _id, _parent);
        }
        public override string ToString()
        {
            return this.GetHashString();
        }
    }
}
