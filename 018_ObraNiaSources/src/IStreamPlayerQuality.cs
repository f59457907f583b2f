/*
 * Declares sample-type filtering and frame pacing for a stream player, with SampleTypes as the
 * combinable filter.
 */
using System;

namespace ObraNia.Sources
{
    [Flags]
    public enum SampleTypes
    {
        None = 0,
        TimeLapse = 4,
        MotionEvent = 8,
        Continuous = 16,
        Manual = 32,
        Motion = 64,
        Alarm = 128,
        /// <summary>
        /// Values begin at 4, leaving bits 1 and 2 unused, so All is 4+8+16+32+64+128 = 252.
        /// </summary>
        All = TimeLapse | MotionEvent | Continuous | Manual | Motion | Alarm
    }

    public interface IStreamPlayerQuality
    {
        SampleTypes IncludedSamples { get; set; }
        bool IsIncludedSamplesSupported { get; }
        bool SkipFramePlayback { get; set; }
        int GetMinimumTimeBetweenSamples(IStreamRenderInfo info);
        void SetMinimumTimeBetweenSamples(IStreamRenderInfo info, int minimumTimeBetweenSamples);
        bool IsSynchronized { get; }
    }
}
