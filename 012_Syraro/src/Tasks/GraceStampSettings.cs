namespace Syraro.Tasks
{
    /// <summary>
    /// What a captured frame is stamped with. SnapshotTask starts its capture's time value from
    /// TimeStamp; the capture then writes the frame's own value into it.
    /// </summary>
    public enum GraceStampSettings
    {
        TimeStamp
    }
}
