/*
 * Declares playback control over recorded video. Play, pause, step, seek and stop calls answer
 * with TransportReturnCodes, and conversions map between absolute times and positions within the
 * recording. The file also holds the enums describing recording speed, the reason a sample was
 * recorded and where the video is stored.
 */
using System;
using ObraNia.Sources.Properties;
using System.Drawing.Imaging;

namespace ObraNia.Sources
{
    public enum TransportReturnCodes
    {
        /// <summary>
        /// Success is zero and failure -1, so a result is tested against NoError, not for truth.
        /// </summary>
        NoError = 0,
        Error = -1
    }

    public enum RecordSpeed
    {
        Fast = 1,
        /// <summary>
        /// Medium, Slow and AlarmBoost follow Fast as 2, 3 and 4.
        /// </summary>
        Medium,
        Slow,
        AlarmBoost
    }

    public enum VideoRecordInfo
    {
        RecordInfoNotSet = 0,
        RecordInfoAlarm = 1,
        RecordInfoMotion = 2,
        /// <summary>
        /// Unnumbered members continue from the previous value. TimeLapse is 3, Continuous 4 and
        /// Event 5. After AlarmContinuous at 11 come MotionContinuous 12 and TimeLapseContinuous
        /// 13, leaving 14 unnamed.
        /// </summary>
        RecordInfoTimeLapse,
        RecordInfoContinuous,
        RecordInfoEvent,
        RecordInfoAlarmContinuous = 11,
        RecordInfoMotionContinuous,
        RecordInfoTimeLapseContinuous,
        RecordInfoEventContinuous = 15
    }

    public enum VideoLocation
    {
        VideoOnDisk = 1,
        VideoRestoredFromTape = 2,
        VideoOnTapeLibrary = 3,
        VideoOnTape = 4,
        OnDiskRequireArchive = 5,
        VideoOnVAU = 10,
        VideoOnVAUToBeCopied = 11,
        VideoOnNetworkStorage = 12
    }

    public interface ITransport
    {
        TimeSpan Duration { get; }
        bool EnableScrunchMode { get; set; }
        TimeSpan CurrentPosition { get; set; } // Get and SET
        TransportReturnCodes SampleAdvance(bool forward);
        TransportReturnCodes Play();
        TransportReturnCodes Play(double rate);
        TransportReturnCodes Pause();
        TransportReturnCodes PauseWithRefresh();
        TransportReturnCodes Stop();
        TransportReturnCodes PlayReverse();
        TransportReturnCodes PlayFastReverse();
        TransportReturnCodes PlayBOF();
        TransportReturnCodes PlayFastForward();
        TransportReturnCodes PlayEOF();
        double Rate { get; }
        bool IsRunning { get; }
        TimeSpan StopPosition { set; }
        TimeSpan ConvertAbsoluteTimeToAdjustedTime(DateTime AbsTime);
        DateTime ConvertAdjustedTimeToAbsoluteTime(TimeSpan AdjustedTime);
        bool IsExporting { get; }
        TransportReturnCodes SetCurrentPositionFinal(TimeSpan currentPosition);
    }
}
