using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using DSGraphSupport;
using IntegralBaseSampleProvider;
using ObraNia.Sources;
using ObraNia.Sources.Integration.Dranetia.DranetiaEndura;
using Xunit;

namespace Client.Tests.Sources
{
    public class EnduraTests
    {
        // A TRACK drawing primitive as the recorder sends it: type 7, object id, 2 vertices
        // (big-endian 16-bit x/y of the box corners), colour index, nudge.
        static byte[] Track(byte objectId, int xLeft, int yLeft, int xRight, int yRight, byte colour)
        {
            return new byte[]
            {
                7, objectId, 2,
                (byte)(xLeft >> 8), (byte)xLeft, (byte)(yLeft >> 8), (byte)yLeft,
                (byte)(xRight >> 8), (byte)xRight, (byte)(yRight >> 8), (byte)yRight,
                colour, 0
            };
        }

        static void Feed(DranetiaEnduraTrackLineCache cache, byte[] userData)
        {
            DranetiaEnduraTrackPrimitive track;
            int index = 0;
            while ((index = DranetiaEnduraTrackPrimitive.FindTrack(userData, index, userData.Length, out track)) != -1)
                cache.Update(track);
            cache.Synchronize();
        }

        [Fact]
        public void TrackLinesKeepMovesPastTheThresholdAndSerialiseAsExtraData()
        {
            var cache = new DranetiaEnduraTrackLineCache();

            // Object 5 (blue) starts centred at (1000, 1000); object 9 is seen once only.
            var first = new List<byte>();
            first.AddRange(Track(5, 900, 900, 1100, 1100, 1));
            first.AddRange(Track(9, 0, 0, 10, 10, 0));
            first.Add(0);
            Feed(cache, first.ToArray());
            Assert.Null(cache.SEDData);

            // A move of 100 on both axes is under the threshold: no point is kept, the centre follows.
            Feed(cache, Track(5, 1000, 1000, 1200, 1200, 1));
            // A move of 250 in y from the last kept point is kept.
            Feed(cache, Track(5, 1050, 1150, 1250, 1350, 1));

            byte[] data = cache.SEDData;
            Assert.Equal(4 + 12 + 3 * 4, data.Length);
            Assert.Equal(1u, BitConverter.ToUInt32(data, 0));                               // line count
            Assert.Equal(5u, BitConverter.ToUInt32(data, 4));                               // track id
            Assert.Equal((uint)Color.FromArgb(0, 0, 255).ToArgb(), BitConverter.ToUInt32(data, 8));
            Assert.Equal(3u, BitConverter.ToUInt32(data, 12));                              // 2 points + centre
            ushort[] points = new ushort[6];
            for (int i = 0; i < 6; i++)
                points[i] = BitConverter.ToUInt16(data, 16 + 2 * i);
            Assert.Equal(new ushort[] { 1000, 1000, 1150, 1250, 1150, 1250 }, points);
        }

        // The native RTP receiver as the sample reads it: it writes one frame followed by the
        // frame's user data and says where the user data starts.
        class RecordedFrameProvider : IntegralRTSPProviders.CRTSPMPEG4LiveVideoProviderClass
        {
            readonly byte[] _frame;
            readonly int _userDataStart;
            readonly int _frameType;
            readonly long _time;

            public RecordedFrameProvider(byte[] frame, int userDataStart, int frameType, long time = 1)
            {
                _frame = frame;
                _userDataStart = userDataStart;
                _frameType = frameType;
                _time = time;
            }

            public override DSGSReturnCodes GetSample(int sampleNumber, int ptrSampleBuffer, int sampleBufferSize, out int written, out int extraDataOffset, out int mediaTypeChanged, ref long sampleTime)
            {
                Marshal.Copy(_frame, 0, new IntPtr(ptrSampleBuffer), _frame.Length);
                written = _frame.Length;
                extraDataOffset = -1;
                mediaTypeChanged = 0;
                sampleTime = _time;
                return DSGSReturnCodes.DSGSNoError;
            }

            public override void GetSampleInfo(out int width, out int height, out int frameType, out int userDataStartIndex)
            {
                width = 352;
                height = 240;
                frameType = _frameType;
                userDataStartIndex = _userDataStart;
            }
        }

        static void BigEndian(List<byte> to, uint value)
        {
            to.Add((byte)(value >> 24)); to.Add((byte)(value >> 16)); to.Add((byte)(value >> 8)); to.Add((byte)value);
        }

        [Fact]
        public void AFramesUserDataGivesItsTimeAndIsAppendedAsMotionExtraData()
        {
            // User-data sections: a timestamp (640) and motion data (760).
            var section = new List<byte>();
            BigEndian(section, 640); BigEndian(section, 12);
            BigEndian(section, 1500000000); BigEndian(section, 250000); BigEndian(section, 0); // time, µs, zone + dst
            BigEndian(section, 760); BigEndian(section, 3);
            section.AddRange(new byte[] { 7, 8, 9 });

            // The user-data block: id 434, "PLCO", length + 512, then the section run-length coded
            // (a zero byte is written as 0 and a repeat count).
            var rle = new List<byte>();
            foreach (byte b in section)
            {
                rle.Add(b);
                if (b == 0)
                    rle.Add(1);
            }
            var frame = new List<byte> { 0x00, 0x00, 0x01, 0xB6, 0x55 };
            int userDataStart = frame.Count;
            BigEndian(frame, 434);
            frame.AddRange(new byte[] { (byte)'P', (byte)'L', (byte)'C', (byte)'O' });
            BigEndian(frame, (uint)(rle.Count + 512));
            frame.AddRange(rle);

            var provider = new RecordedFrameProvider(frame.ToArray(), userDataStart, 32);
            IntPtr graphBuffer = LowBuffer(4096);
            try
            {
                using (var sample = new DranetiaEnduraSample(provider, null, graphBuffer, 4096))
                {
                    Assert.Equal(DSGSReturnCodes.DSGSNoError, sample.GetSample());

                    Assert.Equal(new DateTime(2017, 7, 14, 2, 40, 0, 250, DateTimeKind.Utc), sample.SampleDateTime);
                    Assert.True(sample.IsKeyFrame);
                    Assert.Equal(new Size(352, 240), sample.Resolution);
                    Assert.Equal(frame.Count, sample.ExtraDataOffset);
                    Assert.Equal(frame.Count + 8 + 3, sample.BytesWrittenToSampleBuffer);

                    byte[] extra = new byte[11];
                    Marshal.Copy(new IntPtr(sample.SampleBuffer.ToInt64() + frame.Count), extra, 0, extra.Length);
                    Assert.Equal((int)Integral.SampleExtraData.INTEGRAL_SAMPLE_TYPES.INTEGRAL_SAMPLE_TYPE_ENDURA_CAMERA_MOTION, BitConverter.ToInt32(extra, 0));
                    Assert.Equal(3, BitConverter.ToInt32(extra, 4));
                    Assert.Equal(new byte[] { 7, 8, 9 }, new[] { extra[8], extra[9], extra[10] });
                }
            }
            finally
            {
                munmap(graphBuffer, new UIntPtr(4096));
            }
        }

        // A clip's frames in the cache: key frames (32) at 100 and 200, others (33) at 150 and 250,
        // added out of order.
        [Theory]
        [InlineData((int)SyncSampleType.Closest_I, 150, 200)]   // a tie goes to the later key frame
        [InlineData((int)SyncSampleType.Closest_I, 120, 100)]
        [InlineData((int)SyncSampleType.Next, 150, 150)]
        [InlineData((int)SyncSampleType.Next_I, 200, -1)]
        [InlineData((int)SyncSampleType.Previous, 150, 150)]
        [InlineData((int)SyncSampleType.Previous_I, 200, 100)]
        public void TheClipCacheKeepsFramesInTimeOrderAndFindsThemByTime(int type, long time, long found)
        {
            IntPtr graphBuffer = LowBuffer(4096);
            var list = new DranetiaEnduraSampleList(4);
            try
            {
                foreach (long t in new long[] { 250, 100, 200, 150 })
                {
                    var sample = new DranetiaEnduraSample(new RecordedFrameProvider(new byte[] { 1, 2, 3 }, -1, t % 100 == 0 ? 32 : 33, t), null, graphBuffer, 4096);
                    Assert.Equal(DSGSReturnCodes.DSGSNoError, sample.GetSample());
                    list.Add(sample);
                }
                Assert.Equal(new long[] { 100, 150, 200, 250 }, list.ConvertAll(x => x.SampleTime).ToArray());

                int index = list.FindSampleIndex((SyncSampleType)type, time);
                Assert.Equal(found, index < 0 ? -1 : list[index].SampleTime);

                // Dropping the head drops its whole group of pictures.
                list.RemoveHead();
                Assert.Equal(new long[] { 200, 250 }, list.ConvertAll(x => x.SampleTime).ToArray());
            }
            finally
            {
                list.Clear();
                munmap(graphBuffer, new UIntPtr(4096));
            }
        }

        // A seek asked for before the clip plays is left for the first play; a sample asked for
        // meanwhile is not available yet, rather than waited for.
        [Fact]
        public void ASampleAskedForAfterASeekBeforePlayIsNotAvailableYet()
        {
            var clip = new DranetiaEnduraClipProvider(null, 4);
            Assert.Equal(DSGSReturnCodes.DSGSNoError, clip.SetPosition(100, 1));

            var request = Task.Run(() =>
            {
                int written, extra, changed;
                long time = 100;
                return clip.GetSample((int)SyncSampleType.Next, 1, 4096, out written, out extra, out changed, ref time);
            });

            Assert.True(request.Wait(5000));
            Assert.Equal(DSGSReturnCodes.DSGS_RC_SAMPLE_NOT_AVAILABLE_YET, request.Result);
        }

        // A recorded camera's aspect ratio is read from the receiver of the clip that plays (the
        // stand-in receiver knows no size, so only the answer is checked).
        [Fact]
        public void AskingARecordedCamerasProviderForItsAspectRatioSucceeds()
        {
            var source = new DranetiaEnduraSource("nvr", "127.0.0.1", 80, "admin", "");
            var stream = new global::Dranetia.Endura.Services.VideoOutput.StreamParameters
            {
                streamSession = new global::Dranetia.Endura.Services.VideoOutput.StreamSession { startTime = "2020-05-04T10:00:00.000", endTime = "2020-05-04T10:05:00.000" }
            };
            var camera = new DranetiaEnduraSeekableCamera(new DranetiaEnduraCamera(source, "door", 1, "uuid:door", null),
                new[] { new global::Dranetia.Endura.Stream.DranetiaEnduraStreamParameters(stream) });
            var provider = new DranetiaEnduraSearchVideoProvider(new DranetiaEnduraRecorderConnection(), camera);
            try
            {
                double ratio;
                Assert.Equal(DSGSReturnCodes.DSGSNoError, provider.GetSampleAspectRatio(0, out ratio));
            }
            finally
            {
                ((IDisposable)provider).Dispose();
            }
        }

        // The sample code passes buffer addresses as 32-bit ints (it was built for a 32-bit
        // process), so under a 64-bit runtime the graph's buffer is mapped below 2 GB (Linux
        // MAP_32BIT), as it would lie in a 32-bit process.
        static IntPtr LowBuffer(int size)
        {
            const int PROT_READ_WRITE = 3, MAP_PRIVATE_ANONYMOUS_32BIT = 0x02 | 0x20 | 0x40;
            IntPtr buffer = mmap(IntPtr.Zero, new UIntPtr((uint)size), PROT_READ_WRITE, MAP_PRIVATE_ANONYMOUS_32BIT, -1, IntPtr.Zero);
            Assert.NotEqual(new IntPtr(-1), buffer);
            return buffer;
        }

        [DllImport("libc", SetLastError = true)]
        static extern IntPtr mmap(IntPtr addr, UIntPtr length, int prot, int flags, int fd, IntPtr offset);

        [DllImport("libc", SetLastError = true)]
        static extern int munmap(IntPtr addr, UIntPtr length);
    }
}
