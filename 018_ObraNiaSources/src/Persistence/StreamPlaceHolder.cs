using System;

namespace ObraNia.Sources.Persistence
{
    /// <summary>
    /// A stream place holder is a stream that yet eludes our comprehension.
    /// You can't use methods like FindByIPAddress or GetStream to obtain a place holder
    /// (you only get it from a collection of streams).  After all, it's literally meant
    /// to act as a placeholder that encapsulates a stream reference from a client
    /// configuration until this reference is resolved into a tangible object.
    /// </summary>
    public class StreamPlaceHolder : IStream, IServiceProvider
    {
        /// <summary>
        /// The events are cleared only explicitly. The placeholder never raises them itself.
        /// </summary>
        internal StreamPlaceHolder(StreamReference reference) 
        {
            this.Reference = reference;
            this.RenderProgress = null;
            this.RenderComplete = null;
        }

        /// <summary>
        /// Gets the reference from which the place holder was resolved.
        /// </summary>
        internal StreamReference Reference { get; set; }

        /// <summary>
        /// Gets the actual answer to the stream that this object is pretending to be
        /// if possible (if not it returns null).
        /// </summary>
        public IStream Stream
        {
            get
            {
                // Actual can return this placeholder itself, which is reported as unresolved.
                IStream actual = this.Reference.Actual;

                if (actual is StreamPlaceHolder)
                {
                    return null;
                }

                return actual;
            }
        }

        /// <summary>
        /// Returns the display name of this stream.
        /// </summary>
        /// <returns>The display name.</returns>
        public override string ToString()
        {
            return this.Name;
        }
        #region IStream
        /// <summary>
        /// Gets the data source.
        /// </summary>
        public ISource Source
        {
            get
            {
                // Note that the reference used to create this place holder has an actual source
                // reference; we use that as the live instance instead of us creating one here.
                return this.Reference.Source.Actual;
            }
            set
            {
                this.Reference.Source.Actual = value;
            }
        }
        /// <summary>
        /// Gets the type.
        /// </summary>
        public StreamType Type
        {
            get 
            {
                // The case-insensitive match accepts "Camera", "AudioChannel" and "DataChannel" as
                // written by StreamReference.SetRealObject.
                if (String.Compare(this.Reference.Type, "camera", true) == 0)
                {
                    return StreamType.Video;
                }
                else if (String.Compare(this.Reference.Type, "audiochannel", true) == 0)
                {
                    return StreamType.Audio;
                }
                else if (String.Compare(this.Reference.Type, "datachannel", true) == 0)
                {
                    return StreamType.Data;
                }

                return StreamType.Unknown;
            }
        }

        /// <summary>
        /// Gets or sets the stream name.
        /// </summary>
        public string Name
        {
            get 
            {
                switch (this.Type)
                {
                    case StreamType.Video:
                        // The display name is built from the saved source name and ID. For
                        // example, source "Lobby" with ID "3" gives "Camera ID 3 (Lobby)".
                        return string.Format("Camera ID {1} ({0})", this.Reference.Source.Name,
                            this.Reference.Id);
                    case StreamType.Audio:
                        return string.Format("Audio Channel {1} ({0})", this.Reference.Source.Name,
                            this.Reference.Id);
                    case StreamType.Data:
                        return string.Format("Data Channel {1} ({0})", this.Reference.Source.Name,
                            this.Reference.Id);
                    case StreamType.Unknown:
                    default:
                        return string.Format("Unknown ID {1} ({0})", this.Reference.Source.Name,
                            this.Reference.Id);
                }
            }
            // Names are derived, so assigned values are discarded.
            set
            {
                // dummy implementation so that set can be called without an exception
            }
        }

        /// <summary>
        /// Gets or sets the stream number.
        /// </summary>
        public int Number
        {
            get
            {
                int number;
                // An ID that is not a number, such as a GUID data channel ID, reports -1.
                if (Int32.TryParse(Reference.Id, out number))
                {
                    return number;
                }

                return -1;
            }
            set
            {
                this.Reference.Id = value.ToString();
            }
        }

        /// <summary>
        /// Gets the parent stream (null is returned if unresolved).
        /// </summary>
        public IStream Parent
        {
            get 
            {
                IStream actual = this.Stream;
                // The parent comes from the resolved stream, not from the saved parent reference.
                return actual == null ? null : actual.Parent;
            }
        }

        /// <summary>
        /// Gets the generation.
        /// </summary>
        public int Generation
        {
            get { return 1; }
        }

        /// <summary>
        /// Gets a value indicating whether this is a multi-stream.
        /// </summary>
        public bool IsMultiStream { get; set; }

        /// <summary>
        /// Gets or sets the multi-stream stream IDs.
        /// </summary>
        public int[] MultiStreamIds { get; set; }

        #endregion
        #region IRender
        /// <summary>
        /// Renders the placeholder through its source's player (a SourcePlaceHolder gives a
        /// StreamPlaceHolderPlayer, which only records the render).
        /// </summary>
        public IStreamRenderInfo Render(object destination)
        {
            return this.Render(new RenderParameter(destination));
        }

        public IStreamRenderInfo Render(RenderParameter parameter)
        {
            IStreamPlayer player = this.Source != null ? this.Source.GetDefaultStreamPlayer() : new StreamPlaceHolderPlayer();
            return this.Render(parameter, player);
        }

        public IStreamRenderInfo Render(RenderParameter parameter, IStreamPlayer player)
        {
            if (player == null)
                throw new ArgumentNullException("player");
            return player.Render(this, parameter);
        }

        /// <summary>
        /// Render progress event notification.
        /// </summary>
        public event RenderProgressEventHandler RenderProgress;

        /// <summary>
        /// Render complete event notification.
        /// </summary>
        public event RenderCompleteEventHandler RenderComplete;

        /// <summary>
        /// Fires the 'OnRenderProgress' event.
        /// </summary>
        /// <param name="progress">Progress as percent complete (0 to 99: the value
        /// 100 signifies completion).</param>
        protected virtual void OnRenderProgress(int progress)
        {
            if (RenderProgress != null)
            {
                RenderProgress(this, new RenderProgressEventArgs(progress));
            }
        }

        /// <summary>
        /// Fires the 'OnRenderComplete' event.
        /// </summary>
        protected virtual void OnRenderComplete()
        {
            if (RenderComplete != null)
            {
                RenderComplete(this, EventArgs.Empty);
            }
        }
        #endregion
        #region IServiceProvider
        /// <summary>
        /// Gets an object that provides custom service support (like GetService())
        /// </summary>
        /// <returns>Always null.</returns>
        public T GetService<T>() where T : class
        {
            return null;
        }
        #endregion
    }
}
