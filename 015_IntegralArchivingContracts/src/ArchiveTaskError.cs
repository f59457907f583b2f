using System;

namespace Integral.Archiving.Contracts
{
    /// <summary>
    /// This class holds an error during an archiving task.
    /// </summary>
    [Serializable]
    public class ArchiveTaskError
    {
        /// <summary>
        /// The maximum number of times to retry a task.
        /// </summary>
        public const int MaxRetryCount = 3;

        /// <summary>
        /// The ID of the operation associated with this error.
        /// </summary>
        public long OperationID;

        /// <summary>
        /// Start date/time of the interval generating the error.
        /// </summary>
        public DateTime StartInterval;

        /// <summary>
        /// End date/time of the interval generating the error.
        /// </summary>
        public DateTime EndInterval;

        /// <summary>
        /// Guid of the recorder source associated with this error.
        /// </summary>
        public Guid RecorderSourceGuid;

        /// <summary>
        /// The number of times this task has been retried.
        /// </summary>
        public int RetryCount;

        /// <summary>
        /// Message of the error.
        /// </summary>
        public string ErrorStackTrace;

        /// <summary>
        /// Source of the error.
        /// </summary>
        public ArchiveErrorSource ErrorSource;

        /// <summary>
        /// Creates a new instance of the <see cref="ArchiveTaskError"/> class.
        /// </summary>
        public ArchiveTaskError()
            : this(-1L, ArchiveErrorSource.ArchiveServiceStartup)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="ArchiveTaskError"/> class.
        /// </summary>
        /// <param name="operationID">The ID of the operation associated with this error.</param>
        /// <param name="errorSource">Source of the archive error.</param>
        public ArchiveTaskError(long operationID, ArchiveErrorSource errorSource)
            : this(operationID, Guid.Empty, string.Empty, errorSource)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="ArchiveTaskError"/> class.
        /// </summary>
        /// <param name="operationID">The ID of the operation associated with this error.</param>
        /// <param name="recorderSourceGuid">Guid of the recorder associated with this error.</param>
        /// <param name="message">Message describing the error.</param>
        /// <param name="errorSource">Source of the error.</param>
        public ArchiveTaskError(long operationID, Guid recorderSourceGuid, string message, ArchiveErrorSource errorSource)
            : this(operationID, DateTime.MinValue, DateTime.MinValue, recorderSourceGuid, 0, message, errorSource)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="ArchiveTaskError"/> class.
        /// </summary>
        /// <param name="operationID">The ID of the operation associated with this error.</param>
        /// <param name="startInterval">The start interval associated with the error.</param>
        /// <param name="endInterval">The end interval associated with the error.</param>
        /// <param name="recorderSourceGuid">Guid of the recorder associated with this error.</param>
        /// <param name="retryCount">Number of attempts to process the task.</param>
        /// <param name="message">Error stack trace to be stored.</param>
        /// <param name="errorSource">Source of the archive error.</param>
        public ArchiveTaskError(long operationID, DateTime startInterval, DateTime endInterval, Guid recorderSourceGuid, int retryCount, string message, ArchiveErrorSource errorSource)
        {
            // The three shorter constructors all funnel here, so defaults end up as operation ID
            // -1, MinValue interval bounds, an empty source guid, zero retries and an empty
            // message.
            StartInterval = startInterval;
            EndInterval = endInterval;
            RecorderSourceGuid = recorderSourceGuid;
            RetryCount = retryCount;
            // The message parameter is stored in the field named for a stack trace; callers pass
            // whatever text describes the failure.
            ErrorStackTrace = message;
            // Set last, but no assignment depends on another, so the order carries no meaning.
            OperationID = operationID;
            ErrorSource = errorSource;
        }
    }
}
