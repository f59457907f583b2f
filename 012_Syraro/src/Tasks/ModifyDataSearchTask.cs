using System.Linq;
using ObraNia.Context;
using ObraNia.Sources;
using Syraro.Properties;

namespace Syraro.Tasks
{
    /// <summary>
    /// Opens the data (transaction) search set-up. With a data search result selected, the set-up
    /// modifies that search: it opens in a tab of its own beside the result, which it replaces
    /// when the modified search finishes (a cancelled set-up puts the result back). Otherwise a
    /// new search starts on the data channel selected in the navigation tree, if any; channels
    /// can also be dragged onto the set-up.
    /// </summary>
    class ModifyDataSearchTask : ApplicationTaskBase
    {
        public ModifyDataSearchTask()
        {
            Name = Resources.ModifyDataSearch_Name;
            Category = Resources.Category_Data;
            Description = Resources.ModifyDataSearch_Description;
            Image = App.CreateImageSource("ModifySearch_Image.png");
        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            application = application ?? App.IntegralApplication;
            if (GetOutputManager(application) == null)
                return false;
            return GetResultOutput(application) != null || GetSearchableChannel(application, specificContext) != null;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            IOutputManager outputManager = GetOutputManager(application);
            if (outputManager == null)
                return;

            DataSearchSetupOutputContent setup = new DataSearchSetupOutputContent();
            setup.Type = PrimaryNavigationContextProvider.KEY_TDSearch;

            DataSearchResultOutputContent existing = GetResultOutput(application);
            if (existing != null)
            {
                // Shown first: the set-up panel hands the search to the wizard it opens on the
                // selected output.
                outputManager.SetOutput(setup, SetOutputType.After);
                setup.ExistingSearchResultOutput = existing;
                return;
            }

            outputManager.SetOutput(setup, SetOutputType.After);
            IDataChannel channel = GetSearchableChannel(application, null);
            if (channel != null)
                setup._renderPanel.RenderGroup = RenderGroupHelper.GenerateRenderGroup(new IStream[] { channel });
        }

        private static DataSearchResultOutputContent GetResultOutput(IntegralApplication application)
        {
            IOutputManager outputManager = GetOutputManager(application);
            DataSearchResultOutputContent results = outputManager != null ? outputManager.SelectedOutput as DataSearchResultOutputContent : null;
            return results != null && results.DataSearchResult != null ? results : null;
        }

        /// <summary>
        /// The first data channel selected in the navigation tree whose source can be searched.
        /// </summary>
        private static IDataChannel GetSearchableChannel(IntegralApplication application, IContextManager specificContext)
        {
            IContextManager navigation = GetContextManager(CONTEXT_SECONDARY, application, specificContext);
            if (navigation == null)
                return null;
            return GetSelectedItems<IDataChannel>(navigation).FirstOrDefault(channel => channel.Source is ISearchableDataSource);
        }
    }
}
