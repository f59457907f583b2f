/*
 * Holds a camera's motion detection settings: masks fixed at construction, plus settable limits,
 * enable flags and 16-bit frame counts, none of which is checked.
 */
namespace ObraNia.Sources
{
    using System;

    public class MotionConfiguration : IMotionConfiguration
    {
        #region .ctor
        /// <summary>
        /// Called with no arguments, MotionMasks becomes an empty array; an explicit null array is
        /// stored as null. The private setter means only this constructor assigns it.
        /// </summary>
        public MotionConfiguration(params IMotionMask[] motionMasks)
        {
            MotionMasks = motionMasks;
        }

        #endregion

        #region IMotionConfiguration Members
        public IMotionMask[] MotionMasks { get; private set; }

        public virtual int MaxMotionMasks { get; set; }

        public virtual int MaxSensitivity { get; set; }

        public virtual bool MotionEnabled { get; set; }
        #endregion

        #region ICameraMotionConfiguration Members
        public UInt16 ReferenceCount { get; set; }

        public UInt16 AlarmMotionFrames { get; set; }

        public UInt16 AlarmResetFrames { get; set; }

        public UInt16 PreAlarmFrames { get; set; }

        public UInt16 PostAlarmFrames { get; set; }

        public Boolean InCameraMotion { get; set; }

        public Boolean OnServerMotion { get; set; }

        #endregion
    }
}
