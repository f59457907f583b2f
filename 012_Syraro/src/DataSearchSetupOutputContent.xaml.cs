/*
 * An output tab for setting up a data search, hosting a single-cell render panel on which five
 * search setup render extensions are registered. Assigning ExistingSearchResultOutput loads that
 * result's input channels into the panel. When the selected dashboard is a
 * DataSearchSetupWizardBase, it also hands the wizard the existing search and its video tab and
 * listens for completion. On completion, the old result tab is put back if the wizard was
 * cancelled and disposed otherwise, while a "Close" result leaves it untouched.
 */
namespace Syraro
{
    using System;
    using System.Linq;
    using ObraNia.Sources.UI;
    using ObraNia.Sources;
    using ObraNia.UI.Windows;
    using Syraro.Properties;
    using System.ComponentModel;

    public partial class DataSearchSetupOutputContent : System.Windows.Controls.UserControl, IOutputContent
    {
        private string _text = Syraro.Properties.Resources.AdvancedSearchOutput_Text;
        private DataSearchResultOutputContent _existingSearchResultOutput;
        private IntegralApplication _app;
        private string _type;
        private bool _isVisible;

        public DataSearchSetupOutputContent()
        {
            this.InitializeComponent();
            // Each extension offers its own setup wizard for the streams it accepts;
            // ActiveAlertSearchSetupRenderExtension, for one, accepts only an ActivEye data
            // channel.
            _renderPanel.RegisterRenderExtension(new GenericDataSearchSetupRenderExtension());
            _renderPanel.RegisterRenderExtension(new ActiveAlertSearchSetupRenderExtension());

            _renderPanel.RegisterRenderExtension(new CashRegisterSearchSetupRenderExtension());

            _renderPanel.RegisterRenderExtension(new WasteManagementSearchSetupRenderExtension());
            _renderPanel.RegisterRenderExtension(new iOmniscientSearchSetupRenderExtension());
            _renderPanel.LayoutFormat = LayoutFormat._1x1;
            _app = App.IntegralApplication;

        }

        public DataSearchResultOutputContent ExistingSearchResultOutput
        {
            get { return _existingSearchResultOutput; }
            set
            {
                // Setting null stores null and leaves the panel and any wizard as they are.
                _existingSearchResultOutput = value;
                SetSearchParams(value);
            }
        }

        private void SetSearchParams(DataSearchResultOutputContent output)
        {
            if (output != null)
            {
                IDataSearchResult output_dsr = output.DataSearchResult;
                if (output_dsr != null)
                {
                    IDataSearch search = output_dsr.SearchSource;
                    IDataSearchResult[] results = output_dsr.SearchSource.SearchResults;
                    if (search != null)
                    {
                        // Shows the existing search's input channels in the panel.
                        _renderPanel.RenderGroup = RenderGroupHelper.GenerateRenderGroup(search.InputChannels.ToArray());
                        if (_app != null)
                        {
                            IOutputManager output_manager = _app.OutputManager;
                            if (output_manager != null)
                            {
                                // The wizard is prepared only when it is already the selected
                                // dashboard; otherwise no Completed handler is attached, and the
                                // old tab is neither restored nor disposed from here.
                                if (output_manager.SelectedDashboard is DataSearchSetupWizardBase)
                                {
                                    DataSearchSetupWizardBase wizard = (output_manager.SelectedDashboard as DataSearchSetupWizardBase);
                                    wizard.ExistingSearch = search;
                                    wizard.Completed += SearchSetupWizard_Completed;
                                    if (_existingSearchResultOutput != null)
                                    {
                                        wizard.ExistingAssociatedVideoOutput = _existingSearchResultOutput.AssociatedRenderPanelOutput;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void SearchSetupWizard_Completed(object sender, WizardCompletedEventArgs e)
        {
            Wizard wizard = sender as Wizard;
            // Unsubscribing at once means each wizard run reports here only once.
            if (wizard != null)
                wizard.Completed -= SearchSetupWizard_Completed;

            // A "Close" result returns before any handling, keeping the existing result tab and
            // this tab's link to it.
            if (e.Result == "Close")
            {
                return;
            }
            
            if (_existingSearchResultOutput != null)
            {
                // On cancel, the existing result tab replaces the current output, which restores
                // it; otherwise it is unlinked from its video tab, disposed and forgotten.
                if (e.Cancelled == true && _app != null)
                {
                    IOutputManager outputManager = _app.OutputManager;
                    if (outputManager != null)
                    {
                        outputManager.SetOutput(_existingSearchResultOutput, SetOutputType.Replace);
                    }
                }
                else
                {
                    if (_existingSearchResultOutput != null)
                    {
                        _existingSearchResultOutput.AssociatedRenderPanelOutput = null;
                        _existingSearchResultOutput.Dispose();
                        _existingSearchResultOutput = null;
                    }
                }
            }
        }

        #region Core Output Methods

        public string Description
        {
            get { return null; }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public bool CanDispose
        {
            get { return true; }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }

        /// <summary>
        /// Nothing is released here; the existing result tab is disposed only through the wizard
        /// completion path.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
