using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using DXSharp;
using DXSharp.DX4600;
using Xunit;

namespace Client.Tests.DXSharp
{
    public class FrameDataTests
    {
        /// <summary>Stands in for a recorder only to reach the base class's live frame routing.</summary>
        internal class LiveSystem : StreamingSystemBase
        {
            /// <summary>
            /// Counts calls to OnLiveStreamsChanging.
            /// </summary>
            public int StreamChanges;
            /// <summary>
            /// Opens the protected live frame routing to the test.
            /// </summary>
            public void Receive(FrameData data) { OnLiveFrameReceived(data); }
            protected override void OnLiveStreamsChanging() { StreamChanges++; }
            protected override void ConnectInternal() { IsConnected = true; }
            protected override void DisconnectInternal() { IsConnected = false; }
            public override TimeSpan GetTimezoneOffset() { return TimeSpan.Zero; }
            public override IPtzControl GetPtzControl(int channel) { return null; }
            public override IList<IChannel> GetChannels() { return new List<IChannel>(); }
            public override int MaxFramerateWithoutSkip { get { return 0; } }
            public override void StartReceivingEvents() { }
            public override void StopReceivingEvents() { }
        }

        [Fact]
        public void LiveFramesReachTheHandlersOfTheirChannelOnly()
        {
            var system = new LiveSystem();
            var received = new List<string>();
            // The second argument marks video (true) or audio (false), so these are two streams on
            // channel 2. Each start calls OnLiveStreamsChanging once.
            system.StartLiveStream(new ChannelInfo(2, true), (s, e) => received.Add("video2"));
            system.StartLiveStream(new ChannelInfo(2, false), (s, e) => received.Add("audio2"));
            Assert.Equal(2, system.StreamChanges);

            // Routing goes by both channel and kind. The video frame on 2 reaches only the video
            // handler, and channel 1 has no handler at all.
            system.Receive(new DX4600FrameData(new ChannelInfo(2, true)));
            system.Receive(new DX4600FrameData(new ChannelInfo(1, true)));
            Assert.Equal(new[] { "video2" }, received);
        }

        [Fact]
        public void ConnectAndDisconnectEachRaiseTheConnectionStatusEvent()
        {
            var system = new LiveSystem();
            var states = new List<bool>();
            // The handler reads IsConnected when the event fires. True then false shows that the
            // event comes after ConnectInternal and DisconnectInternal set the flag.
            system.ConnectionStatusChanged += (s, e) => states.Add(system.IsConnected);

            system.Connect();
            system.Disconnect();
            Assert.Equal(new[] { true, false }, states);
        }

        static DX4600FrameData Create(DataFormat format, byte[] payload)
        {
            // Math.Max(1, ...) keeps an empty payload from asking for a zero-byte block. The
            // buffer is freed before the test asserts, so CreateFrameData must copy the bytes out.
            IntPtr buffer = Marshal.AllocHGlobal(Math.Max(1, payload.Length));
            try
            {
                Marshal.Copy(payload, 0, buffer, payload.Length);
                return DX4600FrameData.CreateFrameData(format, buffer);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        static DataFormat Format(DataType type, FrameType frameType)
        {
            // Channel 4 comes back as ChannelInfo 5. DataSize 3 matches every payload passed in,
            // so the frame reads exactly those bytes.
            return new DataFormat
            {
                Channel = 4,
                DataType = type,
                CodecType = CodecType.H264,
                SaveType = SaveType.R_MOTION,
                FrameType = frameType,
                Width = 704,
                Height = 480,
                Time = Win32.FromDateTime(new DateTime(2020, 5, 6, 7, 8, 9)),
                DataSize = 3,
            };
        }

        [Fact]
        public void DX4600VideoFrameIsCopiedOutOfTheNativeBuffer()
        {
            var frame = Create(Format(DataType.D_VIDEO, FrameType.I_FRAME), new byte[] { 7, 8, 9 });

            Assert.Equal(new ChannelInfo(5, true), frame.ChannelInfo);   // recorder counts from 0
            Assert.Equal(new byte[] { 7, 8, 9 }, frame.Data);
            Assert.True(frame.IsKeyFrame);
            Assert.Equal(new Size(704, 480), frame.Resolution);
            // The Win32.FromDateTime round trip comes back marked as local time.
            Assert.Equal(new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Local), frame.Time);
            Assert.Equal(CodecType.H264, frame.CodecType);
            Assert.Equal(SaveType.R_MOTION, frame.SaveType);
        }

        [Theory]
        [InlineData(DataType.D_VIDEO, FrameType.P_FRAME, true, false)]
        [InlineData(DataType.D_VIDEO, FrameType.B_FRAME, true, false)]
        [InlineData(DataType.D_AUDIO, FrameType.P_FRAME, false, true)]   // audio frames stand alone
        public void DX4600FrameKindAndKeyFrame(DataType type, FrameType frameType, bool isVideo, bool isKeyFrame)
        {
            var frame = Create(Format(type, frameType), new byte[] { 1, 2, 3 });

            Assert.Equal(isVideo, frame.ChannelInfo.IsVideo);
            Assert.Equal(isKeyFrame, frame.IsKeyFrame);
            // Audio frames carry no resolution.
            Assert.Equal(isVideo ? new Size(704, 480) : Size.Empty, frame.Resolution);
        }

        [Fact]
        public void DX4600VideoLossLogEntryKeepsTheChannelOfItsLowBits()
        {
            var item = new SystemLogItem
            {
                LogTime = Win32.FromDateTime(new DateTime(2020, 5, 6, 7, 8, 9)),
                LogType = (uint)LogTypeMerged.LOG_VIDEOLOSS_DETECTED | 3,
            };
            var log = new DX4600SystemLogData(item, 1);

            Assert.Equal(3, log.ChannelNumber);
            Assert.Equal("LOG_VIDEOLOSS_DETECTED", log.Type);
            Assert.Equal("Video Loss Detected", log.Description);
        }
    }
}
