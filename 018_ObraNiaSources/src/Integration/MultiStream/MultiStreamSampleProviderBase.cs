using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using DSGraphSupport;
using IntegralBaseSampleProvider;

namespace ObraNia.Sources.Integration.MultiStream
{
    /// <summary>
    /// One sample provider over the streams of a multi-stream camera: it holds one provider per
    /// stream (stream n is _providers[n - 1]) and gives the graph stream 1's view. The per-stream
    /// calls go to that stream's provider unless a deriving class routes them otherwise; the
    /// *Internal helpers go through those calls.
    /// </summary>
    internal abstract class MultiStreamSampleProviderBase : IIntegralSampleProvider2, IBandwidthThrottleProvider, IDisposable
    {
        /// <summary>
        /// A stream of a camera is addressed on the recorder by one id: the stream id in the bits
        /// above the low byte, the zero-based camera number in the low byte. Every combined id is
        /// above 128, the recorder's camera range.
        /// </summary>
        const int CameraBits = 8;
        /// <summary>
        /// 255: the low byte, which holds the camera number.
        /// </summary>
        const int CameraMask = (1 << CameraBits) - 1;

        protected readonly List<object> _providers = new List<object>();
        protected string _address;
        protected string _userName;
        protected string _password;
        protected int _port;
        private bool _disposed;

        public int TotalStreams { get; protected set; }

        public int CameraId { get; protected set; }

        public static int ToCombinedId(int cameraNumber, int streamId)
        {
            // Only the low byte of the camera number is kept, so camera numbers must be 0 to 255.
            // Example: camera 2, stream 1 gives (1 << 8) | 2 = 258.
            return (streamId << CameraBits) | (cameraNumber & CameraMask);
        }

        public static int FromCombinedId(int combinedId, out int streamId)
        {
            // Reverse of ToCombinedId: 258 gives stream 1 and camera 2.
            streamId = combinedId >> CameraBits;
            return combinedId & CameraMask;
        }

        /// <summary>
        /// Creates the providers of all streams, once the stream's connection details are known.
        /// </summary>
        protected abstract void Initialize();

        /// <summary>
        /// Stream numbers are one-based. Stream 0, or a number past the last provider, throws
        /// ArgumentOutOfRangeException. A provider that is not a T gives null, and the per-stream
        /// calls then throw NullReferenceException.
        /// </summary>
        protected T GetProvider<T>(int streamNumber) where T : class
        {
            return _providers[streamNumber - 1] as T;
        }

        #region IIntegralSampleProvider2 (stream 1, as the graph sees it)

        public abstract DSGSReturnCodes GetSample(int SampleNumber, int PtrSampleBuffer, int SampleBufferSize,
            out int pBytesWrittenToSampleBuffer, out int pExtraDataOffset, out int pMediaTypeChanged, ref long pSampleTime);
        public abstract int GetSampleCount();
        public abstract DSGSReturnCodes GetSampleDetails(out Array saSampleTimes, out Array saSampleRecordFlags);
        public abstract DSGSReturnCodes GetSampleMediaInfo(int SampleNumber, out Array saAmMediaType, out Array saMediaFormatBlock, out Array saSampleExtraData);
        public abstract void GetSampleProviderCapabilities(out SampleProviderCapabilities pCapabilities);
        public abstract string GetStreamName();
        public abstract StreamTypes GetStreamType();

        #endregion

        #region Per stream

        public virtual DSGSReturnCodes GetSample(int StreamNumber, int SampleNumber, int PtrSampleBuffer, int SampleBufferSize,
            out int pBytesWrittenToSampleBuffer, out int pExtraDataOffset, out int pMediaTypeChanged, ref long pSampleTime)
        {
            return GetProvider<IIntegralSampleProvider2>(StreamNumber).GetSample(SampleNumber, PtrSampleBuffer, SampleBufferSize,
                out pBytesWrittenToSampleBuffer, out pExtraDataOffset, out pMediaTypeChanged, ref pSampleTime);
        }

        public virtual int GetSampleCount(int StreamNumber)
        {
            return GetProvider<IIntegralSampleProvider2>(StreamNumber).GetSampleCount();
        }

        public virtual DSGSReturnCodes GetSampleDetails(int StreamNumber, out Array saSampleTimes, out Array saSampleRecordFlags)
        {
            return GetProvider<IIntegralSampleProvider2>(StreamNumber).GetSampleDetails(out saSampleTimes, out saSampleRecordFlags);
        }

        public virtual DSGSReturnCodes GetSampleMediaInfo(int StreamNumber, int SampleNumber, out Array saAmMediaType, out Array saMediaFormatBlock, out Array saSampleExtraData)
        {
            return GetProvider<IIntegralSampleProvider2>(StreamNumber).GetSampleMediaInfo(SampleNumber,
                out saAmMediaType, out saMediaFormatBlock, out saSampleExtraData);
        }

        protected DSGSReturnCodes GetSampleInternal(int streamNumber, int sampleNumber, int ptrSampleBuffer, int sampleBufferSize,
            out int bytesWritten, out int extraDataOffset, out int mediaTypeChanged, ref long sampleTime)
        {
            return GetSample(streamNumber, sampleNumber, ptrSampleBuffer, sampleBufferSize,
                out bytesWritten, out extraDataOffset, out mediaTypeChanged, ref sampleTime);
        }

        protected int GetSampleCountInternal(int streamNumber)
        {
            return GetSampleCount(streamNumber);
        }

        protected DSGSReturnCodes GetSampleDetailsInternal(int streamNumber, out Array sampleTimes, out Array sampleRecordFlags)
        {
            return GetSampleDetails(streamNumber, out sampleTimes, out sampleRecordFlags);
        }

        protected DSGSReturnCodes GetSampleMediaInfoInternal(int streamNumber, int sampleNumber, out Array amMediaType, out Array mediaFormatBlock, out Array sampleExtraData)
        {
            return GetSampleMediaInfo(streamNumber, sampleNumber, out amMediaType, out mediaFormatBlock, out sampleExtraData);
        }

        /// <summary>
        /// Name, type and capabilities have no per-stream virtual. These three go straight to the
        /// stream's provider, and no override reroutes them.
        /// </summary>
        protected string GetStreamNameInternal(int streamNumber)
        {
            return GetProvider<IIntegralSampleProvider2>(streamNumber).GetStreamName();
        }

        protected StreamTypes GetStreamTypeInternal(int streamNumber)
        {
            return GetProvider<IIntegralSampleProvider2>(streamNumber).GetStreamType();
        }

        protected void GetSampleProviderCapabilitiesInternal(int streamNumber, out SampleProviderCapabilities capabilities)
        {
            GetProvider<IIntegralSampleProvider2>(streamNumber).GetSampleProviderCapabilities(out capabilities);
        }

        #endregion

        /// <summary>
        /// All streams of the camera share the allowance of the key.
        /// </summary>
        public void SetThrottleKey(string key)
        {
            // Providers that do not throttle are skipped. With no providers this does nothing.
            foreach (var throttled in _providers.OfType<IBandwidthThrottleProvider>())
            {
                throttled.SetThrottleKey(key);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose does nothing.
            if (_disposed)
                return;

            if (disposing)
            {
                // A provider may be both disposable and a COM object. It is disposed first, then
                // every COM reference to it is released.
                foreach (var provider in _providers)
                {
                    var disposable = provider as IDisposable;
                    if (disposable != null)
                        disposable.Dispose();
                    if (Marshal.IsComObject(provider))
                        Marshal.FinalReleaseComObject(provider);
                }
                // After this, GetProvider throws for every stream number.
                _providers.Clear();
            }
            _disposed = true;
        }
    }
}
