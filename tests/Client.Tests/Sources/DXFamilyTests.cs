using System;
using System.Collections.Generic;
using System.IO;
using DXSharp;
using DXSharp.DX4600;
using ObraNia.Sources;
using ObraNia.Sources.Features.DirectShow;
using ObraNia.Sources.Integration.Dranetia.DranetiaEndura;
using Xunit;

namespace Client.Tests.Sources
{
    public class DXFamilyTests
    {
        /// <summary>A recorder's search playback as the provider listens to it; the test sends its frames.</summary>
        class Playback : SearchPlayback
        {
            public Playback(StreamingSystemBase system) : base(system) { }
            public void Send(FrameData frame) { OnSearchFrameReceived(frame); }
            public override int[] SupportedSpeeds { get { return new[] { 1 }; } }
            public override bool IsPaused { get { return true; } }
            public override bool IsPlaying { get { return false; } }
            public override void Play() { }
            public override void Play(int speed) { }
            public override void Resume() { }
            public override void Step(bool forward) { }
            public override void Pause() { }
            public override void Stop() { }
        }

        class PlaybackSystem : Client.Tests.DXSharp.FrameDataTests.LiveSystem
        {
            public Playback Search;
            public override SearchPlayback CreateSingleSearch() { return Search = new Playback(this); }
        }

        /// <summary>Opens the base's frame cache and request handling; a seek has completed.</summary>
        class SearchProvider : DXSearchSampleProviderBase
        {
            public SearchProvider(IRecorder recorder, StreamingSystemBase system, IChannel channel)
                : base(recorder, null, system, channel)
            {
                CommandsComplete = true;
            }
            internal override DShowMediaFormat GetMediaFormat(FrameData data) { return new DShowMediaFormat(); }
            public FrameData Request(DateTime time, int request) { return GetSampleInternal(time, request); }
        }

        static readonly DateTime T0 = new DateTime(2024, 5, 1, 12, 0, 0);

        // Frames at 0 (key), 100, 200 (key), 300, 400 (key) ms, then one that comes late, stamped
        // 250: it is placed one frame interval (10 fps) after the newest, at 500.
        [Theory]
        [InlineData(1, 50, 100)]                                        // plain next: any frame
        [InlineData((int)SearchRequestType.StepForward, 50, 200)]       // next key frame
        [InlineData(-1, 600, 500)]                                      // plain previous: the late frame
        [InlineData((int)SearchRequestType.StepBackward, 350, 200)]     // previous key frame
        [InlineData((int)SearchRequestType.Last, 600, 400)]             // past the end: the last key frame
        public void SearchRequestsStepThroughTheCachedFrames(int request, int atMs, int expectedMs)
        {
            var system = new PlaybackSystem();
            var recorder = new DranetiaEnduraSource("nvr", "127.0.0.1", 80, "admin", "");
            var info = new global::DXSharp.DX4600.CameraInfo { Framerate = 10 };
            using (var provider = new SearchProvider(recorder, system, new DX4600Channel(1, info)))
            {
                provider.StartStream();
                foreach (int ms in new[] { 0, 100, 200, 300, 400, 250 })
                {
                    system.Search.Send(new DX4600FrameData(new ChannelInfo(1, true))
                    {
                        Time = T0.AddMilliseconds(ms),
                        IsKeyFrame = ms % 200 == 0
                    });
                }

                FrameData frame = provider.Request(T0.AddMilliseconds(atMs), request);
                Assert.Equal(T0.AddMilliseconds(expectedMs), frame.Time);
            }
        }

        [Fact]
        public void ADXProbeOfLoopbackStopsAtTheSdkLibraryBeforeAnyConnection()
        {
            // The system factory's DX probes open a connection and count a recorder found only
            // when it logs in. Here the SDK libraries are missing: each connection gives up while
            // loading them, before anything is sent to 127.0.0.1, so the probe finds nothing.
            Func<object>[] probes =
            {
                () => new Dranetia8x00Connection("127.0.0.1", 9002, "admin", ""),
                () => new Dranetia4600Connection("127.0.0.1", 9001, "admin", ""),
            };
            foreach (var probe in probes)
            {
                var ex = Assert.Throws<FileNotFoundException>(probe);
                Assert.EndsWith("DX4600SDK.dll", ex.FileName);
            }
        }

        [Fact]
        public void AnEnduraProbeOfLoopbackFindsNoRecorder()
        {
            var states = new List<ConnectionState>();
            using (var connection = new DranetiaEnduraRecorderConnection("127.0.0.1", 80, "admin", "admin"))
            {
                connection.ConnectionStatusChanged += (s, e) => states.Add(connection.ConnectionStatus);
                connection.Open();

                Assert.False(connection.IsConnected);
                Assert.Equal(new[] { ConnectionState.Disconnecting, ConnectionState.Disconnected, ConnectionState.Connecting, ConnectionState.Disconnected }, states.ToArray());
                Assert.Empty(connection.GetCameras());
            }
        }
    }
}
