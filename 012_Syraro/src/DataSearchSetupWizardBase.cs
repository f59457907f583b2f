using System;
using System.Linq;

using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;

using Equations;
using Integral.ErrorHandler;

namespace Syraro
{
    /// <summary>
    /// Encapsulates the retrieval tasks common to most DataSearch wizards.
    /// </summary>
    public abstract class DataSearchSetupWizardBase : ApplicationWizard
    {
        /// <summary>
        /// Temporary holder of the DataSearch.
        /// </summary>
        private DataSearch _search;

        /// <summary>
        /// An existing search which is to be modified and re-executed.
        /// </summary>
        private IDataSearch _modifySearch;

        /// <summary>
        /// The channel that is the source of the retrieved data.
        /// </summary>
        protected IDataChannel _dataChannel;

        /// <summary>
        /// The criteria to be used for searching.
        /// </summary>
        private object _criteria;

        /// <summary>
        /// This is provided by derived classes; it deals with processing the next
        /// DataSearch page.
        /// </summary>
        /// <param name="page">The page that was completed.</param>
        /// <param name="result">The result returned by the page.</param>
        /// <returns>The next dialog to be displayed.</returns>
        protected abstract TaskDialog OnGetNextPage(object page, string result);

        /// <summary>
        /// When set, the results output and this video output are linked to each other once the
        /// wizard finishes.
        /// </summary>
        DataResultRenderPanelOutputContent _existingAssociatedVideoOutput = null;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the DataSearchSetupWizardBase class.
        /// </summary>
        /// <param name="dataChannel">The channel to search.</param>
        public DataSearchSetupWizardBase(IDataChannel dataChannel)
        {
            if (dataChannel == null)
            {
                throw new ArgumentNullException("dataChannel");
            }
            _dataChannel = dataChannel;

            // Every wizard starts with a fresh search over the last six days; setting
            // ExistingSearch later rebuilds it.
            InitializeSearch(null);
        }

        #endregion

        #region Public Interface

        /// <summary>
        /// Gets/sets the search to be modified and reexecuted.
        /// </summary>
        public IDataSearch ExistingSearch
        {
            get { return _modifySearch; }
            // Setting this rebuilds the working search from the given one and restarts the wizard
            // if it is already running; null starts a new search.
            set { InitializeSearch(value); }
        }

        public DataResultRenderPanelOutputContent ExistingAssociatedVideoOutput
        {
            get { return _existingAssociatedVideoOutput; }
            set { _existingAssociatedVideoOutput = value; }
        }

        #endregion

        #region Protected Properties

        protected bool IsModify
        {
            get { return _modifySearch != null; }
        }

        /// <summary>
        /// The channel that is being searched.
        /// </summary>
        protected IDataChannel DataChannel
        {
            get 
            { 
                return _dataChannel; 
            }
        }

        /// <summary>
        /// The search being constructed by the user and will be executed at the end of this wizard.
        /// </summary>
        protected IDataSearch Search
        {
            get
            {
                return _search;
            }
        }

        /// <summary>
        /// Gets/sets the criteria to be used for searching.
        /// </summary>
        protected object SearchCriteria
        {
            get
            {
                return _criteria;
            }
            set
            {
                _criteria = value;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Initializes the search context.
        /// </summary>
        /// <param name="existing">An existing search to modify, or null to start a new one.</param>
        private void InitializeSearch(IDataSearch existing)
        {
            if (existing == null)
            {
                _modifySearch = null;
                _search = new DataSearch();

                // Example: an end time of 12:00 UTC on a given day gives a start time of 12:00 UTC
                // six days earlier.
                _search.EndTime = DateTime.UtcNow;
                _search.StartTime = _search.EndTime.AddDays(-6);

                _search.InputChannels.Add(_dataChannel);

                _search.PageSize = 30;

                _criteria = null;
            }
            else
            {
                _modifySearch = existing;
                // A new search is built instead of reusing the existing one; only its times and
                // page size are copied, and the channel is always the one this wizard was given.
                _search = new DataSearch();

                _search.StartTime = existing.StartTime;
                _search.EndTime = existing.EndTime;

                _search.InputChannels.Add(_dataChannel);

                _search.PageSize = existing.PageSize;

                // Criteria come only from the first result; with no results, or with criteria of
                // another type, the criteria field keeps its previous value.
                if (existing.SearchResults.Length > 0)
                {
                    IDataSearchResult result = existing.SearchResults[0];

                    if (result.SearchCriteria is IDataFilter)
                    {
                        _criteria = result.SearchCriteria;
                    }
                    else if (result.SearchCriteria is Equation)
                    {
                        Equation equation = result.SearchCriteria as Equation;
                        _criteria = equation;
                    }
                }
            }

            if (IsRunning)
            {
                /// Reset the wizard back to its first page.
                Restart();
            }
        }


        #endregion

        #region ApplicationWizard
        /// <summary>
        /// Gets the next page in the wizard.
        /// </summary>
        /// <param name="page">The page that was completed.</param>
        /// <param name="result">The result returned by the page.</param>
        /// <returns>The next dialog to be displayed.</returns>
        protected override object GetNextPage(object page, string result)
        {
            if (page is DataSearchSearchingPage)
            {
                /// This scenario might happen when the wizard first begins (during the initial searching process).
                if (result == DialogCommands.Back.Name)
                {
                    /// Remove the current page from the stack of pages to return to.
                    Pages.Pop();

                    /// Check if we will have any more pages to display after the search completes.
                    if(Pages.Count > 0)
                    {
                        /// Display the last page that was performed.
                        return Pages.Pop();
                    }

                    (page as IDisposable).Dispose();
                }
            }
            else
            {
                TaskDialog next = OnGetNextPage(page, result);
                if (next != null)
                {
                    if (IsModify)
                    {
                        // When modifying an existing search, every setup page offers Cancel, added
                        // only once even if the page is reused.
                        if (!next.Commands.Contains(DialogCommands.Cancel))
                        {
                            next.Commands.Add(DialogCommands.Cancel);
                        }
                    }
                }
                else if (next == null)
                {
                    /// We have reached the end of the setup process, wrap up and do the actual search.
                    DataSearchSearchingPage searchingPage = new DataSearchSearchingPage();
                    searchingPage.PerformSearchAsynch(Search, SearchCriteria);
                    next = searchingPage;
                }

                return next;
            }

            return null;
        }

        /// <summary>
        /// This is called when the wizard completes a page.
        /// </summary>
        /// <param name="page">The page that completed.</param>
        /// <param name="result">The result returned by the page.</param>
        protected override void OnWizardPageCompleted(object page, string result)
        {
            if (page is DataSearchSearchingPage)
            {
                (page as IDisposable).Dispose();
            }
        }

        protected virtual DataSearchResultOutputContent GenerateSearchResultOutputContent()
        {
            return new DataSearchResultOutputContent();
        }

        /// <summary>
        /// This is called when the wizard has ended.
        /// </summary>
        /// <param name="application">The application.</param>
        /// <param name="cancelled">Used to determine if the wizard ended because it was cancelled (by returning DialogCommands.Cancel)</param>
        protected override void OnWizardEndRun(IntegralApplication application, bool cancelled)
        {
            if (!cancelled)
            {
                /// Create the output that displays the results of the search.
                DataSearchResultOutputContent output = GenerateSearchResultOutputContent();

                if (output != null)
                {
                    if (_existingAssociatedVideoOutput != null)
                    {
                        output.AssociatedRenderPanelOutput = _existingAssociatedVideoOutput;
                        _existingAssociatedVideoOutput.AssociatedDataSearchOutput = output;
                    }

                    IDataSearch search = Search;
                    // Output is shown only when the search produced at least one result, and only
                    // the first result is displayed.
                    if (search != null && search.SearchResults.Length > 0)
                    {
                        output.DataSearchResult = search.SearchResults[0];
                        application.OutputManager.SetOutput(output, SetOutputType.Replace);
                    }
                }
            }
            else
            {
                // Only a cancelled run disposes the search; on completion its results stay
                // referenced by the output.
                if (_search != null)
                {
                    _search.Dispose();
                }
            }

            /// Free up our key resources.
            _existingAssociatedVideoOutput = null;
            _criteria = null;
            // The channel is cleared as well, so the wizard cannot be run again after it ends.
            _dataChannel = null;
            _modifySearch = null;
            _search = null;
        }
        #endregion
    }
}
