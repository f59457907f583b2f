using System;

namespace Integral.Archiving.Contracts
{
	/// <summary>
	/// This class holds an error during an archiving operation.
	/// This class is used for data mapping from operational database tables 
	/// to the class object.
	/// </summary>
	[Serializable]
	public class ArchiveOperationError : ArchiveTaskError
	{
        /// <summary>
        /// Creates a new instance of the <see cref="ArchiveOperationError"/> class.
        /// </summary>
        public ArchiveOperationError()
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="ArchiveOperationError"/> class
        /// based on the given instance of the <see cref="ArchiveTaskError"/>.
        /// </summary>
        /// <param name="taskError">The <see cref="ArchiveTaskError"/> used to initialize this instance of <see cref="ArchiveOperationError"/>.</param>
        public ArchiveOperationError(ArchiveTaskError taskError)
            : base(taskError.OperationID, taskError.StartInterval, taskError.EndInterval, taskError.RecorderSourceGuid, taskError.RetryCount, taskError.ErrorStackTrace, taskError.ErrorSource)
        {
        }
    }
}
