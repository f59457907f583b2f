/*
 * Serves media samples by time, combining the sample index of a search provider with samples
 * captured live. On construction it reads the search provider's sample times and flags into a list
 * of entries that hold no data. Once SetLiveProvider is called, each sample the live provider
 * successfully returns is added with its bytes, and the list is re-sorted by time. GetSample
 * treats its sample number as a SyncSampleType, picks an index by time, and then either forwards
 * the request to the search provider or copies the cached bytes. The live link ends when the live
 * provider raises Completed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using DSGraphSupport;
using IntegralBaseSampleProvider;

namespace ObraNia.Sources
{
    internal class ExtendableSearchSampleProvider : IIntegralSampleProvider2, IDisposable
    {
        /// <summary>
        /// Sample index that holds both the search provider's entries and the live entries; every
        /// read and write of it takes a lock on this list.
        /// </summary>
        private List<Sample> _samples = new List<Sample>();

        private ExtendableLiveSampleProvider _liveProvider;
        private IIntegralSampleProvider2 _searchSampleProvider;

        public ExtendableSearchSampleProvider(IIntegralSampleProvider2 searchSampleProvider)
        {
            SetSearchProvider(searchSampleProvider);
        }

        /// <summary>
        /// Live samples are only added after this call; until then, lookups find only the search
        /// provider's samples.
        /// </summary>
        public void SetLiveProvider(ExtendableLiveSampleProvider liveSampleProvider)
        {
            Trace.WriteLine("ExtendableSearch: Live Sample Provider Initialized");
            _liveProvider = liveSampleProvider;
            _liveProvider.NewSample += OnLiveProviderSample;
            _liveProvider.Completed += OnLiveProviderCompleted;
        }

        /// <summary>
        /// Unsubscribes and drops the reference but does not dispose the live provider, so Dispose
        /// later skips it; samples already cached stay in the list.
        /// </summary>
        private void OnLiveProviderCompleted(object sender, EventArgs e)
        {
            Trace.WriteLine("ExtendableSearch: Live Sample Provider Completed");

            _liveProvider.NewSample -= OnLiveProviderSample;
            _liveProvider.Completed -= OnLiveProviderCompleted;

            _liveProvider = null;
        }

        /// <summary>
        /// This is raised from inside the live provider's GetSample, on whatever thread calls that
        /// method, so the lock keeps it from overlapping index lookups.
        /// </summary>
        private void OnLiveProviderSample(object sender, SampleEventArgs e)
        {
            lock(_samples)
            {
                Trace.WriteLine("ExtendableSearch: Received live sample for time: " + DateTime.FromFileTime(e.Sample.Time));
                _samples.Add(e.Sample);
                // Re-sorting after each add keeps the ascending time order that the previous and
                // next searches rely on.
                _samples.Sort((a,b) => a.Time.CompareTo(b.Time));
            }
        }

        private void SetSearchProvider(IIntegralSampleProvider2 searchSampleProvider)
        {
            Trace.WriteLine("ExtendableSearch: Setting SearchSampleProvider: " + searchSampleProvider);
            _searchSampleProvider = searchSampleProvider;
            Array amMediaTypes, mediaFormatBlocks, sampleExtraData;
            _searchSampleProvider.GetSampleMediaInfo(0, out amMediaTypes, out mediaFormatBlocks, out sampleExtraData);

            Array sampleTimes, sampleRecordFlags;
            _searchSampleProvider.GetSampleDetails(out sampleTimes, out sampleRecordFlags);

            InitializeSamples(sampleTimes, sampleRecordFlags);
        }

        /// <summary>
        /// Builds one entry per sample time, with no buffer. Without flags, Flags stays 0, so
        /// IsIFrame is true for every entry and Next_I then behaves like Next.
        /// </summary>
        private void InitializeSamples(Array sampleTimes, Array sampleRecordFlags)
        {
            var times = (long[])sampleTimes;
            lock (_samples)
            {
                if (sampleRecordFlags != null)
                {
                    var flags = (int[]) sampleRecordFlags;
                    for (int i = 0; i < sampleTimes.Length; i++)
                    {
                        var sample = new Sample { Time = times[i], Flags = flags[i] };
                        _samples.Add(sample);
                    }
                }
                else
                {
                    for (int i = 0; i < sampleTimes.Length; i++)
                    {
                        var sample = new Sample { Time = times[i] };
                        _samples.Add(sample);
                    }
                }
            }
        }

        public string GetStreamName()
        {
            return _searchSampleProvider.GetStreamName();
        }

        public StreamTypes GetStreamType()
        {
            return _searchSampleProvider.GetStreamType();
        }

        /// <summary>
        /// Always reports zero, however many samples are cached.
        /// </summary>
        public int GetSampleCount()
        {
            return 0;
        }

        public DSGSReturnCodes GetSampleDetails(out Array saSampleTimes, out Array saSampleRecordFlags)
        {
            return _searchSampleProvider.GetSampleDetails(out saSampleTimes, out saSampleRecordFlags);
        }

        /// <summary>
        /// The sample number is not an index but a SyncSampleType. referenceTime is the time to
        /// search from and, on success, becomes the chosen sample's own time.
        /// </summary>
        public DSGSReturnCodes GetSample(int sampleNumber, int ptrSampleBuffer, int sampleBufferSize, out int pBytesWrittenToSampleBuffer, out int pExtraDataOffset, out int pMediaTypeChanged, ref long referenceTime)
        {
            try
            {
                var sampleIndex = FindSampleIndex((SyncSampleType)sampleNumber, referenceTime);
                if (sampleIndex != -1)
                {
                    Sample sample;
                    lock (_samples)
                    {
                        sample = _samples[sampleIndex];
                        referenceTime = sample.Time;
                    }

                    // Entries taken from the search details carry no buffer, so the request goes
                    // to the search provider, using the list index as its sample number.
                    if (sample.Buffer == null)
                    {
                        return _searchSampleProvider.GetSample(sampleIndex, ptrSampleBuffer, sampleBufferSize, out pBytesWrittenToSampleBuffer, out pExtraDataOffset, out pMediaTypeChanged, ref referenceTime);
                    }
                    else if (sampleBufferSize < sample.Buffer.Length)
                    {
                        pBytesWrittenToSampleBuffer = sample.BytesWritten;
                        pExtraDataOffset = sample.ExtraDataOffset;
                        pMediaTypeChanged = sample.MediaTypeChanged;

                        // When the caller's buffer is too small, the required size is written into
                        // the first four bytes of that buffer, and it is returned together with
                        // DSGSBufferTooSmall.
                        Marshal.WriteInt32(new IntPtr(ptrSampleBuffer), sample.Buffer.Length);
                        return DSGSReturnCodes.DSGSBufferTooSmall;
                    }
                    else
                    {
                        // Copies the cached bytes, plus the out values that were stored when the
                        // live provider first produced this sample.
                        sample.Write(ptrSampleBuffer, out pBytesWrittenToSampleBuffer, out pExtraDataOffset, out pMediaTypeChanged);
                        return DSGSReturnCodes.DSGSNoError;
                    }
                }
                else
                {
                    // No sample matched the sync type and time; this also covers any sync type
                    // other than the five handled.
                    pBytesWrittenToSampleBuffer = 0;
                    pExtraDataOffset = 0;
                    pMediaTypeChanged = 0;
                    return DSGSReturnCodes.DSGSEndOfStream;
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("ExtendableSearch: an exception occurred " + Integral.ErrorHandler.ErrorDebug.ExpandException(e));
                throw;
            }
        }

        private int FindSampleIndex(SyncSampleType sampleNumber, long referenceTime)
        {
            lock (_samples)
            {
                switch (sampleNumber)
                {
                    case SyncSampleType.Next: return FindNextSampleIndex(referenceTime, false);
                    case SyncSampleType.Next_I: return FindNextSampleIndex(referenceTime, true);
                    case SyncSampleType.Previous: // Treated the same, since we have no NavigatorEx index to find previous I frames.
                    case SyncSampleType.Previous_I: return FindPreviousSampleIndex(referenceTime);
                    // Picks the nearer of the last I-frame before referenceTime and the first
                    // I-frame after it, and a tie goes to the earlier one. Example: with reference
                    // 100, previous at 90 and next at 105, the differences are 10 and 5, so the
                    // later index wins.
                    case SyncSampleType.Closest_I:
                        var indexPrevious = FindPreviousSampleIndex(referenceTime);
                        var indexNext = FindNextSampleIndex(referenceTime, true);
                        if (indexPrevious == -1)
                            return indexNext;

                        if (indexNext == -1)
                            return indexPrevious;

                        if (indexNext > _samples.Count - 1)
                            return indexPrevious;

                        var previousDif = referenceTime - _samples[indexPrevious].Time;
                        var nextDif = _samples[indexNext].Time - referenceTime;
                        if (nextDif < previousDif)
                            return indexNext;

                        return indexPrevious;
    				default:
    					return -1;
                }
            }
        }

        /// <summary>
        /// Scans from the end and returns the latest I-frame strictly earlier than referenceTime. A
        /// sample at exactly that time is skipped, and -1 means none was found.
        /// </summary>
        private int FindPreviousSampleIndex(long referenceTime)
        {
            for (int i = _samples.Count - 1; i >= 0; i--)
            {
                var sample = _samples[i];
                if (sample.Time < referenceTime && sample.IsIFrame)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the first entry strictly later than referenceTime, optionally limited to
        /// I-frames; with the list in ascending time order, this is the nearest such entry.
        /// </summary>
        private int FindNextSampleIndex(long referenceTime, bool requireIFrame)
        {
            for (int i = 0; i < _samples.Count; i++)
            {
                var sample = _samples[i];
                if (sample.Time > referenceTime)
                {
                    if (requireIFrame == false || sample.IsIFrame)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        public DSGSReturnCodes GetSampleMediaInfo(int sampleNumber, out Array saAmMediaType, out Array saMediaFormatBlock, out Array saSampleExtraData)
        {
            return _searchSampleProvider.GetSampleMediaInfo(sampleNumber, out saAmMediaType, out saMediaFormatBlock, out saSampleExtraData);
        }

        /// <summary>
        /// Reports no capabilities, without asking the search provider.
        /// </summary>
        public void GetSampleProviderCapabilities(out SampleProviderCapabilities pCapabilities)
        {
            pCapabilities = 0;
        }

        /// <summary>
        /// Disposes the live provider only if Completed has not already cleared it, then the search
        /// provider. The list is then set to null, so any later lookup that locks it fails.
        /// </summary>
        public void Dispose()
        {
            if(_liveProvider != null)
            {
                _liveProvider.Dispose();
                _liveProvider = null;
            }

            if(_searchSampleProvider != null)
            {
                _searchSampleProvider.TryDispose();
                _searchSampleProvider = null;
            }

            _samples = null;
        }
    }
}
