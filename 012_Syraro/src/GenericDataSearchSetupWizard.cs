/*
 * Runs a one-page search setup wizard for a data channel, converting the search's time range
 * between GMT and the user's chosen time format in both directions. The first OnGetNextPage call
 * (null page) builds a GenericDataSearchSetupPage and fills it with the converted dates, a
 * time-format label, the channel and the current search equation. The next call reads the page
 * back, converting its dates back to GMT into Search and storing its equation as SearchCriteria,
 * then returns null to finish. While the wizard runs it listens to the application's time-format
 * change event, so the page's label follows the selected format; OnWizardEndRun removes that
 * listener.
 */
using System;
using System.Windows;
using Equations;
using ObraNia.Sources;
using ObraNia.Sources.UI;

namespace Syraro
{
    /// <summary>
    /// Defines a generic data channel search setup wizard.
    /// </summary>
    class GenericDataSearchSetupWizard : DataSearchSetupWizardBase
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericDataSearchSetupWizard"/> class.
        /// </summary>
        public GenericDataSearchSetupWizard(IDataChannel dataChannel)
            : base(dataChannel)
        {
            // Name and Description come from localized resources; the base class is handed the
            // channel before they are set.
            Name = Properties.Resources.GenericDataSearchSetup_Name;
            Description = Properties.Resources.GenericDataSearchSetup_Description;
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Defines wizard page navigation behavior and flow.
        /// </summary>
        /// <param name="page">The current page.</param>
        /// <param name="result">The result.</param>
        /// <returns></returns>
        protected override ObraNia.UI.Windows.TaskDialog OnGetNextPage(object page, string result)
        {
            // With no channel there is nothing to search, so no page is shown at all.
            if (DataChannel == null)
                return null;

            ObraNia.UI.Windows.TaskDialog dialog;

            // Display the SourceObject setup page.
            if (page == null)
            {
                GenericDataSearchSetupPage sourceObjectPage = new GenericDataSearchSetupPage();
                sourceObjectPage.Commands.Add(ObraNia.UI.Windows.DialogCommands.Next);

                // The format is read once so that both dates are converted into the same format.
                ClientTimeFormat selectedTimeFormat = ApplicationTimeFormat.SelectedTimeFormat;
                // Search times are held in GMT and shown in the user's format; the reverse
                // conversion happens when the page is read back.
                sourceObjectPage.StartDate = ApplicationTimeFormat.ConvertTime(DataChannel, Search.StartTime, ClientTimeFormat.GMT, selectedTimeFormat);
                sourceObjectPage.EndDate = ApplicationTimeFormat.ConvertTime(DataChannel, Search.EndTime, ClientTimeFormat.GMT, selectedTimeFormat);

                // Called directly with the page as sender because CurrentPage is not this page
                // yet; the handler falls back to the sender in that case.
                TimeFormatChanged(sourceObjectPage, EventArgs.Empty);

                sourceObjectPage.DataChannel = DataChannel;

                // An existing SearchCriteria is kept; an empty equation from the channel type is
                // created only when there is none.
                if (SearchCriteria == null)
                {
                    SearchCriteria = DataChannel.ChannelType.CreateEmptyEquation();
                }

                // The "as" cast hands the page null when SearchCriteria is some other equation
                // type.
                sourceObjectPage.Equation = SearchCriteria as Equation;

                dialog = sourceObjectPage;
            }
            // Done
            else
            {
                // Any other page type leaves Search and SearchCriteria unchanged, but the wizard
                // still ends below.
                if (page is GenericDataSearchSetupPage)
                {
                    GenericDataSearchSetupPage sourceObjectPage = page as GenericDataSearchSetupPage;

                    // The inverse of the conversion made when the page was built, so the dates
                    // return to GMT before they are stored.
                    Search.StartTime =  ApplicationTimeFormat.ConvertTime(DataChannel, sourceObjectPage.StartDate, ApplicationTimeFormat.SelectedTimeFormat, ClientTimeFormat.GMT);
                    Search.EndTime = ApplicationTimeFormat.ConvertTime(DataChannel, sourceObjectPage.EndDate, ApplicationTimeFormat.SelectedTimeFormat, ClientTimeFormat.GMT);

                    SearchCriteria = sourceObjectPage.Equation;
                }

                // Returning null tells the base wizard that there is no further page.
                dialog = null;
            }

            return dialog;
        }

        /// <summary>
        /// Called when the wizard starts running.
        /// </summary>
        /// <param name="application">The Integral application instance.</param>
        protected override void OnWizardStartRun(IntegralApplication application)
        {
            base.OnWizardStartRun(application);
            // Subscribed only for the length of a run, so format changes made while the wizard is
            // closed do not reach a stale page.
            ApplicationTimeFormat.SelectedTimeFormatChanged += new EventHandler(TimeFormatChanged);
        }

        /// <summary>
        /// Called when the wizard finishes running.
        /// </summary>
        /// <param name="application">The Integral application instance.</param>
        /// <param name="cancelled">if set to <c>true</c> [cancelled].</param>
        protected override void OnWizardEndRun(IntegralApplication application, bool cancelled)
        {
            base.OnWizardEndRun(application, cancelled);
            // A new delegate for the same instance and method compares equal, so this removes the
            // handler that OnWizardStartRun added.
            ApplicationTimeFormat.SelectedTimeFormatChanged -= new EventHandler(TimeFormatChanged);
        }

        #endregion

        /// <summary>
        /// Handles the time format changed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void TimeFormatChanged(object sender, EventArgs e)
        {
            // The page currently on screen takes priority; the sender is used only when the page
            // was passed in before it was displayed.
            GenericDataSearchSetupPage page = CurrentPage as GenericDataSearchSetupPage;

            if (page == null)
                page = sender as GenericDataSearchSetupPage;

            if (page != null)
            {
                // A format without a case here leaves the label as it was.
                switch (ApplicationTimeFormat.SelectedTimeFormat)
                {
                    case ClientTimeFormat.Local:
                        page.TimeFormat = Properties.Resources.SearchCriteria_TimeFormat_LocalTime;
                        break;

                    case ClientTimeFormat.GMT:
                        page.TimeFormat = Properties.Resources.SearchCriteria_TimeFormat_GMT;
                        break;

                    case ClientTimeFormat.ServerTime:
                        page.TimeFormat = Properties.Resources.SearchCriteria_TimeFormat_ServerTime;

                        ITransactionalDataSource source = null;
                        if (DataChannel != null)
                        {
                            source = DataChannel.Source as ITransactionalDataSource;
                        }

                        if (source != null)
                        {
                            // The bias is taken for the current UTC instant, so it reflects any
                            // daylight saving now in force; for example, a five-hour negative bias
                            // gives a label ending in "[name (-05:00:00) ]".
                            TimeSpan host = source.GetHostBiasForTime(DateTime.UtcNow);
                            page.TimeFormat += " [" + source.Name + " (" + host.ToString() + ") ]";
                        }
                        break;
                }
            }
        }
    }
}
