/*
 * Plays recorded MPEG-4 video from an Endura NVR through an RTP receiver and serves it frame by
 * frame to a consumer that pulls samples. SetStreamInfo must come first, then StartProvider, which
 * starts a background capture thread. That thread connects the NVR stream and waits for a Play or
 * Pause rate change. It then pulls samples from the receiver into a bounded cache, asking the NVR
 * for further blocks when none arrive. GetSample runs on the consumer's thread, copies out a
 * matching cached sample and trims the cache by play direction. Play, Pause and SetPosition only
 * queue requests under the object lock and signal the shared AutoResetEvent; the capture thread
 * applies them, and StopProvider ends the thread and releases the receiver.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Runtime.InteropServices;
using Dranetia.Endura;
using Dranetia.Endura.Stream;

namespace ObraNia.Sources.Integration.Dranetia.DranetiaEndura
{
    class DranetiaEnduraClipProvider : IntegralBaseSampleProvider.IIntegralSampleProvider2, IntegralBaseSampleProvider.ISimpleTransport, IDisposable
    {
        private const int INITIAL_SAMPLE_SIZE = 65536;          //initial buffer size to use samples2 provider, (buffers will resize if needed)
        private const int NVR_PLAYBACK_BLOCK_SIZE = 65536;      //size of MPEG4 samples to retrieve from NVR unit, 0 = NVR determines best size, 8192-65536 = block size in bytes
        /// <summary>
        /// Together with MIN_SAMPLE_THRESHOLD this gives the capture thread hysteresis. It stops
        /// requesting blocks at 150 cached samples and resumes only once consumption takes the
        /// cache below 50.
        /// </summary>
        private const int MAX_SAMPLE_THRESHOLD = 150;           //maximum samples in sample pool
        private const int MIN_SAMPLE_THRESHOLD = 50;            //minimum samples in sample pool
        private const int SLEEP_TIME_BETWEEN_NVR_REQUESTS = 10; //number of milliseconds to sleep between sample block requests

        /// <summary>
        /// memcpy from ntdll is used by GetSample to copy a cached sample into the consumer's
        /// unmanaged buffer.
        /// </summary>
        [DllImport("ntdll.dll", EntryPoint = "memcpy")]
        private static extern IntPtr Memcpy(IntPtr dest, IntPtr src, int count);


        private IntegralRTSPProviders.CRTSPMPEG4LiveVideoProvider _rtspProvider = null;
        private DranetiaEnduraSampleList _sampleList = null;
        private string _streamName = null;
        private Thread _captureThread = null;
        /// <summary>
        /// Set by StopProvider to end both loops of the capture thread. It is volatile because the
        /// thread reads it without the lock.
        /// </summary>
        private volatile bool _exitThread = false;
        /// <summary>
        /// Wakes the capture thread. It is signalled by Play, Pause, SetPosition and StopProvider,
        /// and after every sample GetSample hands out.
        /// </summary>
        private AutoResetEvent _threadEvent = null;
        /// <summary>
        /// Pending seek flag. SetPosition sets it and the capture thread clears it after seeking.
        /// GetSample's wait loop polls it without the lock.
        /// </summary>
        private volatile bool _positionChanged = false;
        private long _newPosition = 0;
        /// <summary>
        /// Pending rate flag paired with _newRate. Apart from the reset in StartProvider,
        /// _currentRate only changes when the capture thread applies this request.
        /// </summary>
        private volatile bool _rateChanged = false;
        private double _newRate = 0.0;
        /// <summary>
        /// Rate the NVR is currently asked to play at. Zero means playback has not started, and the
        /// sign decides which end of the cache GetSample trims.
        /// </summary>
        private double _currentRate = 0.0;
        private DranetiaEnduraVideoConnection _connection = null;
        private DranetiaEnduraStreamParameters _streamParams = null;
        private string _srcIpAddress = null;
        private int _dstPort = -1;
        /// <summary>
        /// Buffer size for each newly allocated sample. It starts at INITIAL_SAMPLE_SIZE and only
        /// grows when a larger sample is cached.
        /// </summary>
        private int _lastSampleSize = INITIAL_SAMPLE_SIZE;

        /// <summary>
        /// Index and time of the last sample handed out by GetSample; StopProvider resets the index
        /// to -1.
        /// </summary>
        private int _retrievedSampleIndex = -1;
        private long _retrievedSampleTime = -1;

        private bool _holdCurrentFrame = false;
        private int _sampleCacheSize = 0;

        public DranetiaEnduraStreamParameters StreamParams
        {
            get { return _streamParams; }
        }

        /// <summary>
        /// The RTP receiver of this clip; set by SetStreamInfo and released by StopProvider.
        /// </summary>
        public IntegralRTSPProviders.CRTSPMPEG4LiveVideoProvider RtspProvider
        {
            get { return _rtspProvider; }
        }

        /// <summary>
        /// Span between the stream parameters' start and end times. Reading it before
        /// SetStreamInfo, or after StopProvider clears the parameters, fails with a
        /// NullReferenceException.
        /// </summary>
        public TimeSpan ClipLength
        {
            get
            {
                DranetiaEnduraTime endTime = _streamParams.EndTime;
                return endTime.Time - _streamParams.StartTime.Time;
            }
        }

        /// <summary>
        /// While true, GetSample reports 'not available yet' without touching the cache;
        /// StartProvider resets it to false.
        /// </summary>
        public bool HoldCurrentFrame
        {
            get
            {
                return _holdCurrentFrame;
            }
            set
            {
                _holdCurrentFrame = value;
            }
        }

        /// <summary>
        /// The sample cache gets its size here; StartProvider rebuilds it with the same size after
        /// StopProvider has dropped it.
        /// </summary>
        public DranetiaEnduraClipProvider(DranetiaEnduraVideoConnection connection, int sampleCacheSize)
        {
            _connection = connection;
            _sampleCacheSize = sampleCacheSize;
            _sampleList = new DranetiaEnduraSampleList(sampleCacheSize);
            _threadEvent = new AutoResetEvent(false);
        }

        /// <exception cref="System.InvalidOperationException"></exception>
        /// <exception cref="System.Exception"></exception>
        /// <exception cref="System.Runtime.InteropServices.COMException"></exception>
        public DSGraphSupport.DSGSReturnCodes SetStreamInfo(DranetiaEnduraStreamParameters param, string ip, int port, string name)
        {
            lock (this)
            {
                // Only one configuration per run is allowed. A second call before StopProvider
                // throws, because the receiver or the capture thread already exists.
                if (_rtspProvider != null || _captureThread != null)
                {
                    throw new InvalidOperationException("Recursive calls to SetStreamInfo are not allowed");
                }

                _srcIpAddress = ip;
                _dstPort = port;
                _streamName = name;
                _streamParams = param;

                _rtspProvider = new IntegralRTSPProviders.CRTSPMPEG4LiveVideoProviderClass();
                if (_rtspProvider == null)
                {
                    throw new Exception("Failed to create RTSP sample provider.");
                }

                // Convert.ToUInt32 throws OverflowException for a negative port.
                _rtspProvider.SetRTSPPortNumbers(Convert.ToUInt32(_dstPort), 0, 0, 0);

                // Builds an rtp URI from the source address and destination port. Any nonzero
                // result from the receiver becomes a COMException carrying that code.
                UriBuilder uri = new UriBuilder("rtp", _srcIpAddress, _dstPort);
                int result = _rtspProvider.SetStreamInfo(uri.ToString(), "demo", "demo", _dstPort, 1);
                if (result != 0)
                {
                    throw new System.Runtime.InteropServices.COMException("RTSP video stream configuration failed.", result);
                }
            }
            return DSGraphSupport.DSGSReturnCodes.DSGSNoError;
        }

        /// <exception cref="System.InvalidOperationException"></exception>
        public DSGraphSupport.DSGSReturnCodes StartProvider()
        {
            lock (this)
            {
                if (_rtspProvider == null)
                {
                    throw new System.InvalidOperationException("You must call SetStreamInfo before making this call");
                }

                if (_captureThread != null)
                {
                    throw new System.InvalidOperationException("The provider is already running");
                }

                // The receiver is started before the capture thread exists, so the thread's first
                // reads find it running.
                _rtspProvider.Start();

                if (_sampleList == null)
                {
                    _sampleList = new DranetiaEnduraSampleList(_sampleCacheSize);
                }

                // Every queued request, rate and the size guess is reset, so a restarted provider
                // does not act on a seek or rate change left from an earlier run. The new thread
                // then waits for Play or Pause before fetching anything.
                _exitThread = false;
                _threadEvent.Reset();
                _positionChanged = false;
                _newPosition = 0;
                _rateChanged = false;
                _newRate = 0.0;
                _currentRate = 0.0;
                _lastSampleSize = INITIAL_SAMPLE_SIZE;
                HoldCurrentFrame = false;

                _captureThread = new Thread(_CaptureThreadProc);
                // A background thread does not keep the process alive if StopProvider is never
                // called.
                _captureThread.IsBackground = true;
                _captureThread.Name = "Endura Clip Provider";
                _captureThread.Start();
            }
            return DSGraphSupport.DSGSReturnCodes.DSGSNoError;
        }

        public DSGraphSupport.DSGSReturnCodes StopProvider()
        {
            // The thread is stopped outside the lock. Its rate and seek handlers take lock(this),
            // so joining while holding the lock could block both sides forever.
            if (_captureThread != null)
            {
                _exitThread = true;
                _threadEvent.Set();
                _captureThread.Join();
                _captureThread = null;
            }

            lock (this)
            {
                if (_rtspProvider != null)
                {
                    // Stopping the receiver and releasing its COM reference clears _rtspProvider,
                    // which lets SetStreamInfo be called again.
                    _rtspProvider.Stop();
                    if (Marshal.IsComObject(_rtspProvider))
                    {
                        Marshal.ReleaseComObject(_rtspProvider);
                    }
                    _rtspProvider = null;
                }

                //clear all samples in the list (releases SampleProviderSample structures so 
                //that they can be reused by the active provider
                if (_sampleList != null)
                {
                    _sampleList.Clear();
                    _sampleList = null;
                }
            }

            // Clearing the seek flag ends any GetSample wait loop still polling it.
            _positionChanged = false;

            _streamParams = null;
            _streamName = null;
            _retrievedSampleIndex = -1;

            _newPosition = -1;
            return DSGraphSupport.DSGSReturnCodes.DSGSNoError;
        }

        /// <summary>
        /// sampleBuffer is the caller's unmanaged buffer address passed as an int, and sampleNumber
        /// selects a SyncSampleType. sampleTime is the search time, and on success it is replaced
        /// by the returned sample's time.
        /// </summary>
        public DSGraphSupport.DSGSReturnCodes GetSample(int sampleNumber, int sampleBuffer, int sampleBufferSize,
            out int bytesWrittenToSampleBuffer, out int extraDataOffset, out int mediaTypeChanged, ref long sampleTime)
        {
            bytesWrittenToSampleBuffer = 0;
            extraDataOffset = 0;
            mediaTypeChanged = 0;

            if (sampleBuffer == 0)
            {
                return DSGraphSupport.DSGSReturnCodes.E_INVALIDARG;
            }


            if (HoldCurrentFrame)
            {
                return DSGraphSupport.DSGSReturnCodes.DSGS_RC_SAMPLE_NOT_AVAILABLE_YET;
            }

            // While the capture thread is running and playing, GetSample waits here until it has
            // finished a seek, so it never returns a sample from before the new position.
            Thread captureThread = _captureThread;
            // The wait applies only while playing and while the thread is alive, so a stopped or
            // paused provider does not hang the caller.
            while (_positionChanged && _currentRate != 0 && captureThread != null && captureThread.IsAlive)
            {
                Thread.Sleep(2);
            }

            lock (this)
            {
                // The sync type is only validated once samples exist. With an empty cache, any
                // sampleNumber gets 'not available yet'.
                if (_sampleList.Count > 0)
                {
                    if (!Enum.IsDefined(typeof(SyncSampleType), sampleNumber))
                    {
                        return DSGraphSupport.DSGSReturnCodes.E_INVALIDARG;
                    }
                    SyncSampleType ssType = (SyncSampleType)sampleNumber;
                    int index = _sampleList.FindSampleIndex(ssType, sampleTime);
                    // A negative index means no usable match and falls through to 'not available
                    // yet'.
                    if (index >= 0)
                    {
                        DranetiaEnduraSample sample = _sampleList[index];
                        // The check uses the cached sample's full buffer capacity. When that is
                        // larger, the required capacity is written into the first four bytes of
                        // the caller's buffer so it can retry with a larger one.
                        if (sample.SampleBufferSize > sampleBufferSize)
                        {
                            Marshal.WriteInt32(new IntPtr(sampleBuffer), sample.SampleBufferSize);
                            return DSGraphSupport.DSGSReturnCodes.DSGSBufferTooSmall;
                        }

                        _retrievedSampleIndex = index;
                        sampleTime = _retrievedSampleTime = _sampleList[index].SampleTime;

                        IntPtr sampleDst = new IntPtr(sampleBuffer);
                        IntPtr sampleSrc = sample.SampleBuffer;
                        int sampleSize = sample.BytesWrittenToSampleBuffer;
                        Memcpy(sampleDst, sampleSrc, sampleSize);

                        bytesWrittenToSampleBuffer = sampleSize;
                        mediaTypeChanged = sample.MediaTypeChanged;
                        extraDataOffset = sample.ExtraDataOffset;

                        //for synchronous playback we need to remove items up to and including the current sample index
                        if (_currentRate > 0)
                        {
                            // Example: with 10 cached samples and index 3, forward play removes
                            // samples 0 to 3 and leaves 6, while reverse play below removes
                            // samples 3 to 9 and leaves 3.
                            _sampleList.RemoveRange(0, index + 1);
                        }
                        else if (_currentRate < 0)
                        {
                            _sampleList.RemoveRange(index, _sampleList.Count - index);
                        }

                        // Wakes the capture thread, which may be waiting after reaching the cache
                        // threshold, so it can refill.
                        _threadEvent.Set();
                        return DSGraphSupport.DSGSReturnCodes.DSGSNoError;
                    }
                }
            }

            return DSGraphSupport.DSGSReturnCodes.DSGS_RC_SAMPLE_NOT_AVAILABLE_YET;
        }

        public int GetSampleCount()
        {
            // Always reports zero samples.
            return 0;
        }

        /// <summary>
        /// Return the sample information from the internal RTSP provider
        /// </summary>
        public DSGraphSupport.DSGSReturnCodes GetSampleDetails(out Array saSampleTimes, out Array saSampleRecordFlags)
        {
            // Forwards to the RTP receiver through its IIntegralSampleProvider2 interface.
            return (_rtspProvider as IntegralBaseSampleProvider.IIntegralSampleProvider2).GetSampleDetails(
                out saSampleTimes, out saSampleRecordFlags);
        }

        public DSGraphSupport.DSGSReturnCodes GetSampleMediaInfo(int SampleNumber, out Array saAmMediaType, out Array saMediaFormatBlock, out Array saSampleExtraData)
        {
            EnterFunction("GetSampleMediaInfo");

            int width = Convert.ToInt32(StreamParams.StreamParams.Resolution.Width);
            int height = Convert.ToInt32(StreamParams.StreamParams.Resolution.Height);
            decimal framerate = StreamParams.StreamParams.videoQuality.framerate;
            string format = StreamParams.StreamParams.videoQuality.format;

            saAmMediaType = null;
            saMediaFormatBlock = null;
            saSampleExtraData = null;

            // Only MPEG-4 with nonzero width and height and a positive frame rate succeeds.
            // Anything else returns E_FAIL with all three outputs null.
            if (width == 0 || height == 0 || framerate <= 0 || format != "Mpeg-4")
            {
                ExitFunction("GetSampleMediaInfo");
                
                return DSGraphSupport.DSGSReturnCodes.E_FAIL;
            }
            Features.DirectShow.DShowMediaFormat majorTypeFormat = new Features.DirectShow.DShowMediaFormat();
            majorTypeFormat.Planes = 1;
            majorTypeFormat.Compression = Features.DirectShow.DShowMediaFormat.MakeFourCC(109, 112, 52, 118);    //'m','p','4','v'
            majorTypeFormat.SubType = Features.DirectShow.DShowMediaFormat.MEDIASUBTYPE_INTEGRAL_MPEG4;
            majorTypeFormat.Width = width;
            majorTypeFormat.Height = height;
            majorTypeFormat.BitCount = 24;
            // Size of an uncompressed 24-bit frame, e.g. 640 x 480 x 24 / 8 = 921600 bytes.
            majorTypeFormat.SizeImage = majorTypeFormat.Width * majorTypeFormat.Height * majorTypeFormat.BitCount / 8;
            majorTypeFormat.MajorType = Features.DirectShow.DShowMediaFormat.MEDIATYPE_Stream;
            majorTypeFormat.FixedSizeSamples = false;
            majorTypeFormat.TemporalCompression = true;
            majorTypeFormat.FormatType = Features.DirectShow.DShowMediaFormat.FORMAT_VideoInfo;

            saAmMediaType = majorTypeFormat.GetAMMediaType();
            saMediaFormatBlock = majorTypeFormat.GetVideoInfoHeader();
            saSampleExtraData = null;

            ExitFunction("GetSampleMediaInfo");
            return DSGraphSupport.DSGSReturnCodes.DSGSNoError;
        }

        public void GetSampleProviderCapabilities(out IntegralBaseSampleProvider.SampleProviderCapabilities pCapabilities)
        {
            // Reports that no optional capabilities are supported.
            pCapabilities = IntegralBaseSampleProvider.SampleProviderCapabilities.DSGS_CAPS_NONE;
        }

        /// <exception cref="System.NotImplementedException"></exception>
        public string GetStreamName()
        {
            throw new System.NotImplementedException("GetStreamName is not implemented in the Endura clip provider.");
        }

        public DSGraphSupport.StreamTypes GetStreamType()
        {
            return DSGraphSupport.StreamTypes.DSGS_STREAM_TYPE_MPEG4;
        }
        
        public DSGraphSupport.DSGSReturnCodes Pause()
        {
            DSGraphSupport.DSGSReturnCodes result = DSGraphSupport.DSGSReturnCodes.DSGSNoError;
            lock (this)
            {
                // Queues a rate of 1.0 or -1.0 that keeps the current direction. With no current
                // rate, the previously queued rate is kept. In every case the capture thread
                // applies it on its next pass.
                if (_currentRate > 0)
                {
                    _newRate = 1.0;
                }
                else if (_currentRate < 0)
                {
                    _newRate = -1.0;
                }
                _rateChanged = true;
                if (!_threadEvent.Set())
                {
                    result = DSGraphSupport.DSGSReturnCodes.E_FAIL;
                }
            }
            return result;
        }

        public DSGraphSupport.DSGSReturnCodes Play(double rate)
        {
            Trace.WriteLine(String.Format("--- Rate: {0}", rate));
            // Zero is rejected because with a zero rate the capture thread fetches nothing.
            if (rate == 0)
            {
                return DSGraphSupport.DSGSReturnCodes.E_INVALIDARG;
            }

            lock (this)
            {
                // Before the new rate is queued, data already in the receiver is drained and the
                // cache is cleared. The lock is held throughout, so GetSample is blocked
                // meanwhile.
                _FlushRTPProvider();
                _sampleList.Clear();

                _newRate = rate;

                _rateChanged = true;
                if (!_threadEvent.Set())
                {
                    return DSGraphSupport.DSGSReturnCodes.E_FAIL;
                }
            }
            return DSGraphSupport.DSGSReturnCodes.DSGSNoError;
        }

        public DSGraphSupport.DSGSReturnCodes SetPosition(long position, int final)
        {
            lock (this)
            {
                // Only records the target position. The capture thread performs the NVR seek, and
                // until it has, GetSample waits in its polling loop while playing.
                _newPosition = position;
                _positionChanged = true;
                if (!_threadEvent.Set())
                {
                    return DSGraphSupport.DSGSReturnCodes.E_FAIL;
                }
            }
            return DSGraphSupport.DSGSReturnCodes.DSGSNoError;
        }

        public void Dispose()
        {
            EnterFunction("Dispose");

            // Disposing stops the thread and releases the receiver and the cache through
            // StopProvider.
            StopProvider();

            ExitFunction("Dispose");
        }

        private void EnterFunction(string func_name)
        {
            Trace.WriteLine(String.Format("=========> {0}", func_name));
        }

        private void ExitFunction(string func_name)
        {
            Trace.WriteLine(String.Format("<========= {0}", func_name));
        }

        private void _CaptureThreadProc()
        {
            EnterFunction("CaptureThreadProc");

            // If the NVR stream cannot be connected the thread ends at once; _captureThread stays
            // set, so StopProvider still joins it.
            if (!_ConnectStream())
            {
                ExitFunction("CaptureThreadProc");

                return;
            }

            // First phase: block until a Play or Pause has been applied, which also requests the
            // first block from the NVR. A seek queued before then is handled in the next loop.
            while (!_exitThread)
            {
                _threadEvent.WaitOne();
                if (_HandleRateChange())
                {
                    break;
                }
            }

            // numLoopsWithNoSamples counts consecutive empty reads. sampleThresholdReached keeps
            // its value between passes to give the 150/50 hysteresis.
            int numLoopsWithNoSamples = 0;
            bool sampleThresholdReached = false;
            while (!_exitThread)
            {
                if (_HandlePositionChange() || _HandleRateChange())
                {
                    numLoopsWithNoSamples = 0;
                }

                // With a zero rate nothing is fetched, and the loop keeps cycling through the
                // request checks.
                if (_currentRate != 0)
                {
                    if (_GetSampleAndCache())
                    {
                        numLoopsWithNoSamples = 0;
                    }
                    else
                    {
                        // Example: once the cache reaches 150, each empty read waits for the
                        // event. At 100 it still waits, and only at 49 does it go back to
                        // requesting blocks.
                        if (_sampleList.Count >= MAX_SAMPLE_THRESHOLD)
                        {
                            sampleThresholdReached = true;
                        }
                        else if (_sampleList.Count < MIN_SAMPLE_THRESHOLD)
                        {
                            sampleThresholdReached = false;
                        }

                        if (sampleThresholdReached)
                        {
                            _threadEvent.WaitOne();
                        }
                        else
                        {
                            // The first empty read requests a block at once. Later consecutive
                            // ones sleep 10 ms first, so the NVR is not asked continuously.
                            if (numLoopsWithNoSamples++ > 0)
                            {
                                Thread.Sleep(SLEEP_TIME_BETWEEN_NVR_REQUESTS);
                            }
                            _RequestNextSampleBlock();
                        }
                    }
                }
            }

            // Reached only once _exitThread is set; the NVR stream is paused and then
            // disconnected.
            _DisconnectStream();

            ExitFunction("CaptureThreadProc");
        }
        
        private bool _GetSampleAndCache()
        {
            // Returns true if a sample was read and cached. Example: caching a 98304-byte buffer
            // makes every later allocation 98304 bytes until StartProvider resets the guess.
            DranetiaEnduraSample sample = _GetSample();
            if (sample != null)
            {
                lock (this)
                {
                    _sampleList.Add(sample);

                    //calculate the largest buffer size we are using so that we can make an educated guess 
                    //about the size of the first sample we request (rather than starting of with INITIAL_SAMPLE_SIZE 
                    //every time when it may be unlikely that we need 64K for the initial sample size)
                    if (sample.SampleBufferSize > _lastSampleSize)
                    {
                        _lastSampleSize = sample.SampleBufferSize;
                    }
                    return true;
                }
            }
            return false;
        }

        private DranetiaEnduraSample _GetSample()
        {
            SampleProviderSample sample = null;
            // A new unmanaged sample is allocated on every call with the current size guess. Null
            // is returned for a failed allocation or for any read that is not a success, including
            // when no data is waiting.
            DranetiaEnduraSample result = new DranetiaEnduraSample(_rtspProvider, null, _lastSampleSize, out sample);
            if (sample == null || result == null)
            {
                Trace.WriteLine("DranetiaEnduraSample allocation failed");
                return null;
            }

            DSGraphSupport.DSGSReturnCodes sts = result.GetSample();
            if (sts == DSGraphSupport.DSGSReturnCodes.DSGSNoError)
            {
                return result;
            }
            return null;
        }

        private void _RequestNextSampleBlock()
        {
            int estimatedLength = -1;
            // Asks the NVR for the next block at the current rate and block size. A nonzero status
            // triggers one reconnect attempt.
            if (_connection.PlayStream(_currentRate, NVR_PLAYBACK_BLOCK_SIZE, ref estimatedLength) != 0)
            {
                Trace.WriteLine("Play failed. Reestablishing connection.");
                _ConnectStream();
            }
        }
        
        private bool _ConnectStream()
        {
            global::Dranetia.Endura.Services.VideoOutput.StreamParameters streamParams = _streamParams.StreamParams;
            int status = _connection.ConnectStream(ref streamParams, _srcIpAddress, _dstPort, false);
            // Any nonzero status from the connection counts as failure.
            if (status != 0)
            {
                return false;
            }
            return true;
        }
        
        private void _DisconnectStream()
        {
            // The stream is paused before it is disconnected; a failed disconnect is only traced.
            _PauseStream();
            int status = _connection.DisconnectStream();
            if (status != 0)
            {
                Trace.WriteLine("Disconnect failed");
            }
        }

        private void _PauseStream()
        {
            _connection.PauseStream();
        }

        private bool _HandleRateChange()
        {
            // Applies a queued rate under the lock and requests a block at that rate before
            // clearing the flag. A Play or Pause arriving meanwhile blocks on the lock, so its
            // request is not lost.
            lock (this)
            {
                if (_rateChanged)
                {
                    _currentRate = _newRate;
                    _RequestNextSampleBlock();
                    _rateChanged = false;
                    return true;
                }
            }
            return false;
        }

        private bool _HandlePositionChange()
        {
            lock (this)
            {
                if (_positionChanged)
                {
                    long newTime = 0;
                    // Returns true only after a successful seek. A failed seek returns false with
                    // the request dropped, so a position change alone does not reset the
                    // empty-read counter.
                    if (_connection.SeekStream(_newPosition, ref newTime) != 0)
                    {
                        // A seek failure is logged and the seek request is dropped.
                        Trace.WriteLine("Failed to seek the stream");
                        _positionChanged = false;
                        return false;
                    }

                    // Everything buffered from the old position is dropped, in the receiver and in
                    // the cache, before the first block from the new position is requested. The
                    // flag is cleared last, so GetSample's wait loop ends only after the cache is
                    // clean.
                    _FlushRTPProvider();
                    _sampleList.Clear();
                    _RequestNextSampleBlock();
                    _positionChanged = false;
                    return true;
                }
            }
            return false;
        }

        private void _FlushRTPProvider()
        {
            // Reads and discards receiver samples until two reads 10 ms apart both find nothing.
            while (true)
            {
                if (_GetSample() == null)
                {
                    Thread.Sleep(SLEEP_TIME_BETWEEN_NVR_REQUESTS);
                    if (_GetSample() == null)
                    {
                        break;
                    }
                }
            }
        }
    }
}
