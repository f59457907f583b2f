/*
 * Exposes one video stream of a loaded XPA file as a seekable camera. The constructor reads the
 * stream name, sample count and first and last sample times from a short-lived sample provider.
 * CreateProvider gets a new provider from the shared file provider on each call.
 */
using System;
using System.Runtime.InteropServices;

namespace ObraNia.Sources
{
	[Serializable]
	internal sealed class XpaCamera : SeekableCamera
	{
		[NonSerialized]
		private IntegralFileProvider.IIntegralFileProvider _provider;

		internal XpaCamera(File source, int index, IntegralFileProvider.IIntegralFileProvider provider)
			: base(source, null, index, 1)
		{
			if (provider == null)
				throw new ArgumentNullException("provider");
			_provider = provider;

			// CreateProvider already needs _provider, so the null check above must come first.
			var baseProvider = CreateProvider(null) as IntegralBaseSampleProvider.IIntegralSampleProvider2;
			if (baseProvider == null)
				throw new ArgumentException("Could not create provider for video stream " + Number);
			try
			{
				Name = baseProvider.GetStreamName();
				SampleCount = baseProvider.GetSampleCount();
				Array dsgTimes, dsgFlags;
				baseProvider.GetSampleDetails(out dsgTimes, out dsgFlags);
				// A tick value of 0 would give 1601-01-01 UTC; an empty sample array makes these
				// indexes throw.
				TimeStart = DateTime.FromFileTimeUtc(((long[])dsgTimes)[0]);
				TimeEnd = DateTime.FromFileTimeUtc(((long[])dsgTimes)[SampleCount - 1]);
			}
			finally
			{
				if (Marshal.IsComObject(baseProvider))
					Marshal.FinalReleaseComObject(baseProvider);
			}
		}

		internal override object CreateProvider(RenderParameter parameter)
		{
			object provider = null;
			if (_provider != null)
				_provider.GetSampleProvider(Number, IntegralFileProvider.StreamTypes.STVideoStream, out provider);
			return provider;
		}

		/// <summary>
		/// Tags this camera as file-backed rather than live.
		/// </summary>
		public override CameraSourceType CameraSourceType
		{
			get { return CameraSourceType.File; }
		}
	}
}
