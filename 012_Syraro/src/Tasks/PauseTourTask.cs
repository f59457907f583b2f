/*
 * Pauses a tour being played by a TourManager output. The task is enabled when any selected
 * TourManager is not paused. Executing calls Stop() on the first such manager only, even when
 * several are selected. ResumeTourTask undoes this by calling Start() on a paused one.
 */
using System.Linq;
using Integral.Common.Persistence;
using ObraNia.UI.Windows;
using ObraNia.Context;
using ObraNia.Sources;

namespace Syraro.Tasks
{
    class PauseTourTask : ApplicationTaskBase
    {
        // Constructors
        #region Constructor(s)
        public PauseTourTask()
        {
            this.Name = Properties.Resources.PauseTour_Name;
            this.Category = Properties.Resources.Category_TabItem;
            this.Description = Properties.Resources.PauseTour_Description;
            this.Image = App.CreateImageSource("PauseTour_Image.png");
        }
        #endregion

        // Overrides
        #region Override(s)
        protected override bool CanExecute(IntegralApplication application, ObraNia.Context.IContextManager specificContext)
        {
            return application.GetOutputSelectedItems<TourManager>(specificContext).Where((tour) => { return (tour.IsPaused == false); }).Any();
        }
        protected override void OnExecute(IntegralApplication application)
        {
            // Only the first running selected tour is stopped.
            TourManager tour = application.GetOutputSelectedItems<TourManager>().Where((t) => { return (t.IsPaused == false); }).FirstOrDefault();
            if (tour != null)
            {
                if (!tour.IsPaused)
                {
                    tour.Stop();
                }
            }
        }
        #endregion
    }

}
