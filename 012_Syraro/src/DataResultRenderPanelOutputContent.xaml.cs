/*
 * A render panel tab that plays the audio and video around a transaction picked in a linked data
 * search result list. SetSelectedTransaction works out whether the page, the page size or the item
 * position changed; if so, RunNewAudioVideoSearch disposes the previous search and starts an
 * asynchronous one. Search_Completed then either shows the empty no-results group or builds and
 * plays the result group. This tab and its DataSearchResultOutputContent hold links to each other,
 * and each clears the other's link on dispose. Once visible with no linked result list, the tab
 * swaps itself for a plain search playback tab.
 */
namespace Syraro
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.ComponentModel;

    using ObraNia.Sources;
    using ObraNia.Sources.UI;
    using Syraro.Properties;

    public partial class DataResultRenderPanelOutputContent : RenderPanelOutputContent, IDisposable
    {
        private IntegralApplication _app;
        /// <summary>
        /// Position of the selected transaction within the current page of results; -1 means none,
        /// so the next found selection always differs from it.
        /// </summary>
        private int _itemIndexOnThisPage = -1;
        private DataSearchResultOutputContent _associatedDataSearchOutput;
        private DataTransaction _selectedTransaction;
        /// <summary>
        /// Page number and size compared against on each selection; both are reset to -1 whenever a
        /// different result list is linked.
        /// </summary>
        private int _lastItemPage = -1;
        private int _lastItemPageSize = -1;
        /// <summary>
        /// Render group with one empty item, shown when a search finds no output streams; the
        /// constructor registers a no-results extension bound to this same group.
        /// </summary>
        private RenderGroup _emptyRenderGroup;
        /// <summary>
        /// The most recently started search; Search_Completed compares against it so that a
        /// superseded search's results are not shown.
        /// </summary>
        private ISearch _currentSearch;

        public DataResultRenderPanelOutputContent()
        {
            InitializeComponent();
            _app = App.IntegralApplication;
            _emptyRenderGroup = new RenderGroup(LayoutFormat._1x1);
            _emptyRenderGroup.Items.Add(new KeyValuePair<int, RenderGroupItem>(0, new RenderGroupItem(new StreamCollection(), null)));
            (RenderPanel as RenderPanel).RegisterRenderExtension(new SearchNoResultsRenderExtension(_emptyRenderGroup, false));
            Type = PrimaryNavigationContextProvider.KEY_Search;
        }

        public DataSearchResultOutputContent AssociatedDataSearchOutput
        {
            get { return _associatedDataSearchOutput; }
            set
            {
                // Linking a different result list resets the index and page trackers, so the next
                // selection is not mistaken for the current one.
                if (_associatedDataSearchOutput != value)
                {
                    _itemIndexOnThisPage = -1;
                    _lastItemPage = -1;
                    _lastItemPageSize = -1;
                }
                _associatedDataSearchOutput = value;
                // Losing the link while shown turns this tab into a regular playback tab right
                // away; while hidden, UpdateVisibility does it on becoming visible.
                if (IsVisible && _associatedDataSearchOutput == null)
                    ConvertToRegularRenderPanelOutputContent();
            }
        }

        public DataTransaction SelectedTransaction { get { return _selectedTransaction; } }

        /// <summary>
        /// Needs a linked result list. Writes the requested page number and size back into the
        /// result when they differ, then finds the transaction among the current results with ==.
        /// </summary>
        public void SetSelectedTransaction(int PageNumber, int PageSize, DataTransaction transaction)
        {
            bool ShouldRunSearch = false;
            if (_associatedDataSearchOutput.DataSearchResult.PageNumber != PageNumber || _associatedDataSearchOutput.DataSearchResult.PageSize != PageSize)
            {
                ShouldRunSearch = true;
                _associatedDataSearchOutput.DataSearchResult.PageNumber = PageNumber;
                _associatedDataSearchOutput.DataSearchResult.PageSize = PageSize;
            }

            if (PageNumber != _lastItemPage || PageSize != _lastItemPageSize)
            {
                ShouldRunSearch = true;
            }

            // If nothing matches, index ends equal to the number of results, and the earlier
            // selection stays in _selectedTransaction.
            int index = 0;
            foreach (DataTransaction dt in _associatedDataSearchOutput.DataSearchResult.Results)
            {
                if (transaction == dt)
                {
                    _selectedTransaction = dt;
                    break;
                }
                index++;
            }

            if (_itemIndexOnThisPage != index)
                ShouldRunSearch = true;

            _itemIndexOnThisPage = index;

            // A search starts only when something changed and a transaction is selected.
            if (ShouldRunSearch && _selectedTransaction != null)
            {
                bool showData = false;
                if (_selectedTransaction != null)
                {
                    if (_selectedTransaction.Channel != null)
                    {
                        // Only transactions on a channel whose type is named "TDDemoRegister" ask
                        // for data to be shown with the audio/video results.
                        if (_selectedTransaction.Channel.ChannelType.Name == "TDDemoRegister")
                        {
                            showData = true;
                        }
                    }
                }
                RunNewAudioVideoSearch(_selectedTransaction, showData);
            }
        }

        private void RunNewAudioVideoSearch(DataTransaction transaction, bool ShowDataWithSearchResult)
        {
            //Get rid of the old search
            RenderGroup rg = RenderGroup;
            // Clearing RenderGroup detaches the old group from the panel before its seekable
            // search is disposed.
            RenderGroup = null;

            ISearch search = rg.GetSeekableSource() as ISearch;
            if (search != null)
            {
                search.Dispose();
                search = null;
            }

            search = transaction.ToSearch(ShowDataWithSearchResult);
            _currentSearch = search;
            // Widens the window to 5 seconds before and 10 seconds after the transaction, so
            // 12:00:00 to 12:00:03 becomes 11:59:55 to 12:00:13.
            search.TimeStart = search.TimeStart.Subtract(new TimeSpan(0, 0, 5));
            search.TimeEnd = search.TimeEnd.Add(new TimeSpan(0, 0, 10));
            if (search != null)
            {
                OnStatus(new StatusEventArgs("Searching...", 0));
                // Handlers are attached before PerformSearchAsync, so no progress or completion
                // report is missed.
                search.SearchProgressChanged += Search_Progress;
                search.SearchCompleted += Search_Completed;
                search.PerformSearchAsync();
            }
        }

        private void Search_Progress(object sender, ProgressChangedEventArgs e)
        {
            OnStatus(new StatusEventArgs("Searching...", e.ProgressPercentage));

        }

        private void Search_Completed(object sender, EventArgs e)
        {
            OnStatusComplete(EventArgs.Empty);

            ISearch search = sender as ISearch;
            if (search != null)
            {
                // Handlers come off first, so this search never reports into the tab again,
                // whichever branch follows.
                search.SearchProgressChanged -= Search_Progress;
                search.SearchCompleted -= Search_Completed;

                if (search != _currentSearch)
                {
                    // A newer search has replaced this one; nothing will hold it.
                    search.Dispose();
                }
                else if (search.OutputStreams.Count == 0)
                {
                    // The empty group is drawn by the no-results extension registered in the
                    // constructor, and the search that produced nothing is disposed.
                    RenderGroup = _emptyRenderGroup;
                    search.Dispose();
                }
                else
                {
                    // A non-empty result gets a group built from its input streams, wrapped into a
                    // search result group, and playback starts at once.
                    RenderGroup inputStreamRenderGroup = RenderGroupHelper.GenerateRenderGroup(search.InputStreams);
                    RenderGroup = RenderGroupHelper.GenerateSearchResultRenderGroup(search, inputStreamRenderGroup);
                    search.Transport.Play();
                }
            }
        }

        protected override void UpdateVisibility(bool isVisible)
        {
            if (isVisible && _associatedDataSearchOutput == null)
                ConvertToRegularRenderPanelOutputContent();

            base.UpdateVisibility(isVisible);
        }

        private void ConvertToRegularRenderPanelOutputContent()
        {
            //Get rid of the old search
            RenderGroup rg = RenderGroup;
            RenderGroup = null;

            // The current group moves to a new basic playback panel and to content titled as a
            // search tab, which the output manager receives together with this instance.
            RenderPanel rp = RenderPanelHelper.GenerateBasicSearchPlaybackRenderPanel(rg);
            RenderPanelOutputContent content = new RenderPanelOutputContent(rp);
            content.RenderGroup = rg;
            content.Text = Syraro.Properties.Resources.OutputTabTitle_Search;
            IOutputManager om = _app.GetOutputManager();
            om.SetOutput(content, this);
        }

        public override void Dispose()
        {
            // Clears the back link, so the result list no longer points at this disposed tab.
            if (_associatedDataSearchOutput != null)
                _associatedDataSearchOutput.AssociatedRenderPanelOutput = null;
            base.Dispose();
        }

    }
}
