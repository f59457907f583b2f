/*
 * Bridges a streaming system channel to the host's sample-provider interface. GetSample starts the
 * stream on demand, pulls a frame from the subclass's GetSampleInternal, and lays it out in an
 * unmanaged buffer owned by the caller. The layout is an optional codec header, the frame bytes,
 * then an INTEGRAL_SAMPLE_DESCRIPTION and a DSIMAGEINFO that carries the time zone bias.
 * Subclasses supply start, stop, frame retrieval and the media format; on a format change
 * GetSample flags it and delivers the same frame again on the next call. StreamControlLock guards
 * IsStreaming and start/stop, and OnFrameReceived stops the stream after 15 seconds without a
 * GetSample call, so the next GetSample restarts it.
 */
using System;
using System.Collections.Generic;
using DXSharp;
using DSGraphSupport;
using IntegralBaseSampleProvider;
using Integral.SampleExtraData;

namespace ObraNia.Sources
{
    using System.Runtime.InteropServices;

    using ObraNia.Sources.Features.DirectShow;

    public abstract class DXSampleProviderBase : IIntegralSampleProvider2, IDisposable
    {
        #region Constructors

        public DXSampleProviderBase(IRecorder recorder, StreamingSystemBase system, IChannel channel)
        {
            System = system;
            Channel = channel;
            ChannelInfo = new ChannelInfo(channel.ChannelNumber, true);
            Frames = new List<FrameData>();
            // Default cap on queued frames, which subclasses trim against.
            MaxCachedFrames = 50;
            Recorder = recorder;
            // The recorder's bias becomes the offset written into each DSIMAGEINFO; subclasses may
            // adjust it.
            TimezoneOffset = Recorder.RecorderLocalTimeBias;
            this.StartTime = DateTime.MinValue;
            // MaxValue leaves every frame before the end, so no frame triggers end-of-stream by
            // default.
            this.EndTime = DateTime.MaxValue;
        }

        #endregion

        #region Public properties

        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public TimeSpan TimezoneOffset { get; set; }
        public IRecorder Recorder { get; protected set; }
        public StreamingSystemBase System { get; protected set; }
        public IChannel Channel { get; protected set; }
        public ChannelInfo ChannelInfo { get; protected set; }
        protected List<FrameData> Frames { get; private set; }
        public FrameData LastFrame { get; protected set; }
        public FrameData CurrentFrame { get; protected set; }

        internal DShowMediaFormat CurrentFormat { get; set; }
        public int MaxCachedFrames { get; set; }
        /// <summary>
        /// Set after a format change so the next GetSample returns CurrentFrame again.
        /// </summary>
        public bool ResendCurrentFrame { get; protected set; }

        #endregion

        #region Protected properties

        protected bool IsStreaming { get; set; }
        /// <summary>
        /// Updated by each GetSample; OnFrameReceived compares against it to stop a stream nobody
        /// reads.
        /// </summary>
        protected DateTime LastGetSampleCallTime { get; set; }
        protected readonly object StreamControlLock = new object();

        #endregion

        #region Public methods

        public DSGSReturnCodes GetSample(int SampleNumber, int PtrSampleBuffer, int SampleBufferSize, out int pBytesWrittenToSampleBuffer, out int pExtraDataOffset, out int pMediaTypeChanged, ref long pSampleTime)
        {
            lock (this.StreamControlLock)
            {
                // Recorded first so the idle check in OnFrameReceived counts the caller as active
                // even when this call returns no frame.
                this.LastGetSampleCallTime = DateTime.Now;

                if (!this.IsStreaming)
                {
                    this.StartStream();
                }
            }

            // pSampleTime arrives as a UTC file time and is turned into local time for
            // GetSampleInternal; it is overwritten before returning.
            var time = DateTime.FromFileTimeUtc(pSampleTime).ToLocalTime();

            // Outputs start as "nothing written", so every early return leaves them defined.
            pBytesWrittenToSampleBuffer = 0;
            pExtraDataOffset = -1;
            pMediaTypeChanged = 0;
            pSampleTime = 0;

            // check if we have at least one live frame or one search frame
            if (this.LastFrame == null)
            {
                // Until the first frame arrives, GetSampleInternal is not called at all.
                return DSGSReturnCodes.DSGSSampleNotAccessible;
            }

            // don't return data past the channel's end time
            var data = this.GetSampleInternal(time, SampleNumber);
            if (this.EndTime != DateTime.MinValue && data != null)
            {
                var end = this.EndTime.ToLocalTime();
                // A frame ends the stream only when it is more than 2 s past EndTime. With an end
                // of 12:00:00, a frame at 12:00:01 is still returned and one at 12:00:03 gives
                // end-of-stream.
                if (data.Time > end && data.Time.AddSeconds(-2) > end)
                {
                    return DSGSReturnCodes.DSGSEndOfStream;
                }
            }

            if (this.ResendCurrentFrame && this.CurrentFrame != null)
            {
                // While resending, the frame just fetched is set aside, and the null and duplicate
                // checks below are skipped.
                data = this.CurrentFrame;
            }

            if (data == null)
            {
                return this.GetNoFrameReturnCode();
            }

            // if the frame is the one we already returned, there is no new frame available
            if (data == this.CurrentFrame && !this.ResendCurrentFrame)
            {
                // The comparison is by reference, so only the very same FrameData object counts as
                // a repeat.
                return DSGSReturnCodes.DSGSProviderPendingVideo;
            }

            var buffer = new IntPtr(PtrSampleBuffer);
            var header = this.GetSampleHeader(data);
            var headerLength = header != null ? header.Length : 0;

            var additionalDataLength =
                DXSampleProviderBase.IntegralSampleDescriptionSize + DXSampleProviderBase.DSImageInfoSize;
            // Example: a 20-byte header and 1000 data bytes need 1020 bytes plus both struct
            // sizes; the whole sample must fit, or nothing is copied.
            var totalLength = headerLength + data.Data.Length + additionalDataLength;
            if (SampleBufferSize < (totalLength))
            {
                // if the provided buffer is smaller than the required size, return it in the first bytes of the buffer
                Marshal.WriteInt32(buffer, 0, totalLength);
                return DSGSReturnCodes.DSGSBufferTooSmall;
            }

            // write the header at the start of the buffer
            if (headerLength > 0)
            {
                Marshal.Copy(header, 0, buffer, header.Length);
            }

            // write the frame data after the header
            Marshal.Copy(data.Data, 0, new IntPtr(PtrSampleBuffer + headerLength), data.Data.Length);

            // The byte count covers the header, the data and the extra data together.
            pBytesWrittenToSampleBuffer = totalLength;
            pMediaTypeChanged = 0;
            // The time goes back as a UTC file time, the inverse of the conversion on entry.
            pSampleTime = data.Time.ToFileTimeUtc();

            // write the sample extra data after the frame data
            pExtraDataOffset = headerLength + data.Data.Length;
            // The extra data starts right after the frame bytes, at an offset from the buffer
            // start; totalLength already reserved its size.
            this.WriteDSImageInfoToBuffer(data, buffer, pExtraDataOffset);

            // Cleared so a resend lasts one call only, unless the format check below sets it
            // again.
            this.ResendCurrentFrame = false;

            // handle media format changes
            var format = this.GetMediaFormat(data);
            // This call reports pMediaTypeChanged = 1, and the flag makes the next call return the
            // same frame with 0.
            if (this.HasFormatChanged(this.CurrentFormat, format))
            {
                this.CurrentFormat = format;
                pMediaTypeChanged = 1;
                this.ResendCurrentFrame = true;
            }

            // The duplicate and resend checks compare against this frame.
            this.CurrentFrame = data;

            return 0;
        }

        private void WriteDSImageInfoToBuffer(FrameData frame, IntPtr buffer, int pExtraDataOffset)
        {
            // dwSize here is the size of the DSIMAGEINFO that follows, not the size of the
            // description.
            var sampleDescription = new INTEGRAL_SAMPLE_DESCRIPTION()
            {
                dwSize = (uint)DXSampleProviderBase.DSImageInfoSize,
                dwType = (uint)INTEGRAL_SAMPLE_TYPES.INTEGRAL_SAMPLE_TYPE_DSIMAGEINFO
            };
            this.WriteToBuffer(buffer, pExtraDataOffset, sampleDescription);

            var imageInfo = this.CreateDSImageInfo(frame);
            this.WriteToBuffer(buffer, pExtraDataOffset + DXSampleProviderBase.IntegralSampleDescriptionSize, imageInfo);
        }

        public void StartStream()
        {
            lock (this.StreamControlLock)
            {
                // The subclass start runs before IsStreaming flips, both under the lock that
                // GetSample and OnFrameReceived also take before reading IsStreaming.
                this.StartStreamInternal();
                this.IsStreaming = true;
            }
        }

        public void StopStream()
        {
            lock (this.StreamControlLock)
            {
                this.StopStreamInternal();
                this.IsStreaming = false;
            }
        }

        protected void WriteToBuffer(IntPtr buffer, int offset, object value)
        {
            // false tells Marshal.StructureToPtr not to free an old structure at the destination
            // first.
            Marshal.StructureToPtr(
                value,
                new IntPtr(buffer.ToInt32() + offset),
                false);
        }

        #endregion

        #region Abstract members

        protected abstract void StartStreamInternal();
        protected abstract void StopStreamInternal();
        internal abstract DShowMediaFormat GetMediaFormat(FrameData data);
        protected abstract FrameData GetSampleInternal(DateTime requestedTime, int direction);

        #endregion
        #region Virtual members

        /// <summary>
        /// Width, height, major type, subtype and compression count as changes; other fields such
        /// as BitCount do not.
        /// </summary>
        internal virtual bool HasFormatChanged(DShowMediaFormat current, DShowMediaFormat next)
        {
            if (current.Width != next.Width || current.Height != next.Height)
            {
                return true;
            }

            if (current.MajorType != next.MajorType || current.SubType != next.SubType)
            {
                return true;
            }

            if (current.Compression != next.Compression)
            {
                return true;
            }

            return false;
        }

        internal virtual DShowMediaFormat GetDefaultMediaFormat()
        {
            // null asks GetMediaFormat for a format built from channel settings instead of a
            // frame.
            return this.GetMediaFormat(null);
        }

        protected virtual void OnFrameReceived(object sender, FrameDataArgs args)
        {
            // With no GetSample call yet there is nothing to time out.
            if (this.LastGetSampleCallTime == DateTime.MinValue)
            {
                return;
            }

            const int noGetSampleCallInterval = 15;
            var interval = TimeSpan.FromSeconds(noGetSampleCallInterval);

            // don't need to lock before checking CallTime
            var idle = DateTime.Now.Subtract(this.LastGetSampleCallTime);
            // An unlocked test first lets the common case, an active caller, return without taking
            // the lock.
            if (idle <= interval)
            {
                return;
            }

            lock (this.StreamControlLock)
            {
                if (!this.IsStreaming)
                {
                    return;
                }

                // Recomputed under the lock because GetSample may have updated the call time
                // between the first test and taking the lock.
                idle = DateTime.Now.Subtract(this.LastGetSampleCallTime);
                if (idle <= interval)
                {
                    return;
                }

                // StopStream takes StreamControlLock again; C# locks are reentrant on the same
                // thread, so this does not block.
                this.StopStream();
            }
        }

        protected virtual DSGSReturnCodes GetNoFrameReturnCode()
        {
            // Default when no frame is queued; DXLiveSampleProviderBase refines it.
            return DSGSReturnCodes.DSGSProviderPendingVideo;
        }

        protected virtual byte[] GetSampleHeader(FrameData data)
        {
            if (data is DXSharp.DX4600.DX4600FrameData)
            {
                var data4600 = data as DXSharp.DX4600.DX4600FrameData;

                switch (data4600.CodecType)
                {
                    case DXSharp.DX4600.CodecType.MPEG4:
                    case DXSharp.DX4600.CodecType.MPEG4_2:
                    case DXSharp.DX4600.CodecType.H264:
                        var header = new INTEGRAL_MPEG4_FRAME_HEADER();
                        header.FrameLength = (uint)data4600.Data.Length;
                        // Non-key frames get 1 in both reference fields and key frames get 0.
                        header.RefForward = (UInt16)(data4600.IsKeyFrame ? 0 : 1);
                        header.RefBackward = (UInt16)(data4600.IsKeyFrame ? 0 : 1);

                        var headerBytes = new Byte[Marshal.SizeOf(header)];
                        // The array is pinned only while StructureToPtr copies the header into it.
                        var pinned = GCHandle.Alloc(headerBytes, GCHandleType.Pinned);
                        Marshal.StructureToPtr(header, pinned.AddrOfPinnedObject(), false);
                        pinned.Free();

                        return headerBytes;
                }
            }
            else if (data is DXSharp.DX8100.DX8100FrameData)
            {
                var data8100 = data as DXSharp.DX8100.DX8100FrameData;

                switch (data8100.VideoFormat)
                {
                    case DXSharp.DX8100.VideoFormat.FORMAT_DXCODEC_UNI_MJPEG:
                    case DXSharp.DX8100.VideoFormat.FORMAT_DXCODEC_UNI_H264:
                    case DXSharp.DX8100.VideoFormat.FORMAT_DXCODEC_UNI_H264_BASELINE:
                    case DXSharp.DX8100.VideoFormat.FORMAT_DXCODEC_UNI_H264_MAIN:
                    case DXSharp.DX8100.VideoFormat.FORMAT_DXCODEC_UNI_H264_IFRAME:
                    case DXSharp.DX8100.VideoFormat.FORMAT_DXCODEC_UNI_H264_IFRAME_MCI:
                    case DXSharp.DX8100.VideoFormat.FORMAT_DXCODEC_UNI_H264_IFRAME_MCMD:
                        var header = new INTEGRAL_DX8100_FRAME_HEADER();
                        header.dwStartCode = 0x00000001;
                        header.wHeaderSize = (UInt16)Marshal.SizeOf(header);
                        // Here key frames get 1, the opposite of the reference fields in the
                        // MPEG-4 header above.
                        header.wKeyFrame = (UInt16)(data8100.IsKeyFrame ? 1 : 0);
                        header.dwVideoFormat = (UInt32)data8100.VideoFormat;

                        var pinnedObject = new byte[header.wHeaderSize];
                        var pinned = GCHandle.Alloc(pinnedObject, GCHandleType.Pinned);
                        Marshal.StructureToPtr(header, pinned.AddrOfPinnedObject(), false);
                        pinned.Free();

                        return pinnedObject;
                }
            }

            // unknown codec, no header
            return null;
        }

        internal virtual DSIMAGEINFO CreateDSImageInfo(FrameData frame)
        {
            // The bias is minus the offset in minutes: +2 hours gives -120 and -5 hours gives 300.
            // The daylight and standard biases are left at 0.
            var imageInfo = new DSIMAGEINFO()
            {
                dwSize = (uint)DSImageInfoSize,
                lDaylightBias = 0,
                lStandardBias = 0,
                lTimeZoneBias = (-(int)this.TimezoneOffset.TotalMinutes),
                lTimeZoneInfo = 0
            };

            return imageInfo;
        }

        /// <summary>
        /// Computed once from the marshalled layouts; both the buffer size check in GetSample and
        /// the write offsets depend on these sizes.
        /// </summary>
        protected static readonly int IntegralSampleDescriptionSize =
            Marshal.SizeOf(typeof(INTEGRAL_SAMPLE_DESCRIPTION));

        protected static readonly int DSImageInfoSize = Marshal.SizeOf(typeof(DSIMAGEINFO));

        #endregion

        #region IDispose Members

        public virtual void Dispose()
        {
            // Calls StopStreamInternal even if the stream was never started.
            this.StopStream();
        }

        #endregion  
    

        public virtual int GetSampleCount()
        {
            return 0;
        }

        public virtual DSGSReturnCodes GetSampleDetails(out Array saSampleTimes, out Array saSampleRecordFlags)
        {
            saSampleTimes = null;
            saSampleRecordFlags = null;
            return DSGSReturnCodes.DSGSNoError;
        }

        public virtual DSGSReturnCodes GetSampleMediaInfo(int SampleNumber, out Array saAmMediaType, out Array saMediaFormatBlock, out Array saSampleExtraData)
        {
            // Before any frame, the format comes from GetDefaultMediaFormat and is cached, and
            // GetSample then compares later frames against it.
            if (CurrentFormat == null)
            {
                CurrentFormat = GetDefaultMediaFormat();
            }

            var format = CurrentFormat;

            saAmMediaType = format.GetAMMediaType();
            saMediaFormatBlock = format.GetVideoInfoHeader();
            saSampleExtraData = null;

            return DSGSReturnCodes.DSGSNoError;
        }

        public virtual void GetSampleProviderCapabilities(out SampleProviderCapabilities pCapabilities)
        {
            pCapabilities = SampleProviderCapabilities.SPC_LIVE;
        }

        public virtual string GetStreamName()
        {
            return Channel.Name;
        }
        

        public virtual StreamTypes GetStreamType()
        {
            // ChannelInfo.IsVideo decides between video and audio.
            if (this.ChannelInfo.IsVideo)
            {
                return StreamTypes.StreamTypeVideo;
            }

            return StreamTypes.StreamTypeAudio;
        }
    }


}
