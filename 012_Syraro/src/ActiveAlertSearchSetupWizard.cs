using Equations;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using System;
using System.Linq;

namespace Syraro
{
    /// <summary>
    /// A Wizard that allows the user to search for Alerts.
    /// </summary>
    class ActiveAlertSearchSetupWizard : DataSearchSetupWizardBase
    {
        /// <summary>
        /// Initializes a new instance of the ActiveAlertSearchSetupWizard class.
        /// </summary>
        /// <param name="dataChannel">The channel upon which the application will perform the search.</param>
        public ActiveAlertSearchSetupWizard(IDataChannel dataChannel)
            : base(dataChannel)
        {
            Name = Properties.Resources.ActiveAlertSearchSetup_Name;
            Description = Properties.Resources.ActiveAlertSearchSetup_Description;
        }

        /// <summary>
        /// This is provided by derived classes; it deals with processing the next
        /// DataSearch page.
        /// </summary>
        /// <param name="page">The page that was completed.</param>
        /// <param name="result">The result returned by the page.</param>
        /// <returns>The next dialog to be displayed.</returns>
        protected override TaskDialog OnGetNextPage(object page, string result)
        {
            // A null page means the wizard is starting; the first page shows the stored UTC range
            // converted to the user's selected time format.
            if (page == null)
            {
                ActiveAlertSearchSetupPage search = new ActiveAlertSearchSetupPage()
                {
                    Commands = { DialogCommands.Next },
                    StartDate = ApplicationTimeFormat.ConvertTime(DataChannel, Search.StartTime, ClientTimeFormat.GMT, ApplicationTimeFormat.SelectedTimeFormat),
                    EndDate = ApplicationTimeFormat.ConvertTime(DataChannel, Search.EndTime, ClientTimeFormat.GMT, ApplicationTimeFormat.SelectedTimeFormat),
                    DataChannel = DataChannel,
                    Equation = SearchCriteria as Equation
                };

                return search;
            }
            else if (page is ActiveAlertSearchSetupPage)
            {
                ActiveAlertSearchSetupPage search = page as ActiveAlertSearchSetupPage;

                // Dates are converted back from the selected time format, so the search always
                // stores client-format times.
                Search.StartTime = ApplicationTimeFormat.ConvertTime(DataChannel, search.StartDate, ApplicationTimeFormat.SelectedTimeFormat, ClientTimeFormat.GMT);
                Search.EndTime = ApplicationTimeFormat.ConvertTime(DataChannel, search.EndDate, ApplicationTimeFormat.SelectedTimeFormat, ClientTimeFormat.GMT);

                SearchCriteria = search.Equation;
            }

            // Returning null after the setup page tells the base wizard to start the search.
            return null;
        }

        /// <summary>
        /// This override does not call the base method, so a completed DataSearchSearchingPage is
        /// not disposed here.
        /// </summary>
        protected override void OnWizardPageCompleted(object page, string result)
        {
            ActiveAlertSearchSetupPage searchPage = page as ActiveAlertSearchSetupPage;
            if (searchPage != null)
            {
                // Stops the page filling its fields once the user has moved on.
                searchPage.CancelFieldPopulation();
            }
        }

        protected override DataSearchResultOutputContent GenerateSearchResultOutputContent()
        {
            DataSearchResultOutputContent output = base.GenerateSearchResultOutputContent();

            System.Windows.ResourceDictionary searchResultXamlDictionary = new System.Windows.ResourceDictionary();
            // A new dictionary is loaded from the XAML resource each time an output is created.
            searchResultXamlDictionary.Source = App.GenerateResourceUri("DataSearch/ActiveAlert/ActiveAlertResources.xaml", false);

            // If the template key is missing, the output keeps its default template.
            if (searchResultXamlDictionary.Contains("ActiveAlertResultsContent_Template"))
            {
                /// Find the template for the actual function search result.
                output.ContentTemplate = searchResultXamlDictionary["ActiveAlertResultsContent_Template"] as System.Windows.DataTemplate;
            }

            return output;
        }
    }
}
