namespace ObraNia.Sources
{
    using System;
    using System.Runtime.InteropServices;
    using DSGraphSupport;
    using IntegralBaseSampleProvider;

    /// <summary>
    /// Stands in the graph for a stream's sample provider while a <see cref="SyncManager"/> clocks
    /// the playback: the graph runs at its normal rate and asks for samples, and the samples of the
    /// lower provider are handed on once the clock has reached them. Its transport is the lower
    /// provider's, which a search provider plays by.
    /// </summary>
    internal class StreamingSampleProvider : IIntegralSampleProvider2, ISimpleTransport, IDisposable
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

        // A provider asked by request: the time of the last sample handed on (null: none since the
        // last seek), and the bytes and details of the sample read but not yet due (null: none).
        private long? _handedOn;
        private byte[] _held;
        private long _heldTime;
        private int _heldExtraDataOffset, _heldMediaTypeChanged;
        private bool _heldForward;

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
            if (_held != null)
                return _heldTime;

            long[] times = _times;
            int next = _last + (forward ? 1 : -1);
            return next >= 0 && next < times.Length ? times[next] : (long?)null;
        }

        /// <summary>
        /// Hands on the lower provider's next sample in the direction of play, whatever number the
        /// graph asks for. A provider that numbers its samples is asked by number: the first after a
        /// seek is the last one the position has reached; until the clock reaches it the video is
        /// pending; with SkipFramePlayback, samples the clock has already passed are skipped; past
        /// the last sample the stream has ended. Any other is asked by request (see
        /// GetRequestedSample).
        /// </summary>
        public DSGSReturnCodes GetSample(int sampleNumber, int ptrSampleBuffer, int sampleBufferSize, out int pBytesWrittenToSampleBuffer, out int pExtraDataOffset, out int pMediaTypeChanged, ref long pSampleTime)
        {
            pBytesWrittenToSampleBuffer = pExtraDataOffset = pMediaTypeChanged = 0;
            SyncManager manager = SyncControl.Manager;
            bool forward = manager.Rate >= 0;
            int step = forward ? 1 : -1;

            int seek = manager.SeekCount;
            if (seek != _seek || (_times.Length > 0 && (_last + step < 0 || _last + step >= _times.Length)))
                ReadSampleTimes();
            if (_times.Length == 0)
            {
                bool seeked = seek != _seek;
                _seek = seek;
                return GetRequestedSample(seeked, forward, ptrSampleBuffer, sampleBufferSize, out pBytesWrittenToSampleBuffer, out pExtraDataOffset, out pMediaTypeChanged, ref pSampleTime);
            }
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

        /// <summary>
        /// Asks a provider that gives no numbered samples (the DX search providers, Endura) the way
        /// it answers: the number is a SyncSampleType and the time the one asked for, which the
        /// provider sets to the time of the sample it gives. After a seek it gives the key frame
        /// closest to the position, handed on at once; then the next sample past the last one handed
        /// on in the direction of play, held until the clock reaches it.
        /// </summary>
        private DSGSReturnCodes GetRequestedSample(bool seeked, bool forward, int ptrSampleBuffer, int sampleBufferSize, out int written, out int extraDataOffset, out int mediaTypeChanged, ref long pSampleTime)
        {
            written = extraDataOffset = mediaTypeChanged = 0;
            if (seeked || (_held != null && _heldForward != forward))
                _held = null;
            if (seeked)
                _handedOn = null;

            if (_held == null)
            {
                SyncSampleType request = !_handedOn.HasValue ? SyncSampleType.Closest_I : forward ? SyncSampleType.Next : SyncSampleType.Previous;
                long time = _handedOn ?? SyncControl.Manager.PositionFileTime;
                DSGSReturnCodes result = Lower.GetSample((int)request, ptrSampleBuffer, sampleBufferSize, out written, out extraDataOffset, out mediaTypeChanged, ref time);
                if (result != DSGSReturnCodes.DSGSNoError || !_handedOn.HasValue || IsSampleDue(time))
                {
                    if (result == DSGSReturnCodes.DSGSNoError)
                        _handedOn = pSampleTime = time;
                    return result;
                }
                _held = new byte[written];
                if (written > 0)
                    Marshal.Copy(new IntPtr(ptrSampleBuffer), _held, 0, written);
                _heldTime = time;
                _heldExtraDataOffset = extraDataOffset;
                _heldMediaTypeChanged = mediaTypeChanged;
                _heldForward = forward;
                written = extraDataOffset = mediaTypeChanged = 0;
            }

            if (!IsSampleDue(_heldTime))
            {
                SyncControl.Manager.Scrunch();
                return DSGSReturnCodes.DSGSProviderPendingVideo;
            }
            if (_held.Length > sampleBufferSize)
            {
                Marshal.WriteInt32(new IntPtr(ptrSampleBuffer), _held.Length);
                return DSGSReturnCodes.DSGSBufferTooSmall;
            }
            if (_held.Length > 0)
                Marshal.Copy(_held, 0, new IntPtr(ptrSampleBuffer), _held.Length);
            written = _held.Length;
            extraDataOffset = _heldExtraDataOffset;
            mediaTypeChanged = _heldMediaTypeChanged;
            _handedOn = pSampleTime = _heldTime;
            _held = null;
            return DSGSReturnCodes.DSGSNoError;
        }

        /// <summary>
        /// Reads the times of a provider that numbers its samples (it gives as many as it counts);
        /// any other has none.
        /// </summary>
        private void ReadSampleTimes()
        {
            Array times, flags;
            bool numbered = Lower.GetSampleDetails(out times, out flags) == DSGSReturnCodes.DSGSNoError
                && times is long[] && times.Length > 0 && times.Length == Lower.GetSampleCount();
            _times = numbered ? (long[])times : new long[0];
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

        #region ISimpleTransport (the lower provider's; one with none does not support it)

        private ISimpleTransport LowerTransport
        {
            get { return SyncControl.LowerProvider as ISimpleTransport; }
        }

        public DSGSReturnCodes Pause()
        {
            return LowerTransport != null ? LowerTransport.Pause() : DSGSReturnCodes.DSGSFeatureNotSupported;
        }

        public DSGSReturnCodes Play(double dRate)
        {
            return LowerTransport != null ? LowerTransport.Play(dRate) : DSGSReturnCodes.DSGSFeatureNotSupported;
        }

        public DSGSReturnCodes SetPosition(long Position, int Final)
        {
            return LowerTransport != null ? LowerTransport.SetPosition(Position, Final) : DSGSReturnCodes.DSGSFeatureNotSupported;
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
