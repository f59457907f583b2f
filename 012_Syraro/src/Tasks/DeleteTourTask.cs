/*
 * Task that deletes the tours selected in the CONTEXT_SECONDARY context from the LocalCache. It
 * refuses while any open TourManager output is running one of the selected tours, and otherwise
 * asks for confirmation. It then removes each tour from the cache by name and closes editors
 * showing a tour of that name. Finally it saves the cache once and invalidates the secondary
 * context manager.
 */
using System;
using System.Linq;

using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.Context;
using Integral.Common.Persistence;

namespace Syraro.Tasks
{
    class DeleteTourTask : ApplicationTaskBase
    {
        public DeleteTourTask()
        {
            Name = Properties.Resources.DeleteTour_Name;
            Category = Properties.Resources.Category_System;
            Description = Properties.Resources.DeleteTour_Description;
            Image = App.CreateImageSource("DeleteTour_Image.png");
        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            Tour[] tours = ApplicationTaskHelpers.GetSelectedItems<Tour>("CONTEXT_SECONDARY", application, specificContext).ToArray();
            IntegralApplication iapp = App.IntegralApplication;
            if ((tours != null) && (tours.Length > 0))
            {
                // Selected tours come from the passed context, while running managers are looked
                // up on the global App.IntegralApplication.
                TourManager[] managers = ApplicationTaskHelpers.GetOutputItems<TourManager>(iapp);
                foreach (TourManager tour_manager in managers)
                {
                    foreach (Tour tour in tours)
                    {
                        // Each manager's Tour is compared with every selected tour using ==. A
                        // single match disables the whole task, even when the other selected tours
                        // are idle.
                        if (tour_manager.Tour == tour)
                        {
                            //Cannot delete a Tour that currently in progress
                            return false;
                        }
                    }
                }
                return true;
            }

            return false;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            Tour[] tours = ApplicationTaskHelpers.GetSelectedItems<Tour>("CONTEXT_SECONDARY", application).ToArray();

            //Delete the selected Tour
            if (tours != null && tours.Length > 0)
            {
                // For the confirmation text, one tour named North shows North, while two or more
                // tours show the generic multiple-tours resource.
                string displayText = Properties.Resources.ConfirmDelete_MultipleTours;
                if (tours.Length == 1)
                {
                    displayText = tours[0].Name;
                }
                if (ApplicationTaskHelpers.ConfirmDelete(application, displayText) == true)
                {
                    LocalCache localCache = LocalCache.Instance;
                    if (localCache != null)
                    {
                        IOutputManager outputManager = ApplicationTaskHelpers.GetOutputManager(application);
                        // Editors are collected once before the loop, so each editor is matched
                        // against every deleted tour name.
                        EditTourOutputContent[] editors = ApplicationTaskHelpers.GetItems<EditTourOutputContent>(application);

                        foreach (Tour tour in tours)
                        {
                            // Cache entries are matched by Name, not by reference. The break
                            // removes only the first entry with that name for each deleted tour.
                            for (int i = 0; i < localCache.Tours.Count; i++)
                            {
                                if (string.Equals(tour.Name, localCache.Tours[i].Name))
                                {
                                    localCache.Tours.RemoveAt(i);
                                    break;
                                }
                            }

                            //Close all edit tour windows for this tour
                            if (outputManager != null)
                            {
                                foreach (var editor in editors)
                                {
                                    // Editors are closed by tour name, so an editor showing a
                                    // different Tour object with the same name is closed too.
                                    if (string.Equals(editor.Tour.Name, tour.Name))
                                    {
                                        outputManager.CloseOutput(editor);
                                    }
                                }
                            }
                        }

                        // The cache is saved once after all removals, so a declined confirmation
                        // or a null cache writes nothing.
                        localCache.Save();

                        IContextManager csCM = ApplicationTaskHelpers.GetContextManager("CONTEXT_SECONDARY", application);
                        if (csCM != null)
                        {
                            csCM.Invalidate();
                        }
                    }
                }
            }
        }
    }
}
