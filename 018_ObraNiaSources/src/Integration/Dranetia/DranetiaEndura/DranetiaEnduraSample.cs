/*
 * Holds one video frame read from the RTP receiver into an unmanaged SampleProviderSample buffer,
 * with the resolution, frame type and user data position the receiver reports for it. GetSample
 * fills the buffer, then parses the frame's trailing user data. A timestamp there replaces the
 * sample time. Motion data, track lines and drawing primitives are appended after the frame as
 * records of type, length and bytes, with ExtraDataOffset marking where they start. Track lines go
 * through a shared DranetiaEnduraTrackLineCache, whose combined data is what gets appended, and
 * samples order by sample time.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using Integral.SampleExtraData;

namespace ObraNia.Sources.Integration.Dranetia.DranetiaEndura
{
    sealed class DranetiaEnduraSample : IDisposable, IComparable<DranetiaEnduraSample>
    {
        private Size _resolution;
        private int _userDataStartIndex;
        private DranetiaEnduraFrameType _frameType;

        private SampleProviderSample _sample;
        private IntegralRTSPProviders.CRTSPMPEG4LiveVideoProvider _provider = null;

        private DranetiaEnduraTrackLineCache _trackCache = null;

        /// <summary>
        /// Wraps a caller-supplied buffer of the given size without checking any argument.
        /// </summary>
        public DranetiaEnduraSample(IntegralRTSPProviders.CRTSPMPEG4LiveVideoProvider provider, DranetiaEnduraTrackLineCache cache, IntPtr buffer, int bufferSize)
        {
            _provider = provider;
            _sample = new SampleProviderSample(buffer, bufferSize);

            _trackCache = cache;
        }

        /// <summary>
        /// Adopts an existing sample; both the provider and the sample are required.
        /// </summary>
        public DranetiaEnduraSample(IntegralRTSPProviders.CRTSPMPEG4LiveVideoProvider provider, DranetiaEnduraTrackLineCache cache, ref SampleProviderSample sample)
        {
            if (provider == null)
            {
                throw new ArgumentNullException("A RTSP video provider must be given");
            }

            if (sample == null)
            {
                throw new ArgumentNullException("A sample must be given");
            }

            _provider = provider;
            _sample = sample;
            _trackCache = cache;
        }

        /// <summary>
        /// Allocates a new buffer of bufferSize bytes and also hands it back through the out
        /// parameter; bufferSize must be positive.
        /// </summary>
        public DranetiaEnduraSample(IntegralRTSPProviders.CRTSPMPEG4LiveVideoProvider provider, DranetiaEnduraTrackLineCache cache, int bufferSize, out SampleProviderSample sample)
        {
            if (provider == null)
            {
                throw new ArgumentNullException("A RTSP video provider must be given");
            }
            if (bufferSize <= 0)
            {
                throw new ArgumentOutOfRangeException("bufferSize must be greater than 0");
            }

            _provider = provider;
            _sample = sample = new SampleProviderSample(bufferSize);

            _trackCache = cache;
        }

        public SampleProviderSample Sample
        {
            get
            {
                return _sample;
            }
        }
        
        public IntegralRTSPProviders.CRTSPMPEG4LiveVideoProvider Provider
        {
            get
            {
                return _provider;
            }
        }

        public int SampleBufferSize
        {
            get
            {
                return _sample.SampleBufferSize;
            }
        }
        
        public IntPtr SampleBuffer
        {
            get
            {
                return _sample.SampleBuffer;
            }
        }

        public int BytesWrittenToSampleBuffer
        {
            get
            {
                return _sample.BytesWrittenToSampleBuffer;
            }
        }
        
        public int MediaTypeChanged
        {
            get
            {
                return _sample.MediaTypeChanged;
            }
        }
        
        public long SampleTime
        {
            get
            {
                return _sample.SampleTime;
            }
        }
        
        public int ExtraDataOffset
        {
            get
            {
                return _sample.ExtraDataOffset;
            }
        }

        public DateTime SampleDateTime
        {
            get
            {
                // SampleTime is read as a UTC Windows file time, the same form
                // ParseUserDataSection writes when a timestamp is present.
                return DateTime.FromFileTimeUtc(_sample.SampleTime);
            }
        }
        
        public DranetiaEnduraFrameType FrameType
        {
            get
            {
                return _frameType;
            }
        }
        
        public bool IsKeyFrame
        {
            get
            {
                // Only MPEG-4 I-frames count as key frames.
                if (_frameType == DranetiaEnduraFrameType.Mpeg4_I)
                {
                    return true;
                }
                return false;
            }
        }

        public Size Resolution
        {
            get
            {
                return _resolution;
            }
        }
        
        public int UserDataStartIndex
        {
            get
            {
                return _userDataStartIndex;
            }
        }
        
        public void Dispose()
        {
            // A second call finds the inner sample null and only resets these fields.
            _resolution = Size.Empty;
            _frameType = DranetiaEnduraFrameType.Unknown;

            if (_sample != null)
            {
                _sample.Dispose();
                _sample = null;
            }
        }

        public int CompareTo(DranetiaEnduraSample other)
        {
            // Ties in SampleTime compare equal.
            return SampleTime.CompareTo(other.SampleTime);
        }

        public DSGraphSupport.DSGSReturnCodes GetSample()
        {
            // Reads with the receiver's default sample number and time. Frame info and user data
            // are processed only after a successful read, and a parse error is returned even
            // though the frame itself was read.
            DSGraphSupport.DSGSReturnCodes returnCode =
                _sample.GetSample(_provider, 0 /*use default sample number*/, 0 /*use default time*/, 0 /*no sample flag*/);
            if (returnCode == DSGraphSupport.DSGSReturnCodes.DSGSNoError)
            {
                GetSampleInfo();
                returnCode = ParseUserDataSection();
            }
            return returnCode;
        }

        private void GetSampleInfo()
        {
            int width, height, frameType;
            // A user data start index below zero is taken by GetUserDataBlock to mean no user
            // data.
            _provider.GetSampleInfo(out width, out height, out frameType, out _userDataStartIndex);
            _resolution = new Size(width, height);
            _frameType = (DranetiaEnduraFrameType)frameType;
        }

        private DSGraphSupport.DSGSReturnCodes ParseUserDataSection()
        {
            // Taken before anything is appended, so ExtraDataOffset points at the first appended
            // record, just past the original frame bytes. Example: a 5000-byte frame with 40 bytes
            // of motion data ends at 5048, with ExtraDataOffset 5000.
            int initialBytesWrittenToSampleBuffer = _sample.BytesWrittenToSampleBuffer;
            
            byte[] userData = GetUserDataBlock();
            if (userData != null)
            {
                DranetiaEnduraUserDataParser p = new DranetiaEnduraUserDataParser(userData);
                DranetiaEnduraUserDataSection section = p.GetNextSection();
                while (section != null)
                {
                    // With several sections, the last timestamp wins.
                    if (section.IsTimeStampPresent)
                    {
                        _sample.SampleTime = section.TimeStamp.ToDateTime().ToFileTimeUtc();
                    }
                    DSGraphSupport.DSGSReturnCodes sts;
                    if (section.IsMotionDataPresent)
                    {
                        sts = AddRawDataToSample(INTEGRAL_SAMPLE_TYPES.INTEGRAL_SAMPLE_TYPE_ENDURA_CAMERA_MOTION,
                            section.UserDataBuffer, section.MotionDataStartPos, section.MotionDataLength);
                        if (sts != DSGraphSupport.DSGSReturnCodes.DSGSNoError)
                        {
                            return sts;
                        }
                        _sample.ExtraDataOffset = initialBytesWrittenToSampleBuffer;
                    }
                    if (section.IsDrawingPrimitiveDataPresent)
                    {
                        //while along the way update our internal cache of track lines

                        if (_trackCache != null)
                        {
                            DranetiaEnduraTrackPrimitive newTrack = null;
                            int index = section.DrawingPrimitivesStartPos;

                            // FindTrack returns the position to continue from, or -1 when no
                            // further track is found. Every track found updates the cache before
                            // it is synchronized.
                            while ((index = DranetiaEnduraTrackPrimitive.FindTrack(section.UserDataBuffer, index, section.UserDataBuffer.Length, out newTrack)) != -1)
                            {
                                _trackCache.Update(newTrack);
                            }
                            _trackCache.Synchronize();

                            byte[] trackData = _trackCache.SEDData;
                            if (trackData != null)
                            {
                                // The cache's data is appended as its own track-lines record,
                                // ahead of the raw drawing primitives record.
                                sts = AddRawDataToSample(INTEGRAL_SAMPLE_TYPES.INTEGRAL_SAMPLE_TYPE_ENDURA_TRACK_LINES, trackData, 0, trackData.Length);
                                if (sts != DSGraphSupport.DSGSReturnCodes.DSGSNoError)
                                {
                                    return sts;
                                }
                            }
                        }

                        sts = AddRawDataToSample(INTEGRAL_SAMPLE_TYPES.INTEGRAL_SAMPLE_TYPE_ENDURA_DRAWING_PRIMITIVES,
                            section.UserDataBuffer, section.DrawingPrimitivesStartPos, section.DrawingPrimitivesLength);
                        if (sts != DSGraphSupport.DSGSReturnCodes.DSGSNoError)
                        {
                            return sts;
                        }
                        _sample.ExtraDataOffset = initialBytesWrittenToSampleBuffer;
                    }
                    section = p.GetNextSection();
                }
            }
            return DSGraphSupport.DSGSReturnCodes.DSGSNoError;
        }

        private DSGraphSupport.DSGSReturnCodes AddRawDataToSample(INTEGRAL_SAMPLE_TYPES type, byte[] buffer, int offset, int length)
        {
            //check if we have room to write the raw data
            int byteCountToAdd = Marshal.SizeOf(typeof(INTEGRAL_SAMPLE_DESCRIPTION)) + length;
            // Example: with a 65536-byte buffer and 65000 bytes used, a record needing more than
            // the 536 free bytes writes 65536 plus its own size into the first four bytes of the
            // buffer, over the frame data, and returns BufferTooSmall.
            if (byteCountToAdd > (_sample.SampleBufferSize - _sample.BytesWrittenToSampleBuffer))
            {
                //set DWORD value to the size we need to successfully retrieve this sample
                Marshal.WriteInt32(_sample.SampleBuffer, _sample.SampleBufferSize + byteCountToAdd);
                return DSGraphSupport.DSGSReturnCodes.DSGSBufferTooSmall;
            }

            //write the raw data that follows the sync fields
            WriteInt32(Convert.ToInt32(type));
            // These two writes advance BytesWrittenToSampleBuffer by 8, so dest below lands right
            // after the type and length header.
            WriteInt32(length);
            // The pointer is built with ToInt64, so this address arithmetic suits 32-bit and
            // 64-bit processes.
            IntPtr dest = new IntPtr(((System.IntPtr)_sample.SampleBuffer).ToInt64() + _sample.BytesWrittenToSampleBuffer);
            Marshal.Copy(buffer, offset, dest, length);
            _sample.BytesWrittenToSampleBuffer += length;

            return DSGraphSupport.DSGSReturnCodes.DSGSNoError;
        }

        private byte[] GetUserDataBlock()
        {
            // Returns the bytes from the user data start to the end of the written frame, e.g.
            // 5000 written and a start of 4900 give 100 bytes. A negative start, an empty range or
            // a start past the end gives null.
            if (_userDataStartIndex < 0)
            {
                return null;
            }
            IntPtr startIndex = new IntPtr(((System.IntPtr)_sample.SampleBuffer).ToInt64() + _userDataStartIndex);
            int size = _sample.BytesWrittenToSampleBuffer - _userDataStartIndex;
            byte[] data = null;
            try
            {
                if (size < 0)
                {
                    // The throw is caught below, so a start past the written end yields null
                    // rather than an exception.
                    throw new ArgumentOutOfRangeException("size", size, "value is less than 0");
                }
                else if (size == 0)
                {
                    data = null;
                }
                else
                {
                    data = new byte[size];
                    Marshal.Copy(startIndex, data, 0, size);
                }
            }
            catch (Exception)
            {
                data = null;
            }
            return data;
        }

        private void WriteInt32(int value)
        {
            // Writes at the current end of the data and advances it, so successive calls lay the
            // values out in order.
            Marshal.WriteInt32(_sample.SampleBuffer, _sample.BytesWrittenToSampleBuffer, value);
            _sample.BytesWrittenToSampleBuffer += 4;
        }

        public override string ToString()
        {
            // The argument order puts the frame type before the byte count, e.g. 'date - Mpeg4_I
            // [5048 bytes] (640x480)'.
            return String.Format("{0} - {2} [{1} bytes] ({3}x{4})", SampleDateTime, BytesWrittenToSampleBuffer, FrameType, Resolution.Width, Resolution.Height);
        }
    }
}
