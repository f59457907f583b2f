using System;
using System.Collections.Generic;
using ObraNia.Sources;

namespace Client.Tests.Sources
{
    // A recorded camera with a time range, for the tests (rendering gives the provider it is given).
    internal sealed class TestCamera : SeekableCamera
    {
        public TestCamera(ISource source, string name, int number, DateTime start, DateTime end)
            : base(source, name, number, 1)
        {
            TimeStart = start;
            TimeEnd = end;
        }

        public object Provider { get; set; }

        public override CameraSourceType CameraSourceType
        {
            get { return CameraSourceType.File; }
        }

        internal override object CreateProvider(RenderParameter parameter)
        {
            return Provider;
        }
    }

    internal sealed class TestAudio : SeekableAudioChannel
    {
        public TestAudio(ISource source, string name, int number)
            : base(source, name, number)
        {
        }

        internal override object CreateProvider(RenderParameter parameter)
        {
            throw new NotSupportedException();
        }
    }

    // A provider that plays itself (as the data channels' providers do), recording what it is asked.
    internal sealed class SelfPlayingProvider : IInternalStreamPlayer, IDisposable
    {
        public readonly List<IStreamRenderInfo> Rendered = new List<IStreamRenderInfo>();
        public readonly List<IStreamRenderInfo> Unrendered = new List<IStreamRenderInfo>();
        public bool Disposed;

        public void Render(IStreamRenderInfo info) { Rendered.Add(info); }
        public void Unrender(IStreamRenderInfo info) { Unrendered.Add(info); }
        public void Start() { }
        public void Stop() { }
        public DateTime AbsolutePosition { get { return new DateTime(2020, 1, 1); } }
        public void Dispose() { Disposed = true; }
    }
}
