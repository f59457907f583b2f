using System;

namespace Syraro
{
    /// <summary>
    /// This interface will be used by tasks that would like a status box on the side of the screen telling
    /// the current status of the task. 
    /// </summary>
    public interface IGenerateStatus
    {
        /// <summary>
        /// Status carries progress updates and StatusComplete signals the end, so a status box can
        /// be shown and then dismissed.
        /// </summary>
        event EventHandler<StatusEventArgs> Status;
        event EventHandler StatusComplete;
    }
}
