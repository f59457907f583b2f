/*
 * TourManager that plays a tour on one RenderPanelOutputContent, putting each current item's
 * RenderGroup on the panel and titling the output with the item name. It listens for the panel's
 * RenderGroupChanged event and uses _SkipNextRenderGroupChange to tell its own group swaps from
 * outside ones. It stops playback when an outside change happens while the selected output is a
 * SingleWithPTZ render panel, and starts it otherwise.
 */
using System;
using System.Windows;

using ObraNia.Sources;
using ObraNia.Sources.UI;

namespace Syraro
{
    public class TourRenderManager : TourManager
    {
        private RenderPanelOutputContent _panel = null;
        /// <summary>
        /// The flag is set before each group assignment this class makes and cleared by the handler
        /// after it runs.
        /// </summary>
        private bool _SkipNextRenderGroupChange = false;

        public TourRenderManager(RenderPanelOutputContent renderPanel, Tour tour)
        {
            if (tour == null)
            {
                throw new ArgumentNullException("tour");
            }

            if (renderPanel == null)
            {
                throw new ArgumentNullException("renderPanel");
            }
            Tour = tour;

            _panel = renderPanel;
            ((IRenderPanel)_panel).RenderGroupChanged += RenderPanel_RenderGroupChanged;
        }

        private void RenderPanel_RenderGroupChanged(object sender, RoutedEventArgs e)
        {
            if (App.IntegralApplication != null)
            {
                IOutputContent selectedoutput = App.IntegralApplication.OutputManager.SelectedOutput;
                // The layout check reads the application's selected output, which need not be this
                // manager's panel.
                if (!_SkipNextRenderGroupChange && selectedoutput != null && selectedoutput is RenderPanelOutputContent && (selectedoutput as RenderPanelOutputContent).LayoutFormat == LayoutFormat.SingleWithPTZ)
                {
                    Stop();
                }
                else
                {
                    Start();
                }
                // The flag is cleared only when App.IntegralApplication exists, and otherwise it
                // stays set for the next change.
                _SkipNextRenderGroupChange = false;
            }
        }

        protected override void OnCurrentItemChanged()
        {
            // Raised before each group replacement so the resulting events are treated as the tour's
            // own change.
            _SkipNextRenderGroupChange = true;
            // Clearing to an empty group and then assigning the item's group gives two separate
            // changes. The flag is set again between them because the first handler call clears
            // it.
            _panel.RenderGroup = new RenderGroup();
            _SkipNextRenderGroupChange = true;
            _panel.RenderGroup = CurrentItem.RenderGroup;
            OutputManager.SetOutputContentText(_panel, CurrentItem.Name);
            base.OnCurrentItemChanged();
        }

        public string Name
        {
            get
            {
                return Tour.Name;
            }
        }

        /// <summary>
        /// Raised when the manager is disposed, before it lets go of its panel.
        /// </summary>
        public event EventHandler Disposing;

        protected override void OnDispose(bool disposing)
        {
            EventHandler handler = Disposing;
            if (handler != null)
                handler(this, EventArgs.Empty);

            if (_panel != null)
            {
                ((IRenderPanel)_panel).RenderGroupChanged -= RenderPanel_RenderGroupChanged;
            }

            base.OnDispose(disposing);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
