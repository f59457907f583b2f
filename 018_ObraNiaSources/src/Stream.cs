using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using Integral.Common;

namespace ObraNia.Sources
{
    /// <summary>
    /// Provides a base implementation for a stream.
    /// </summary>
    [Serializable]
    public abstract class Stream : IStream, IServiceProvider
    {
        /// <summary>
        /// Gets the type of this <see cref="Stream"/>.
        /// </summary>
        [Browsable(false)]
        public abstract StreamType Type { get; }

        /// <summary>
        /// Creates the provider for this stream.
        /// </summary>
        /// <param name="parameter">Render parameters</param>
        /// <returns>Created provider.</returns>
        /// <remarks>Deriving classes should override this operation to provide proper provider creation.
        /// The platform automatically calls this method when necessary.</remarks>
        internal abstract object CreateProvider(RenderParameter parameter = null);

        /// <summary>
        /// Services are created lazily, cached here, and reused for every later request of a
        /// compatible type.
        /// </summary>
        private readonly List<object> _services = new List<object>();
        protected readonly Dictionary<Type, Func<object>> ServiceBuilders = new Dictionary<Type, Func<object>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="Stream"/> class.
        /// </summary>
        protected Stream() {}

        /// <summary>
        /// Initializes a new instance of the <see cref="Stream"/> class.
        /// </summary>
        /// <param name="source">A <see cref="Source"/> object that represents the source of this stream.</param>
        /// <param name="name">A string that represents the name of this stream.</param>
        /// <param name="number">A integer that represents the number of this stream.</param>
        protected Stream(ISource source, string name, int number)
        {
            _source = source;
            _name = name;
            _number = number;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Stream"/> class.
        /// </summary>
        /// <param name="parent">A <see cref="Stream"/> object that represents the parent of this stream. The properties
        /// of this stream will be derived from <paramref name="parent"/> unless explicitly assigned.</param>
        /// <remarks>This constructor acts as a copy constructor.</remarks>
        protected Stream(Stream parent)
        {
            if(parent == null)
                throw new ArgumentNullException("parent");

            _name = parent.Name;
            _number = parent.Number;
            _parent = parent;
            // Each copy is one generation deeper than its parent, so a copy never equals its
            // parent under Equals.
            _generation = parent.Generation + 1;
            _source = parent.Source;
            IsMultiStream = parent.IsMultiStream;
            // The array reference is shared with the parent, not copied, so changing its elements
            // affects both streams.
            MultiStreamIds = parent.MultiStreamIds;
        }

        static Stream()
        {
            // Set once in the static constructor, so the default is to allow uncompressed
            // providers.
            AllowUncompressedProviders = true;
        }


        #region Properties

        /// <summary>
        /// Gets or sets the name of this <see cref="Stream"/>.
        /// </summary>
        [DisplayName("Name")]
        [DefaultValue("No Name")]
        [Browsable(true)]
        public virtual string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        private string _name;

        /// <summary>
        /// Gets or sets the number of this <see cref="Stream"/>.
        /// </summary>
        /// <remarks>Work In Progress. At present does not do anything.</remarks>
        [DefaultValue(0)]
        [DisplayName("Number")]
        [Browsable(false)]
        public virtual int Number
        {
            get { return _number; }
            set { _number = value; }
        }
        private int _number;

        /// <summary>
        /// Gets or sets the <see cref="Source"/> for this <see cref="Stream"/>.
        /// </summary>
        [DefaultValue(null)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual ISource Source
        {
            get { return _source; }
            set { _source = value; }
        }
        private ISource _source;

        [DefaultValue(0)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual int Generation
        {
            get { return _generation; }
            protected set { _generation = value; }
        }
        private int _generation;

        /// <summary>
        /// Gets or sets isMultiStream boolean to designate that IDirectShow needs to be fed all extra tags
        /// </summary>
        public bool IsMultiStream { get; set; }

        /// <summary>
        /// Gets or Sets the extra streams of the Stream that need to be fed into the multistream passthru
        /// </summary>
        public int[] MultiStreamIds { get; set; }

        /// <summary>
        /// Gets the parent of this <see cref="Stream"/>.
        /// </summary>
        /// <remarks>A Parent is typically set by the host application such as the Player. It is expected
        /// to remain constant during the lifetime of this stream. In the Player application, a stream returned
        /// from a search query is assigned as the parent to the live stream. The opposite is also true. In
        /// general, creating a copy of a stream and using <see cref="Parent"/> to maintain a link to the
        /// original stream allows the original stream to be returned to the host application as one would if
        /// it was performing a query operation.</remarks>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        public IStream Parent
        {
            get { return _parent; }
            protected set { _parent = value; }
        }
        private IStream _parent;

        #endregion

        #region Public Methods

        /// <summary>
        /// Renders this <see cref="Stream"/>.
        /// </summary>
        /// <param name="destination">The destination of the rendered stream.</param>
        /// <returns>A <see cref="IStreamRenderInfo"/> object that represents the information for the rendered stream. If rendering fails or
        /// is not supported by the <see cref="Stream"/>, null is returned.</returns>
        /// <exception cref="ArgumentNullException">If <paramref name="destination"/> is null.</exception>
        public IStreamRenderInfo Render(object destination)
        {
            try
            {
                // A RenderException is traced and turns into a null result. Any other exception
                // reaches the caller.
                return this.Render(new RenderParameter(destination));
            }
            catch (RenderException e)
            {
                Trace.WriteLine(e);
            }

            return null;
        }

        /// <summary>
        /// Renders this <see cref="Stream"/>.
        /// </summary>
        /// <param name="parameter">A <see cref="RenderParameter"/> object that represents the parameters of the rendering.</param>
        /// <returns>A <see cref="IStreamRenderInfo"/> object that represents the information for the rendered stream. If rendering fails or
        /// is not supported by the <see cref="Stream"/>, null is returned.</returns>
        /// <exception cref="ArgumentNullException">If <paramref name="parameter"/> is null.</exception>
        public IStreamRenderInfo Render(RenderParameter parameter)
        {
            // Only a concrete Source supplies a default player. Any other ISource implementation
            // gets a null result.
            var source = this.Source as Source;
            if (source != null)
            {
                return this.Render(parameter, source.GetDefaultStreamPlayer());
            }

            return null;
        }

        /// <summary>
        /// Renders this <see cref="Stream"/>.
        /// </summary>
        /// <param name="parameter">A <see cref="RenderParameter"/> object that represents the parameters of the rendering.</param>
        /// <param name="player">A <see cref="IStreamPlayer"/> object that will be used to render the stream.</param>
        /// <returns>
        /// A <see cref="IStreamRenderInfo"/> object that represents the information for the rendered stream. If rendering fails or
        /// is not supported by the <see cref="Stream"/>, null is returned.
        /// </returns>
        public IStreamRenderInfo Render(RenderParameter parameter, IStreamPlayer player)
        {
            if(player == null)
                throw new ArgumentNullException("player");

            // The cast throws InvalidCastException for any IStreamPlayer that is not a
            // StreamPlayer.
            var internalPlayer = (StreamPlayer)player;
            return internalPlayer.Render(this, parameter);
        }

        /// <summary>
        /// Gets a value specifying whether uncompressed providers are allowed to be rendered globally.
        /// </summary>
        public static bool AllowUncompressedProviders { get; private set; }

        /// <summary>
        /// Allows a delegate of Actions to use global uncompressed providers within the scope of a method.
        /// </summary>
        /// <param name="action">Action to invoke</param>
        public static void PreventUncompressedProviders(Action action)
        {
            // The flag is static and process-wide, so it also affects other threads while the
            // action runs. Nested calls turn it back on when the inner call ends.
            try
            {
                AllowUncompressedProviders = false;
                action.Invoke();
            }
            finally
            {
                AllowUncompressedProviders = true;
            }
        }

        /// <summary>
        /// Destroys the provider of this <see cref="Stream"/>.
        /// </summary>
        /// <param name="provider">Previously created provider.</param>
        /// <remarks>Deriving classes should override this operation to provide proper provider destruction.
        /// The platform automatically calls this method when necessary.</remarks>
        internal virtual void DestroyProvider(object provider)
        {
            if(provider == null)
                return;

            // Disposes first and then releases the COM object, so disposal runs while the COM
            // reference is still valid.
            if(provider is IDisposable)
                (provider as IDisposable).Dispose();

            if(Marshal.IsComObject(provider))
                Marshal.FinalReleaseComObject(provider);
        }

        /// <summary>
        /// Occurs when the rendering of this <see cref="Stream"/> is being progressed.
        /// </summary>
        /// <seealso cref="RenderProgressEventHandler"/>
        /// <seealso cref="RenderProgressEventArgs"/>
        public event RenderProgressEventHandler RenderProgress
        {
            add
            {
                // Handlers are held through a WeakMulticastDelegate, so a subscriber does not keep
                // itself alive by subscribing, and duplicate handlers are not added.
                _renderProgressChanged = WeakMulticastDelegate.CombineUnique(_renderProgressChanged, value);
            }
            remove { _renderProgressChanged = WeakMulticastDelegate.Remove(_renderProgressChanged, value); }
        }

        /// <summary>
        /// Raises the <see cref="RenderProgress"/> event.
        /// </summary>
        /// <param name="e">A <see cref="RenderProgressEventArgs"/> that provides the event data.</param>
        internal virtual void RaiseRenderProgress(RenderProgressEventArgs e)
        {
            var del = _renderProgressChanged;
            if(del != null)
                del.InvokeSafe(this, e);
        }

        /// <summary>
        /// Not serialized, so a deserialized stream starts with no subscribers.
        /// </summary>
        [NonSerialized]
        private WeakMulticastDelegate _renderProgressChanged;

        /// <summary>
        /// Occurs when the rendering of this <see cref="Stream"/> has been completed.
        /// </summary>
        /// <seealso cref="RenderCompleteEventHandler"/>
        public event RenderCompleteEventHandler RenderComplete
        {
            add
            {
                _renderComplete = WeakMulticastDelegate.CombineUnique(_renderComplete, value);
            }
            remove { _renderComplete = WeakMulticastDelegate.Remove(_renderComplete, value); }
        }

        /// <summary>
        /// Raises the <see cref="RenderComplete"/> event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that provides the event data.</param>
        internal virtual void RaiseRenderComplete(EventArgs e)
        {
            var del = _renderComplete;
            if(del != null)
                del.InvokeSafe(this, e);
        }

        [NonSerialized]
        private WeakMulticastDelegate _renderComplete;

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to the current <see cref="object"/>.
        /// </summary>
        /// <param name="obj">The <see cref="Object"/> to compare with the current <see cref="Object"/>.</param>
        /// <returns>
        /// <b>true</b> if the specified <see cref="Object"/> is equal to the current <see cref="Object"/>; otherwise, <b>false</b>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // If parameter is null, or they are not the same type, return false.
            if(obj == null || GetType() != obj.GetType())
                return false;

            // The type check above guarantees that this cast is not null.
            var stream = obj as IStream;

            if(this.Type != stream.Type)
                return false;

            // Uses a case-sensitive, culture-aware compare, and two null names count as equal.
            if(String.Compare(this.Name, stream.Name) != 0)
                return false;

            if(this.Number != stream.Number)
                return false;

            if(this.Generation != stream.Generation)
                return false;

            if(!Equals(this.Source, stream.Source))
                return false;

            if(!Equals(this.Parent, stream.Parent))
                return false;

            return true;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// <para>A integer that represents a hash code for this instance.</para>
        /// </returns>
        public override int GetHashCode()
        {
            // A null Name or Source hashes as 0. Parent is left out, so
            // streams that differ only by parent share a hash code, which is still allowed.
            return String.Format("{0}{1}{2}{3}{4}", this.Type, this.Name == null ? 0 : this.Name.GetHashCode(), this.Number, this.Generation, this.Source == null ? 0 : this.Source.GetHashCode()).GetHashCode();
        }

        /// <summary>
        /// Returns a <see cref="String"/> that represents the current <see cref="Object"/>.
        /// </summary>
        /// <returns>
        /// <para>A <see cref="String"/> that represents the current <see cref="Object"/>.</para>
        /// <para>By default, <see cref="ToString"/> returns the value of <see cref="Name"/>.</para>
        /// </returns>
        public override string ToString()
        {
            return this.Name;
        }

        #endregion

        #region Private/Internal Methods

        internal virtual void RenderAssociatedStreams(IStreamRenderInfo info) { }

        internal virtual void UnrenderAssociatedStreams(IStreamRenderInfo info) { }

        #endregion

        #region IServiceProvider

        public T GetService<T>() where T : class
        {
            // The lock ensures that two threads asking at once get the same cached instance.
            lock (_services)
            {
                var serviceType = typeof (T);
                // Returns the first cached service that is an instance of T, so a service
                // registered under a derived type also satisfies a request for its base type.
                var service = _services.FirstOrDefault(serviceType.IsInstanceOfType);

                if (service == null)
                {
                    service = CreateService(serviceType);
                    // Nothing is cached when no builder matches, so a builder added later can
                    // still be picked up.
                    if (service == null) return default(T);

                    _services.Add(service);
                }

                return (T)service;
            }
        }

        private object CreateService(Type serviceType)
        {
            // The first registered key that can be assigned to the requested type wins. If several
            // match, dictionary order decides which one is used.
            var type = ServiceBuilders.Keys.FirstOrDefault(serviceType.IsAssignableFrom);
            if (type == null)
                return null;

            return this.ServiceBuilders[type].Invoke();
        }

        #endregion
    }
}
