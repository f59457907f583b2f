using System;

namespace Integral.SampleExtraData
{
    /// <summary>
    /// Stored in dwId to say which recorder family wrote the structure.
    /// </summary>
    public enum DSIMAGEINFO_ID : uint
    {
        DS = 0x00000001,   // 'DS\0\0' 
        MC = 0x00000002,   // 'MC\0\0' 
        DX8100 = 0x00000003,
        DX4600 = 0x00000004,
    }

    /// <summary>
    /// dwSize lets a reader check which version of the structure it has before reading later
    /// fields.
    /// </summary>
    public struct DSIMAGEINFO
    {
        public UInt32       dwSize;                             // Size of this structure

        /*
                * If dwImageFlags & IMAGEFLAGS_XOR, then we can compare two consecutive DSIMAGEINFO's.
                * Otherwise, we must assume that the entire buffer has changed.
                */
        public DSIMAGEINFO_ID dwId;                          // ID for this structure    
        
        public UInt32       dwFastStorageRate;                  // This is Nominal.  It MAY be updated later
        public UInt32       dwMediumStorageRate;                // This is Nominal.  It MAY be updated later
        public UInt32       dwSlowStorageRate;                  // This is Nominal.  It MAY be updated later
        public UInt32       dwMotionRecordMode;                 // This is Nominal.  It MAY be updated later
        public UInt32       dwAlarmRecordMode;                  // This is Nominal.  It MAY be updated later
        public UInt32       dwManualRecordMode;                 // This is Nominal.  It MAY be updated later

        /// <summary>
        /// dwAnalyticRecordMode replaces this field.
        /// </summary>
        public UInt32       dwContinuousRecordMode;             // Currently deprecated. See dwAnalyticRecordMode, below.

        public ImageFlags   dwImageFlags;           // One or more of ImageFlag above
        public UInt32       dwNumMotionFrames;      // Number of frames before, after, and during the motion that is recorded.
        public UInt32       dwCurSeqMotionFrames;   // The number of motion frames that have been recorded in the current 
        // sequence.  This will be 0 or 1 <= dwNumMotionFrames.
        public UInt32       dwMaxSeqMotionFrames;   // The longest sequence of images recorded consecutively.  
        /// <summary>
        /// Counts all stored frames for the camera, not just the motion ones.
        /// </summary>
        public UInt32       dwNumTotalFrames;       // Number of frames stored for this camera (GLOBAL).

        /*
                * Fields from TIME_ZONE_INFORMATION structure -
                * See MSDN Knowledge Base article Q220076
                * Daylight save time may differ from standard time of system time
                * (because daylight adjustments can move in different directions - adding 1 hour
                * to the date or subtracting, we track four time change components):
                * 
                *        System Time = UTC Time - Bias (all in minutes, remember, there are 60 minutes in an hour).
                *        NT:  Add bias if in Daylight Time bias and if StandardDate is valid
                *        Win95:  Add bias if in DST and if DaylightBias == 0
                *        Add Daylight bias if in DST and if DaylightBias is non-zero
                *                               
                *   Alternately, if StandardDate is value (NT only), the check StandardBias is 
                *   applied to UTC, and if then equal to current time of day, then standard time applies.
                *   Otherwise see if DAYLIGHT was chosen -- compare DaylightBias and DaylightTime.
                *   DaylightTime is also used on win95 if DaylightBias == 0.
                */
        public Int32        lTimeZoneInfo;          // An integer representing the current state of daylight: (TIME_ZONE_ID_INVALID or TIME_ZONE_ID_UNKNOWN, TIME_ZONE_ID_DAYLIGHT, or TIME_ZONE_ID_STANDARD) 
        /// <summary>
        /// In minutes, with local = UTC - bias; for example UTC 12:00 with bias 300 gives 07:00.
        /// </summary>
        public Int32        lTimeZoneBias;          // current bias for local time translation on this computer, in minutes.
        public Int32        lStandardBias;          // bias value to be used during local time translations that occur during standard time, in minutes.
        public Int32        lDaylightBias;          // bias value to be used during local time translations that occur during daylight saving time, in minutes.
        public UInt32       dwAnalyticRecordMode;   // one or more bits may be set of the RecorderRecordAnalyticMode_Trigger, _Motion, _Manual, _Video enum values
    }
}
