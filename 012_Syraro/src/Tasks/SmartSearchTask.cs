/*
 * Offers smart search on a single selected video tile and opens the smart-search wizard for it. In
 * CanExecute, exactly one render panel item must be selected, holding either one stream or one
 * audio plus one video stream. The source of its first video stream must be seekable, not already
 * showing smart-search results, and report support for that stream. CanExecute also stores the
 * application and context manager, which OnExecute hands to the SmartSearchWizard it sets as the
 * dashboard, so CanExecute must have run first.
 */
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.UI.Windows;

namespace Syraro.Tasks
{
    class SmartSearchTask : ApplicationTaskBase
    {
        private IntegralApplication mApplication = null;
        private IContextManager mContextManager = null;

        public SmartSearchTask()
        {
            this.Name = Syraro.Properties.Resources.SmartSearch_Name;
            this.Category = Syraro.Properties.Resources.Category_TabItem;
            this.Description = Syraro.Properties.Resources.SmartSearch_Description;
            this.Image = App.CreateImageSource("SmartSearch_Image.png");

        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            IContextManager contextManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);

            if (contextManager == null)
                return false;

            mApplication = application;
            mContextManager = contextManager;

            ObraNia.Sources.UI.RenderPanelItem[] selectedRenderPanelItems = 
                ApplicationTaskHelpers.GetSelectedRenderPanelItems(
                null, contextManager, true);
            // Zero or several selected items disable the task.
            if (selectedRenderPanelItems.Length == 1)
            {
                ObraNia.Sources.StreamRenderInfoCollection streamRenderInfoCollection =
                    selectedRenderPanelItems[0].StreamRenderInfos;
                // Example: a single video stream passes, video plus audio passes through
                // ContainsAudioAndVideo, and a single audio stream passes this test but finds no
                // video below, leaving seekableSource null.
                if (streamRenderInfoCollection.Count == 1 || ContainsAudioAndVideo(streamRenderInfoCollection))
                {
                    ISeekableSource seekableSource = null;
                    ObraNia.Sources.StreamRenderInfo videoStreamRenderInfo = null;
                    // The first video stream decides; its source is the one asked about
                    // smart-search support, together with that stream.
                    foreach (ObraNia.Sources.StreamRenderInfo streamRenderInfo in streamRenderInfoCollection)
                    {
                        if (streamRenderInfo.Stream.Type == StreamType.Video)
                        {
                            seekableSource = streamRenderInfo.Source as ISeekableSource;
                            videoStreamRenderInfo = streamRenderInfo;
                            break;
                        }
                    }
                    if (seekableSource != null && seekableSource.SmartSearchResultsActive == false)
                    {
                        return seekableSource.IsSmartSearchSupported(videoStreamRenderInfo);
                    }
                }
            }
            return false;
        }

        protected static bool ContainsAudioAndVideo(ObraNia.Sources.StreamRenderInfoCollection sris)
        {
            // Only a pair can qualify: one audio and one video give true, while two video streams,
            // or any count other than two, give false.
            if (sris.Count != 2)
                return false;

            bool hasAudio = false;
            bool hasVideo = false;
            foreach (ObraNia.Sources.StreamRenderInfo sri in sris)
            {
                if (sri.Stream.Type == StreamType.Audio)
                    hasAudio = true;
                else if (sri.Stream.Type == StreamType.Video)
                    hasVideo = true;
            }
            return hasAudio && hasVideo;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            IOutputManager outputManager = ApplicationTaskHelpers.GetOutputManager(application, null);
            if(outputManager != null)
            {
                // Returns without replacing a wizard that is already on the dashboard.
                if (outputManager.SelectedDashboard is SmartSearchWizard)
                {
                    return;
                }

                SmartSearchWizard nextPage = new SmartSearchWizard();
                // Uses the fields captured by CanExecute rather than the application argument.
                nextPage.ApplicationContext = mApplication;
                nextPage.ContextManager = mContextManager;
                outputManager.SetDashboard(nextPage);
            }
        }
    }
}
