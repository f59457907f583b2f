/*
 * Attaches an interactive PTZ controller to the single selected render panel item whose stream has
 * both a video overlay and a PTZ control. CanExecute offers this only while the item's Tag is
 * null. An item that already holds a controller, or the native-mode marker from
 * EnableNativeOncamGePTZTask, is therefore skipped. OnExecute picks the first such stream and
 * turns Dragonfly native PTZ off. It also stops Dragonfly and Grandeye alternate streams from
 * keeping their aspect ratio. Finally it stores either a keyboard-driven or a UI-driven controller
 * in the item's Tag.
 */
using ObraNia.Sources;

using ObraNia.Sources.UI;




namespace Syraro.Tasks

{
    public class EnablePTZTask : ApplicationTaskBase

    {

        public EnablePTZTask()

        {

            this.Name = Syraro.Properties.Resources.EnablePTZ_Name;

            this.Category = Syraro.Properties.Resources.Category_TabItem;

            this.Description = Syraro.Properties.Resources.EnablePTZ_Description;

            this.Image = App.CreateImageSource("EnablePTZ_Image.png");

        }



      

        protected override bool CanExecute(IntegralApplication application, ObraNia.Context.IContextManager specificContext)

        {

            ObraNia.Context.IContextManager contextManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);

            if (contextManager == null)

                return false;



            // Exactly one selected item is required; the first stream with an overlay and a PTZ
            // control on an untagged item makes the task available.
            ObraNia.Sources.UI.RenderPanelItem[] selectedItems = ApplicationTaskHelpers.GetSelectedRenderPanelItems(null, contextManager, true);

            if (selectedItems.Length == 1)

            {

                
                
               
                   

                    foreach (IStreamRenderInfo ri in selectedItems[0].StreamRenderInfos)
                    {
                        if (ri.VideoOverlay != null && ri.PTZControl != null && selectedItems[0].Tag == null)
                            return true;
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



            // Any non-empty selection is accepted here, but only the first item is used.
            ObraNia.Sources.UI.RenderPanelItem[] selectedItems = ApplicationTaskHelpers.GetSelectedRenderPanelItems(application, contextManager);

            // only one selected item can enter ptz control mode



            if (selectedItems.Length > 0)

            {

                IStreamRenderInfo streamInfo = null;



                // The first stream with both an overlay and a PTZ control is the one the
                // controller will drive; later qualifying streams are ignored.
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

                    PTZUIControl ptzCon = null;

                    // Both model checks use the output context manager, not the selected item.
                    bool isDragonflyStreamAlternate = Syraro.Tasks.DragonflyTaskHelper.IsDragonflyStreamAlternate(contextManager);

                    bool isGrandeyeStreamAlternate = Syraro.Tasks.GrandeyeTaskHelper.IsGrandeyeStreamAlternate(contextManager);

                    //force disable native ptz of dragonfly model.

                    if (isDragonflyStreamAlternate)

                    {

                        int streamID = 0;

                        DSGraphSupport.IIntegralDragonflySettings iDfySettings

                            = Syraro.Tasks.DragonflyTaskHelper.GetDragonflySettingsInterface(contextManager, ref streamID);

                        if (iDfySettings != null)

                        {

                            // Mode 0 is written for the stream index returned through streamID; if
                            // the settings interface is null the mode is left as it is.
                            iDfySettings.SetDragonflyNativePTZmode(streamID, 0);

                        }



                    }

                    // IgnoreAspectRatio is turned on only for Dragonfly or Grandeye alternate
                    // streams and only when it is still off; other streams keep their setting.
                    if(!streamInfo.VideoOverlay.IgnoreAspectRatio&& (isGrandeyeStreamAlternate||isDragonflyStreamAlternate))

                    {



                        streamInfo.VideoOverlay.IgnoreAspectRatio = true;

                    }



                    // Keyboard availability is read from the global App.IntegralApplication rather
                    // than from the application parameter.
                    if (App.IntegralApplication.HasKbdControl)

                        ptzCon = new ObraNia.Sources.UI.PTZKeyboardInput(App.IntegralApplication.CurrentKeyboard, streamInfo);

                    else

                        ptzCon = new PTZUIControl(streamInfo);

                    

                    // The controller in Tag makes CanExecute here and in
                    // EnableNativeOncamGePTZTask return false for this item from now on.
                    selectedItems[0].Tag = ptzCon;

                }

            }



        }

    }

}
