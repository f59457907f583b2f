/*
 * Exposes one audio stream of a loaded XPA file as a seekable channel. The constructor reads the
 * stream's name, sample count and first and last sample times once, and CreateProvider asks the
 * shared file provider for a new audio sample provider each time it is called.
 */
using System;
using System.Runtime.InteropServices;

namespace ObraNia.Sources
{
	[Serializable]
	internal sealed class XpaAudioChannel : SeekableAudioChannel
	{
		[NonSerialized]
		private IntegralFileProvider.IIntegralFileProvider _provider;

		internal XpaAudioChannel(File source, int index, IntegralFileProvider.IIntegralFileProvider provider)
			: base(source, null, index)
		{
			if (provider == null)
				throw new ArgumentNullException("provider");
			_provider = provider;

			// This provider is only used to read metadata, and the finally block releases it
			// straight away.
			var baseProvider = CreateProvider(null) as IntegralBaseSampleProvider.IIntegralSampleProvider2;
			if (baseProvider == null)
				throw new ArgumentException("Could not create provider for video stream " + Number);
			try
			{
				Name = baseProvider.GetStreamName();
				SampleCount = baseProvider.GetSampleCount();
				Array dsgTimes, dsgFlags;
				baseProvider.GetSampleDetails(out dsgTimes, out dsgFlags);
				// Sample times are FILETIME ticks in UTC; reading index 0 and SampleCount - 1
				// assumes the stream has at least one sample.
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
				_provider.GetSampleProvider(Number, IntegralFileProvider.StreamTypes.STAudioStream, out provider);
			return provider;
		}
	}
}
