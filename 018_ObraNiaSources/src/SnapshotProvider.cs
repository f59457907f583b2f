/*
 * Produces a still image from recorded video. A Stream is turned into a sample provider, and the
 * provider's sample table is scanned for an I-frame near a requested UTC FILETIME. That sample is
 * fetched into a native buffer and decoded into a bitmap by one shared codec. The many GetSnapshot
 * overloads only fill in defaults (an empty size, retries on, time 0) and funnel first into the
 * Stream overload and then into the retrying provider overload. The time travels by ref and comes
 * back as the time of the sample used, or as 0 when no sample is found. GetNoVideoImage supplies a
 * placeholder picture instead.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

using DSGraphSupport;
using IntegralBaseSampleProvider;

namespace ObraNia.Sources
{
    static class SnapshotProvider
    {
        const int K = 1024;

        // Sample record flag bits that mark a sample as not being an I-frame
        const int NonIFrameFlags = 3;

        /// <summary>
        /// One codec instance decodes every snapshot, so no call creates its own codec.
        /// </summary>
        static readonly IntegralCodec Codec = new IntegralCodec();

        /// <summary>
        /// Starting allocation for each fetched sample, 64 * 1024 = 65,536. It is shared by all
        /// calls and only ever grows, to the largest SampleBufferSize that any fetch has reported.
        /// </summary>
        static int _bufferSize = 64 * K;

        /// <summary>
        /// Returns a new bitmap of the requested size, filled with a solid colour and showing
        /// centred "No Video" text; the caller owns it.
        /// </summary>
        public static Bitmap GetNoVideoImage(Size size)
        {
            var image = new Bitmap(size.Width, size.Height);

            using (var graphics = Graphics.FromImage(image))
            {
                graphics.FillRectangle(Brushes.DodgerBlue, 0, 0, size.Width, size.Height);
                graphics.DrawStringCentered("No Video", size);
            }

            return image;
        }

        /// <summary>
        /// The DateTime overloads convert the time to a UTC FILETIME. A DateTime earlier than the
        /// FILETIME epoch makes ToFileTimeUtc throw, so the overloads that pass time 0 are the way
        /// to ask for the first sample.
        /// </summary>
        public static Image GetSnapshot(Stream stream, DateTime imageTime)
        {
            long time = imageTime.ToFileTimeUtc();
            return GetSnapshot(stream, default(Size), true, ref time);
        }

        /// <summary>
        /// Writes the time of the sample actually used back into imageTime. When no sample is
        /// found, time 0 converts back to the FILETIME epoch rather than to DateTime.MinValue.
        /// </summary>
        public static Image GetSnapshot(Stream stream, Size size, ref DateTime imageTime)
        {
            long time = imageTime.ToFileTimeUtc();
            Image ret = GetSnapshot(stream, size, true, ref time);
            imageTime = DateTime.FromFileTimeUtc(time);
            return ret;
        }

        public static Image GetSnapshot(Stream stream, Size size, DateTime imageTime)
        {
            long time = imageTime.ToFileTimeUtc();
            return GetSnapshot(stream, size, true, ref time);
        }

        public static Image GetSnapshot(Stream stream, bool retryOnFailure, DateTime imageTime)
        {
            long time = imageTime.ToFileTimeUtc();
            return GetSnapshot(stream, default(Size), retryOnFailure, ref time);
        }

        public static Image GetSnapshot(Stream stream, Size size, bool retryOnFailure, DateTime imageTime)
        {
            long time = imageTime.ToFileTimeUtc();
            return GetSnapshot(stream, size, retryOnFailure, ref time);
        }

        /// <summary>
        /// The ref long overloads hand the chosen sample time back to the caller in FILETIME units.
        /// </summary>
        public static Image GetSnapshot(Stream stream, ref long time)
        {
            return GetSnapshot(stream, default(Size), true, ref time);
        }

        public static Image GetSnapshot(Stream stream, Size size, ref long time)
        {
            return GetSnapshot(stream, size, true, ref time);
        }

        public static Image GetSnapshot(Stream stream, bool retryOnFailure, ref long time)
        {
            return GetSnapshot(stream, default(Size), retryOnFailure, ref time);
        }

        /// <summary>
        /// These overloads pass time 0, which selects sample 0 of the stream.
        /// </summary>
        public static Image GetSnapshot(Stream stream)
        {
            long time = 0;
            return GetSnapshot(stream, default(Size), true, ref time);
        }

        public static Image GetSnapshot(Stream stream, Size size)
        {
            long time = 0;
            return GetSnapshot(stream, size, true, ref time);
        }

        public static Image GetSnapshot(Stream stream, bool retryOnFailure)
        {
            long time = 0;
            return GetSnapshot(stream, default(Size), retryOnFailure, ref time);
        }

        public static Image GetSnapshot(Stream stream, Size size, bool retryOnFailure)
        {
            long time = 0;
            return GetSnapshot(stream, size, retryOnFailure, ref time);
        }

        public static Image GetSnapshot(Stream stream, Size size, bool retryOnFailure, ref long time)
        {
            // A null stream returns null with time reset to 0, which is the same result as finding
            // no sample.
            if (stream == null)
            {
                time = 0;
                return null;
            }

            // The result of CreateProvider is kept only if it implements IIntegralSampleProvider2.
            // Otherwise provider is null, and the internal step returns null with time 0.
            IIntegralSampleProvider2 provider = stream.CreateProvider(null) as IIntegralSampleProvider2;
            var connectingProvider = provider as IIntegralConnectingProvider;
            // A provider that needs a connection is connected before any sample is queried.
            if (connectingProvider != null)
                connectingProvider.ConnectToSource();

            try
            {
                return GetSnapshot(provider, size, retryOnFailure, ref time);
            }
            finally
            {
                // This runs even if decoding throws. IDisposable providers are disposed, and
                // COM-backed providers have all their runtime-callable-wrapper references
                // released.
                if (provider != null)
                {
                    if (provider is IDisposable)
                        (provider as IDisposable).Dispose();
                    else if (Marshal.IsComObject(provider))
                        Marshal.FinalReleaseComObject(provider);
                }
            }
        }

        /// <summary>
        /// The provider overloads leave the provider open; disposing it is up to whoever created
        /// it.
        /// </summary>
        public static Image GetSnapshot(IIntegralSampleProvider2 provider)
        {
            return GetSnapshot(provider, default(Size));
        }

        public static Image GetSnapshot(IIntegralSampleProvider2 provider, Size size)
        {
            long time = 0;
            return GetSnapshot(provider, size, ref time);
        }

        public static Image GetSnapshot(IIntegralSampleProvider2 provider, Size size, ref long time)
        {
            return GetSnapshot(provider, size, true, ref time);
        }

        /// <summary>
        /// retryOnFailure allows three attempts, otherwise one. An attempt fails when it returns
        /// null, for example after a fetch error code, a null decode, or a missing I-frame on a
        /// search-capable provider.
        /// </summary>
        public static Image GetSnapshot(IIntegralSampleProvider2 provider, Size size, bool retryOnFailure, ref long time)
        {
            Image image = null;
            int attempts = retryOnFailure ? 3 : 1;
            long imageTime = time; //Cache the given time to guarantee GetSnapshotInternal sees the original time value
            
            // attempts-- > 0 tests before decrementing, so starting from 3 the body runs while
            // attempts is 3, 2 and 1, and stops at 0.
            while (image == null && attempts-- > 0)
            {
                imageTime = time; // Reset the given time to guarantee GetSnapshotInternal sees the original time value
                image = GetSnapshotInternal(provider, size, ref imageTime);
            }
            // If the last attempt found a sample but failed to fetch or decode it, time holds that
            // sample's time rather than 0.
            time = imageTime;
            return image;
        }

        /// <summary>
        /// Makes one attempt: it learns the media subtype and the native size, chooses a sample,
        /// fetches it, locates the compressed payload, and decodes it to RGB32 at the target size.
        /// time is overwritten with the chosen sample's time.
        /// </summary>
        static Image GetSnapshotInternal(IIntegralSampleProvider2 provider, Size size, ref long time)
        {
            if (provider == null)
            {
                time = 0;
                return null;
            }

            // Only an exact 0x0 request takes the native size; a size with a single zero dimension
            // reaches the decoder unchanged. For example, default(Size) with a 704x480 source
            // decodes at 704x480. If the format data is missing, originalSize is also empty and
            // 352x240 is used.
            Size originalSize;
            MediaSubType mediaSubType = GetMediaSubType(provider, out originalSize);

            // If size was not provided (or not fully provided) default to the original size
            if (size.Width == 0 && size.Height == 0)
                size = originalSize;

            // Punt if original size was also not available
            if (size.Width == 0 && size.Height == 0)
                size = new Size(352, 240);

            // A result of -1 means no matching I-frame was found, and time is then 0.
            int sampleNumber = GetFirstIFrame(provider, ref time);

            // Only providers with the search capability stop here. For other providers, the fetch
            // below still runs with sample number -1.
            if (sampleNumber == -1 && IsSearchProvider(provider))
            {
                return null;
            }

            // Byte length of the frame header that precedes the payload in non-MJPG samples.
            int sizeOfStruct = Marshal.SizeOf(typeof(Integral.SampleExtraData.INTEGRAL_MPEG4_FRAME_HEADER));

            // The sample is allocated at the current shared buffer size and carries the chosen
            // time.
            SampleProviderSample sample = new SampleProviderSample(_bufferSize)
                {
                    SampleTime = time
                };

            DSGSReturnCodes result = sample.GetSample(provider, sampleNumber, 0, 0);

            // This grows the shared size even when the fetch failed, so later samples start with a
            // buffer at least this large.
            if (_bufferSize < sample.SampleBufferSize)
                _bufferSize = sample.SampleBufferSize;

            // Any code other than the zero default counts as a failure and yields null, after the
            // native sample is released.
            if (result != default(DSGSReturnCodes))
            {
                sample.Dispose();
                return null;
            }

            uint bufferSize;
            IntPtr buffer;
            // MJPG samples are decoded from the start of the buffer, for ExtraDataOffset bytes.
            if (mediaSubType == MediaSubType.MediaSubType_MJPG)
            {
                bufferSize = (uint)sample.ExtraDataOffset;
                buffer = new IntPtr(sample.SampleBuffer.ToInt64());
            }
            else
            {
                // Other subtypes begin with the header struct, and its first 32-bit value is read
                // as the payload length; the payload follows the header. For example, if the
                // header were 40 bytes and that value 9000, then 9000 bytes starting at offset 40
                // would be decoded.
                bufferSize = (uint)Marshal.ReadInt32(sample.SampleBuffer);
                buffer = new IntPtr(sample.SampleBuffer.ToInt64() + sizeOfStruct);
            }

            // Decodes to RGB32 at the resolved size with motion-adaptive deinterlacing. A null
            // bitmap makes this attempt return null.
            System.Drawing.Bitmap bitmap = Codec.DecodeFrame(
                buffer,
                bufferSize,
                mediaSubType,
                size,
                ImageFormat.RGB32,
                DeinterlaceMode.DIMode_MotionAdaptive);

            // The caller receives a clone of the decoded bitmap, not the codec's own instance.
            Image ret = null;
            if (bitmap != null)
                ret = bitmap.Clone() as Image;

            sample.Dispose();
            return ret;
        }

        static bool IsSearchProvider(IIntegralSampleProvider2 provider)
        {
            SampleProviderCapabilities capabilities;
            provider.GetSampleProviderCapabilities(out capabilities);
            return IsSearchProvider(capabilities);
        }

        /// <summary>
        /// Returns true only when the Capability_Search bit is set, whatever other capability bits
        /// are present.
        /// </summary>
        static bool IsSearchProvider(SampleProviderCapabilities capabilities)
        {
            return (capabilities & SampleProviderCapabilities.Capability_Search) == SampleProviderCapabilities.Capability_Search;
        }

        /// <summary>
        /// Reads the provider's sample times and record flags, writes the chosen sample's time into
        /// time, and returns that sample's index.
        /// </summary>
        static int GetFirstIFrame(IIntegralSampleProvider2 provider, ref long time)
        {
            Array sampleTimes;
            Array sampleRecordFlags;

            provider.GetSampleDetails(out sampleTimes, out sampleRecordFlags);

            int sampleNumber;
            time = GetSampleTime(sampleTimes, sampleRecordFlags, time, out sampleNumber);
            return sampleNumber;
        }

        static long GetSampleTime(Array sampleTimes, Array sampleRecordFlags, long time, out int sampleNumber)
        {
            long[] sampleTimeArr = (long[])sampleTimes;
            int[] sampleRecordFlagsArr = (int[])sampleRecordFlags;
            int i = 0;
            if (sampleTimes != null && sampleRecordFlags != null)
            {
                // With time 0 and a non-empty table, sample 0 and its time are returned without
                // checking its flags.
                if (time == 0 && sampleTimes.Length > 0)
                {
                    sampleNumber = 0;
                    return sampleTimeArr[0];
                }

                bool hasFoundSample = false;
                if (time == 0)
                {
                    hasFoundSample = true;
                }
                for (i = 0; i < sampleTimes.Length; i++)
                {
                    // The scan starts at the first index i whose time is at or before the request
                    // while the next time is at or after it, or at the final index if the request
                    // is at or past the final time. From there it walks forward. For example, with
                    // times 10, 20, 30, 40 and a request of 25, it starts at index 1; with a
                    // request of 20, it starts at index 0.
                    if (hasFoundSample || ((time >= sampleTimeArr[i]) && ((i + 1 >= sampleTimes.Length) || (sampleTimeArr[i + 1] >= time))))
                    {
                        hasFoundSample = true;
                        // NonIFrameFlags is 3, so a sample qualifies only when bits 0 and 1 are
                        // both clear. In the example above, if index 1 is flagged and index 2 is
                        // not, the result is index 2 with time 30.
                        if ((sampleRecordFlagsArr[i] & NonIFrameFlags) == 0)
                        {
                            sampleNumber = i;
                            return sampleTimeArr[i];
                        }

                    }
                }
            }

            // Null arrays, a request earlier than the first sample, or no I-frame from the start
            // point onward all give -1 and time 0.
            sampleNumber = -1;
            return 0;
        }

        /// <summary>
        /// The media info of sample 0 stands for the whole stream.
        /// </summary>
        static MediaSubType GetMediaSubType(IIntegralSampleProvider2 provider, out Size size)
        {
            Array pFormatBlock;
            Array formatType;
            Array mediaType;
            provider.GetSampleMediaInfo(0, out pFormatBlock, out formatType, out mediaType);

            // Missing format data falls back to the H.264 subtype and an empty size, which leads
            // GetSnapshotInternal to 352x240 unless a size was requested.
            if (formatType == null || pFormatBlock == null)
            {
                size = default(Size);
                return MediaSubType.MediaSubType_INTEGRAL_DECODER_H264;
            }
            
            // The format block bytes are parsed as a DirectShow media format. Its width and height
            // become the native size, and the codec maps its subtype GUID to a MediaSubType.
            var format = new Features.DirectShow.DShowMediaFormat((byte[])pFormatBlock, (byte[])formatType);

            size = new Size(format.Width, format.Height);

            return IntegralCodec.GetMediaSubTypeFromGuid(format.SubType);
        }

    }
}
