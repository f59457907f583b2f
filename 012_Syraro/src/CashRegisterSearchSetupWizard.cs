using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using Equations;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using Syraro.Properties;

namespace Syraro
{
    class CashRegisterSearchSetupWizard : DataSearchSetupWizardBase
    {
        #region Constructors (1)

        public CashRegisterSearchSetupWizard(IDataChannel dataChannel)
            : base(dataChannel)
        {
            this.Name = Properties.Resources.CashRegisterSearchSetup_Name;
            this.Description = Properties.Resources.CashRegisterSearchSetup_Description;
        }

        #endregion Constructors

        #region Methods (3)

        // Protected Methods (3) 

        /// <summary>
        /// Called when the next search setup page is requested.
        /// </summary>
        /// <param name="page">The previous search setup page.</param>
        /// <param name="result">The result from the previous search setup page.</param>
        /// <returns>
        /// The next search setup page.
        /// </returns>
        protected override TaskDialog OnGetNextPage(object page, string result)
        {
            // A null page means the wizard is starting. The search times are stored in UTC and
            // converted to the user's selected time format for display.
            if (page == null)
            {
                return new CashRegisterSearchSetupPage()
                {
                    Commands = { DialogCommands.Next },
                    StartDate = ApplicationTimeFormat.ConvertTime(this.DataChannel, this.Search.StartTime, ClientTimeFormat.UTC, ApplicationTimeFormat.SelectedTimeFormat),
                    EndDate = ApplicationTimeFormat.ConvertTime(this.DataChannel, this.Search.EndTime, ClientTimeFormat.UTC, ApplicationTimeFormat.SelectedTimeFormat),
                    DataChannel = this.DataChannel,
                    Equation = this.SearchCriteria as Equation,
                };
            }
            else
            {
                if (page is CashRegisterSearchSetupPage)
                {
                    CashRegisterSearchSetupPage start = page as CashRegisterSearchSetupPage;
                    // The entered times are converted back to UTC before being stored on the
                    // search, the reverse of the conversion used when the page was built.
                    this.Search.StartTime = ApplicationTimeFormat.ConvertTime(this.DataChannel, start.StartDate, ApplicationTimeFormat.SelectedTimeFormat, ClientTimeFormat.UTC);
                    this.Search.EndTime = ApplicationTimeFormat.ConvertTime(this.DataChannel, start.EndDate, ApplicationTimeFormat.SelectedTimeFormat, ClientTimeFormat.UTC);
                    this.SearchCriteria = start.Equation;
                }

                // Returning null after the setup page means there is no further setup page.
                return null;
            }
        }

        protected override void OnWizardPageCompleted(object page, string result)
        {
            // Field population is cancelled once the page is left, so it does not keep running for
            // a page that is no longer shown.
            CashRegisterSearchSetupPage casterPage = page as CashRegisterSearchSetupPage;
            if (casterPage != null)
            {
                casterPage.CancelFieldPopulation();
            }
        }

        /// <summary>
        /// Generates the data search result output content.
        /// </summary>
        /// <returns>
        /// The content to display as results of the data search.
        /// </returns>
        protected override DataSearchResultOutputContent GenerateSearchResultOutputContent()
        {
            DataSearchResultOutputContent output = base.GenerateSearchResultOutputContent();

            // Use a custom template for the output
            ResourceDictionary dictionary = new ResourceDictionary();
            // The template is looked up by key; if the dictionary lacks it, the base output keeps
            // its default template.
            dictionary.Source = App.GenerateResourceUri("DataSearch/CashRegister/CashRegisterResources.xaml", false);
            if (dictionary.Contains("CashRegisterResultsContent_Template"))
            {
                output.ContentTemplate = dictionary["CashRegisterResultsContent_Template"] as DataTemplate;
            }

            return output;
        }

        #endregion Methods
    }

    /// <summary>
    /// Converts a Transaction to the item displayed as a list
    /// </summary>
    public class CashRegisterTrasactionItemConverter : IValueConverter
    {
        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>The converted value.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            List<string> items = new List<string>();

            // Anything that is not a DataTransaction leaves the target unchanged; a transaction
            // with no items gives an empty list.
            if (value is DataTransaction)
            {
                DataTransaction dataTransaction = value as DataTransaction;
                foreach (DataTransactionItem item in dataTransaction.Items)
                {
                    items.Add(item.ToString());
                }
                return items;
            }

            return Binding.DoNothing;
        }

        /// <summary>
        /// Converts the back value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>The back value converted.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

    public class CashRegisterTrasactionTimeConverter : IValueConverter
    {
        // Allow converting a transaction to a range of times formatted a certain way

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>The converted value.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The same display-time converter gives both ends of the span: a null parameter
            // returns the start time, "EndTime" returns the end time. Output looks like "start -
            // end", each in the general "G" format.
            DataTransactionGMTToDisplayTimeConverter converter = new DataTransactionGMTToDisplayTimeConverter();
            
            if (value is DataTransaction)
            {
                DataTransaction dataTransaction = value as DataTransaction;
                DateTime start = (DateTime)converter.Convert(value, targetType, null, culture);
                DateTime end = (DateTime)converter.Convert(value, targetType, "EndTime", culture);
                return String.Format("{0} - {1}", start.ToString("G"), end.ToString("G"));
            }

            return Binding.DoNothing;
        }

        /// <summary>
        /// Converts the back value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>The back value converted.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
