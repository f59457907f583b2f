/*
 * Result codes returned by the writer's COM methods: NoError is 0 and every failure is a distinct
 * negative value from -1 to -18, so a caller can treat any result below zero as a failure.
 */
namespace DVDCDWriter
{
    using System.Runtime.CompilerServices;
    using Microsoft.Win32;

    public enum CDWriterReturnCodes
    {
        NoError = 0,
        NotAValidRecorder = -1,
        ErrorConnectingProgressEvent = -2,
        DiscFull = -3,
        NoMediaPresent = -4,
        InvalidMediaType = -5,
        RecorderInUse = -6,
        InvalidDeviceType = -7,
        UnknownErrorInSetActiveRecorder = -8,
        ErrorQueryingIDiscRecorder = -9,
        EnumDiscRecordersError = -10,
        NoDiscRecorder = -11,
        NoStorageObject = -12,
        CouldNotOpenInputFile = -13,
        NoJolietDiscMaster = -14,
        JolietMasterAddDataFailed = -15,
        RecordDiscFailed = -16,
        AddFileFailed = -17,
        CloseSessionFailed = -18,
    }
}
