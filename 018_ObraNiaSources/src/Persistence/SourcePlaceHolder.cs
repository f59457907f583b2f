using System;
using System.Collections.Generic;

namespace ObraNia.Sources.Persistence
{
    /// <summary>
    /// Encapsulates a sequence based on a configuration stream reference.
    /// </summary>
    public class SourcePlaceHolder : Source
    {
        private StreamCollection _streams;

        internal SourcePlaceHolder(SourceReference reference)
        {
            // Reference must be set before Name, which is read from it.
            Reference = reference;
            Name = this.Reference.Name;
        }

        /// <summary>
        /// Gets the reference from which the place holder was resolved.
        /// </summary>
        internal SourceReference Reference { get; set; }

        /// <summary>
        /// Gets the actual answer to the source that this object is pretending to be
        /// if possible (if not it returns null).
        /// </summary>
        public ISource Source
        {
            get
            {
                // Actual can resolve back to this very placeholder, which is treated as
                // unresolved.
                ISource actual = this.Reference.Actual;

                if (actual is SourcePlaceHolder)
                {
                    return null;
                }

                return actual;
            }
        }

        /// <summary>
        /// Gets the source type (this attribute is stored in the persisted configuration).
        /// </summary>
        public override SourceType Type
        {
            get
            {
                // The case-insensitive match accepts the "Recorder", "TransactionalData", "File"
                // and "Search" strings written by SourceReference.SetRealObject. Any other value
                // maps to Unknown.
                if (String.Compare(this.Reference.Type, "recorder", true) == 0)
                {
                    return SourceType.Live;
                }
                else if (String.Compare(this.Reference.Type, "transactionaldata", true) == 0)
                {
                    return SourceType.Data;
                }
                else if (String.Compare(this.Reference.Type, "file", true) == 0)
                {
                    return SourceType.File;
                }
                else if (String.Compare(this.Reference.Type, "search", true) == 0)
                {
                    return SourceType.Search;
                }

                return SourceType.Unknown;
            }
        }

        /// <summary>
        /// Gets the stream collection (which, once resolved, would return
        /// all cameras, data, and audio channels from the source).
        /// </summary>
        public override StreamCollection Streams
        {
            get
            {
                // This collection is created lazily and always stays empty here. Callers get a
                // non-null collection with no streams in it.
                if (this._streams == null)
                {
                    this._streams = new StreamCollection();
                }

                return this._streams;
            }
        }

        /// <summary>
        /// Gets the default stream player.
        /// </summary>
        public override IStreamPlayer GetDefaultStreamPlayer()
        {
            // Each call returns a new player, so render info is tied to the instance that produced
            // it.
            return new StreamPlaceHolderPlayer();
        }
    }

    /// <summary>
    /// Encapsulates a stream player that behaves like a real player but
    /// doesn't actually do anything.
    /// </summary>
    public class StreamPlaceHolderPlayer : IStreamPlayer
    {
        public event EventHandler VideoSizeChanged;
        public event EventHandler PlaybackComplete;

        /// <summary>
        /// Gets the transport (we have none).
        /// </summary>
        public ITransport Transport
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the export (we have none).
        /// </summary>
        public IExport Export
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the smart search (we have none).
        /// </summary>
        public ISmartSearch SmartSearch
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the smart search raw data interface (we have none).
        /// </summary>
        public ISmartSearchData SmartSearchData
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the (network) sample authentication provider (we have none).
        /// </summary>
        public ISampleAuthentication SampleAuthentication
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the stream video format (depends on source).
        /// </summary>
        /// <remarks>Null means not available, which in our case always).</remarks>
        public IStreamVideoFormat StreamVideoFormat
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the (live) stream player quality (publically, IStreamQuality is returned).
        /// </summary>
        public IStreamPlayerQuality Quality
        {
            get { return null; }
        }

        /// <summary>
        /// Starts stream rendering.
        /// </summary>
        /// <param name="stream">Stream to render.</param>
        /// <param name="parameter">Rendering parameters.</param>
        /// <returns>
        /// Stream rendering information.  Note this is not used to eliminate the need for
        /// storing a reference to this object.
        /// </returns>
        public IStreamRenderInfo Render(IStream stream, RenderParameter parameter)
        {
            // The render info points back to this player so that Unrender can be routed to it
            // later.
            IStreamRenderInfo renderInfo = new StreamRenderInfo(
                stream, parameter, this);

            // need to add this to the default singleton so that stream status
            // can be queried
            StreamRenderInfoCollection.Instance.Add(renderInfo);

            return renderInfo;
        }

        /// <summary>
        /// Renders multiple streams simultaneously.
        /// </summary>
        /// <param name="streams">Collection of streams to render.</param>
        /// <param name="parameters">Collection of rendering parameters.</param>
        /// <returns>
        /// Collection of stream rendering information.  Note this is not used to eliminate the need for
        /// storing a reference to this object.
        /// </returns>
        public StreamRenderInfoCollection Render(IEnumerable<IStream> streams,
            IEnumerable<RenderParameter> parameters)
        {
            StreamRenderInfoCollection collection = new StreamRenderInfoCollection();

            using (IEnumerator<RenderParameter> parameterEnum = parameters.GetEnumerator())
            {
                // Streams and parameters are paired by position. Fewer parameters than streams
                // throws, while extra parameters are ignored. Streams rendered before the throw
                // stay in the singleton collection.
                foreach (IStream stream in streams)
                {
                    if (!parameterEnum.MoveNext())
                    {
                        throw new ArgumentOutOfRangeException();
                    }

                    collection.Add(Render(stream, parameterEnum.Current));
                }
            }

            return collection;
        }

        /// <summary>
        /// Stops stream rendering.
        /// </summary>
        /// <param name="info">Rendering operation to stop.</param>
        public void Unrender(IStreamRenderInfo info)
        {
            // need to remove this from the default singleton so that stream status
            // can be queried
            StreamRenderInfoCollection.Instance.Remove(info);
        }

        /// <summary>
        /// Stops stream rendering.
        /// </summary>
        /// <param name="infos">Rendering operations to stop.</param>
        public void Unrender(IEnumerable<IStreamRenderInfo> infos)
        {
            foreach (IStreamRenderInfo info in infos)
            {
                // Each item goes through the single-item overload, so the singleton collection is
                // updated the same way.
                this.Unrender(info);
            }
        }

        /// <summary>
        /// Adds a delegate to be fired on a new sample available from a particular
        /// stream running on the player.
        /// </summary>
        /// <param name="StreamID">ID of the stream for which to handle the new sample event.</param>
        /// <param name="del">Event handler accepting new sample objects.</param>
        public void AddNewSampleHandler(int StreamID, NewSampleDelegate del)
        {
        }

        /// <summary>
        /// Removes a delegate to handle the new sample event.
        /// </summary>
        /// <param name="StreamID">ID of the stream owning the event handler to remove.</param>
        /// <param name="del">Event handler accepting new sample objects.</param>
        public void RemoveNewSampleHandler(int StreamID, NewSampleDelegate del)
        {
        }

        /// <summary>
        /// Video size changed event.  Used to notify listeners the video size
        /// has changed.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        private void OnVideoSizeChanged(EventArgs e)
        {
            if (VideoSizeChanged != null)
            {
                VideoSizeChanged(this, e);
            }
        }

        /// <summary>
        /// Playback complete event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        private void OnPlaybackComplete(EventArgs e)
        {
            if (PlaybackComplete != null)
            {
                PlaybackComplete(this, e);
            }
        }
    }
}
