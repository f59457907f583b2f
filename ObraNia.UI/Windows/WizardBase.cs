using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace ObraNia.UI.Windows
{
    /// <summary>
    /// The page order of a wizard, apart from where its pages are shown (see Wizard). Each page
    /// that ends hands its result to GetNextPage, which returns the page to show next or null to
    /// finish. Every page shown is pushed on Pages, so the current page is on top while
    /// GetNextPage runs.
    /// </summary>
    public abstract class WizardBase
    {
        private readonly Stack<object> _pages = new Stack<object>();
        private object _currentPage;
        private bool _isRunning;

        /// <summary>
        /// Raised when the wizard stops, whether finished, cancelled or closed.
        /// </summary>
        public event EventHandler<WizardCompletedEventArgs> Completed;

        public string Name { get; set; }

        public string Description { get; set; }

        public bool IsRunning
        {
            get { return _isRunning; }
        }

        /// <summary>
        /// The page being shown, or null when the wizard is not running.
        /// </summary>
        public object CurrentPage
        {
            get { return _currentPage; }
        }

        /// <summary>
        /// The pages shown so far, the current one on top.
        /// </summary>
        protected Stack<object> Pages
        {
            get { return _pages; }
        }

        /// <summary>
        /// Ends the current page with the given result as though one of its commands had run.
        /// </summary>
        public void ForcePageTransition(string result)
        {
            if (_isRunning)
                CompletePage(_currentPage, result);
        }

        /// <summary>
        /// Asks the wizard whether it may be closed now.
        /// </summary>
        public bool CanClose()
        {
            return OnWizardCanClose();
        }

        /// <summary>
        /// Stops a running wizard as cancelled, with the result DialogCommands.Close.Name.
        /// </summary>
        public void Close()
        {
            if (_isRunning)
                EndRun(CommandNames.Close, true);
        }

        /// <summary>
        /// Starts the wizard on its first page. A running wizard is left as it is.
        /// </summary>
        protected void StartRun()
        {
            if (_isRunning)
                return;

            _isRunning = true;
            _pages.Clear();
            OnWizardStartRun();
            if (_isRunning)
                MoveTo(null, string.Empty);
        }

        /// <summary>
        /// Goes back to the first page of a running wizard, forgetting the pages shown.
        /// </summary>
        protected void Restart()
        {
            if (!_isRunning)
                return;

            _pages.Clear();
            MoveTo(null, string.Empty);
        }

        /// <summary>
        /// Called when 'page' ends with 'result'. Pages other than the current one are ignored.
        /// Cancel stops the wizard as cancelled; any other result asks GetNextPage where to go.
        /// </summary>
        internal void CompletePage(object page, string result)
        {
            if (!_isRunning || !ReferenceEquals(page, _currentPage))
                return;

            OnWizardPageCompleted(page, result);
            if (!_isRunning)
                return;

            if (result == CommandNames.Cancel)
            {
                EndRun(result, true);
                return;
            }

            MoveTo(page, result);
        }

        /// <summary>
        /// Asks whether 'command' of 'page' may run now.
        /// </summary>
        internal bool CanExecutePageCommand(object page, ICommand command, object parameter)
        {
            return OnWizardCanExecute(page, command, parameter);
        }

        private void MoveTo(object page, string result)
        {
            object next = GetNextPage(page, result);

            // GetNextPage may itself have closed the wizard.
            if (!_isRunning)
                return;

            if (next == null)
            {
                EndRun(result, false);
                return;
            }

            _pages.Push(next);
            object previous = _currentPage;
            _currentPage = next;
            OnShowPage(previous, next);
        }

        private void EndRun(string result, bool cancelled)
        {
            _isRunning = false;
            if (cancelled)
                OnWizardCancelled();
            OnWizardEndRun(cancelled);

            object last = _currentPage;
            _currentPage = null;
            _pages.Clear();
            OnShowPage(last, null);

            EventHandler<WizardCompletedEventArgs> handler = Completed;
            if (handler != null)
                handler(this, new WizardCompletedEventArgs(result, cancelled));
        }

        /// <summary>
        /// Shows 'page' in place of 'previous'; a null page clears what was shown.
        /// </summary>
        protected abstract void OnShowPage(object previous, object page);

        /// <summary>
        /// Returns the page that follows 'page' when it ended with 'result'; 'page' is null and
        /// 'result' empty for the first page. Null finishes the wizard. Back returns to the page
        /// before the current one (the first page stays); anything else finishes.
        /// </summary>
        protected virtual object GetNextPage(object page, string result)
        {
            if (result == CommandNames.Back && _pages.Count > 0)
            {
                object current = _pages.Pop();
                return _pages.Count > 0 ? _pages.Pop() : current;
            }
            return null;
        }

        protected virtual void OnWizardStartRun()
        {
        }

        /// <summary>
        /// Called once when the wizard stops, while CurrentPage still holds the last page.
        /// </summary>
        protected virtual void OnWizardEndRun(bool cancelled)
        {
        }

        /// <summary>
        /// Called before OnWizardEndRun when the wizard stops by Cancel or Close.
        /// </summary>
        protected virtual void OnWizardCancelled()
        {
        }

        protected virtual void OnWizardPageCompleted(object page, string result)
        {
        }

        protected virtual bool OnWizardCanExecute(object page, ICommand command, object parameter)
        {
            return true;
        }

        protected virtual bool OnWizardCanClose()
        {
            return true;
        }
    }
}
