using System;
using System.Threading;

namespace ObraNia.Sources
{
	/// <summary>
	/// Represents the abstract base class for all Source classes.
	/// </summary>
	[Serializable]
	public abstract class Source : ISource, IDisposable
	{
		/// <summary>
		/// Every constructed Source registers itself in the global SourceCollection and stays
		/// referenced there until Dispose.
		/// </summary>
		private string _name;
		/// <summary>
		/// Not serialized, so a deserialized instance starts as not disposed.
		/// </summary>
		[NonSerialized]
		private int _disposed;

		/// <summary>
		/// This function returns a decoder that depending on the source is used to decode or define the size etc...
		/// </summary>
		/// <returns></returns>
		public abstract IStreamPlayer GetDefaultStreamPlayer();

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the Source.
		/// </summary>
		protected Source()
		{
			if( !SourceCollection.Instance.Contains( this ) )
				SourceCollection.Instance.Add( this );
		}

		/// <summary>
		/// Initializes a new instance of the Source.
		/// </summary>
		protected Source( string name )
			: this()
		{
			Name = name;
		}
		#endregion

		#region ISource Implementation
		/// <summary>
		/// Gets or sets a value indicating the name of this ISource. This property is required.
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}
		/// <summary>
		/// Gets a value indicating the generic type of this ISource.
		/// </summary>
		public virtual SourceType Type
		{
			get
			{
				return SourceType.Unknown;
			}
		}
		/// <summary>
		/// Gets the collection of IStreams that are available to this ISource.
		/// </summary>
		public virtual StreamCollection Streams
		{
			get
			{
				return new StreamCollection();
			}
		}
		/// <summary>
		/// Gets a collection of camera streams available to this source.  This
		/// method extracts the streams from the Streams collection.
		/// </summary>
		public CameraCollection Cameras
		{
			get
			{
				return Streams.Cameras;
			}
		}
		/// <summary>
		/// Gets a collection of audio streams available to this source.  This
		/// method extracts the streams from the Streams collection.
		/// </summary>
		public AudioChannelCollection AudioChannels
		{
			get
			{
				return Streams.AudioChannels;
			}
		}
		/// <summary>
		/// Gets a collection of data streams available to this source.  This
		/// method extracts the streams from the Streams collection.
		/// </summary>
		public DataChannelCollection DataChannels
		{
			get
			{
				return Streams.DataChannels;
			}
		}

		/// <summary>
		/// Reinitializes this media source.
		/// </summary>
		public virtual void Refresh()
		{
		}
		#endregion

		#region IDisposable Implementation
		//Derived classes can use IsDisposed to prevent from calling methods when disposed.
		protected bool IsDisposed
		{
			get
			{
				return _disposed > 0;
			}
		}
		/// <summary>
		/// Called to cleanup any native resources.
		/// </summary>
		public void Dispose()
		{
			// The atomic increment lets exactly one caller, on any thread, run the cleanup. Later
			// calls only raise the counter.
			int disposed = Interlocked.Increment( ref _disposed );
			if( disposed == 1 )
			{
				// We don't want to dispose ourselves
				// twice in the collection! so remove
				// ourselves now.
				SourceCollection.Instance.Remove( this );

				// Unrender all of the streams that the user
				// didn't unrender before they called dispose
				SafelyUnrenderAllStreams();

				// Call the virtual method that derived classes
				// should implement to cleanup their object but
				// not themselves.
				Dispose( true );

				// The user has cleaned up this object, so it
				// does not need to be finalized.
				GC.SuppressFinalize( this );
			}
		}
		/// <summary>
		/// Virtual method that can be overridden by derived class to release associated unmanaged resources.
		/// </summary>
		protected virtual void Dispose( bool disposing )
		{
			//Derived classes should implement unmanaged cleanup...
		}
		protected void SafelyUnrenderAllStreams()
		{
			// Checks IsInstanceCreated so disposing a source never forces creation of the
			// render-info singleton.
			if( StreamRenderInfoCollection.IsInstanceCreated )
			{
				StreamRenderInfoCollection sris = StreamRenderInfoCollection.Instance.FindAllBySource( this );
				sris.UnrenderRange( null );
				sris.Clear();
			}
		}
		protected void RaiseExceptionIfNecessary()
		{
			// The lock does not order this check against Dispose, which uses Interlocked without
			// it, so a concurrent Dispose can still begin right after the check passes.
			lock( this )
			{
				if( _disposed > 0 )
				{
					throw new ObjectDisposedException( Name );
				}
			}
		}
		#endregion

		public override string ToString()
		{
			return Name;
		}
	}
}
