/*
 * Opens an ExportWizard on the output manager's dashboard. The command is offered when the
 * selected search in the output context can export at least one of its output streams.
 */
using System;
using System.Linq;
using System.Windows;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.Context;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using Integral.Common.Utility;
using Syraro.Properties;

namespace Syraro.Tasks
{
    class ExportTask : ApplicationTaskBase
    {
        public ExportTask()
        {
            Name = Resources.Export_Name;
            Category = Resources.Category_Tab;
            Description = Resources.Export_Description;
            Image = App.CreateImageSource("Export_Image.png");
        }

        /// <summary>
        /// Requires a selected search with at least one camera; returns true as soon as any output
        /// stream passes IsExportSupported, and false when none does.
        /// </summary>
        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            IContextManager mgr = GetContextManager(CONTEXT_OUTPUT, application, specificContext);
            if (mgr == null)
                return false;

            ISearch search = GetSelectedSearch(null, mgr);
            if (search != null)
            {
                if (search.Cameras.Count < 1)
                    return false;

                foreach (IStream stream in search.OutputStreams)
                {
                    if (search.IsExportSupported(stream))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            IOutputManager mgr = GetOutputManager(application);
            if (mgr != null)
            {
                // An ExportWizard already on the dashboard is left in place rather than replaced
                // by a new one.
                if (mgr.SelectedDashboard is ExportWizard)
                {
                    return;
                }

                mgr.SetDashboard(new ExportWizard());
            }
        }
    }
}
