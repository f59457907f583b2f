using FileBurner.Interop;

namespace FileBurner
{
    /// <summary>
    /// What a running task is doing.
    /// </summary>
    public enum BURN_MEDIA_TASK
    {
        BURN_MEDIA_TASK_WRITING,
        BURN_MEDIA_TASK_FORMATTING,
    }

    /// <summary>
    /// The state of the current burn, as last reported by the data writer.
    /// </summary>
    public class BurnData
    {
        public string uniqueRecorderId;
        public string statusMessage;
        public BURN_MEDIA_TASK task;

        public IMAPI_FORMAT2_DATA_WRITE_ACTION currentAction;
        public int elapsedTime;
        public int remainingTime;
        public int totalTime;
        public long startLba;
        public long sectorCount;
        public long lastReadLba;
        public long lastWrittenLba;
        public long totalSystemBuffer;
        public long usedSystemBuffer;
        public long freeSystemBuffer;
    }
}
