/*
 * Runs a one-page setup wizard for a data search. The first call builds the setup page, filled
 * with the search's start and end times converted from UTC into the selected display format, the
 * data channel and the current criteria. The next call reads that page back, converting times to
 * UTC and storing its equation as the criteria, and ends the sequence. Completing a page cancels
 * its field population, and the result output content gets a template from a resource dictionary
 * when the key is present.
 */
namespace Syraro
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    using ObraNia.Sources;
    using ObraNia.Sources.UI;
    using ObraNia.UI.Windows;

    using Equations;

    using Properties;

    internal class iOmniscientSearchSetupWizard : GenericDataSearchSetupWizard
    {
        public iOmniscientSearchSetupWizard(IDataChannel dataChannel)
            : base(dataChannel)
        {
            this.Name = Resources.iOmniscientSearchSetup_Name;
            this.Description = Resources.iOmniscientSearchSetup_Description;
        }

        protected override TaskDialog OnGetNextPage(object page, string result)
        {
            if (page == null)
            {
                // A null page means the wizard is starting; criteria that are not an Equation
                // reach the page as null.
                return new iOmniscientSearchSetupPage()
                {
                    Commands = { DialogCommands.Next },
                    StartDate = ApplicationTimeFormat.ConvertTime(DataChannel, Search.StartTime, ClientTimeFormat.UniversalTime, ApplicationTimeFormat.SelectedTimeFormat),
                    EndDate = ApplicationTimeFormat.ConvertTime(DataChannel, Search.EndTime, ClientTimeFormat.UniversalTime, ApplicationTimeFormat.SelectedTimeFormat),
                    DataChannel = this.DataChannel,
                    Equation = this.SearchCriteria as Equation
                };
            }
            else
            {
                if (page is iOmniscientSearchSetupPage)
                {
                    var setupPage = page as iOmniscientSearchSetupPage;
                    // The reverse of the conversion used to fill the page, so Search always holds
                    // UTC times.
                    this.Search.StartTime = ApplicationTimeFormat.ConvertTime(DataChannel, setupPage.StartDate, ApplicationTimeFormat.SelectedTimeFormat, ClientTimeFormat.UniversalTime);
                    this.Search.EndTime = ApplicationTimeFormat.ConvertTime(DataChannel, setupPage.EndDate, ApplicationTimeFormat.SelectedTimeFormat, ClientTimeFormat.UniversalTime);
                    this.SearchCriteria = setupPage.Equation;
                }
                // Returned for every non-null page, so the wizard never has more than this one
                // page.
                return null;
            }
        }

        protected override void OnWizardPageCompleted(object page, string result)
        {
            var archScanPage = page as iOmniscientSearchSetupPage;
            if (archScanPage != null)
            {
                archScanPage.CancelFieldPopulation();
            }

            base.OnWizardPageCompleted(page, result);
        }

        protected override DataSearchResultOutputContent GenerateSearchResultOutputContent()
        {
            var dataSearchResultOutputContent = base.GenerateSearchResultOutputContent();
            var resources = new ResourceDictionary();
            resources.Source = App.GenerateResourceUri("DataSearch/iOmniscient/iOmniscientResources.xaml", false);
            // The template is replaced only when the key exists; otherwise the base class's
            // template stays.
            if (resources.Contains("iOmniscientResults_ContentTemplate"))
            {
                dataSearchResultOutputContent.ContentTemplate = resources["iOmniscientResults_ContentTemplate"] as DataTemplate;
            }
            return dataSearchResultOutputContent;
        }
    }
}
