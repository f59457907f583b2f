using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using Syraro.Properties;

namespace Syraro.Tasks
{
    /// <summary>
    /// Goes to live mode: the selected live tab, else the first live tab, else a new one. What is
    /// selected in the navigation tree (a group, a system, a recorder, cameras) then replaces what
    /// that tab shows; with nothing selected the tab keeps its view.
    /// </summary>
    class ViewLiveTask : ApplicationTaskBase
    {
        public ViewLiveTask()
        {
            Name = Resources.ViewLive_Name;
            Category = Resources.Category_Video;
            Description = Resources.ViewLive_Description;
            Image = App.CreateImageSource("ModeLive_Image.png");
        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            if (application == null)
                application = App.IntegralApplication;
            if (GetOutputManager(application) == null)
                return false;

            IContextManager navigation = GetContextManager(CONTEXT_SECONDARY, application, specificContext);
            if (navigation == null || navigation.SelectedItems.Count == 0)
                return specificContext == null;

            return GenerateLiveGroup(navigation.SelectedItems[0].ContextObject) != null;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            IOutputManager outputManager = GetOutputManager(application);
            if (outputManager == null)
                return;

            RenderPanelOutputContent live = outputManager.SelectedOutput as RenderPanelOutputContent;
            if (live == null || live.Type != PrimaryNavigationContextProvider.KEY_Live)
            {
                live = null;
                if (outputManager.SelectOutput(PrimaryNavigationContextProvider.KEY_Live))
                    live = outputManager.SelectedOutput as RenderPanelOutputContent;
            }
            if (live == null)
            {
                live = new RenderPanelOutputContent();
                live.Text = Resources.OutputTabTitle_Live;
                live.Type = PrimaryNavigationContextProvider.KEY_Live;
                outputManager.SetOutput(live);
            }

            IContextManager navigation = GetContextManager(CONTEXT_SECONDARY, application);
            if (navigation != null && navigation.SelectedItems.Count > 0)
            {
                RenderGroup group = GenerateLiveGroup(navigation.SelectedItems[0].ContextObject);
                if (group != null)
                    live.RenderGroup = group;
            }
        }

        /// <summary>
        /// The live group for a navigation object; null for anything that shows no video (a tour,
        /// an analog output, a disconnected system, an empty group).
        /// </summary>
        private static RenderGroup GenerateLiveGroup(object contextObject)
        {
            RenderGroup group = RenderGroupHelper.GenerateRenderGroup(contextObject);
            if (group == null || group.Items.Count == 0)
                return null;
            // A saved group may hold recorded streams; the live view shows their live cameras.
            return group.IsSeekable ? RenderGroupHelper.GenerateLiveRenderGroup(group) : group;
        }
    }
}
