namespace JpegExportAPI
{
    /// <summary>
    /// The alarm an export was made for, handed to a ComplelyDoneExportingHandler.  No code reads anything
    /// from it, so it carries no members.
    /// </summary>
    public class DSAlarmItem
    {
    }
}
