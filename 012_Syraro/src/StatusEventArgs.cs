using System;
using System.ComponentModel;

namespace Syraro
{
    /// <summary>
    /// A status line and its progress in percent, for the main window's status bar.
    /// </summary>
    public class StatusEventArgs : EventArgs
    {
        public StatusEventArgs(string status, int progress)
        {
            Status = status;
            Progress = progress;
        }

        public string Status { get; private set; }
        public int Progress { get; private set; }
    }

    /// <summary>
    /// The progress of a running action, in percent, with the action's own state.
    /// </summary>
    public class ActionProgressChangedEventArgs : ProgressChangedEventArgs
    {
        public ActionProgressChangedEventArgs(int progressPercentage, object userState)
            : base(progressPercentage, userState)
        {
        }
    }
}
