using System;

namespace ObraNia.UI.Windows
{
    /// <summary>
    /// Raised by a wizard when it stops: the result of the last page, and whether it was cancelled.
    /// </summary>
    public class WizardCompletedEventArgs : EventArgs
    {
        public WizardCompletedEventArgs(string result, bool cancelled)
        {
            Result = result;
            Cancelled = cancelled;
        }

        public string Result { get; private set; }

        public bool Cancelled { get; private set; }
    }
}
