/*
 * Offers switching the selected Grandeye-alternate stream into its native PTZ mode, and marks the
 * render panel item so that no other PTZ task is offered for it. CanExecute checks several
 * conditions in order. Exactly one item must be selected. That item's Tag must not already be set
 * on a PTZ-capable stream. No PTZ dashboard wizard may be showing. The native mode must currently
 * read 0. OnExecute writes mode 1 through the same settings interface and stores this task in the
 * item's Tag. After that, CanExecute here and in EnablePTZTask returns false for that item.
 */
using ObraNia.Sources;

using ObraNia.Sources.UI;




namespace Syraro.Tasks

{
    public class EnableNativeOncamGePTZTask : ApplicationTaskBase

    {

        public EnableNativeOncamGePTZTask()

        {

            this.Name = Syraro.Properties.Resources.EnableNativeOncamGePTZ_Name;

            this.Category = Syraro.Properties.Resources.Category_TabItem;

            this.Description = Syraro.Properties.Resources.EnableNativeOncamGePTZ_Description;

            this.Image = App.CreateImageSource("EnableNativeOncamGePTZ_Image.png");

        }



        protected override bool CanExecute(IntegralApplication application, ObraNia.Context.IContextManager specificContext)

        {

            ObraNia.Context.IContextManager contextManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);

            if (contextManager == null)

                return false;



            // Only a single selection qualifies; zero or several selected items fall through to
            // the final return false.
            ObraNia.Sources.UI.RenderPanelItem[] selectedItems = ApplicationTaskHelpers.GetSelectedRenderPanelItems(null, contextManager, true);

            if (selectedItems.Length == 1)

            {





                // A non-null Tag on an item with a stream that has both an overlay and a PTZ
                // control means a PTZ mode is already attached, either a controller from
                // EnablePTZTask or this task itself, so the task is unavailable.
                foreach (IStreamRenderInfo ri in selectedItems[0].StreamRenderInfos)

                {

                    if (ri.VideoOverlay != null && ri.PTZControl != null && selectedItems[0].Tag != null)

                        return false;



                }

                //check like other applic。

                IOutputManager _outputMgr = null;

                // With no application passed in, the output manager is taken from the global
                // App.IntegralApplication, so the dashboard check still runs.
                if (application == null)

                {

                    IntegralApplication _app = App.IntegralApplication;

                    _outputMgr = ApplicationTaskHelpers.GetOutputManager(_app);

                }

                else

                    _outputMgr = ApplicationTaskHelpers.GetOutputManager(application);

                if (_outputMgr != null)

                {

                    if (_outputMgr.SelectedDashboard is PTZDashboardWizard)

                    {

                        return false;

                    }

                }



                // Only Grandeye-alternate streams can reach a true result; for any other stream,
                // or when the settings interface is null, the method ends in false.
                if (GrandeyeTaskHelper.IsGrandeyeStreamAlternate(contextManager))

                {

                    // check is enabled or not.

                    int streamID = 0;

                    // streamID starts at 0 and is passed by ref, so the helper can set the stream
                    // index used by the native-mode call below.
                    DSGraphSupport.IIntegralGrandeyeSettings iGgrandeyeSettings

                       = GrandeyeTaskHelper.GetGrandeyeSettingsInterface(contextManager, ref streamID);

                    if (iGgrandeyeSettings != null)

                    {

                        int enableOncamNative = 0;



                        // A read-back of 0 means native mode is off, the only case where enabling
                        // is offered; any non-zero value disables the task.
                        iGgrandeyeSettings.GetGrandeyeNativePTZmode(streamID, ref enableOncamNative);

                        if (enableOncamNative == 0)

                            return true;

                        else

                            return false;

                    }



                }

            }

            return false;

        }

        protected override void OnExecute(IntegralApplication application)

        {

            ObraNia.Context.IContextManager contextManager = null;



            if (application == null)

                return;



            if (!application.ContextManagers.TryGetValue("CONTEXT_OUTPUT", out contextManager))

                return;



            // Any non-empty selection is accepted here, but only the first item is acted on;
            // CanExecute is what limits the task to exactly one.
            ObraNia.Sources.UI.RenderPanelItem[] selectedItems = ApplicationTaskHelpers.GetSelectedRenderPanelItems(application, contextManager);

            // only one selected item can enter ptz control mode



            if (selectedItems.Length > 0)

            {

                int streamID = 0;

                DSGraphSupport.IIntegralGrandeyeSettings iGgrandeyeSettings

                    = GrandeyeTaskHelper.GetGrandeyeSettingsInterface(contextManager, ref streamID);

                if (iGgrandeyeSettings != null)

                {

                    // Mode 1 switches native PTZ on; the settings interface and stream index come
                    // from the context manager, not from the selected item.
                    iGgrandeyeSettings.SetGrandeyeNativePTZmode(streamID, 1);

                    IStreamRenderInfo streamInfo = null;

                    foreach (IStreamRenderInfo ri in selectedItems[0].StreamRenderInfos)

                    {

                        if (ri.VideoOverlay != null && ri.PTZControl != null)

                        {

                            streamInfo = ri;

                            break;



                        }

                    }

                    if (streamInfo != null)

                    {

                        // Storing the task itself, rather than a PTZ controller, in Tag keeps both
                        // this task and EnablePTZTask from being offered again for this item.
                        selectedItems[0].Tag = this;

                    }

                }

            }



        }

    }

}
