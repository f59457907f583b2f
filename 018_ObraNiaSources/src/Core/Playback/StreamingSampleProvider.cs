namespace ObraNia.Sources
{
    using System;
    using DSGraphSupport;
    using IntegralBaseSampleProvider;

    /// <summary>
    /// Stands in the graph for a stream's sample provider while a <see cref="SyncManager"/> clocks
    /// the playback: the graph runs at its normal rate and asks for samples, and the samples of the
    /// lower provider are handed on once the clock has reached them.
    /// </summary>
    internal class StreamingSampleProvider : IIntegralSampleProvider2, IDisposable
    {
        /// <summary>
        /// The provider underneath and the clock it follows.
        /// </summary>
        internal sealed class SyncControlInfo
        {
            internal SyncControlInfo(object lowerProvider, SyncManager manager)
            {
                LowerProvider = lowerProvider;
                Manager = manager;
            }

            public object LowerProvider { get; private set; }
            public SyncManager Manager { get; private set; }
        }

        private long[] _times = new long[0];
        private int _last = -1;
        private int _seek = -1;

        public StreamingSampleProvider(object lowerProvider, SyncManager manager)
        {
            if (lowerProvider == null)
                throw new ArgumentNullException("lowerProvider");
            if (manager == null)
                throw new ArgumentNullException("manager");

            SyncControl = new SyncControlInfo(lowerProvider, manager);
        }

        public SyncControlInfo SyncControl { get; private set; }

        private IIntegralSampleProvider2 Lower
        {
            get { return (IIntegralSampleProvider2)SyncControl.LowerProvider; }
        }

        /// <summary>
        /// Gets whether the sample stamped <paramref name="sampleTime"/> may be handed on now.
        /// </summary>
        public bool IsSampleDue(long sampleTime)
        {
            return SyncControl.Manager.IsSampleDue(sampleTime);
        }

        /// <summary>
        /// Gets the time of the sample to be handed on next in the given direction (null past the
        /// last one).
        /// </summary>
        internal long? NextSampleTime(bool forward)
        {
            // Not yet placed after a seek: it may have a sample at the new position.
            if (_seek != SyncControl.Manager.SeekCount)
                return forward ? long.MinValue : long.MaxValue;

            long[] times = _times;
            int next = _last + (forward ? 1 : -1);
            return next >= 0 && next < times.Length ? times[next] : (long?)null;
        }

        /// <summary>
        /// Hands on the lower provider's next sample in the direction of play, whatever number the
        /// graph asks for: the first after a seek is the last one the position has reached. Until the
        /// clock reaches it the video is pending; with SkipFramePlayback, samples the clock has
        /// already passed are skipped; past the last sample the stream has ended.
        /// </summary>
        public DSGSReturnCodes GetSample(int sampleNumber, int ptrSampleBuffer, int sampleBufferSize, out int pBytesWrittenToSampleBuffer, out int pExtraDataOffset, out int pMediaTypeChanged, ref long pSampleTime)
        {
            pBytesWrittenToSampleBuffer = pExtraDataOffset = pMediaTypeChanged = 0;
            SyncManager manager = SyncControl.Manager;
            bool forward = manager.Rate >= 0;
            int step = forward ? 1 : -1;

            int seek = manager.SeekCount;
            if (seek != _seek || _last + step < 0 || _last + step >= _times.Length)
                ReadSampleTimes();
            if (seek != _seek)
            {
                _seek = seek;
                _last = LastReached(forward) - step;
                if (_last + step < 0 || _last + step >= _times.Length)
                    _last = forward ? -1 : _times.Length;
            }

            int next = _last + step;
            if (next < 0 || next >= _times.Length)
                return DSGSReturnCodes.DSGSEndOfStream;

            if (!IsSampleDue(_times[next]))
            {
                manager.Scrunch();
                return DSGSReturnCodes.DSGSProviderPendingVideo;
            }

            if (manager.SkipFramePlayback)
            {
                while (next + step >= 0 && next + step < _times.Length && IsSampleDue(_times[next + step]))
                    next += step;
            }

            pSampleTime = _times[next];
            DSGSReturnCodes result = Lower.GetSample(next, ptrSampleBuffer, sampleBufferSize, out pBytesWrittenToSampleBuffer, out pExtraDataOffset, out pMediaTypeChanged, ref pSampleTime);
            if (result == DSGSReturnCodes.DSGSNoError)
                _last = next;
            return result;
        }

        private void ReadSampleTimes()
        {
            Array times, flags;
            if (Lower.GetSampleDetails(out times, out flags) == DSGSReturnCodes.DSGSNoError && times is long[])
                _times = (long[])times;
        }

        /// <summary>
        /// Gets the sample the position has reached last in the direction of play (-1 with none).
        /// </summary>
        private int LastReached(bool forward)
        {
            int found = -1;
            for (int i = forward ? 0 : _times.Length - 1; i >= 0 && i < _times.Length && SyncControl.Manager.HasReached(_times[i]); i += forward ? 1 : -1)
                found = i;
            return found;
        }

        #region IIntegralSampleProvider2 (the rest is the lower provider's)

        public int GetSampleCount()
        {
            return Lower.GetSampleCount();
        }

        public DSGSReturnCodes GetSampleDetails(out Array saSampleTimes, out Array saSampleRecordFlags)
        {
            return Lower.GetSampleDetails(out saSampleTimes, out saSampleRecordFlags);
        }

        public DSGSReturnCodes GetSampleMediaInfo(int sampleNumber, out Array saAmMediaType, out Array saMediaFormatBlock, out Array saSampleExtraData)
        {
            return Lower.GetSampleMediaInfo(sampleNumber, out saAmMediaType, out saMediaFormatBlock, out saSampleExtraData);
        }

        public void GetSampleProviderCapabilities(out SampleProviderCapabilities pCapabilities)
        {
            Lower.GetSampleProviderCapabilities(out pCapabilities);
        }

        public string GetStreamName()
        {
            return Lower.GetStreamName();
        }

        public StreamTypes GetStreamType()
        {
            return Lower.GetStreamType();
        }

        #endregion

        public void Dispose()
        {
            IDisposable lower = SyncControl.LowerProvider as IDisposable;
            if (lower != null)
                lower.Dispose();
        }
    }
}
