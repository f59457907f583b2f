/*
 * Resumes a tour that PauseTourTask stopped. The task is enabled when any selected TourManager
 * output is paused. Executing calls Start() on the first paused manager only, even when several
 * are selected.
 */
using System.Linq;
using Integral.Common.Persistence;
using ObraNia.UI.Windows;
using ObraNia.Context;
using ObraNia.Sources;

namespace Syraro.Tasks
{
    class ResumeTourTask : ApplicationTaskBase
    {
        // Constructors
        #region Constructor(s)
        public ResumeTourTask()
        {
            this.Name = Properties.Resources.ResumeTour_Name;
            this.Category = Properties.Resources.Category_TabItem;
            this.Description = Properties.Resources.ResumeTour_Description;
            this.Image = App.CreateImageSource("ResumeTour_Image.png");
        }
        #endregion

        // Overrides
        #region Override(s)
        protected override bool CanExecute(IntegralApplication application, ObraNia.Context.IContextManager specificContext)
        {
            return application.GetOutputSelectedItems<TourManager>(specificContext).Where((tour) => { return tour.IsPaused; }).Any();
        }
        protected override void OnExecute(IntegralApplication application)
        {
            // Only the first paused selected tour is started.
            TourManager tour = application.GetOutputSelectedItems<TourManager>().Where((t) => { return t.IsPaused; }).FirstOrDefault();
            if (tour != null)
            {
                if (tour.IsPaused)
                {
                    tour.Start();
                }
            }
        }
        #endregion
    }

}
