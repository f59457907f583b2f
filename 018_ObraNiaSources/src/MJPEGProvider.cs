/*
 * Turns a camera stream into System.Drawing images, either live from the camera or from a recorded
 * time range that a search turns into its own stream. The constructor picks the mode, creates a
 * sample provider and starts one background thread. That thread fetches samples, decodes them
 * (MJPG through Image.FromStream, other subtypes through the codec) and publishes the latest image
 * under a lock, pulsing waiters. The public get methods wait on those monitors and return clones.
 * The decode path records the last frame's time, number and I-frame flag for the out-parameter
 * overloads. Per-sample times and flags are cached as parallel arrays under their own lock, and
 * Dispose must stop and join the thread before the provider, codec and search are released.
 */
using ObraNia.Sources.Features.DirectShow;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ObraNia.Sources.Util;
using System.Threading;
using System.Drawing.Imaging;
using DSGraphSupport;
using IntegralBaseSampleProvider;
using IntegralUncompressedProviders;

namespace ObraNia.Sources
{
    /// <summary>
    /// Each instance serves only the mode its constructor chose, and its background thread loops
    /// until Dispose sets the stop flag and joins it, so every instance has to be disposed.
    /// </summary>
    public class MJPEGProvider : IDisposable
    {
        //1K Buffer
        private const int K = 1024;

        //Recorded Streams
        private readonly IntegralCodec Codec = new IntegralCodec();
        /// <summary>
        /// Guards _recordedImage and _recordedImageTime; the recorded thread pulses it after every
        /// fetch attempt, whether or not that attempt produced an image.
        /// </summary>
        private readonly object _recordedLock = new object();
        /// <summary>
        /// Held by the recorded thread for the whole of each fetch; readers wait on it before
        /// changing direction or skip, so a change only lands between two fetches.
        /// </summary>
        private readonly object _recordedControlLock = new object();
        /// <summary>
        /// When no image has been requested for this long, the recorded thread seeks back by the
        /// idle time and pauses itself.
        /// </summary>
        private readonly TimeSpan _recordedImageControlTimeout = TimeSpan.FromMilliseconds(5000);
        /// <summary>
        /// Starts at -1 to match the default skip argument, so the first forward call with the
        /// default skip needs no handshake on _recordedControlLock.
        /// </summary>
        private int _lastSkipValue = -1;
        private bool _lastDirectionForward = true;
        /// <summary>
        /// Starts paused, so the recorded thread idles until the first GetNextImage or
        /// GetPreviousImage clears the flag.
        /// </summary>
        private bool _pauseRecordedThread = true;

        //Live Streams
        private readonly object _liveLock = new object();
        /// <summary>
        /// Idle time after which the live thread pauses itself, provided it has already published
        /// at least one frame.
        /// </summary>
        private readonly TimeSpan _liveImageControlTimeout = TimeSpan.FromMilliseconds(10000);
        private bool _isLive = true;
        /// <summary>
        /// Only Dispose sets this flag; every wait and retry loop in LiveThread checks it so the
        /// thread can be joined.
        /// </summary>
        private bool _stopLiveThread;
        /// <summary>
        /// The live thread sets this flag itself after the idle timeout, and GetNextImage clears
        /// it.
        /// </summary>
        private bool _pauseLiveThread;

        /// <summary>
        /// Kept as object so DisposeProvider can release it either as a COM object or as an
        /// IDisposable.
        /// </summary>
        private object _provider;
        private Stream _stream;
        private Search _search;
        private Stream _searchStream;
        private DateTime _startTime;
        private DateTime _endTime;
        /// <summary>
        /// Requested output size; when both width and height are zero the decoder falls back to the
        /// provider's format size.
        /// </summary>
        private Size _size;
        private Image _recordedImage;
        private DateTime _recordedImageTime;
        private Thread _recordedThread;
        private DateTime _lastRecordedSampleFetchedTime;
        private DateTime _lastGetImageRequestTime;
        /// <summary>
        /// Capacity given to each new sample buffer; it grows to the largest SampleBufferSize seen
        /// and never shrinks.
        /// </summary>
        private int _bufferSize = 196608;
        private bool _stopRecordedThread;
        private Thread _liveThread;
        private Image _liveImage;
        private DateTime _liveImageTime;
        private DateTime _lastLiveSampleFetchedTime;
        /// <summary>
        /// Used as a divisor by both threads, so the stream must report a nonzero frame rate.
        /// </summary>
        private int _fps = 30;
        /// <summary>
        /// Stays -1 in live mode, becomes 1 on the first detail load before initialization, then
        /// holds the estimate once _initialized is set.
        /// </summary>
        private int _gop = -1;
        private readonly object _sampleDetailsLock = new object();
        /// <summary>
        /// Parallel arrays from the provider, indexed by sample number: the first is read as long[]
        /// file times, the second as int[] record flags.
        /// </summary>
        private Array _sampleTimes;
        private Array _sampleRecordFlags;
        private DateTime _lastSampleTime;
        /// <summary>
        /// Requested time of the latest fetch, used when a fetched sample comes back with a
        /// SampleTime of zero.
        /// </summary>
        private long _sampleTimeLong;
        /// <summary>
        /// -1 means nothing has been decoded yet, so the next plain forward read is sample 0.
        /// </summary>
        private int _lastFrameNumber = -1;
        private bool _lastFrameIsIFrame;
        /// <summary>
        /// Decides whether RefreshSampleDetails estimates the GOP or just sets it to 1.
        /// </summary>
        private bool _initialized;

        private readonly object _sampleLock = new object();

        /// <summary>
        /// Static helper that needs no provider or background thread.
        /// </summary>
        public static Image GetSnapShot(Stream stream, Size size, DateTime startTime)
        {
            return SnapshotProvider.GetSnapshot(stream, size, startTime);
        }

        /// <summary>
        /// Live mode; the current local time is the starting point for sample requests.
        /// </summary>
        public MJPEGProvider(Stream stream, Size size)
        {
            InitLiveProvider(stream, size, DateTime.Now);
        }

        /// <summary>
        /// Recorded mode limited to startTime through endTime; construction decodes one frame
        /// synchronously and throws if that fails.
        /// </summary>
        public MJPEGProvider(Stream stream, Size size, DateTime startTime, DateTime endTime)
        {
            InitSearchProvider(stream, size, startTime, endTime);
        }
        
        
        #region Init

        /// <summary>
        /// Fills the live-mode state, creates the provider and starts LiveThread only once
        /// _provider is set. Any exception, including the cast to ICameraDetails, is traced and
        /// rethrown, so the constructor fails.
        /// </summary>
        private void InitLiveProvider(Stream stream, Size size, DateTime time)
        {
            try
            {
                _stream = stream;
                _size = size;
                _startTime = time;
                _lastFrameNumber = -1;
                _isLive = true;
                _fps = ((ICameraDetails)stream).FrameRate;

                Stream.PreventUncompressedProviders(() =>
                {
                    _provider = (stream.CreateProvider() as IIntegralSampleProvider2);
                });
                
                // The as-cast gives null when the created provider does not implement
                // IIntegralSampleProvider2.
                if (_provider == null)
                {
                    throw new System.Exception("Unable to create sample provider.");
                }

                // Kick off the LiveThread
                _liveThread = new Thread(LiveThread);
                _liveThread.Start();
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine("Exception in InitLiveProvider " + ex);
                throw;
            }
        }

        /// <summary>
        /// Unlike live mode this leaves _stream unset; the provider comes from the search's output
        /// stream. The recorded thread stays paused, and a failed first decode throws out of the
        /// constructor.
        /// </summary>
        private void InitSearchProvider(Stream stream, Size size, DateTime startTime, DateTime endTime)
        {
            try
            {
                _size = size;
                _startTime = startTime;
                _endTime = endTime;
                _lastFrameNumber = -1;
                _isLive = false;
                _fps = ((ICameraDetails)stream).FrameRate;
                
                // Pause recorded thread while we init.
                _pauseRecordedThread = true;

                Stream.PreventUncompressedProviders(() =>
                {
                    _search = CreateSearch(stream, startTime, endTime);
                    
                    // CreateSearch sets _searchStream as a side effect; if the search throws it
                    // stays null, _provider stays null and the check below throws.
                    if (_searchStream != null)
                    {
                        _provider = (_searchStream.CreateProvider() as IIntegralSampleProvider2);
                    }
                });

                if (_provider == null)
                {
                    throw new System.Exception("Unable to create sample provider.");
                }

                // Clearing the cache makes the next GetSampleDetails fetch the arrays from the new
                // provider.
                lock(_sampleDetailsLock)
                {
                    _sampleTimes = null;
                    _sampleRecordFlags = null;
                }

                // Initialize Recorded Samples
                InitializeRecordedSamples();

                // Kick off the RecordedThread
                _recordedThread = new Thread(RecordedThread);
                _recordedThread.Start();
            }

            catch (Exception ex)
            {
                Trace.WriteLine("Exception in InitSearchProvider " + ex);
                throw;
            }
        }

        /// <summary>
        /// Searches one input stream over the given range and keeps the first output stream in
        /// _searchStream. On any exception the search is disposed and null is returned.
        /// </summary>
        private Search CreateSearch(Stream stream, DateTime searchStart, DateTime searchEnd)
        {
            var search = new Search();

            try
            {
                //Add Stream to Input Streams Collection
                search.InputStreams.Add(stream);
                search.TimeStart = searchStart;
                search.TimeEnd = searchEnd;

                // Perform the Search
                search.PerformSearch();
                _searchStream = (Stream)search.OutputStreams.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Exception in MJPEGProvider search " + ex);
                search.Dispose();
                return null;
            }

            return search;
        }

        #endregion Init

        /// <summary>
        /// Proves the provider can decode by reading one frame, then resets the position state. The
        /// trace: _lastFrameNumber is -1 and skip is -1, so the forward read picks sample 0. The
        /// read loads the sample arrays with _initialized false, which sets _gop to 1. That image
        /// is disposed at once. The finally block resets the frame state so the first GetNextImage
        /// starts at sample 0 again, and it reloads the details so the GOP is estimated with
        /// _initialized now true.
        /// </summary>
        private void InitializeRecordedSamples()
        {
            if (_initialized)
            {
                return;
            }

            IIntegralSampleProvider2 provider = _provider as IIntegralSampleProvider2;

            try
            {
                using (Image initialImage = GetImage(provider, _size, true))
                {
                    if (initialImage == null)
                    {
                        throw new System.Exception("Failed to Initialize MJPEGProvider");
                    }
                }

                _initialized = true;
            }
            catch
            {
                _initialized = false;
                throw;
            }
            finally
            {
                _lastGetImageRequestTime = new DateTime();
                _lastSampleTime = new DateTime();
                _lastFrameNumber = -1;
                _lastFrameIsIFrame = false;

                if (_initialized)
                {
                    RefreshSampleDetails(provider);
                }
            }


        }

        /// <summary>
        /// A COM provider gets FinalReleaseComObject, which drops every reference the runtime
        /// callable wrapper holds; any other provider is disposed if it implements IDisposable.
        /// </summary>
        private void DisposeProvider()
        {
            if (null == _provider)
            {
                return;
            }

            if (Marshal.IsComObject(_provider))
            {
                Marshal.FinalReleaseComObject(_provider);
            }
            else if (_provider is IDisposable)
            {
                (_provider as IDisposable).Dispose();
            }
           
        }
        /// <summary>
        /// Needs the sample arrays to be loaded, which happens only in recorded mode; in live mode
        /// _sampleTimes stays null.
        /// </summary>
        public int TotalRecordedSamples
        {
            get
            {
                return _sampleTimes.Length;
            }
        }
        /// <summary>
        /// -1 until a recorded frame is decoded or Seek succeeds; in live mode it stays -1 because
        /// live decodes update only the time.
        /// </summary>
        public int LastRecordedSampleNumber
        {
            get
            {
                return _lastFrameNumber;
            }
        }

        #region Public Get Image Methods

        public Image GetImage()
        {
            return GetNextImage();
        }

        /// <summary>
        /// The out values are read after the call returns, without a lock, from fields the
        /// background thread writes. They therefore describe the frame it decoded most recently,
        /// and in live mode frameNumber is -1 and isIFrame is false.
        /// </summary>
        public Image GetImage(out DateTime frameTime, out int frameNumber, out bool isIFrame)
        {
            Image image = GetNextImage();
            frameTime = _lastSampleTime;
            frameNumber = _lastFrameNumber;
            isIFrame = _lastFrameIsIFrame;
            
            return image;
        }

        public Image GetNextImage(out DateTime frameTime, out int frameNumber, out bool isIFrame, int skip=-1)
        {
            Image image = GetNextImage(skip);
            frameTime = _lastSampleTime;
            frameNumber = _lastFrameNumber;
            isIFrame = _lastFrameIsIFrame;

            return image;
        }
        
        /// <summary>
        /// Waits for a frame published after the call began: a Monitor.Pulse with no waiter is
        /// lost, so each Wait blocks until the thread's next fetch. Recorded mode repeats this
        /// until _recordedImage is non-null. A failed fetch leaves the previous image in place, so
        /// the same frame can be returned twice.
        /// </summary>
        public Image GetNextImage(int skip = -1)
        {
            Image image = null;

            // The background threads compare this timestamp with their idle timeouts, so each
            // request keeps them from pausing.
            _lastGetImageRequestTime = DateTime.Now;

            // Get the Next fFrame for Live Streams
            if (_isLive)
            {
                // A paused thread polls the flag every 100 ms; clearing it resumes the thread, and
                // the wait takes its first new frame.
                if (_pauseLiveThread)
                {
                    _pauseLiveThread = false;
                    lock (_liveLock)
                    {
                        Monitor.Wait(_liveLock);
                    }
                }

                while (image == null)
                {
                    lock (_liveLock)
                    {
                        // Equal times mean the caller already has this frame. Both start as
                        // default(DateTime), so the very first call also waits.
                        if (_lastLiveSampleFetchedTime == _liveImageTime)
                        {
                            Monitor.Wait(_liveLock);
                        }

                        if (_liveImage != null)
                        {
                            // The caller gets its own clone, because the thread disposes the
                            // stored image when a newer one replaces it.
                            image = CloneImage(ref _liveImage);
                            _lastLiveSampleFetchedTime = _liveImageTime;
                        }
                    }
                }
            }
            // Or the next frame for Recorded Streams
            else
            {
                _pauseRecordedThread = false;
                while (image == null)
                {
                    // The thread pulses _recordedControlLock at the end of each fetch, so the new
                    // direction and skip are set between fetches and take effect on the next one.
                    if (!_lastDirectionForward || skip != _lastSkipValue)
                    {
                        lock (_recordedControlLock)
                        {
                            Monitor.Wait(_recordedControlLock);
                            _lastDirectionForward = true;
                            _lastSkipValue = skip;
                        }
                    }
            
                    lock (_recordedLock)
                    {
                        Monitor.Wait(_recordedLock);

                        if (_recordedImage != null)
                        {
                            image = CloneImage(ref _recordedImage);
                            _lastRecordedSampleFetchedTime = _recordedImageTime;
                        }
                    }
                }
            }

            return image;
        }
        
        /// <summary>
        /// Returns null in live mode. Unlike GetNextImage it waits for a single fetch with no
        /// retry, so it returns whatever image is stored then, or null if none has been stored yet.
        /// </summary>
        public Image GetPreviousImage(int skip = -1)
        {
            if (_isLive)
            {
                return null;
            }

            _lastGetImageRequestTime = DateTime.Now;

            Image image = null;
            _pauseRecordedThread = false;

                // Last Direction wasnt Backwards, so send signal to change direction and wait for the frame to be read
            if (_lastDirectionForward || skip != _lastSkipValue)
            {
                lock (_recordedControlLock)
                {
                    Monitor.Wait(_recordedControlLock);
                    _lastDirectionForward = false;
                    _lastSkipValue = skip;
                }
            }

                        
            lock (_recordedLock)
            {
                Monitor.Wait(_recordedLock);
                if (_recordedImage != null)
                {
                    image = CloneImage(ref _recordedImage);
                    _lastRecordedSampleFetchedTime = _recordedImageTime;
                }
            }

            return image;
        }

        public Image GetPreviousImage(out DateTime frameTime, out int frameNumber, out bool isIFrame, int skip = -1)
        {
            Image image = GetPreviousImage(skip);
            frameTime = _lastSampleTime;
            frameNumber = _lastFrameNumber;
            isIFrame = _lastFrameIsIFrame;

            return image;
        }

        #endregion Public Get Image Methods
        
        /// <summary>
        /// Moves the recorded position to the sample matching seekTime and writes that sample's
        /// actual time back into seekTime. It returns false in live mode, outside _startTime to
        /// _endTime, or when no sample matches. The next plain forward read decodes seekSample + 1,
        /// and with skip 0 the next I-frame after it.
        /// </summary>
        public bool Seek(ref DateTime seekTime, bool iFrameOnly = true)
        {
            if(_isLive)
            {
                Trace.WriteLine("Can't seek on a live stream!");
                return false;
            }

            if(seekTime < _startTime || seekTime > _endTime)
            {
                Trace.WriteLine("Can't seek outside the boundaries of the current stream");
                return false;
            }

            Array sampleTimes, sampleRecordFlags;
            GetSampleDetails(out sampleTimes, out sampleRecordFlags);

            var seekTimeLong = seekTime.ToFileTimeUtc();
            var seekSample = GetSampleNumberAtTime(sampleTimes, ref seekTimeLong, iFrameOnly, sampleRecordFlags);

            if (seekSample == -1)
            {
                Trace.WriteLine("Unable to find sample at the specified time.");
                return false;
            }

            // FromFileTimeUtc gives a UTC-kind value, so the caller gets the sample time in UTC.
            seekTime = DateTime.FromFileTimeUtc(seekTimeLong);

            _lastSampleTime = DateTime.FromFileTimeUtc(seekTimeLong);
            _lastFrameNumber = seekSample;

            return true;

        }

        /// <summary>
        /// Only raises the flag; the recorded thread notices it at the top of its loop, and the
        /// next get call clears it again.
        /// </summary>
        public void Pause()
        {
            if (_isLive)
            {
                return;
            }

            _pauseRecordedThread = true;
        }
        
        #region Public Static Methods
        
        /// <summary>
        /// Encodes through the first installed JPEG encoder, with quality passed as the long value
        /// the Encoder.Quality parameter takes. It returns null when no JPEG encoder exists or
        /// saving throws; otherwise the caller owns the returned stream.
        /// </summary>
        public static System.IO.MemoryStream ImageToJPEGMemoryStream(Image image, int quality)
        {
            try
            {
                ImageCodecInfo jpegCodec = GetJPEGCodec();

                if (jpegCodec == null)
                {
                    return null;
                }

                EncoderParameters encoderParameters = new EncoderParameters(1);
                Encoder qualityEncoder = Encoder.Quality;
                EncoderParameter qualityEncoderParameter = new EncoderParameter(qualityEncoder, (long)quality);
                encoderParameters.Param[0] = qualityEncoderParameter;

                MemoryStream buffer = new MemoryStream();
                image.Save(buffer, jpegCodec, encoderParameters);
                return buffer;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Exception converting image to jpeg " + ex);
                return null;
            }
        }

        /// <summary>
        /// Placeholder frame of the requested size; the caller owns and disposes the bitmap.
        /// </summary>
        public static Bitmap GetNoVideoImage(Size size)
        {
            Bitmap bitmap = new Bitmap(size.Width, size.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.FillRectangle(Brushes.DodgerBlue, 0, 0, size.Width, size.Height);
                g.DrawStringCentered("No Video", size);
            }

            return bitmap;
        }

        /// <summary>
        /// Read under _sampleDetailsLock because RefreshSampleDetails rewrites _gop under the same
        /// lock.
        /// </summary>
        public int GetEstimatedGOP()
        {
            int result;
            lock(_sampleDetailsLock)
            {
                result = _gop;
            }
            return result;
        }

        #endregion Public Static Methods

        #region Illegal Methods

        /// <summary>
        /// Each pass rechecks the idle timeout and waits while paused. It then fetches a sample,
        /// retrying until it succeeds or the thread is stopped, and decodes it. The result replaces
        /// _liveImage under _liveLock and waiting readers are pulsed. The fetch interval is
        /// min(1000 / fps / 3, 100) ms in integer math: 30 fps gives 33 / 3 = 11 ms, and 1 fps
        /// gives 333, capped at 100.
        /// </summary>
        private void LiveThread()
        {
            IIntegralSampleProvider2 provider = _provider as IIntegralSampleProvider2;

            // Every request passes sample number -1 rather than a running index; the requested
            // time comes from _lastSampleTime.
            const int stream = -1;

            // Seeds the first request time; each decode later moves _lastSampleTime to the fetched
            // sample's time.
            _lastSampleTime = _startTime;
            int timeToSleepMS = Math.Min(1000 / _fps / 3, 100);

            while (!_stopLiveThread)
            {
                DateTime currentTime = DateTime.Now;
                TimeSpan controlTimeout = currentTime.Subtract(_lastGetImageRequestTime);

                // _lastGetImageRequestTime starts at default(DateTime), so the timeout is exceeded
                // at once. The check on _liveImageTime keeps the thread running until its first
                // frame is published.
                if (controlTimeout >= _liveImageControlTimeout)
                {
                    if (_liveImageTime != new DateTime())
                    {
                        _pauseLiveThread = true;
                        Trace.WriteLine("MJPEGProvider: LiveThread: Paused");
                    }
                }

                bool wasPaused = _pauseLiveThread;
                while (!_stopLiveThread && _pauseLiveThread)
                {
                    Thread.Sleep(100);
                }

                if (wasPaused)
                {
                    Trace.WriteLine("MJPEGProvider: LiveThread: Resumed");
                }

                if (_stopLiveThread)
                {
                    return;
                }
                
                var sample = new SampleProviderSample(_bufferSize) { SampleTime = _lastSampleTime.ToFileTimeUtc() };

                try
                {
                    // Keep getting the next frame until it's available
                    DSGSReturnCodes result = sample.GetSample(provider, stream, 0, 0);
                    
                    // Keeps retrying at the computed interval until a sample arrives or Dispose
                    // sets the stop flag.
                    while (!_stopLiveThread && result != DSGSReturnCodes.DSGSNoError)
                    {
                        Thread.Sleep(timeToSleepMS);
                        result = sample.GetSample(provider, stream, 0, 0);
                    }
                    
                    // Only reached on failure when the thread is stopping; continue still runs the
                    // finally block and then leaves through the loop condition.
                    if (result != DSGSReturnCodes.DSGSNoError)
                    {
                        continue;
                    }
                    
                    Image image = GetImage(provider, sample, stream, _size);
                    
                    // GetImage gives null for a local live provider and when decoding throws; the
                    // loop then simply requests another sample.
                    if (image == null)
                    {
                        Trace.WriteLine("MJPEGProvider: LiveThread: GetImage returned null");
                        continue;
                    }
                    
                    // Readers clone only while holding _liveLock, so disposing the old image here
                    // cannot overlap a clone. Pulse wakes at most one waiting reader.
                    lock (_liveLock)
                    {
                        if (_liveImage != null)
                        {
                            _liveImage.Dispose();
                        }

                        _liveImage = image;
                        // Tag holds the UTC time set by TagImage, so this unboxing cast matches.
                        _liveImageTime = (DateTime)image.Tag;
                        Monitor.Pulse(_liveLock);
                    }

                }
                finally
                {
                    if (sample != null)
                    {
                        sample.Dispose();
                    }
                }
            }
        }
        /// <summary>
        /// Paces recorded playback at one fetch per 1000 / fps ms. At 30 fps frameMS is 33, so a
        /// fetch taking 10 ms is followed by a 23 ms sleep.
        /// </summary>
        private void RecordedThread()
        {
            IIntegralSampleProvider2 provider = _provider as IIntegralSampleProvider2;
            int frameMS = 1000 / _fps;
            // Starts the idle clock at thread start, so the timeout does not fire against
            // default(DateTime).
            _lastGetImageRequestTime = DateTime.Now;

            while (!_stopRecordedThread)
            {
                while (!_stopRecordedThread && _pauseRecordedThread)
                {
                    Thread.Sleep(30);
                }

                if (_stopRecordedThread)
                {
                    break;
                }

                DateTime startTime = DateTime.Now;

                // The whole fetch runs under the control lock, so a reader waiting in the
                // handshake can only change direction or skip between fetches.
                lock (_recordedControlLock)
                {
                    // True whenever the skip magnitude exceeds 1; together with skip 0 it makes
                    // the idle-timeout seek snap to an I-frame.
                    bool skipChanged = Math.Abs(_lastSkipValue) > 1;

                    bool seekIFrame = _lastSkipValue == 0 || skipChanged;

                    TimeSpan controlTimeout = startTime.Subtract(_lastGetImageRequestTime);
                    
                    // After 5 s idle the thread pauses and steps back by the idle time: moving
                    // forward, an image at time T and 6 s idle seek to T minus 6 s; moving
                    // backward they seek to T plus 6 s. If Seek fails, continue skips the fetch
                    // and the paused loop takes over; if it succeeds, one more frame is fetched
                    // from the new position first.
                    if (controlTimeout >= _recordedImageControlTimeout)
                    {
                        if (_recordedImageTime != new DateTime())
                        {
                            _pauseRecordedThread = true;
                            double timeMS = _lastDirectionForward
                              ? -controlTimeout.TotalMilliseconds
                              : controlTimeout.TotalMilliseconds;

                            DateTime seekTime = _recordedImageTime.AddMilliseconds(timeMS);

                            if (!Seek(ref seekTime, seekIFrame))
                            {
                                continue;
                            }
                        }
                    }

                    Image image = GetImage(provider, _size, _lastDirectionForward, _lastSkipValue);

                    lock (_recordedLock)
                    {
                        if (image != null)
                        {
                            if (_recordedImage != null)
                            {
                                _recordedImage.Dispose();
                            }

                            _recordedImage = image;
                            _recordedImageTime = (DateTime)image.Tag;
                        }
                        else
                        {
                            Trace.WriteLine("MJPEGProvider RecordedThread image is null");
                        }

                        // Pulsed even when the fetch failed, so a waiting reader wakes and
                        // rechecks rather than blocking until a later success.
                        Monitor.Pulse(_recordedLock);
                    }

                    Monitor.Pulse(_recordedControlLock);
                }

                DateTime endTime = DateTime.Now;
                // Time spent on this fetch, subtracted from the frame interval so slow decodes do
                // not add extra delay.
                int ttime = Convert.ToInt32(endTime.Subtract(startTime).TotalMilliseconds);

                if (ttime < frameMS && !_stopRecordedThread)
                {
                    Thread.Sleep(frameMS - ttime);
                }
            }
        }
        private Image GetImage(IIntegralSampleProvider2 provider, Size size, ref long time, bool iFrameOnly = false)
        {
            if (_isLive)
            {
                return null;
            }

            Array sampleTimes, sampleRecordFlags;
            GetSampleDetails(out sampleTimes, out sampleRecordFlags);
            
            int sampleNumber = GetSampleNumberAtTime(sampleTimes, ref time, iFrameOnly, sampleRecordFlags);
            
            if (sampleNumber < 0)
            {
                return null;
            }

            return GetImage(provider, sampleNumber, size, false);
            
        }
        /// <summary>
        /// Picks the next recorded sample number from the current position, direction and skip,
        /// then decodes it. With |skip| &gt; 1 or backward it jumps _gop × (|skip| − 1) samples and
        /// snaps to an I-frame. Example: _gop 10, skip 3, last 20 forward gives 20 − 1 = 19, approx
        /// 39, then the next I-frame after 39. Backward with skip -1 and I-frames at 0, 10, 20
        /// gives approx 19, then the previous I-frame 10. Plain forward reads last + 1; skip 0
        /// reads the next I-frame.
        /// </summary>
        private Image GetImage(IIntegralSampleProvider2 provider, Size size, bool forward = true, int skip = -1)
        {
            int sampleReadNumber = -1;

            if (_isLive)
            {
                return GetImage(provider, sampleReadNumber, size);
            }
            
            Image image = null;

            bool skipFrames = Math.Abs(skip) > 1;
            bool decodeAll = skip == 0;

            // The limit comes from the provider's live count, not from the cached array length.
            int maxSamples = GetSampleCount(provider);

            if (skipFrames || !forward)
            {
                int numberOfSamplesToSkip = (_gop * (Math.Abs(skip) - 1));
                numberOfSamplesToSkip = !forward
                    ? -(numberOfSamplesToSkip + 1)
                    : numberOfSamplesToSkip - 1;

                int approxSampleNumber = _lastFrameNumber + numberOfSamplesToSkip;

                // Clamping to the last sample makes the following next-I-frame search find
                // nothing, so the fallback below decodes the current frame again.
                if (forward && approxSampleNumber >= maxSamples - 1)
                {
                    approxSampleNumber = maxSamples - 1;
                }
                else if (!forward && approxSampleNumber < 0)
                {
                    approxSampleNumber = 1;
                }
                
                sampleReadNumber = forward
                    ? GetNextIFrameSampleNumber(approxSampleNumber)
                    : GetPreviousIFrameSampleNumber(approxSampleNumber);

            }
            else
            {
                sampleReadNumber = decodeAll
                    ? GetNextIFrameSampleNumber(_lastFrameNumber)
                    : _lastFrameNumber+1;
            }

            // -1 means no I-frame lies in that direction, so the current frame is read again
            // rather than moving.
            if (sampleReadNumber == -1)
            {
                sampleReadNumber = _lastFrameNumber;
            }

            image = GetImage(provider, sampleReadNumber, size, false);

            return CloneImage(ref image, true);
        }
        #endregion Illegal Methods

        #region DirectShow

        /// <summary>
        /// Chooses the request time and fetches the sample, then decodes it. Live requests use
        /// _lastSampleTime, or _startTime while its year is below 2000 (the default value).
        /// Recorded requests use the cached time of sampleNumber, which is -1 when out of range. A
        /// sample that cannot be fetched becomes null, and the decode overload then returns null.
        /// </summary>
        private Image GetImage(IIntegralSampleProvider2 provider, int sampleNumber, Size size, bool isLive = true)
        {
            if (provider == null)
            {
                return null;
            }

            long sampleTime = isLive
                ? (_lastSampleTime.Year < 2000) 
                    ? _startTime.ToFileTimeUtc()
                    : _lastSampleTime.ToFileTimeUtc()
                : GetSampleTime(sampleNumber);
           
            // Kept as the fallback time for a fetched sample whose own SampleTime is zero.
            _sampleTimeLong = sampleTime;
            SampleProviderSample sample = GetSampleProviderSample(provider, sampleNumber, _bufferSize, sampleTime);
            
            return GetImage(provider, sample, sampleNumber, size, isLive);
        }

        /// <summary>
        /// Decodes one fetched sample and updates the position state. The size comes from the
        /// request, then the provider's format, then 352×240. MJPG data is copied to a managed
        /// array and loaded with Image.FromStream; other subtypes go through the codec as RGB32
        /// with motion-adaptive deinterlacing. The result is a clone tagged with the sample's UTC
        /// time. Any exception is traced and gives null.
        /// </summary>
        private Image GetImage(IIntegralSampleProvider2 provider, SampleProviderSample sample, int sampleNumber, Size size, bool isLive = true)
        {
            if (provider == null || sample == null)
            {
                return null;
            }

            Image result = null;
            try
            {
                long originalSampleTime = sample.SampleTime;
                if (originalSampleTime == 0)
                {
                    originalSampleTime = _sampleTimeLong;
                }
                
                Size defaultSize;
                MediaSubType mediaSubType = GetMediaSubType(provider, out defaultSize);

                if (size.Width == 0 && size.Height == 0)
                {
                    size = defaultSize;
                }

                if (size.Width == 0 && size.Height == 0)
                {
                    size = new Size(352, 240);   
                }

                if (_bufferSize < sample.SampleBufferSize )
                {
                    _bufferSize = sample.SampleBufferSize;
                }
                
                uint count;
                IntPtr ptr = GetImageBuffer(sample, mediaSubType, out count);
                
                Image image;

                // A local live provider yields no image here, though the sample time below is
                // still updated.
                if(IsLocalProvider(provider))
                {
                    image = null;
                }
                else if (mediaSubType == MediaSubType.MediaSubType_MJPG)
                {
                    var bufferArray = new byte[count];
                    Marshal.Copy(ptr, bufferArray, 0, (int)count);
                    var memoryStream = new MemoryStream(bufferArray);
                    image = Image.FromStream(memoryStream);
                }
                else
                {
                    image = Codec.DecodeFrame(ptr, count, mediaSubType, size, ImageFormat.RGB32, DeinterlaceMode.DIMode_MotionAdaptive);
                }

                // Recorded decodes move the frame number and I-frame flag too; live decodes only
                // move the time used for the next request.
                if (!isLive)
                {
                    _lastSampleTime = DateTime.FromFileTimeUtc(originalSampleTime);
                    _lastFrameNumber = sampleNumber;
                    _lastFrameIsIFrame = IsIFrameSample(sampleNumber);
                }
                else
                {
                    _lastSampleTime = DateTime.FromFileTimeUtc(sample.SampleTime);
                }
            
                Image clonedImage = null;
                if (image != null)
                {    
                    clonedImage = CloneImage(ref image, true);
                    TagImage(ref clonedImage, _lastSampleTime);
                }

                sample.Dispose();
                return clonedImage;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Exception in GetImage: " + ex);
            }

            return null;
        }

        /// <summary>
        /// Marshals a structure of type T out of a byte array. A nonzero startIndex copies length
        /// bytes into a new array first; with startIndex 0 the whole array is used and length is
        /// ignored. The array is pinned so the collector cannot move it while PtrToStructure reads
        /// the bytes.
        /// </summary>
        public T FromByteArray<T>(byte[] rawValue, int startIndex = 0, int length = 0)
        {
            byte[] rawData;
            if (startIndex != 0)
            {
                rawData = new byte[length];
                System.Array.Copy(rawValue, startIndex, rawData, 0, length);
            }
            else
            {
                rawData = rawValue;
            }

            GCHandle handle = GCHandle.Alloc(rawData, GCHandleType.Pinned);

            var returnObject = (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            handle.Free();

            return returnObject;
        }

        /// <summary>
        /// Locates the frame payload inside a fetched sample. For MJPG it starts at the buffer
        /// start and its length is ExtraDataOffset. For other subtypes the length is the Int32 in
        /// the buffer's first four bytes, and the payload follows a header the size of
        /// INTEGRAL_MPEG4_FRAME_HEADER.
        /// </summary>
        private IntPtr GetImageBuffer(SampleProviderSample sample, MediaSubType subtype, out uint bufferSize)
        {
            int headerSize = Marshal.SizeOf(typeof(Integral.SampleExtraData.INTEGRAL_MPEG4_FRAME_HEADER));

            if (_bufferSize < sample.SampleBufferSize)
            {
                _bufferSize = sample.SampleBufferSize;
            }
            

            IntPtr bufferPtr;
            if (subtype == MediaSubType.MediaSubType_MJPG)
            {
                bufferSize = (uint)sample.ExtraDataOffset;
                bufferPtr = new IntPtr(sample.SampleBuffer.ToInt64());
            }
            else
            {
                bufferSize = (uint)Marshal.ReadInt32(sample.SampleBuffer);
                bufferPtr = new IntPtr(sample.SampleBuffer.ToInt64() + headerSize);
            }

            return bufferPtr;
        }
        /// <summary>
        /// Tries GetSample up to 30 times in all, sleeping 5 ms between tries, so about 145 ms at
        /// most. On final failure it traces the code, disposes the sample and returns null.
        /// </summary>
        private SampleProviderSample GetSampleProviderSample(IIntegralSampleProvider2 provider, int sampleNumber, int bufferSize, long time)
        {
            SampleProviderSample sample = new SampleProviderSample(bufferSize) { SampleTime = time };

            int maxCount = 30;
            DSGSReturnCodes result = sample.GetSample(provider, sampleNumber, 0, 0);

            while (result != DSGSReturnCodes.DSGSNoError)
            {
                maxCount--;

                if (maxCount <= 0)
                {
                    break;
                }

                Thread.Sleep(5);
                result = sample.GetSample(provider, sampleNumber, 0, 0);
            }

            if (result != DSGSReturnCodes.DSGSNoError)
            {
                Trace.WriteLine("GetSample Error: return code " + result);
                sample.Dispose();
                return null;
            }

            return sample;
        }
        #endregion DirectShow

        #region Image Control
        /// <summary>
        /// Returns an independent copy with the same Tag; with dispose set the source is disposed,
        /// so callers pass dispose only for images they own.
        /// </summary>
        private Image CloneImage(ref Image image, bool dispose = false)
        {
            if (image == null)
            {
                return null;
            }

            Image clonedImage = (Image)image.Clone();
            
            if (image.Tag != null)
            {
                clonedImage.Tag = image.Tag;
            }

            if (dispose)
            {
                image.Dispose();
            }

            return clonedImage;
        }

        /// <summary>
        /// Stores the time as UTC; a value that is not UTC-kind goes through ToUniversalTime, which
        /// treats Unspecified as local.
        /// </summary>
        private void TagImage(ref Image image, DateTime dateTime)
        {
            if (image !=  null)
            {
                image.Tag = (dateTime.Kind == DateTimeKind.Utc) ? dateTime : dateTime.ToUniversalTime();
            }
        }
        #endregion Image Control

        #region ZenvitoDirectShow

        private bool IsSearchProvider(IIntegralSampleProvider2 provider)
        {
            SampleProviderCapabilities capabilities;
            provider.GetSampleProviderCapabilities(out capabilities);

            return IsSearchProvider(capabilities);
        }
        
        /// <summary>
        /// Only live mode can report a local provider; recorded mode always answers false.
        /// </summary>
        private bool IsLocalProvider(IIntegralSampleProvider2 provider)
        {
            if(!_isLive)
            {
                return false;
            }

            if(provider is CLocalLiveProviderClass)
            {
                return true;
            }

            return false;
        }

        private bool IsSearchProvider(SampleProviderCapabilities capabilities)
        {
            return ((capabilities & SampleProviderCapabilities.PROVIDER_CAPS_STREAMSEARCH) == SampleProviderCapabilities.PROVIDER_CAPS_STREAMSEARCH);
        }
        
        private int GetFirstIFrame(IIntegralSampleProvider2 provider, ref long time)
        {
            Array sampleTimes, sampleRecordFlags;

            GetSampleDetails(out sampleTimes, out sampleRecordFlags);
            return GetSampleNumberOfFirstIFrameAtTime(sampleTimes, sampleRecordFlags, ref time);

        }

        private int GetSampleCount(IIntegralSampleProvider2 provider)
        {
            return provider.GetSampleCount();
        }

        private int GetSampleNumberOfFirstFrameAtTime(Array sampleTimes, ref long searchTime)
        {
            return GetSampleNumberAtTime(sampleTimes, ref searchTime);
        }

        private int GetSampleNumberOfFirstIFrameAtTime(Array sampleTimes, Array sampleRecordFlags, ref long searchTime)
        {
            return GetSampleNumberAtTime(sampleTimes, ref searchTime, true, sampleRecordFlags);
        }
        
        /// <summary>
        /// Finds the sample matching searchTime and writes that sample's time back into searchTime.
        /// It returns -1 when either array is null, when the time is outside the first to last
        /// sample time, or when iFrameOnly finds no I-frame. Example with times 100, 200, 300, 400
        /// and I-frames at 0 and 2: a search for 250 gives sample 2 and time 300 in both modes.
        /// With iFrameOnly, 350 finds no I-frame at or after it, so the last one seen, sample 2 at
        /// 300, is returned. An empty time array makes times[0] throw.
        /// </summary>
        private int GetSampleNumberAtTime(Array sampleTimes, ref long searchTime, bool iFrameOnly=false, Array sampleRecordFlags=null)
        {
            var times = sampleTimes as long[];
            var actualIFrameFlags = (sampleRecordFlags != null) ? sampleRecordFlags as int[]:null;
            
            int sampleNumberToUse = -1;

            if (sampleTimes == null || sampleRecordFlags == null)
            {
                return -1;
            }

            long firstTime = times[0];

            long lastTime = times[times.Length - 1];


            if (searchTime < firstTime || searchTime > lastTime)
            {
                return -1;
            }

            int closestSample = -1;
            int closestIFrame = -1;

            for (int i = 0; i < sampleTimes.Length; i++)
            {
                long time = times[i];
                closestSample = i;

                // Non-I-frames skip the break test, so with iFrameOnly the loop stops only at an
                // I-frame at or after searchTime.
                if (iFrameOnly)
                {
                    if (!IsIFrameFlag(actualIFrameFlags[i]))
                    {
                        continue;
                    }

                    closestIFrame =i;
                }
                
                if (time >= searchTime)
                {
                    break;
                }
            }

            sampleNumberToUse = (iFrameOnly) ? closestIFrame : closestSample;

            if (sampleNumberToUse < 0)
            {
                return sampleNumberToUse;
            }

            searchTime = times[sampleNumberToUse];

            return sampleNumberToUse;
        }
        
        /// <summary>
        /// Reads the media info at index 0; when it is missing the size is zero, which makes the
        /// caller fall back to 352×240, and H264 is assumed. Otherwise the width, height and
        /// subtype come from the parsed format.
        /// </summary>
        private MediaSubType GetMediaSubType(IIntegralSampleProvider2 provider, out Size size)
        {
            Array unused;
            Array mediaType;
            Array mediaTypeStructure;

            provider.GetSampleMediaInfo(0, out mediaType, out mediaTypeStructure, out unused);

            if (mediaType == null || mediaTypeStructure == null)
            {
                size = new Size();
                return MediaSubType.MediaSubType_INTEGRAL_DECODER_H264;
            }

            var badFormat = new DShowMediaFormat(mediaType as byte[], mediaTypeStructure as byte[]);
            size = new Size(badFormat.Width, badFormat.Height);
            return IntegralCodec.GetMediaSubTypeFromGuid(badFormat.SubType);
        }

        /// <summary>
        /// Loads the arrays on first use, then returns the current references under the lock. A
        /// later refresh reassigns the fields and leaves references already handed out in place.
        /// </summary>
        private void GetSampleDetails(out Array sampleTimes, out Array sampleRecordFlags)
        {
            if (_sampleTimes == null || _sampleRecordFlags == null)
            {
                RefreshSampleDetails(_provider as IIntegralSampleProvider2);
            }

            lock(_sampleDetailsLock)
            {
                sampleTimes = _sampleTimes;
                sampleRecordFlags = _sampleRecordFlags;
            }
        }
        
        /// <summary>
        /// Replaces both arrays from the provider and sets _gop, all under one lock, so readers
        /// never see arrays from one load paired with a GOP from another.
        /// </summary>
        private void RefreshSampleDetails(IIntegralSampleProvider2 provider)
        {
            lock(_sampleDetailsLock)
            {
                provider.GetSampleDetails(out _sampleTimes, out _sampleRecordFlags);
                _gop = (_initialized)
                    ? SampleHelper.EstimateGop(_sampleTimes, _sampleRecordFlags, 3, 3)
                    : 1;

                if (_initialized)
                {
                    Trace.WriteLine("Estimated GOP: " + _gop);
                    Trace.WriteLine("Estimated FrameRate: " + _fps);
                }
            }

        }

        /// <summary>
        /// Returns -1 when the arrays are missing or sampleNumber is outside 0 to length − 1.
        /// </summary>
        private long GetSampleTime(int sampleNumber)
        {

            Array sampleTimes, sampleRecordFlags;

            GetSampleDetails(out sampleTimes, out sampleRecordFlags);

            long time = -1;
            var timeArray = sampleTimes as long[];
            if (sampleTimes != null && sampleNumber >= 0 && sampleNumber < sampleTimes.Length)
            {
                time = timeArray[sampleNumber];
            }

            return time;
        }
       
        /// <summary>
        /// A sample counts as an I-frame when both of the flag's low two bits are clear: flag 4
        /// does, flags 1, 2 and 3 do not.
        /// </summary>
        private bool IsIFrameFlag(int flag)
        {
            return ((flag & 0x03) == 0);
        }

        /// <summary>
        /// Numbers past the end give false, but a negative number indexes the array and throws;
        /// inside the decode path that exception is caught and the decode yields null.
        /// </summary>
        private bool IsIFrameSample(int sampleNumber)
        {
            Array sampleTimes, sampleRecordFlags;

            GetSampleDetails(out sampleTimes, out sampleRecordFlags);
            var iFrameFlags = sampleRecordFlags as int[];
            return (sampleNumber < iFrameFlags.Length && IsIFrameFlag(iFrameFlags[sampleNumber]));
        }

        /// <summary>
        /// Scans downward from sampleNumber − 1 and returns the first I-frame after passing over
        /// skip earlier ones. With I-frames at 0, 10 and 20, a start at 19 gives 10, or 0 with skip
        /// 1. A start past the flag array returns -1 at once.
        /// </summary>
        private int GetPreviousIFrameSampleNumber(int sampleNumber, int skip=0)
        {
            Array sampleTimes, sampleRecordFlags;

            GetSampleDetails(out sampleTimes, out sampleRecordFlags);
            var actualIFrameFlags = sampleRecordFlags as int[];
            if (sampleTimes != null && sampleRecordFlags != null)
            {
                for (int i = (sampleNumber - 1); i >= 0; i--)
                {
                    if (i >= sampleRecordFlags.Length)
                    {
                        return -1;
                    }

                    if (IsIFrameFlag(actualIFrameFlags[i]))
                    {
                        if (skip > 0)
                        {
                            skip--;
                            continue;
                        }

                        return i;
                    }
                }
            }

            return -1;
        }
        
        /// <summary>
        /// Scans upward from sampleNumber + 1, passing over skip I-frames. A negative start, such
        /// as _lastFrameNumber before any decode, returns -1 straight away.
        /// </summary>
        private int GetNextIFrameSampleNumber(int sampleNumber, int skip=0)
        {
            if (sampleNumber < 0)
            {
                return -1;
            }
            Array sampleTimes, sampleRecordFlags;

            GetSampleDetails(out sampleTimes, out sampleRecordFlags);
            var actualIFrameFlags = sampleRecordFlags as int[];
            if (sampleTimes != null && sampleRecordFlags != null)
            {
                for (int i = (sampleNumber + 1); i < sampleRecordFlags.Length; i++)
                {
                    if (IsIFrameFlag(actualIFrameFlags[i]))
                    {
                        if (skip > 0)
                        {
                            skip--;
                            continue;
                        }

                        return i;
                    }
                }
            }

            return -1;
        }
        

        #endregion ZenvitoDirectShow

        #region Static Methods

        private static ImageCodecInfo GetJPEGCodec()
        {
            return GetCodec("image/jpeg");
        }

        /// <summary>
        /// Returns the first installed encoder whose MIME type matches exactly, or null if none
        /// does.
        /// </summary>
        private static ImageCodecInfo GetCodec(string mimeType)
        {
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();
            for (int i = 0; i < codecs.Length; i++)
            {
                if (codecs[i].MimeType == mimeType)
                {
                    return codecs[i];
                }
            }

            return null;
        }

        #endregion Static Methods

        /// <summary>
        /// Threads are stopped and joined before the provider is released, because both loops call
        /// into the provider until they exit. Join waits for any fetch in progress to finish.
        /// </summary>
        public void Dispose()
        {
            // Stop LiveThread
            if (_liveThread != null)
            {
                _stopLiveThread = true;
                _liveThread.Join();
            }

            // Stop RecordedThread
            if (_recordedThread != null)
            {
                _pauseRecordedThread = false;
                _stopRecordedThread = true;
                _recordedThread.Join();
            }
            
            // Dispose Provider
            DisposeProvider();
            
            // Dispose Codec
            Codec.Dispose();

            // Dispose Search
            if (_search != null)
            {
                _search.Dispose();
            }
        }
    }
}
