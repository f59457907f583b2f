using System;
using DSGraphSupport;
using IntegralBaseSampleProvider;

namespace ObraNia.Sources
{
    /// <summary>
    /// Live Sample Provider given an initial <see cref="IIntegralSampleProvider2"/>, and a object that stores any created samples
    /// </summary>
    internal class ExtendableLiveSampleProvider : IIntegralSampleProvider2, IDisposable
    {
        /// <summary>
        /// Raised when a new sample is returnable for the given provider.
        /// </summary>
        public event EventHandler<SampleEventArgs> NewSample;

        /// <summary>
        /// Raised when the provider has reached the end offset, and the live provider completes.
        /// </summary>
        public event EventHandler Completed;

        private void OnCompleted()
        {
            var handler = Completed;
            if(handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void OnNewSample(Sample sample)
        {
            var handler = NewSample;
            if(handler != null)
            {
                handler(this, new SampleEventArgs(sample));
            }
        }

        /// <summary>
        /// Lock object for providing thread safety to the <see cref="_liveSampleProvider"/> object.
        /// </summary>
        private readonly object _syncLock = new object();

        /// <summary>
        /// Time end for the provider. Once the provider hits this timestamp the GetSample method will return DSGSReturnCodes.DSGSEndOfStream.
        /// </summary>
        private readonly long _timeEnd;

        /// <summary>
        /// Gets the inner live sample provider
        /// </summary>
        private IIntegralSampleProvider2 _liveSampleProvider;

        /// <summary>
        /// Initializes an instance of the <see cref="ExtendableLiveSampleProvider"/> class.
        /// </summary>
        /// <param name="liveSampleProvider">Live sample provider that is unaware of any previous playback before creating this extended sample provider.</param>
        /// <param name="timeEnd">Timestamp being played to which the provider extends (File Time Utc)</param>
        public ExtendableLiveSampleProvider(IIntegralSampleProvider2 liveSampleProvider, DateTime timeEnd)
        {
            _liveSampleProvider = liveSampleProvider;
            // Stored as UTC file time so it can be compared directly with the sample times in
            // GetSample.
            _timeEnd = timeEnd.ToFileTimeUtc();
        }

        /// <summary>
        /// Return stream name.
        /// </summary>
        /// <returns>
        /// Returns stream name as a string.
        /// </returns>
        public string GetStreamName()
        {
            lock (_syncLock)
            {
                return _liveSampleProvider.GetStreamName();
            }
        }

        /// <summary>
        /// Return stream type.
        /// </summary>
        /// <returns>
        /// Returns stream type as StreamType enumeration.
        /// </returns>
        public StreamTypes GetStreamType()
        {
            lock (_syncLock)
            {
                return _liveSampleProvider.GetStreamType();
            }
        }

        /// <summary>
        /// Return sample count.
        /// </summary>
        /// <returns>
        /// Returns sample count for the stream.
        /// </returns>
        public int GetSampleCount()
        {
            lock (_syncLock)
            {
                return _liveSampleProvider.GetSampleCount();
            }
        }

        /// <summary>
        /// Return sample details.
        /// </summary>
        /// <param name="saSampleTimes">
        /// Sample times.
        /// </param>
        /// <param name="saSampleRecordFlags">
        /// Sample record flags.
        /// </param>
        /// <returns>
        /// Returns DSGS status code.
        /// </returns>
        public DSGSReturnCodes GetSampleDetails(out Array saSampleTimes, out Array saSampleRecordFlags)
        {
            lock (_syncLock)
            {
                return _liveSampleProvider.GetSampleDetails(out saSampleTimes, out saSampleRecordFlags);
            }
        }

        /// <summary>
        /// GetSample
        /// </summary>
        /// <param name="sampleNumber">Sample number to retrieve</param>
        /// <param name="ptrSampleBuffer">Pointer to a fixed buffer to write into</param>
        /// <param name="sampleBufferSize">Size of the fixed buffer</param>
        /// <param name="pBytesWrittenToSampleBuffer">Actual bytes written from the underlying sample</param>
        /// <param name="pExtraDataOffset">Offset (in samples) of valid extra data available in the sample (if any)</param>
        /// <param name="pMediaTypeChanged">Whether the media type changed before this sample</param>
        /// <param name="pSampleTime">The timestamp to retrieve sample for (File Time UTC)</param>
        /// <returns>Specifies the return code of the underlying GetSample method on the <see cref="_liveSampleProvider"/>.</returns>
        public DSGSReturnCodes GetSample(int sampleNumber, int ptrSampleBuffer, int sampleBufferSize, out int pBytesWrittenToSampleBuffer, out int pExtraDataOffset, out int pMediaTypeChanged, ref long pSampleTime)
        {
            try
            {
                // Only a requested time beyond the end stops the stream. A time equal to the end
                // is still fetched. Completed is raised on every call past the end, not just the
                // first.
                if(pSampleTime > _timeEnd)
                {
                    pBytesWrittenToSampleBuffer = 0;
                    pExtraDataOffset = 0;
                    pMediaTypeChanged = 0;
                    this.OnCompleted();
                    return DSGSReturnCodes.DSGSEndOfStream;
                }

                var sample = new Sample();

                DSGSReturnCodes dsgsReturnCode;
                // Only the call to the inner provider is locked. The event is raised outside the
                // lock, so subscribers that take their own locks cannot deadlock against
                // _syncLock.
                lock (_syncLock)
                {
                    dsgsReturnCode = sample.Fill(_liveSampleProvider, sampleNumber, ptrSampleBuffer, sampleBufferSize, out pBytesWrittenToSampleBuffer, out pExtraDataOffset, out pMediaTypeChanged, ref pSampleTime);
                }

                if (dsgsReturnCode == DSGSReturnCodes.DSGSBufferTooSmall)
                {
                    // The size written into the caller's buffer is the cached Buffer length, and
                    // that is the sampleBufferSize the caller offered.
                    System.Runtime.InteropServices.Marshal.WriteInt32(new IntPtr(ptrSampleBuffer), sample.Buffer.Length);
                    return DSGSReturnCodes.DSGSBufferTooSmall;
                }
                else if(dsgsReturnCode == DSGSReturnCodes.DSGSNoError)
                {
                    // Only successful samples are published. Failed reads and reads that are short
                    // on buffer space never reach subscribers.
                    this.OnNewSample(sample);
                    return DSGSReturnCodes.DSGSNoError;
                }

                return dsgsReturnCode;
            }
            catch (Exception e)
            {
                // Shows the error and then rethrows it, so the caller still receives the
                // exception.
                Integral.ErrorHandler.ErrorDebug.ShowException(e);
                throw;
            }
        }

        /// <summary>
        /// Return sample media info.
        /// </summary>
        /// <param name="sampleNumber">
        /// Sample number.
        /// </param>
        /// <param name="saAmMediaType">
        /// Media type.
        /// </param>
        /// <param name="saMediaFormatBlock">
        /// Media format block.
        /// </param>
        /// <param name="saSampleExtraData">
        /// Sample extra data.
        /// </param>
        /// <returns>
        /// Returns DSGS status code.
        /// </returns>
        public DSGSReturnCodes GetSampleMediaInfo(int sampleNumber, out Array saAmMediaType, out Array saMediaFormatBlock, out Array saSampleExtraData)
        {
            lock (_syncLock)
            {
                return _liveSampleProvider.GetSampleMediaInfo(sampleNumber, out saAmMediaType, out saMediaFormatBlock, out saSampleExtraData);
            }
        }

        /// <summary>
        /// Get sample provider capabilities.
        /// </summary>
        /// <param name="pCapabilities">
        /// Sample provider capabilities.
        /// </param>
        public void GetSampleProviderCapabilities(out SampleProviderCapabilities pCapabilities)
        {
            lock (_syncLock)
            {
                _liveSampleProvider.GetSampleProviderCapabilities(out pCapabilities);
            }
        }

        /// <summary>
        /// Can be called more than once, because the null check makes later calls do nothing. Any
        /// other member called after Dispose will throw on the null inner provider.
        /// </summary>
        public void Dispose()
        {
            lock(_syncLock)
            {
                if(_liveSampleProvider == null)
                {
                    return;
                }

                _liveSampleProvider.TryDispose();
                _liveSampleProvider = null;
            }
        }
    }
}
