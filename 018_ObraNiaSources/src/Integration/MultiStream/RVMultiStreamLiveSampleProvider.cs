/*
 * Serves a multi-stream live camera as one sample provider. One live provider is built per stream,
 * and each is polled by its own background LiveSampleThread. LiveSampleSync then groups the
 * returned samples by timestamp into LiveSampleSequence sets, each meant to hold one sample per
 * stream. Completed sets wait in a queue. A request for stream 1 takes the next set, and requests
 * for the other stream numbers then take their samples from that same set. SetStreamInfo has to
 * run before any sample request, because it stores the connection details and calls Initialize,
 * which builds the providers and starts the threads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Integral.Common.Utility;
using DSGraphSupport;
using IntegralBaseSampleProvider;
using IntegralRVProviders;

namespace ObraNia.Sources.Integration.MultiStream
{
    /// <summary>
    /// Implements both the multi-stream base provider and IRVLiveVideoProvider. The stream-1
    /// members forward to the base class's internal methods with stream number 1, while the
    /// stream-numbered GetSample reads from the LiveSampleSync created in Initialize.
    /// </summary>
    internal sealed class RVMultiStreamLiveSampleProvider : MultiStreamSampleProviderBase, IRVLiveVideoProvider
    {
        #region Fields

        /// <summary>
        /// Created by Initialize, so it stays null until SetStreamInfo has run; the stream-numbered
        /// GetSample dereferences it without a check.
        /// </summary>
        private LiveSampleSync _liveSampleSync;
        private readonly string _cameraName; //Used for debugging.
        private readonly int _frameRate;
        private readonly int _frameInterval;
        /// <summary>
        /// Twice the frame interval; a GetSample call slower than this is logged as slow.
        /// </summary>
        private readonly int _frameIntervalThreshold;
        private bool _disposed;
        /// <summary>
        /// Next stream number used by the single-stream GetSample; it cycles through
        /// 1..TotalStreams.
        /// </summary>
        private int _getSampleStreamNumber = 1;
        /// <summary>
        /// Time the stream-numbered GetSample last returned, used to log long gaps between requests
        /// from higher layers.
        /// </summary>
        private DateTime _lastGetSample = DateTime.Now;

        #endregion Fields

        #region Constructors

        public RVMultiStreamLiveSampleProvider(int totalStreams, int frameRate, string cameraName = null)
        {
            TotalStreams = totalStreams;
            _cameraName = cameraName ?? string.Empty;
            _frameRate = frameRate;
            // Integer division: 30 fps gives 33 ms and a 66 ms threshold, 25 fps gives 40 ms and
            // 80 ms. A frame rate of zero throws DivideByZeroException here.
            _frameInterval = 1000 / _frameRate;
            _frameIntervalThreshold = _frameInterval * 2;
        }

        #endregion Constructors

        #region MultiStreamSampleProviderBase Overrides

        // All "Stream 1" methods are invoked by GEM and Comlink directly via Integral.Rview.dll.
        // So, we have to just return the methods of the very first provider in our list.

        /// <summary>
        /// Returns the stream name for Stream 1.
        /// </summary>
        public override string GetStreamName()
        {
            return GetStreamNameInternal(1);
        }

        /// <summary>
        /// Returns the stream type for Stream 1.
        /// </summary>
        public override StreamTypes GetStreamType()
        {
            return GetStreamTypeInternal(1);
        }

        /// <summary>
        /// Returns the sample count for Stream 1.
        /// </summary>
        public override int GetSampleCount()
        {
            return GetSampleCountInternal(1);
        }

        /// <summary>
        /// Returns the sample details for Stream 1.
        /// </summary>
        public override DSGSReturnCodes GetSampleDetails(out Array saSampleTimes, out Array saSampleRecordFlags)
        {
            return GetSampleDetailsInternal(1, out saSampleTimes, out saSampleRecordFlags);
        }

        /// <summary>
        /// Single-stream entry point: serves the streams in turn, one per call, through
        /// GetSampleInternal, always passing 0 as the sample number regardless of SampleNumber.
        /// </summary>
        public override DSGSReturnCodes GetSample(int SampleNumber, int PtrSampleBuffer, int SampleBufferSize,
            out int pBytesWrittenToSampleBuffer, out int pExtraDataOffset, out int pMediaTypeChanged, ref long pSampleTime)
        {
            DSGSReturnCodes result = GetSampleInternal(_getSampleStreamNumber, 0, PtrSampleBuffer, SampleBufferSize,
                out pBytesWrittenToSampleBuffer, out pExtraDataOffset, out pMediaTypeChanged, ref pSampleTime);

            // Keeps track of which stream to pass into the "_liveSampleSync" instance.
            if (result == DSGSReturnCodes.DSGSNoError)
            {
                // Advances only after a success. With TotalStreams of 3 the calls use 1, 2, 3, 1,
                // 2, 3 and so on.
                _getSampleStreamNumber++;
                if (_getSampleStreamNumber > TotalStreams)
                {
                    _getSampleStreamNumber = 1;
                }
            }
            else
            {
                // Any failure restarts the cycle at stream 1, the stream number on which
                // LiveSampleSync.GetSample begins a new sequence, so the next call starts a fresh
                // set rather than the rest of a failed one.
                _getSampleStreamNumber = 1;
            }

            return result;
        }

        public override DSGSReturnCodes GetSampleMediaInfo(int SampleNumber, out Array saAmMediaType, out Array saMediaFormatBlock, out Array saSampleExtraData)
        {
            // Media info is taken from stream 1's provider whatever SampleNumber is.
            return GetSampleMediaInfoInternal(1, SampleNumber, out saAmMediaType, out saMediaFormatBlock, out saSampleExtraData);
        }

        public override void GetSampleProviderCapabilities(out SampleProviderCapabilities pCapabilities)
        {
            GetSampleProviderCapabilitiesInternal(1, out pCapabilities);
        }

        /// <summary>
        /// Called from SetStreamInfo once the connection fields are set. It builds and configures
        /// one provider per stream, wraps each with its stream number, and then creates the
        /// LiveSampleSync, whose constructor starts the sampling threads at once. TotalStreams must
        /// be at least 1, since LiveSampleSync reads the camera name from the first provider.
        /// </summary>
        protected override void Initialize()
        {
            List<LiveSampleProvider> sampleProviders = new List<LiveSampleProvider>();

            // Setup each provider and stream.
            for (int streamNumber = 1; streamNumber <= TotalStreams; streamNumber++)
            {
                CRVLiveVideoProviderClass provider = new CRVLiveVideoProviderClass();
                _providers.Add(provider);

                IRVLiveVideoProvider liveVideoProvider = GetProvider<IRVLiveVideoProvider>(streamNumber);
                // Every stream gets the same address and credentials but its own id, combined from
                // CameraId and the stream number.
                liveVideoProvider.SetStreamInfo(_address, _userName, _password, _port, ToCombinedId(CameraId, streamNumber));

                // The wrapper carries the stream number that LiveSampleSync uses as the key for
                // this provider's thread and samples.
                sampleProviders.Add(new LiveSampleProvider(liveVideoProvider as IIntegralSampleProvider2, streamNumber, _cameraName));
            }

            // Sampling begins inside this constructor, so samples start collecting as soon as
            // Initialize returns.
            _liveSampleSync = new LiveSampleSync(_frameRate, sampleProviders.ToArray());
        }

        /// <summary>
        /// Stream-numbered entry point: times the request and hands it to LiveSampleSync, which
        /// returns this stream's sample from the current synchronized set.
        /// </summary>
        public override DSGSReturnCodes GetSample(
            int StreamNumber,
            int SampleNumber,
            int PtrSampleBuffer,
            int SampleBufferSize,
            out int pBytesWrittenToSampleBuffer,
            out int pExtraDataOffset,
            out int pMediaTypeChanged,
            ref long pSampleTime)
        {
            DateTime reqst = DateTime.Now;
            TimeSpan tmpReq = reqst.Subtract(_lastGetSample);
            // Gap between the end of the previous call and the start of this one; at 30 fps,
            // anything over 33 ms is logged.
            int reqInterval = (int)tmpReq.TotalMilliseconds;
            if (reqInterval > _frameInterval)
            {
                WriteLine("GetSample() time between requests from higher layers: {0}ms", reqInterval);
            }

            DateTime start = DateTime.Now;
            pBytesWrittenToSampleBuffer = pExtraDataOffset = pMediaTypeChanged = 0;
            DSGSReturnCodes returnCode = _liveSampleSync.GetSample(StreamNumber, PtrSampleBuffer, SampleBufferSize,
                out pBytesWrittenToSampleBuffer, out pExtraDataOffset, out pMediaTypeChanged, ref pSampleTime);

            // Logged only above twice the frame interval, for example over 66 ms at 30 fps.
            int duration = (int)DateTime.Now.Subtract(start).TotalMilliseconds;
            if (duration > _frameIntervalThreshold)
            {
                WriteLine("GetSample() took {0}ms to return a sample", duration);
            }
            // Taken after the call returns, so the next request's gap does not include time spent
            // inside this call.
            _lastGetSample = DateTime.Now;

            return returnCode;
        }

        #endregion MultiStreamSampleProviderBase Overrides
        #region Private Methods

        /// <summary>
        /// Formats only when arguments are given, so a message with braces but no arguments is
        /// written as is. The camera name is prefixed only when one is set.
        /// </summary>
        private void WriteLine(string message, params object[] values)
        {
            if (values.Length > 0) message = string.Format(message, values);
            if (!string.IsNullOrEmpty(_cameraName)) message = string.Format("{0}: {1}", _cameraName, message);
            Trace.WriteLine(message);
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Must run before any GetSample. It stores the connection details in the base-class fields
        /// and uses StreamChannelNumber as CameraId. It then builds the providers and threads
        /// through Initialize and returns 0 in every case.
        /// </summary>
        public int SetStreamInfo(string Address, string Username, string Password, int Port, int StreamChannelNumber)
        {
            _address = Address;
            _userName = Username;
            _password = Password;
            _port = Port;
            CameraId = StreamChannelNumber;

            Initialize();
            return 0;
        }

        #endregion Public Methods

        #region IIntegralSampleProvider Members

        /// <summary>
        /// Guarded by _disposed so LiveSampleSync is disposed at most once. It is released only on
        /// an explicit Dispose, not from a finalizer, while the base class's Dispose runs on every
        /// call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing && _liveSampleSync != null)
                {
                    _liveSampleSync.Dispose();
                }
                _disposed = true;
            }

            base.Dispose(disposing);
        }

        #endregion IIntegralSampleProvider Members

        #region Nested Types

        /// <summary>
        /// Contains data related to a particular provider.
        /// </summary>
        private class LiveSampleProvider
        {
            #region Properties

            // Used for debugging.
            public string CameraName { get; private set; }

            // The stream (camera) number.
            public int StreamNumber { get; private set; }

            // The last used sample time.
            public long SampleTime { get; set; }

            // The provider instance itself.
            public IIntegralSampleProvider2 Provider { get; private set; }

            #endregion Properties

            #region Constructors

            /// <summary>
            /// SampleTime starts at the current time, stored as a UTC file time.
            /// </summary>
            public LiveSampleProvider(IIntegralSampleProvider2 provider, int streamNumber, string cameraName)
            {
                CameraName = cameraName;
                Provider = provider;
                StreamNumber = streamNumber;
                SampleTime = DateTime.Now.ToFileTimeUtc();
            }

            #endregion Constructors
        }

        /// <summary>
        /// Contains multiple <see cref="SampleProviderSample"/> instance from multiple providers that have been sync'ed up.
        /// </summary>
        private class LiveSampleSequence : IDisposable
        {
            #region Properties

            /// <summary>
            /// The timestamp that each sample in the sequence has in common.
            /// </summary>
            public DateTime Timestamp { get; private set; }

            /// <summary>
            /// The sample stored at the specified stream index.
            /// </summary>
            /// <param name="index">The stream index (1-based).</param>
            /// <returns>The <see cref="SampleProviderSample"/> instance from a particular provider having the same timestamp.</returns>
            public SampleProviderSample this[int index]
            {
                // Reading a stream that is not stored throws KeyNotFoundException. Setting
                // replaces any sample already stored without disposing it, which is why
                // OnSamplesReady disposes a duplicate first.
                get { return _sequence[index]; }
                set { _sequence[index] = value; }
            }

            /// <summary>
            /// The max number of streams/providers (a.k.a multi-stream/-cast camera).
            /// </summary>
            public int MaxStreams { get; private set; }

            /// <summary>
            /// Returns the total streams stored in the sequence.
            /// </summary>
            public int Count { get { return _sequence.Count; } }

            /// <summary>
            /// True when the number of stored streams reaches MaxStreams; a duplicate replaces an
            /// entry and does not raise the count.
            /// </summary>
            public bool Complete { get { return _sequence.Count == MaxStreams; } }

            public bool Empty { get { return _sequence.Count == 0; } }

            #endregion Properties

            #region Fields

            // Stores the samples by their stream number (index).
            private readonly Dictionary<int, SampleProviderSample> _sequence = new Dictionary<int, SampleProviderSample>();

            #endregion Fields

            #region Constructors

            /// <summary>
            /// The timestamp becomes the key under which LiveSampleSync files this sequence while
            /// it is still incomplete.
            /// </summary>
            public LiveSampleSequence(DateTime timestamp, int maxStreams)
            {
                Timestamp = timestamp;
                MaxStreams = maxStreams;
            }

            #endregion Constructors

            #region Methods

            public bool HasStream(int index)
            {
                return _sequence.ContainsKey(index);
            }

            /// <summary>
            /// Hands ownership to the caller: once removed, the sample is no longer disposed by
            /// this sequence, so the caller must dispose it. Returns null when the stream has no
            /// sample.
            /// </summary>
            public SampleProviderSample GetAndRemoveSample(int streamNumber)
            {
                if (!HasStream(streamNumber)) return null;
                SampleProviderSample sample = _sequence[streamNumber];
                _sequence.Remove(streamNumber);
                return sample;
            }

            /// <summary>
            /// The finalizer runs the same cleanup, disposing any samples still held.
            /// </summary>
            ~LiveSampleSequence()
            {
                Dispose(false);
            }

            #endregion Methods

            #region IDisposable Members

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Disposes only the samples still stored; ones already taken through
            /// GetAndRemoveSample are left to their callers. Later calls do nothing.
            /// </summary>
            private void Dispose(bool disposing)
            {
                if (_disposed) return;

                foreach (SampleProviderSample sample in _sequence.Values)
                {
                    if (sample != null) sample.Dispose();
                }

                _sequence.Clear();

                _disposed = true;
            }

            private bool _disposed;

            #endregion IDisposable Members
        }

        /// <summary>
        /// Brings samples from multiple providers into sync via their timestamps when sampling via multiple threads.
        /// </summary>
        /// <remarks>
        /// All methods with "Stream" in the name are invoked by multiple LiveSampleThread instances (by stream) in order to capture a sample from
        /// its corresponding LiveSampleProvider instance. The methods with "Sample" in the name are invoked by the format-specific providers (MJPEG, H.264, etc.)
        /// from the Validators, GEM, COM-LINK, etc. node.
        /// </remarks>
        private class LiveSampleSync : IDisposable
        {
            #region Constructors

            /// <summary>
            /// Sizes the queue limit from the frame rate plus stream count; for example, 30 fps
            /// with 3 streams allows 33 sequences. It then starts one LiveSampleThread per
            /// provider, keyed by its StreamNumber. The limits are assigned before the loop because
            /// OnSamplesReady can run on those threads before this constructor returns.
            /// </summary>
            public LiveSampleSync(int frameRate, params LiveSampleProvider[] sampleProviders)
            {
                // Throws if no providers are given.
                _cameraName = sampleProviders.First().CameraName;
                _frameRate = frameRate;
                _frameInterval = 1000 / frameRate;
                _maxPendingSequences = _frameRate + sampleProviders.Length;  // 1 sec + number of cameras
                // A sample whose timestamp lies within 30 ms of an open sequence's timestamp joins
                // that sequence.
                _sequenceMatchThresholdMs = 30; // ms
                _totalStreams = sampleProviders.Length;
                foreach (LiveSampleProvider provider in sampleProviders)
                {
                    int streamNumber = provider.StreamNumber;
                    _sampleProviders[streamNumber] = provider;
                    _sampleThreads[streamNumber] = new LiveSampleThread(provider, _frameRate, OnSamplesReady);
                    _sampleThreads[streamNumber].Start();
                }
            }

            #endregion Constructors

            #region Public Methods

            /// <summary>
            /// A stream-1 call disposes the previous set and dequeues the next complete one, and
            /// calls for the other streams then take their samples from it. An error latched by
            /// dequeuing or by a missing sample is returned to every later call until a stream-1
            /// call finds a queued set.
            /// </summary>
            public DSGSReturnCodes GetSample(int streamNumber, int pSampleBuffer, int bufferSize, out int bytesWritten, out int extraDataOffset, out int mediaTypeChanged, ref long sampleTime)
            {
                bytesWritten = 0;
                extraDataOffset = 0;
                mediaTypeChanged = 0;
                SampleProviderSample sample = null;
                // Held for the whole call, so beginning a set and removing a sample cannot
                // interleave with another caller's request.
                lock (_currentSequenceLock)
                {
                    try
                    {
                        if (streamNumber == 1)
                        {
                            BeginSequence();
                        }

                        if (_sequenceErrorState) return _lastSequenceError;

                        if (_currentSequence.Count > 0)
                        {
                            int seqBufSize = _currentSequence[streamNumber].SampleBufferSize;
                            // _bufferSize only grows, keeping the largest sample buffer size seen
                            // across streams.
                            if (seqBufSize > _bufferSize)
                            {
                                _bufferSize = seqBufSize;
                            }

                            // The sample stays in the set, so a retry with a larger buffer and the
                            // same stream number still finds it. The needed size is written into
                            // the caller's buffer for it to read.
                            if (bufferSize < _bufferSize)
                            {
                                WriteLine("buffer too small, requesting resize..." + streamNumber);
                                SetNeededBufferSize(pSampleBuffer, _bufferSize);
                                return DSGSReturnCodes.DSGSBufferTooSmall;
                            }
                        }
                        else
                        {
                            WriteLine("No Streams in '_currentSequence' with stream number :" + streamNumber);
                        }

                        // From here the sample belongs to this method; the finally block disposes
                        // it after its data has been copied out.
                        sample = _currentSequence.GetAndRemoveSample(streamNumber);
                        if (sample == null)
                        {
                            WriteLine("***sample was null");
                            // Latches the error so the remaining streams of this round also fail
                            // instead of reading from a broken set.
                            _sequenceErrorState = true;
                            _lastSequenceError = DSGSReturnCodes.DSGSError;
                            return _lastSequenceError;
                        }

                        // Write the stream to memory via the pointer passed into this method by
                        //  higher layers. This will be marshalled to Integral.Rview.dll as a 4-byte integer.
                        sample.CopyBuffer(pSampleBuffer);

                        // Pass this data back to higher layers.
                        bytesWritten = sample.BytesWrittenToSampleBuffer;
                        extraDataOffset = sample.ExtraDataOffset;
                        mediaTypeChanged = sample.MediaTypeChanged;
                        sampleTime = sample.SampleTime;

                        return sample.ReturnCode;
                    }
                    finally
                    {
                        if (sample != null) sample.Dispose();
                        // Every request, failed ones included, counts as activity for the
                        // three-second pause timeout.
                        _lastRequestTime = DateTime.Now;
                        // IsTimedOut is checked right after _lastRequestTime is refreshed, so it
                        // is false here and any request resumes paused threads.
                        if (_paused && !IsTimedOut())
                        {
                            Resume();
                        }
                    }
                }
            }

            #endregion Public Methods

            #region Private Methods

            /// <summary>
            /// The nested locks are reentrant. The order here is current set, then pending queue,
            /// while OnSamplesReady takes open sequences, then pending queue, so no two paths take
            /// the same pair of locks in opposite order.
            /// </summary>
            private void BeginSequence()
            {
                lock (_currentSequenceLock)
                {
                    // The previous set is disposed even when no new one is available, releasing
                    // samples that were never requested.
                    if (_currentSequence != null) _currentSequence.Dispose();
                    lock (_pendingSequencesLock)
                    {
                        if (_pendingSequences.Count < 1)
                        {
                            // With nothing queued, stream 1's thread supplies the return code of
                            // the last sample it rejected.
                            _lastSequenceError = _sampleThreads[1].LastError;
                            if (_lastSequenceError == DSGSReturnCodes.DSGSNoError)
                            {
                                // Big red flag - no samples and no error.
                                _lastSequenceError = DSGSReturnCodes.DSGSSampleNotAccessible;
                            }
                            _sequenceErrorState = true;
                            return;
                        }

                        // A successful dequeue clears any error latched during the previous round.
                        _currentSequence = _pendingSequences.Dequeue();
                        _lastSequenceError = DSGSReturnCodes.DSGSNoError;
                        _sequenceErrorState = false;
                    }
                }
            }

            /// <summary>
            /// Runs on each LiveSampleThread with that thread's batch, all from one stream. Each
            /// sample is filed into the open sequence with the same or a nearby timestamp, or into
            /// a new one. A sequence that reaches the stream count moves to the pending queue. The
            /// samples belong to the sequences from here on.
            /// </summary>
            private void OnSamplesReady(IEnumerable<SampleProviderSample> samples, int streamNumber)
            {
                // Determine if we need to push out the oldest sequence to make room for a new one. This scenario
                // is caused when we are consistently trapping out a single stream (i.e. we are running seriously slow).
                lock (_sequencesLock)
                {
                    // Removes at most one sequence per call, the earliest. With a limit of 33, a
                    // call that starts with 34 open drops one, before this batch adds more.
                    if (_sequences.Count > _maxPendingSequences)
                    {
                        LiveSampleSequence oldestSequence = _sequences[_sequences.Keys.Min()];
                        _sequences.Remove(oldestSequence.Timestamp);
                        oldestSequence.Dispose();
                    }

                    // As samples trickle in we merge them by their common timestamp, starting with the next sequence
                    // in the queue (or creating a new one) if the previous has reached capacity.
                    foreach (SampleProviderSample sample in samples)
                    {
                        if (sample == null) continue;
                        LiveSampleSequence sequence = null;
                        // SampleTime is a UTC file time, so open sequences are keyed by UTC
                        // DateTime.
                        DateTime sampleDateTime = DateTime.FromFileTimeUtc(sample.SampleTime);
                        // An exact match is tried first, then the first open sequence within 30
                        // ms. Example: stream 1 at .000 s opens a sequence, stream 2 at .020 joins
                        // it, and stream 3 at .045 opens a new one, since distance is measured
                        // from the sequence's own timestamp.
                        if (!_sequences.TryGetValue(sampleDateTime, out sequence) && !TryGetSequenceWithinThreshold(sampleDateTime, _sequenceMatchThresholdMs, out sequence))
                        {
                            sequence = new LiveSampleSequence(sampleDateTime, _totalStreams);
                            _sequences[sampleDateTime] = sequence;
                        }
                        
                        // duplicate streams shouldn't occur - in case it does, dispose the old sample and save the new
                        if (sequence.HasStream(streamNumber))
                        {
                            WriteLine("duplicate sample detected in sequence!");
                            sequence[streamNumber].Dispose();
                        }
                        sequence[streamNumber] = sample;
                        
                        if (sequence.Complete)
                        {
                            // Removed under its own key, which is this sequence's Timestamp even
                            // when it was found through the threshold.
                            _sequences.Remove(sequence.Timestamp);
                            // sequence is ready, put it in sequence queue
                            OnSequenceReady(sequence);
                        }
                    }

                    // Pauses every thread once no GetSample has arrived for three seconds, so an
                    // idle consumer does not keep all streams sampling; the next GetSample resumes
                    // them.
                    if (IsTimedOut() && !_paused)
                    {
                        Pause();
                    }
                }
            }

            /// <summary>
            /// Bounds the ready queue: when an enqueue pushes it past the limit, the oldest
            /// complete set is discarded and disposed, so a slow consumer receives the newest
            /// frames.
            /// </summary>
            private void OnSequenceReady(LiveSampleSequence sequence)
            {
                lock (_pendingSequencesLock)
                {
                    _pendingSequences.Enqueue(sequence);

                    if (_pendingSequences.Count > _maxPendingSequences)
                    {
                        WriteLine("_maxPendingSequences exceeded, disposing oldest.");
                        LiveSampleSequence tmpQueue = _pendingSequences.Dequeue();
                        tmpQueue.Dispose();
                    }
                }
            }

            /// <summary>
            /// Returns the first key within the threshold, inclusive, in the dictionary's
            /// enumeration order, which is not necessarily the nearest one. The lock is reentrant
            /// because OnSamplesReady already holds it.
            /// </summary>
            private bool TryGetSequenceWithinThreshold(DateTime timestamp, int thresholdMs, out LiveSampleSequence sequence)
            {
                sequence = null;
                lock (_sequencesLock)
                {
                    // iterate to determine if sample can fit in an existing sequence
                    DateTime[] sequencesArr = _sequences.Keys.ToArray();
                    foreach (DateTime sequenceDateTime in sequencesArr)
                    {
                        if (Math.Abs(timestamp.Subtract(sequenceDateTime).TotalMilliseconds) <= thresholdMs)
                        {
                            WriteLine("found a sample match using the threshold.");
                            sequence = _sequences[sequenceDateTime];
                            return true;
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// Used only before GetSample returns DSGSBufferTooSmall. The address arrives as an
            /// int, so it must fit in 32 bits.
            /// </summary>
            private void SetNeededBufferSize(int pBuffer, int bufferSize)
            {
                // The first 4 bytes of the memory chunk pointed by pBuffer sent by higher layers 
                // define the needed buffer size, since the size value 
                // always fits in a single DWORD (4 bytes).
                Marshal.WriteInt32(new IntPtr(pBuffer), bufferSize);
            }

            private void WriteLine(string message, params object[] values)
            {
                if (values.Length > 0) message = string.Format(message, values);
                if (!string.IsNullOrEmpty(_cameraName)) message = string.Format("{0}: {1}", _cameraName, message);
                Trace.WriteLine(message);
            }

            /// <summary>
            /// True only after strictly more than three seconds without a GetSample.
            /// </summary>
            private bool IsTimedOut()
            {
                DateTime lastTime = _lastRequestTime;
                return DateTime.Now.Subtract(lastTime) > _timeoutThreshold;
            }

            /// <summary>
            /// Only sets each thread's flag; a thread sees it after its current sample and then
            /// waits in 100 ms steps.
            /// </summary>
            private void Pause()
            {
                foreach (LiveSampleThread syncThread in _sampleThreads.Values)
                {
                    syncThread.Pause();
                }
                _paused = true;
            }

            private void Resume()
            {
                foreach (LiveSampleThread syncThread in _sampleThreads.Values)
                {
                    syncThread.Resume();
                }
                _paused = false;
            }

            #endregion Private Methods

            #region Fields

            private readonly string _cameraName;
            private readonly int _frameRate;
            private readonly int _frameInterval;
            private readonly Dictionary<int, LiveSampleProvider> _sampleProviders = new Dictionary<int, LiveSampleProvider>();
            private readonly Dictionary<int, LiveSampleThread> _sampleThreads = new Dictionary<int, LiveSampleThread>();
            /// <summary>
            /// The set handed out during the current round; replaced on each stream-1 request.
            /// </summary>
            private LiveSampleSequence _currentSequence;
            /// <summary>
            /// Open, incomplete sequences keyed by the UTC timestamp of the sample that opened
            /// them; guarded by _sequencesLock.
            /// </summary>
            private readonly Dictionary<DateTime, LiveSampleSequence> _sequences = new Dictionary<DateTime, LiveSampleSequence>();
            private readonly object _sequencesLock = new object();
            private readonly object _currentSequenceLock = new object();
            private readonly object _pendingSequencesLock = new object();
            private readonly int _maxPendingSequences;
            private readonly int _sequenceMatchThresholdMs;
            /// <summary>
            /// Complete sets waiting for a stream-1 request, oldest first; set to null on Dispose.
            /// </summary>
            private Queue<LiveSampleSequence> _pendingSequences = new Queue<LiveSampleSequence>();
            private bool _paused;
            private readonly int _totalStreams;
            private DateTime _lastRequestTime = DateTime.Now;
            private readonly TimeSpan _timeoutThreshold = TimeSpan.FromSeconds(3);
            /// <summary>
            /// Largest sample buffer size seen; callers with smaller buffers are told to grow.
            /// </summary>
            private int _bufferSize;
            /// <summary>
            /// While set, every GetSample returns _lastSequenceError without touching the current
            /// set.
            /// </summary>
            private bool _sequenceErrorState;
            private DSGSReturnCodes _lastSequenceError;

            #endregion Fields
            #region IDisposable Members

            ~LiveSampleSync()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Threads are disposed first, which on an explicit Dispose waits for each loop to end,
            /// so no callback files samples during cleanup. Then the current set, the ready queue
            /// and the open sequences are disposed under their locks.
            /// </summary>
            private void Dispose(bool disposing)
            {
                if (_disposed) return;

                foreach (LiveSampleThread syncThread in _sampleThreads.Values)
                    syncThread.Dispose();

                lock (_currentSequenceLock)
                {
                    if (_currentSequence != null) _currentSequence.Dispose();
                }

                lock (_pendingSequencesLock)
                {
                    if (_pendingSequences != null)
                    {
                        foreach (LiveSampleSequence sequence in _pendingSequences)
                        {
                            if (sequence != null) sequence.Dispose();
                        }

                        _pendingSequences.Clear();
                        _pendingSequences = null;
                    }
                }

                lock(_sequencesLock)
                {
                    if (_sequences != null)
                    {
                        foreach (LiveSampleSequence sequence in _sequences.Values)
                        {
                            if(sequence != null) sequence.Dispose();
                        }
                    }
                }

                _disposed = true;
            }

            private bool _disposed;

            #endregion IDisposable Members
        }

        /// <summary>
        /// Fetches individual samples from one of the multiple camera providers.
        /// </summary>
        private class LiveSampleThread : IDisposable
        {
            #region Constructors

            /// <summary>
            /// The thread is created here but runs only after Start. It is a background thread, so
            /// it does not keep the process alive.
            /// </summary>
            public LiveSampleThread(LiveSampleProvider provider, int frameRate, Action<IEnumerable<SampleProviderSample>, int> onSamplesReady)
            {
                _provider = provider;
                _cameraName = provider.CameraName;
                _frameRate = frameRate;
                _frameInterval = 1000 / _frameRate;
                _onSamplesReady = onSamplesReady;
                _sampleThread = new Thread(SampleThread) { IsBackground = true };
            }

            #endregion Constructors

            #region Public Methods

            public void Start()
            {
                _sampleThread.Start();
            }

            /// <summary>
            /// Clears the flag and waits for the loop to exit, which can take one sleep step or one
            /// provider call.
            /// </summary>
            public void Stop()
            {
                _isRunning = false;
                _sampleThread.Join();
            }

            public void Pause()
            {
                WriteLine("Paused.");
                _isPaused = true;
            }

            public void Resume()
            {
                WriteLine("Resumed.");
                _isPaused = false;
            }

            #endregion Public Methods

            #region Private Methods

            /// <summary>
            /// Each pass waits while paused, collects a burst of samples from the provider, hands
            /// the batch to the sync callback, and then rests until a frame interval has passed
            /// since the burst began.
            /// </summary>
            private void SampleThread()
            {
                _isRunning = true;
                _isPaused = false;
                DateTime start = DateTime.Now; //Date minum of now (current time).
                // At 30 fps this is 62, so a burst ends once the list holds 63 samples.
                int maxBurstFrames = (_frameRate + 1) * 2;
                while (_isRunning)
                {
                    List<SampleProviderSample> samples = new List<SampleProviderSample>();
                    try
                    {
                        // Polls every 100 ms; Stop also ends the wait.
                        while (_isPaused && _isRunning) //If pause and is still running it pauses and sleeps until flagged to stop.
                        {
                            Thread.Sleep(100);
                        }
                        if (!_isRunning)
                            break;
                        
                        start = DateTime.Now;
                        do //Loops until time out of it is paused or stop
                        {
                            SampleProviderSample sample = GetSample();

                            // Evaluate the sample and throw out bad samples.
                            if (!EvaluateSample(sample))
                            {
                                // A rejected sample ends the burst; its code stays in _lastError
                                // for the sync's BeginSequence.
                                sample.Dispose();
                                break;
                            }

                            samples.Add(sample);

                            // The next request passes the sample time of this last good sample.
                            _currentRequestTime = sample.SampleTime;
                            // Later sample buffers are allocated at least this large, since the
                            // size only grows.
                            _bufferSize = sample.SampleBufferSize > _bufferSize ? sample.SampleBufferSize : _bufferSize;

                            // The burst is cut at one second even while samples keep arriving.
                            if (DateTime.Now.Subtract(start).TotalMilliseconds >= 1000)
                            {
                                WriteLine("inner loop duration exceeded 1000ms, breaking.");
                                break;
                            }

                            if (samples.Count > maxBurstFrames)
                            {
                                WriteLine("maxBurstFrames exceeded, breaking from inner loop.");
                                break;
                            }

                            Thread.Sleep(5); // do not hammer the providers, aim for smaller burst
                        } while (_isRunning && !_isPaused);

                        // Propagate the samples to a centralized cache.
                        PutSamples(samples);
                    }
                    catch
                    {
                        // The exception is swallowed after disposing the batch, and the loop
                        // continues with a new burst.
                        if (samples.Count > 0)
                        {
                            samples.ForEach(s => s.Dispose());
                        }
                    }
                    finally
                    {
                        // Skipped after Stop, so shutdown does not wait through a rest.
                        if (_isRunning)
                        {
                            if (samples.Count > 0)
                            {
                                // More than half the burst limit, for example over 31 samples at
                                // 30 fps, means the provider had a backlog.
                                if (samples.Count > maxBurstFrames / 2)
                                {
                                    WriteLine("falling behind: caught up with {0} samples at once.", samples.Count);
                                }
                                // Measured from the burst's start, so a 10 ms burst at 30 fps
                                // sleeps about 23 ms.
                                Rest(start, _frameInterval);
                            }
                            else
                            {
                                // An empty burst, such as one whose first sample was rejected,
                                // retries after 5 ms.
                                Thread.Sleep(5);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Fills a new sample, sized to the largest buffer seen so far, from this stream's
            /// provider.
            /// </summary>
            private SampleProviderSample GetSample()
            {
                // Grab a fresh sample.
                SampleProviderSample sample = new SampleProviderSample(_bufferSize);

                // Request a sample at the current sample time (defaults to the current time).
                sample.GetSample(_provider.Provider, 0, _currentRequestTime, 0);
                return sample;
            }

            /// <summary>
            /// Any return code other than DSGSNoError rejects the sample and is remembered as the
            /// thread's last error.
            /// </summary>
            private bool EvaluateSample(SampleProviderSample sample)
            {
                if (sample.ReturnCode != DSGSReturnCodes.DSGSNoError)
                {
                    _lastError = sample.ReturnCode;
                    return false;
                }

                return true;
            }

            private void PutSamples(IEnumerable<SampleProviderSample> samples)
            {
                _onSamplesReady(samples, StreamNumber);
            }

            /// <summary>
            /// Sleeps for what remains of targetInterval since start and returns at once when under
            /// 1 ms is left. A reduction percentage divides the remainder, so 50 turns 30 ms into
            /// 20 ms; calls here pass none.
            /// </summary>
            private void Rest(DateTime start, int targetInterval, int sleepReductionPct = 0)
            {
                double duration = targetInterval - DateTime.Now.Subtract(start).TotalMilliseconds;
                if (duration < 1) return;

                // may not need to sleep as long for subsequent calls because we were behind
                if(sleepReductionPct > 0)
                    duration /= 1 + (sleepReductionPct / 100.0);
                
                Thread.Sleep((int)duration);
            }

            /// <summary>
            /// Adds the stream number to the prefix, but only when a camera name is set.
            /// </summary>
            private void WriteLine(string message, params object[] values)
            {
                if (values.Length > 0) message = string.Format(message, values);
                if (!string.IsNullOrEmpty(_cameraName)) message = string.Format("{0}: Stream {1}: {2}", _cameraName, StreamNumber, message);
                Trace.WriteLine(message);
            }

            #endregion Private Methods

            #region Fields

            private readonly LiveSampleProvider _provider;
            private readonly Thread _sampleThread;
            private readonly Action<IEnumerable<SampleProviderSample>, int> _onSamplesReady;
            private bool _isRunning;
            private bool _isPaused;
            private long _currentRequestTime;
            private int _frameRate;
            private int _frameInterval;
            private readonly string _cameraName;
            private DSGSReturnCodes _lastError;
            /// <summary>
            /// Initial allocation of 65536 bytes per sample, raised to the largest sample size
            /// seen.
            /// </summary>
            private int _bufferSize = 65536;

            #endregion Fields

            #region Properties

            public DSGSReturnCodes LastError { get { return _lastError; } }

            public bool IsPaused { get { return _isPaused; } }

            public int StreamNumber { get { return _provider.StreamNumber; } }

            public int BufferSize { get { return _bufferSize; } set { _bufferSize = value; } }
            #endregion Properties

            #region IDisposable Members

            ~LiveSampleThread()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Only an explicit Dispose stops and joins the thread; the finalizer just clears the
            /// running flag, which the loop checks to exit.
            /// </summary>
            private void Dispose(bool disposing)
            {
                if (_disposed) return;

                if (disposing && _sampleThread != null && _isRunning)
                {
                    Stop();
                }
                _isRunning = false;
                _disposed = true;
            }

            private bool _disposed;

            #endregion IDisposable Members
        }
        #endregion
    }
}
