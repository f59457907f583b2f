using System;
using System.Linq;
using ObraNia.Context;
using ObraNia.Sources;
using Syraro.Properties;

namespace Syraro.Tasks
{
    /// <summary>
    /// Plays the recorded video around the data transaction selected in a data search result. The
    /// result's linked video tab is reused; the first time, a video tab is opened and linked to the
    /// result both ways.
    /// </summary>
    class ViewAssociatedVideoTask : ApplicationTaskBase
    {
        public ViewAssociatedVideoTask()
        {
            Name = Resources.ViewAssociatedVideo_Name;
            Category = Resources.Category_Data;
            Description = Resources.ViewAssociatedVideo_Description;
            Image = App.CreateImageSource("ViewAssociatedVideo_Image.png");
        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            // A null application is replaced by the running one before GetOutputManager and the
            // selection lookup use it.
            application = application ?? App.IntegralApplication;
            IOutputManager outputManager = GetOutputManager(application);
            // Only offered while the selected tab is a data search result.
            if (outputManager == null || !(outputManager.SelectedOutput is DataSearchResultOutputContent))
                return false;
            DataTransaction transaction = application.GetOutputSelectedItems<DataTransaction>(specificContext).FirstOrDefault();
            // A transaction with no streams has no video to play.
            return transaction != null && transaction.Streams.Count > 0;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            IOutputManager outputManager = GetOutputManager(application);
            DataSearchResultOutputContent results = outputManager != null ? outputManager.SelectedOutput as DataSearchResultOutputContent : null;
            // Only the first selected transaction is played.
            DataTransaction transaction = application.GetOutputSelectedItems<DataTransaction>().FirstOrDefault();
            if (results == null || results.DataSearchResult == null || transaction == null)
                return;

            DataResultRenderPanelOutputContent video = results.AssociatedRenderPanelOutput;
            if (video == null)
            {
                // Linked before it is shown: a video tab shown with no result turns into a plain
                // playback tab.
                video = new DataResultRenderPanelOutputContent();
                video.Text = Resources.OutputTabTitle_Search;
                video.AssociatedDataSearchOutput = results;
                results.AssociatedRenderPanelOutput = video;
                outputManager.SetOutput(video, SetOutputType.After);
            }
            else
            {
                // The linked tab is brought forward instead of opening a second one.
                outputManager.SelectOutput(video);
            }

            IDataSearchResult result = results.DataSearchResult;
            video.SetSelectedTransaction(result.PageNumber, result.PageSize, transaction);
        }
    }

    /// <summary>
    /// Steps the linked video tab of a data search to the transaction before or after the one it
    /// plays, across result pages.
    /// </summary>
    abstract class DataSearchAssociatedVideoStepTaskBase : ApplicationTaskBase
    {
        /// <summary>
        /// -1 steps to the previous transaction and +1 to the next one.
        /// </summary>
        private readonly int _step;

        protected DataSearchAssociatedVideoStepTaskBase(int step, string name, string description, string image)
        {
            _step = step;
            Name = name;
            Category = Resources.Category_Data;
            Description = description;
            Image = App.CreateImageSource(image);
        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            DataResultRenderPanelOutputContent video = GetVideo(application ?? App.IntegralApplication, specificContext);
            // GetVideo returns null unless the link and its result are both set, so neither of
            // these reads is null here.
            return video != null && HasStep(video.AssociatedDataSearchOutput.DataSearchResult, video.SelectedTransaction);
        }

        protected override void OnExecute(IntegralApplication application)
        {
            DataResultRenderPanelOutputContent video = GetVideo(application, null);
            if (video == null)
                return;
            IDataSearchResult result = video.AssociatedDataSearchOutput.DataSearchResult;
            if (!HasStep(result, video.SelectedTransaction))
                return;

            // HasStep has already found the transaction on the page, so IndexOf is at least 0. On
            // a page of 10 entries, step +1 from index 9 gives 10, which loads the next page at
            // index 0. Step -1 from index 0 gives -1, which loads the previous page at index
            // Length - 1.
            int index = Array.IndexOf(result.Results, video.SelectedTransaction) + _step;
            if (index < 0 || index >= result.Results.Length)
            {
                // The transaction is on the page before or after: its last or first entry.
                if (_step < 0)
                    result.Previous();
                else
                    result.Next();
                // Results is read after the page moved, so Length is that of the new page.
                index = _step < 0 ? result.Results.Length - 1 : 0;
            }
            // An empty new page leaves index at -1 or 0 against Length 0, and then nothing is
            // selected.
            if (index >= 0 && index < result.Results.Length)
                video.SetSelectedTransaction(result.PageNumber, result.PageSize, result.Results[index]);
        }

        /// <summary>
        /// Whether a transaction follows (or comes before) the given one on its page or the next
        /// (previous) page.
        /// </summary>
        private bool HasStep(IDataSearchResult result, DataTransaction current)
        {
            // No step without a result, a current transaction or a loaded page.
            if (result == null || current == null || result.Results == null)
                return false;
            int index = Array.IndexOf(result.Results, current);
            // A transaction no longer on the shown page gives no step.
            if (index < 0)
                return false;
            int next = index + _step;
            if (next >= 0 && next < result.Results.Length)
                return true;
            // Crossing a page follows the same rule as the page tasks: there must be a page that
            // way.
            return _step < 0 ? result.PageNumber > 0 : result.PageNumber < result.PageCount - 1;
        }

        private static DataResultRenderPanelOutputContent GetVideo(IntegralApplication application, IContextManager specificContext)
        {
            IOutputManager outputManager = GetOutputManager(application, specificContext);
            // Only a selected video tab that is linked to a search holding a result qualifies.
            DataResultRenderPanelOutputContent video = outputManager != null ? outputManager.SelectedOutput as DataResultRenderPanelOutputContent : null;
            if (video == null || video.AssociatedDataSearchOutput == null || video.AssociatedDataSearchOutput.DataSearchResult == null)
                return null;
            return video;
        }
    }

    class DataSearchAssociatedVideoPreviousResultTask : DataSearchAssociatedVideoStepTaskBase
    {
        public DataSearchAssociatedVideoPreviousResultTask()
            : base(-1, Resources.DataResultAssociatedVideoPrevious_Name, Resources.DataResultAssociatedVideoPrevious_Description, "DataResultAssociatedVideoPrevious_Image.png")
        {
        }
    }

    class DataSearchAssociatedVideoNextResultTask : DataSearchAssociatedVideoStepTaskBase
    {
        public DataSearchAssociatedVideoNextResultTask()
            : base(1, Resources.DataResultAssociatedVideoNext_Name, Resources.DataResultAssociatedVideoNext_Description, "DataResultAssociatedVideoNext_Image.png")
        {
        }
    }
}
