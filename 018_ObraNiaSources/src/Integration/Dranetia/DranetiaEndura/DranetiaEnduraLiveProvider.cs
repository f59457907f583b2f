/*
 * Wraps an RTSP/MPEG-4 live video COM provider so a DirectShow graph can pull samples from an
 * Endura camera stream received over RTP. SetStreamInfo has to run first. It creates the provider,
 * picks a random even local RTP port, takes the first entry of the connection's stream catalog and
 * opens the RTP receiver. Streaming starts lazily on the first GetSample: the camera connection is
 * asked to send to that port and play at 1x, then the receiver starts, and the isStarted flag
 * carries this state between calls. GetSampleMediaInfo builds the DirectShow media type from the
 * cached stream parameters, most other interface calls forward to the wrapped provider, and
 * Dispose stops the stream and releases the COM object.
 */
#region using
using IntegralRTSPProviders;
using ObraNia.Sources.Features.DirectShow;
using IntegralBaseSampleProvider;
using DSGraphSupport;
using Dranetia.Endura;
using Dranetia.Endura.Services.VideoOutput;
using Dranetia.Endura.Stream;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Web.Services.Protocols;
#endregion

namespace ObraNia.Sources.Integration.Dranetia.DranetiaEndura
{
    internal sealed class DranetiaEnduraLiveProvider : IIntegralSampleProvider2, IDisposable
    {
        #region Fields

        #region Constructors

        public DranetiaEnduraLiveProvider()
        {
            _trackCache = new DranetiaEnduraTrackLineCache();
        }

        #endregion

        /// <summary>
        /// Created on the first SetStreamInfo and reused by later calls; Dispose releases it as a
        /// COM object.
        /// </summary>
        private CRTSPMPEG4LiveVideoProvider rtspProvider;
        /// <summary>
        /// The `as` cast yields null if the COM object does not implement the interface, and the
        /// forwarding members below would then throw.
        /// </summary>
        private IIntegralSampleProvider2 sampleProvider
        {
            get
            {
                return rtspProvider as IIntegralSampleProvider2;
            }
        }

        /// <summary>
        /// Created once per instance and handed to every sample object built in GetSample, so
        /// whatever it holds carries over from one sample to the next.
        /// </summary>
        private DranetiaEnduraTrackLineCache _trackCache;

        private string _ipAddress;
        private int _clientRTP;

        private string sessionId;

        private string _name;
        #endregion

        #region Properties

        public string IPAddress
        {
            get { return _ipAddress; }
            set { _ipAddress = value; }
        }

        public int ClientRTP
        {
            get { return _clientRTP; }
            set { _clientRTP = value; }
        }

        #endregion

        #region State
        /// <summary>
        /// False until Start has both connected the remote stream and started the receiver.
        /// GetSample retries Start on each call while it stays false.
        /// </summary>
        bool isStarted = false;
        #endregion

        #region Reusable Variables

        /// <summary>
        /// Both are set by SetStreamInfo. _param is passed by ref to ConnectStream, so that call
        /// may replace or update it, and GetSampleMediaInfo reads it afterwards.
        /// </summary>
        private DranetiaEnduraVideoConnection _api = null;
        private StreamParameters _param = null;
        #endregion

        #region DranetiaEnduraLiveProvider Members

        /// <summary>
        /// Returns 0 when the RTP receiver opens. Otherwise it returns the provider's own error
        /// code, or DSGS_E_ERROR_INITIALIZING if anything throws, for example an empty stream
        /// catalog. The port argument is stored but then overwritten by a random port.
        /// </summary>
        public int SetStreamInfo(DranetiaEnduraVideoConnection api, string ip, int port, string name)
        {
            Trace.WriteLine("====> SetStreamInfo");
            int retv;
            try
            {
                if (this.rtspProvider == null)
                    this.rtspProvider = new CRTSPMPEG4LiveVideoProviderClass();

                if (this.rtspProvider != null)
                {
                    IPAddress = ip;
                    ClientRTP = port;
                    _name = name;

                    // Random.Next(0, 65535) yields 0 to 65534, and an odd value is lowered by one,
                    // so 40001 becomes 40000. The port is therefore always even, which matches the
                    // RTP habit of keeping the next odd port for RTCP.
                    Random randGen = new Random();
                    ClientRTP = randGen.Next(0, 65535);
                    if ((ClientRTP % 2) == 1) ClientRTP -= 1;

                    rtspProvider.SetRTSPPortNumbers((uint)ClientRTP, 0, 0, 0);

                    _api = api;
                    // Only the first catalog entry is used. Its Format decides H.264 mode,
                    // case-insensitively, so "H.264" and "h.264" both match.
                    StreamCatalog cataloginfo = _api.Query();
                    _param = cataloginfo.entries[0] as StreamParameters;

                    if (_param.Format.ToLower() == "h.264")
                    {
                        rtspProvider.SetH264(1);
                    }

                    UriBuilder uri = new UriBuilder("rtp", IPAddress, ClientRTP);
                    retv = rtspProvider.SetStreamInfo(uri.ToString(), "demo", "demo", ClientRTP, 1);

                    if (retv == 0)
                    {
                        Trace.WriteLine("RTP stream open success");
                    }
                    else
                    {
                        Trace.WriteLine(string.Format("RTP stream open error : ret = {0}", retv.ToString()));
                    }
                }
                else
                {
                    Trace.WriteLine("Could not create RTSP live sample provider");
                    retv = Convert.ToInt32(DSGSReturnCodes.DSGS_E_ERROR_INITIALIZING);
                }
            }
            catch (Exception exc)
            {
                System.Diagnostics.Trace.WriteLine(exc.Message);
                retv = Convert.ToInt32(DSGSReturnCodes.DSGS_E_ERROR_INITIALIZING);
            }
            Trace.WriteLine("<==== SetStreamInfo");
            return retv;
        }

        /// <summary>
        /// Tells the camera side to send to IPAddress:ClientRTP, starts playback at 1x, and only
        /// then starts the local receiver. A -1 from either remote call is turned into an
        /// exception. Every exception, including SOAP faults, is swallowed and leaves isStarted
        /// false.
        /// </summary>
        private void Start()
        {
            Trace.WriteLine("====> Start");

            try
            {
                if (_api == null && IPAddress == null & _name == null)
                {
                    SetStreamInfo(_api, IPAddress, ClientRTP, _name);
                }

                int ret = -1;
                ret = _api.ConnectStream(ref _param, IPAddress, ClientRTP, false);
                if (ret == -1)
                {
                    throw new Exception("Connect failed");
                }

                // Filled in by PlayStream through the ref argument.
                int trackID = 0;

                //start playing the stream at 1x realtime
                ret = _api.PlayStream(1.0, 0, ref trackID);

                if (ret == -1)
                {
                    throw new Exception("Play failed");
                }

                if (this.rtspProvider != null)
                    rtspProvider.Start();

                isStarted = true;
            }
            catch (SoapException exc)
            {
                string msg = exc.Message;
                isStarted = false;
            }
            catch (Exception)
            {
                isStarted = false;
            }

            Trace.WriteLine("<==== Start");
        }

        /// <summary>
        /// Disconnects the remote stream before stopping the local receiver. If either step throws,
        /// isStarted is set back to true, so Dispose will call Stop again.
        /// </summary>
        private void Stop()
        {
            try
            {
                this._api.DisconnectStream();
                DebugUtility.WriteLine("Disconnect succeeded sessionId = {0}", sessionId);


                if (this.rtspProvider != null)
                    this.rtspProvider.Stop();

                isStarted = false;
                sessionId = null;

            }
            catch (Exception e)
            {
                DebugUtility.WriteLine(e);
                isStarted = true;
            }
        }

        #endregion

        #region IIntegralSampleProvider2 Members



        /// <summary>
        /// Starts the stream on demand. It then fills the caller's buffer, which is passed as a raw
        /// address in an int, through a new sample object built on the shared RTSP provider and
        /// track cache. If the start fails, it returns DSGS_E_DATA_PROVIDER_ERROR with all outputs
        /// zeroed. pSampleTime changes only when the sample succeeds.
        /// </summary>
        DSGSReturnCodes IIntegralSampleProvider2.GetSample(int SampleNumber, int PtrSampleBuffer, int SampleBufferSize, out int pBytesWrittenToSampleBuffer, out int pExtraDataOffset, out int pMediaTypeChanged, ref long pSampleTime)
        {
            DSGSReturnCodes ret = 0;

            if (!isStarted)
                Start();

            if (isStarted)
            {
                pMediaTypeChanged = 0;
                pBytesWrittenToSampleBuffer = 0;
                pExtraDataOffset = -1; //-1 by default (no extra data)

                DranetiaEnduraSample sample = new DranetiaEnduraSample((sampleProvider as CRTSPMPEG4LiveVideoProvider), this._trackCache, new IntPtr(PtrSampleBuffer), SampleBufferSize);
                if (sample != null)
                {
                    ret = sample.GetSample();

                    // 0 is success
                    if (ret == 0)
                    {
                        pSampleTime = sample.SampleTime;
                        pBytesWrittenToSampleBuffer = sample.BytesWrittenToSampleBuffer;
                        pExtraDataOffset = sample.ExtraDataOffset;
                    }

                    // A -13 result is treated as an RTSP overflow. The whole stream is restarted
                    // (remote disconnect and reconnect, receiver stop and start), and the caller
                    // is told that samples may have been dropped rather than given the raw error.
                    if ((int)ret == -13)
                    {
                        Trace.WriteLine("RTSP overflow encountered");
                        Stop();
                        Start();
                        ret = DSGSReturnCodes.DSGS_W_SAMPLES_MIGHT_BE_DROPPED;
                    }
                }
            }
            else
            {
                ret = DSGSReturnCodes.DSGS_E_DATA_PROVIDER_ERROR;
                Trace.WriteLine("Start stream failed");
                pBytesWrittenToSampleBuffer = 0;
                pExtraDataOffset = 0;
                pMediaTypeChanged = 0;
            }

            return ret;
        }

        int IIntegralSampleProvider2.GetSampleCount()
        {
            return this.sampleProvider.GetSampleCount();
        }

        DSGSReturnCodes IIntegralSampleProvider2.GetSampleDetails(out Array saSampleTimes, out Array saSampleRecordFlags)
        {
            return this.sampleProvider.GetSampleDetails(out saSampleTimes, out saSampleRecordFlags);
        }

        /// <summary>
        /// Depends on _param from SetStreamInfo and throws if it was never set. The resolution
        /// comes from the compatibility block when present, and otherwise from the custom width and
        /// height.
        /// </summary>
        DSGSReturnCodes IIntegralSampleProvider2.GetSampleMediaInfo(int SampleNumber, out Array saAmMediaType, out Array saMediaFormatBlock, out Array saSampleExtraData)
        {
            // Start of Trace
            Trace.WriteLine("====> GetSampleMediaInfo");

            int width = 0;
            int height = 0;

            string format = _param.videoQuality.format;

            if (_param.compatability != null && _param.compatability.resolution != null)
            {
                width = Convert.ToInt32(_param.compatability.resolution.width);
                height = Convert.ToInt32(_param.compatability.resolution.height);
            }
            else
            {
                width = (int)_param.videoQuality.customResWidth;
                height = (int)_param.videoQuality.customResHeight;
            }


            DShowMediaFormat fmt = new DShowMediaFormat();
            fmt.Width = Convert.ToInt32(width);
            fmt.Height = Convert.ToInt32(height);
            fmt.Planes = 1;

            // These comparisons are case-sensitive, unlike the check in SetStreamInfo. Any other
            // format leaves Compression and SubType at their defaults.
            if (format == "Mpeg-4")
            {
                fmt.Compression = DShowMediaFormat.MakeFourCC('m', 'p', '4', 'v');
                fmt.SubType = DShowMediaFormat.MEDIASUBTYPE_INTEGRAL_MPEG4;
            }
            else if (format == "H.264")
            {
                fmt.Compression = DShowMediaFormat.MakeFourCC('h', '2', '6', '4');
                fmt.SubType = DShowMediaFormat.MEDIASUBTYPE_INTEGRAL_H264;
            }
            else if (format == "H.263")
            {
                fmt.Compression = DShowMediaFormat.MakeFourCC('h', '2', '6', '3');
                fmt.SubType = DShowMediaFormat.MEDIASUBTYPE_INTEGRAL_H263;
            }

            fmt.BitCount = 24;
            // Worst-case frame size at 24 bits per pixel; for example, 1280 x 720 x 24 / 8 =
            // 2,764,800 bytes.
            fmt.SizeImage = (fmt.Width * fmt.Height * fmt.BitCount) / 8;
            fmt.MajorType = DShowMediaFormat.MEDIATYPE_Stream;
            fmt.FixedSizeSamples = false;
            fmt.TemporalCompression = true;
            fmt.FormatType = DShowMediaFormat.FORMAT_VideoInfo;

            saAmMediaType = fmt.GetAMMediaType();
            saMediaFormatBlock = fmt.GetVideoInfoHeader();
            saSampleExtraData = null;

            // Trace End
            Trace.WriteLine("<==== GetSampleMediaInfo");

            return DSGSReturnCodes.DSGSNoError;
        }

        void IIntegralSampleProvider2.GetSampleProviderCapabilities(out SampleProviderCapabilities pCapabilities)
        {
            // Reports no capabilities instead of forwarding to the wrapped provider.
            pCapabilities = SampleProviderCapabilities.DSGS_SPC_NONE;
        }

        string IIntegralSampleProvider2.GetStreamName()
        {
            // Prefers the name passed to SetStreamInfo and falls back to the wrapped provider's
            // name when that is null or empty.
            if (string.IsNullOrEmpty(_name))
                return sampleProvider.GetStreamName();
            else
                return _name;
        }

        StreamTypes IIntegralSampleProvider2.GetStreamType()
        {
            return sampleProvider.GetStreamType();
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Stops first only if the stream is marked as started, then releases the COM reference.
        /// </summary>
        public void Dispose()
        {
            if (isStarted)
                Stop();

            if (this.rtspProvider != null && Marshal.IsComObject(rtspProvider))
                Marshal.ReleaseComObject(rtspProvider);
        }

        #endregion
    }
}
