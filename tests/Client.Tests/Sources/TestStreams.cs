using System;
using System.Collections.Generic;
using System.Linq;
using DSGraphSupport;
using IntegralBaseSampleProvider;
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
        public readonly List<string> Calls = new List<string>();
        public bool Disposed;

        public void Render(IStreamRenderInfo info) { Rendered.Add(info); Calls.Add("Render"); }
        public void Unrender(IStreamRenderInfo info) { Unrendered.Add(info); Calls.Add("Unrender"); }
        public void Start() { Calls.Add("Start"); }
        public void Stop() { Calls.Add("Stop"); }
        public DateTime AbsolutePosition { get { return new DateTime(2020, 1, 1); } }
        public void Dispose() { Disposed = true; }
    }

    // A recorded sample provider whose samples are stamped with the given UTC times; it records
    // which sample numbers it was asked for.
    internal class TimedProvider : IIntegralSampleProvider2
    {
        public readonly long[] Times;
        public readonly List<int> Read = new List<int>();

        public TimedProvider(params DateTime[] times)
        {
            Times = Array.ConvertAll(times, t => t.ToFileTimeUtc());
        }

        public DSGSReturnCodes GetSample(int sampleNumber, int ptrSampleBuffer, int sampleBufferSize, out int pBytesWrittenToSampleBuffer, out int pExtraDataOffset, out int pMediaTypeChanged, ref long pSampleTime)
        {
            Read.Add(sampleNumber);
            pBytesWrittenToSampleBuffer = 1;
            pExtraDataOffset = 1;
            pMediaTypeChanged = 0;
            pSampleTime = Times[sampleNumber];
            return DSGSReturnCodes.DSGSNoError;
        }

        public int GetSampleCount() { return Times.Length; }

        public DSGSReturnCodes GetSampleDetails(out Array saSampleTimes, out Array saSampleRecordFlags)
        {
            saSampleTimes = (long[])Times.Clone();
            saSampleRecordFlags = new int[Times.Length];
            return DSGSReturnCodes.DSGSNoError;
        }

        public DSGSReturnCodes GetSampleMediaInfo(int sampleNumber, out Array saAmMediaType, out Array saMediaFormatBlock, out Array saSampleExtraData)
        {
            saAmMediaType = saMediaFormatBlock = saSampleExtraData = null;
            return DSGSReturnCodes.DSGSNoError;
        }

        public void GetSampleProviderCapabilities(out SampleProviderCapabilities pCapabilities) { pCapabilities = SampleProviderCapabilities.Capability_Search; }
        public string GetStreamName() { return "timed"; }
        public StreamTypes GetStreamType() { return StreamTypes.StreamTypeVideo; }
    }

    // A recorded provider that answers as the DX search providers do: no sample details, the sample
    // number read as a direction (SyncSampleType) and the time as the one asked for, set to the time
    // of the frame given; the frame given last is not given again. Other numbers are refused, as
    // Endura refuses them. Like them it plays as its transport is told, and gives nothing until it
    // has been told something. It records what it was asked and told.
    internal sealed class DirectionProvider : IIntegralSampleProvider2, ISimpleTransport
    {
        readonly long[] _times;
        int _current = -1;
        public readonly List<KeyValuePair<int, long>> Asked = new List<KeyValuePair<int, long>>();
        public readonly List<string> Told = new List<string>();

        public DirectionProvider(params DateTime[] times)
        {
            _times = Array.ConvertAll(times, t => t.ToFileTimeUtc());
        }

        public DSGSReturnCodes GetSample(int sampleNumber, int ptrSampleBuffer, int sampleBufferSize, out int pBytesWrittenToSampleBuffer, out int pExtraDataOffset, out int pMediaTypeChanged, ref long pSampleTime)
        {
            long asked = pSampleTime;
            Asked.Add(new KeyValuePair<int, long>(sampleNumber, asked));
            pBytesWrittenToSampleBuffer = pExtraDataOffset = pMediaTypeChanged = 0;
            if (Told.Count == 0)
                return DSGSReturnCodes.DSGSProviderPendingVideo;
            if (sampleNumber < -2 || sampleNumber > 2)
                return DSGSReturnCodes.E_INVALIDARG;

            int i = sampleNumber > 0 ? Array.FindIndex(_times, t => t > asked)
                : sampleNumber < 0 ? Array.FindLastIndex(_times, t => t < asked)
                : Array.IndexOf(_times, _times.OrderBy(t => Math.Abs(t - asked)).First());
            if (i < 0)
                i = sampleNumber > 0 ? _times.Length - 1 : 0;
            if (i == _current)
                return DSGSReturnCodes.DSGSProviderPendingVideo;
            _current = i;
            pSampleTime = _times[i];
            return DSGSReturnCodes.DSGSNoError;
        }

        public int GetSampleCount() { return 0; }

        public DSGSReturnCodes GetSampleDetails(out Array saSampleTimes, out Array saSampleRecordFlags)
        {
            saSampleTimes = saSampleRecordFlags = null;
            return DSGSReturnCodes.DSGSNoError;
        }

        public DSGSReturnCodes GetSampleMediaInfo(int sampleNumber, out Array saAmMediaType, out Array saMediaFormatBlock, out Array saSampleExtraData)
        {
            saAmMediaType = saMediaFormatBlock = saSampleExtraData = null;
            return DSGSReturnCodes.DSGSNoError;
        }

        public void GetSampleProviderCapabilities(out SampleProviderCapabilities pCapabilities) { pCapabilities = SampleProviderCapabilities.Capability_Search; }
        public string GetStreamName() { return "direction"; }
        public StreamTypes GetStreamType() { return StreamTypes.StreamTypeVideo; }

        public DSGSReturnCodes Pause() { Told.Add("Pause"); return DSGSReturnCodes.DSGSNoError; }
        public DSGSReturnCodes Play(double dRate) { Told.Add("Play " + dRate); return DSGSReturnCodes.DSGSNoError; }
        public DSGSReturnCodes SetPosition(long Position, int Final) { Told.Add("SetPosition " + Position + " " + Final); return DSGSReturnCodes.DSGSNoError; }
    }
}
