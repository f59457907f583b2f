/*
 * Runs a data search on a thread-pool thread and then shows the outcome on the UI thread.
 * PerformSearchAsynch queues BeginSearch, which picks a Search overload from the criteria's type.
 * It then posts EndSearch to the Dispatcher with the search, the thrown exception, or null. The
 * volatile _disposed flag is shared by both threads, so a page closed mid-search drops its result
 * instead of touching the UI. _backCanExecute makes Cancel available while the search runs and
 * Back once it has failed or found nothing.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Equations;
using ObraNia.Sources;
using ObraNia.UI.Windows;
using Syraro.Properties;

namespace Syraro
{
    /// <summary>
    /// Interaction logic for DataSearchSearchingPage.xaml
    /// </summary>
    public partial class DataSearchSearchingPage : TaskDialog, IDisposable
    {
        #region Fields (1)

        /// <summary>
        /// Starts false, so only Cancel is enabled during the search; EndSearch sets it true on any
        /// unsuccessful outcome, which also disables Cancel.
        /// </summary>
        private bool _backCanExecute = false;
        /// <summary>
        /// Volatile because Dispose writes it on the UI thread while BeginSearch reads it on a pool
        /// thread.
        /// </summary>
        private volatile bool _disposed;

        #endregion Fields

        #region Constructors (1)

        public DataSearchSearchingPage()
        {
            InitializeComponent();
            _searching.Text = Properties.Resources.ModifySearch_Searching_MainInstruction;
            this.Commands.Add(DialogCommands.Back);
            this.Commands.Add(DialogCommands.Cancel);
        }

        #endregion Constructors

        #region Methods (6)

        // Public Methods (1) 

        /// <summary>
        /// Performs the cleanup.
        /// </summary>
        public void Dispose()
        {
            // Only raises the flag; a search still running finishes, then disposes its IDataSearch
            // instead of reporting back.
            _disposed = true;
        }

        // Internal Methods (1) 

        internal void PerformSearchAsynch(IDataSearch search, object criteria)
        {
            // The search and criteria travel as a two-element object array, which BeginSearch
            // unpacks and checks.
            ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(BeginSearch), new object[] { search, criteria });
        }

        // Private Methods (4) 

        private void BeginSearch(object state)
        {
            object[] args = state as object[];

            // Each malformed-state case posts EndSearch with null, which shows the generic failure
            // text and enables Back.
            if (args == null)
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.WaitCallback(this.EndSearch), null);
                return;
            }

            if (args.Length != 2)
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.WaitCallback(this.EndSearch), null);
                return;
            }

            IDataSearch search = args[0] as IDataSearch;
            if (search == null)
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.WaitCallback(this.EndSearch), null);
                return;
            }

            object criteria = args[1];

            try
            {
                // IDataFilter is tested before Equation, so an object implementing both uses the
                // filter overload; null or any other criteria runs the unfiltered Search().
                if (criteria is IDataFilter)
                {
                    search.Search(criteria as IDataFilter);
                }
                else if (criteria is Equation)
                {
                    search.Search(criteria as Equation);
                }
                else
                {
                    search.Search();
                }

                // If disposed, ensure the IDataSearch object is also disposed
                if (_disposed)
                {
                    search.Dispose();
                    return;
                }

                // UI controls may only be touched on the Dispatcher thread, so the finished search
                // is handed over through BeginInvoke.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.WaitCallback(this.EndSearch), search);
            }
            catch (Exception e)
            {
                // If disposed, ensure the IDataSearch object is also disposed
                if (_disposed)
                {
                    search.Dispose();
                    return;
                }

                // The exception itself is passed on so EndSearch can display its Message.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.WaitCallback(this.EndSearch), e);
            }
        }

        private void EndSearch(object state)
        {
            // Guards the gap between posting and running: the page may have been disposed after
            // BeginInvoke was queued.
            if (_disposed)
            {
                return;
            }

            this._progressPanel.Visibility = System.Windows.Visibility.Collapsed;
            this._exception.Visibility = System.Windows.Visibility.Visible;

            if (state is Exception)
            {
                this._backCanExecute = true;
                this._exception.Text = (state as Exception).Message;
            }
            else if (state is IDataSearch)
            {
                IDataSearch search = state as IDataSearch;
                // Only the first result set decides success; for example Length 1 with
                // SearchResults[0].Count 0 shows the no-results message.
                if (search.SearchResults.Length > 0 && search.SearchResults[0].Count > 0)
                {
                    this.ExecuteCommand(DialogCommands.Finish);
                }
                else
                {
                    this._backCanExecute = true;
                    this._exception.Text = Properties.Resources.ModifySearch_NoResults_MainInstruction;
                }
            }
            else
            {
                this._backCanExecute = true;
                this._exception.Text = "Unable to perform search.";
            }

            // Forces WPF to re-run OnCommandCanExecute so the changed _backCanExecute updates the
            // Back and Cancel buttons.
            CommandManager.InvalidateRequerySuggested();
        }

        protected override void OnCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Command == DialogCommands.Back)
            {
                e.CanExecute = this._backCanExecute;
            }
            else if (e.Command == DialogCommands.Cancel)
            {
                e.CanExecute = !this._backCanExecute;
            }
        }

        #endregion Methods
    }
}
