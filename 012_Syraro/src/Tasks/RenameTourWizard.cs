/*
 * Wizard that renames the tours selected in the output, or names a newly created tour.
 * RenameTourTask sets IsCreateTour before the wizard runs. OnWizardStartRun captures the selected
 * tours into _tours and stores either their shared name or the "<Values Differ>" token in _name.
 * GetNextPage first shows a RenameTourPage with a proposed name that avoids other cached tours,
 * and reads the entered name back into _name. On completion, each tour takes the new name and the
 * editor output is saved. Outside create mode, each tour's old cache entry is removed first.
 * Cancelling in create mode removes the tours from the cache and closes this wizard's output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Integral.Common.Persistence;
using ObraNia.UI.Windows;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;

namespace Syraro.Tasks
{
    class RenameTourWizard : ApplicationWizard
    {
        // Constructors
        #region Constructor(s)
        public RenameTourWizard()
        {
            this.Name = Properties.Resources.RenameTour_Name;
            this.Description = Properties.Resources.RenameTour_Description;
        }
        #endregion

        // Overrides
        #region Override(s)
        protected override object GetNextPage(object page, string result)
        {
            // A null page means the wizard is asking for its first page. This path also needs
            // OnWizardStartRun to have captured the tours.
            if ((page == null) && (_tours != null))
            {
                RenameTourPage renamePage = new RenameTourPage();
                // Names are checked in one pass in cache order, and each clash moves the name on.
                // With cached tours "Tour" and then "Tour 1", a proposed "Tour" becomes "Tour 1"
                // and then "Tour 2".
                foreach (Tour tour in LocalCache.Instance.Tours)
                {
                    if (string.Equals(tour.Name, _name))
                    {
                        // The first selected tour's own cache entry does not count as a clash.
                        if (object.ReferenceEquals(tour, _tours[0]))
                            continue;

                        _name = IncrementName(tour.Name);
                    }
                }
                renamePage.TourName = _name;
                return renamePage;
            }
            else
            {
                if (page is RenameTourPage)
                {
                    RenameTourPage renamePage = page as RenameTourPage;
                    // When leaving the rename page, the name the user entered becomes the one
                    // applied at the end.
                    _name = renamePage.TourName;
                }
                return base.GetNextPage(page, result);
            }
        }
        protected override void OnWizardStartRun(IntegralApplication application)
        {
            _tours = application.GetOutputSelectedItems<Tour>().ToArray();

            _name = null;
            foreach (Tour tour in _tours)
            {
                if (_name == null)
                {
                    _name = tour.Name;
                }
                else if (!string.Equals(_name, tour.Name))
                {
                    // Once two names differ, _name stays at the token, because later names never
                    // equal it. For example, "A", "A", "B" ends as "<Values Differ>".
                    _name = TOKEN_ValuesDiffer;
                }
            }

            base.OnWizardStartRun(application);
        }
        protected override void OnWizardEndRun(IntegralApplication application, bool cancelled)
        {
            if (cancelled == false)
            {
                bool anyUpdates = false;

                if (_tours != null)
                {
                    // If the token is left as the name, no tour is renamed and nothing is saved.
                    if (!string.Equals(_name, TOKEN_ValuesDiffer))
                    {
                        foreach (Tour tour in _tours)
                        {
                            // In rename mode, the cache entry with the tour's old name is removed
                            // before the name changes. In create mode, the cache entry is kept.
                            if (!IsCreateTour)
                                RemoveTour(tour, LocalCache.Instance);

                            tour.Name = _name;
                            anyUpdates = true;
                        }
                    }
                }

                if (anyUpdates)
                {
                    EditTourOutputContent editTourOutputContent = application.GetOutputSelectedItems<EditTourOutputContent>().FirstOrDefault();
                    if (editTourOutputContent != null)
                    {
                        // The save goes through the editor output that is selected when the wizard
                        // ends.
                        editTourOutputContent.SaveTour(true);
                    }
                }
            }

            base.OnWizardEndRun(application, cancelled);
        }

        private void RemoveTour(Tour tour, LocalCache cache)
        {
            if (cache != null)
            {
                // Only the first cache entry with an exactly matching name is removed. That entry
                // need not be the same object as the tour passed in.
                for (int i = 0; i < cache.Tours.Count; i++)
                {
                    if (string.Equals(tour.Name, cache.Tours[i].Name))
                    {
                        cache.Tours.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        protected override void OnWizardCancelled(IntegralApplication application)
        {
            if (IsCreateTour)
            {
                LocalCache localCache = LocalCache.Instance;
                if (localCache != null)
                {
                    if (_tours != null)
                    {

                        foreach (Tour tour in _tours)
                            localCache.Tours.Remove(tour);

                        localCache.Save();

                        application.ContextManagers[Integral.Common.Persistence.Constants.CONTEXT_SECONDARY].Invalidate();
                    }
                }

                IOutputManager outputManager = application.GetOutputManager();
                if (outputManager != null)
                {
                    // The output hosting this wizard loses its dashboard and is then closed.
                    IOutputContent outputContent = outputManager.GetOutput(this);
                    if (outputContent != null)
                    {
                        outputManager.RemoveDashboard(this);
                        outputManager.CloseOutput(outputContent);
                    }
                }
            }
            base.OnWizardCancelled(application);
        }
        #endregion

        // Properties
        #region Property(ies)
        public bool IsCreateTour
        {
            get { return _isCreateTour; }
            set { _isCreateTour = value; }
        }
        #endregion

        #region Private method(s)
        /// <summary>
        /// Increments a trailing number in a space-separated name, or appends 1 when there is none.
        /// "Tour 3" becomes "Tour 4", "Grand Tour" becomes "Grand Tour 1", and "7" becomes "8". The
        /// parts are rejoined with single spaces.
        /// </summary>
        private string IncrementName(string name)
        {
            int i;
            string[] spaceDelimitedValues = name.Split(' ');
            int count = spaceDelimitedValues.Length;
            if (int.TryParse(spaceDelimitedValues[spaceDelimitedValues.Length - 1], out i))
            {
                i++;
                count = spaceDelimitedValues.Length - 1;
            }
            else
                i = 1;

            StringBuilder builder = new StringBuilder();
            for (int j = 0; j < count; j++)
            {
                builder.AppendFormat("{0} ", spaceDelimitedValues[j]);
            }
            builder.Append(i);
            return builder.ToString();
        }
        #endregion

        // Members
        #region Member(s)
        private const string TOKEN_ValuesDiffer = "<Values Differ>";

        private bool _isCreateTour = false;
        /// <summary>
        /// Stays null until OnWizardStartRun runs. Both the first page and the end and cancel
        /// handlers depend on it being set.
        /// </summary>
        private Tour[] _tours = null;
        private string _name;
        #endregion

    }

}
