/*
 * Enables printing when any selected non-empty render panel shows a video overlay for a stream the
 * user may print, and on execute opens a PrintWizard in the output dashboard. IsPrintSupported is
 * public and static and checks the print right for a single stream.
 */
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using Syraro.Properties;
using Integral.Common.Persistence;
using ObraNia.Sources.Context;

namespace Syraro.Tasks
{
    class PrintTask : ApplicationTaskBase 
    {
        public PrintTask()
        {
            this.Name = Resources.Print_Name;
            this.Category = Resources.Category_Tab;
            this.Description = Resources.Print_Description;
            this.Image = App.CreateImageSource("Print_Image.png");
        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            // If no output context, can't execute.
            var outputMgr = ApplicationTaskHelpers.GetContextManager(Constants.CONTEXT_OUTPUT, application, specificContext);
            if (outputMgr == null)
                return false;

            var panels = ApplicationTaskHelpers.GetNonEmptySelectedRenderPanels(application, specificContext);

            foreach (IRenderPanel pan in panels)
            {
                foreach (var item in pan.Items)
                {
                    // Only items with a video overlay for their render destination are considered,
                    // and one printable stream among them is enough to enable the task.
                    if (item.StreamRenderInfos.FindVideoOverlayByRenderDestination(item.RenderDestination) != null)
                    {
                        foreach (var stream in item.Streams)
                        {
                            if ( IsPrintSupported(stream) == true)
                                return true;      
                        }
                    }
                }

            }

            return false;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            var objOutput = ApplicationTaskHelpers.GetOutputManager(application, null);
            if (objOutput != null)
            {
                var dashboard = objOutput.SelectedDashboard as PrintWizard;
                // An already open PrintWizard is left in place rather than replaced by a new one.
                if (dashboard != null)
                {
                    return;
                }
                objOutput.SetDashboard(new PrintWizard());
            }
        }

        public static bool IsPrintSupported(IStream stream)
        {
            IStream active = stream;

            // For a stream whose source is a search, the right is taken from its parent stream's
            // source.
            if (active.Source is ISearch)
            {
                active = stream.Parent;
            }

            if (active != null && active.Source is IRecorder)
            {
                var ds = (active.Source as IRecorder).DVRSystem;

                if(ds != null)
                {
                    var rights = ds.UserRights;
                    if (!rights.HasRight(ds, UserRightList.PrintUser))
                    {
                        return false;
                    }
                }
            }
           
            // Printing is refused only when a recorder's DVR system exists and its user lacks
            // PrintUser. A stream with no recorder source, a recorder with no DVR system, or a
            // search stream with no parent counts as printable.
            return true;
        }
    }
}
