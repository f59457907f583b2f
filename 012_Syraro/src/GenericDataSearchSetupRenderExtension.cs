using System;
using System.Collections.Generic;
using System.Windows;
using Equations;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;

namespace Syraro
{
    /// <summary>
    /// Provides the ability to render a data channel from the Source Explorer to a GroupBuilder.
    /// </summary>
    public class GenericDataSearchSetupRenderExtension : IRenderExtension
    {
        #region Fields (1)

        private RenderProgressEventHandler _renderEvent;

        #endregion Fields

        #region Methods (8)

        // Public Methods (5) 

        /// <summary>
        /// Retrieves a list of possible RenderPossibility objects that can be performed on a particular set of streams and destination type.
        /// </summary>
        /// <param name="existingItem">The existing item the streams are being rendered to, if any.</param>
        /// <param name="newStreams">The new streams to be rendered.</param>
        /// <param name="destinationType">Type of the destination the streams are being rendered to.</param>
        /// <returns>A list of RenderPossibility objects compatible with the supplied arguments.</returns>
        public RenderPossibility[] GetRenderPossibilities(RenderPanelItem existingItem, StreamCollection newStreams, string destinationType)
        {
            RenderPossibility item;

            // An empty drop yields a single Replace with no destination type, so the panel is
            // reset rather than rejected.
            if (newStreams.Count == 0)
            {
                item = new RenderPossibility();
                item.RenderAction = RenderAction.Replace;
                item.DestinationType = null;
                item.RenderProvider = this;
                return new RenderPossibility[] { item };
            }

            // Dropping the same streams the item already shows is treated as a request to clear
            // it. existingItem is dereferenced here, so it must not be null once newStreams is
            // non-empty.
            if (existingItem.Streams.Equals(newStreams))
            {
                item = new RenderPossibility();
                item.RenderAction = RenderAction.Clear;
                item.DestinationType = null;
                item.RenderProvider = this;
                return new RenderPossibility[] { item };
            }

            // Not clearing - Get default possibilities.
            RenderPossibility[] possibilities = this.OnGetRenderPossibilities(existingItem, newStreams, destinationType);

            // Set the destination type.
            if (possibilities != null)
            {
                // Every possibility returned by the override is forced to target a
                // GroupBuilderPanel, whatever DestinationType the override set.
                foreach (RenderPossibility possibility in possibilities)
                {
                    possibility.DestinationType = typeof(GroupBuilderPanel).FullName;
                }
            }
            return possibilities;
        }

        /// <summary>
        /// Renders a set of RenderPanelItems, either performing an action or generating an output item for dragging out of the renderer.
        /// </summary>
        /// <param name="items">The items to be rendered.</param>
        public void RenderRange(RenderPanelItem[] items)
        {
            // Get the proper wizard.
            DataSearchSetupWizardBase wizard = GenerateSearchSetupWizard(items);

            // If the wizard was generated, prepare and add the output.
            if (wizard != null)
            {
                // The wizard is only shown when an application instance exists; without one the
                // items below are still updated.
                IntegralApplication application = App.IntegralApplication;

                if (application != null)
                {
                    // Check to see if the current output is a DataSearchSetupOutputContent
                    DataSearchSetupOutputContent searchSetupOutput = application.OutputManager.SelectedOutput as DataSearchSetupOutputContent;

                    // When the selected output is an earlier search setup, its search source is
                    // handed to the new wizard so that search can be modified instead of starting
                    // from scratch.
                    if (searchSetupOutput != null)
                    {
                        // If the modification query output has data, set the ExistingSearch property.
                        if (searchSetupOutput.ExistingSearchResultOutput != null)
                        {
                            if (searchSetupOutput.ExistingSearchResultOutput.DataSearchResult != null)
                            {
                                wizard.ExistingSearch = searchSetupOutput.ExistingSearchResultOutput.DataSearchResult.SearchSource;
                            }
                        }
                    }

                    // SetDashboard must come after ExistingSearch is assigned, so the wizard sees
                    // the previous search when it is shown.
                    application.OutputManager.SetDashboard(wizard);
                }
            }

            // Finally, run through the items and update the display.
            foreach (RenderPanelItem item in items)
            {
                // An item with no streams shows the drag hint text instead of a panel.
                if (item.Streams.Count == 0)
                {
                    item.Text = Properties.Resources.RenderPanelItem_Text_DragDataChannelHere;
                }
                else
                {
                    GroupBuilderPanel panel = item.RenderDestination as GroupBuilderPanel;
                    if (panel != null)
                    {
                        panel.SetStreams(item.Streams);
                    }
                }
            }
        }

        /// <summary>
        /// Unrenders a set of RenderPanelItems, cleaning up any lingering items associated with the items.
        /// </summary>
        /// <param name="items">The items to be unrendered.</param>
        public void UnrenderRange(RenderPanelItem[] items)
        {
            IntegralApplication application = App.IntegralApplication;

            if (application != null)
            {
                // If a search setup wizard is the open dashboard, closing it ends the unrender and
                // the items keep their text and streams.
                if (application.OutputManager.SelectedDashboard is DataSearchSetupWizardBase)
                {
                    application.OutputManager.SelectedDashboard.Close();
                    return;
                }
            }

            foreach (RenderPanelItem item in items)
            {
                // Clearing the local value lets Text fall back to its default or styled value
                // instead of keeping the drag hint.
                item.ClearValue(RenderPanelItem.TextProperty);
                GroupBuilderPanel panel = item.RenderDestination as GroupBuilderPanel;
                if (panel != null)
                {
                    panel.SetStreams(new StreamCollection());
                }
            }
        }

        /// <summary>
        /// Creates the destination for the specified destination type.
        /// </summary>
        /// <param name="destinationType">Type of the destination.</param>
        /// <returns>A new destination for the streams to be rendered in.</returns>
        public object CreateDestination(string destinationType)
        {
            // A null or empty destination type means no destination; any other value gets a new
            // GroupBuilderPanel.
            if (string.IsNullOrEmpty(destinationType))
            {
                return null;
            }

            return new GroupBuilderPanel();
        }

        /// <summary>
        /// Gets a value indicating whether this instance supports background rendering.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance supports background rendering; otherwise, <c>false</c>.
        /// </value>
        public bool SupportsBackgroundRendering
        {
            get
            {
                // Rendering always runs on the calling thread, so RenderProgress is not expected
                // to be raised by the render host.
                return false;
            }
        }

        /// <summary>
        /// Occurs when progress is made while rendering a background render extension.
        /// </summary>
        public event RenderProgressEventHandler RenderProgress
        {
            add
            {
                // Lock-free add: the combined delegate is only stored if _renderEvent has not
                // changed since it was read; otherwise the loop retries with the newer value so no
                // concurrent subscription is lost.
                RenderProgressEventHandler originalValue = this._renderEvent;
                RenderProgressEventHandler comparsionValue;
                RenderProgressEventHandler newValue;
                do
                {
                    comparsionValue = originalValue;
                    newValue = (RenderProgressEventHandler)Delegate.Combine(comparsionValue, value);
                    originalValue = System.Threading.Interlocked.CompareExchange<RenderProgressEventHandler>(ref this._renderEvent, newValue, comparsionValue);
                }
                while (originalValue != comparsionValue);
            }
            remove
            {
                RenderProgressEventHandler originalValue = this._renderEvent;
                RenderProgressEventHandler comparsionValue;
                RenderProgressEventHandler newValue;
                do
                {
                    comparsionValue = originalValue;
                    // Same compare-and-swap retry as add, so a concurrent add or remove is never
                    // overwritten.
                    newValue = (RenderProgressEventHandler)Delegate.Remove(comparsionValue, value);
                    originalValue = System.Threading.Interlocked.CompareExchange<RenderProgressEventHandler>(ref this._renderEvent, newValue, comparsionValue);
                }
                while (originalValue != comparsionValue);
            }
        }

        // Non-Public Methods (3) 

        /// <summary>
        /// Called when progress is made while rendering.
        /// </summary>
        private void OnRenderProgress()
        {
            // Copying the field first keeps a concurrent unsubscribe from nulling the delegate
            // between the check and the call.
            RenderProgressEventHandler handler = this._renderEvent;

            if (handler != null)
            {
                // Progress is always reported as 100, meaning complete.
                handler(this, new RenderProgressEventArgs(100));
            }
        }

        /// <summary>
        /// When overridden in a derived class, re-sets the render possibilities for the current output.
        /// </summary>
        /// <param name="existingItem">The item in the current output.</param>
        /// <param name="newStreams">The streams being rendered.</param>
        /// <param name="destinationType">The render extension's destination type.</param>
        /// <returns>An array of result RenderPossibility objects.</returns>
        protected virtual RenderPossibility[] OnGetRenderPossibilities(RenderPanelItem existingItem, StreamCollection newStreams, string destinationType)
        {
            // Only a drop of exactly one stream that is a data channel qualifies; anything else
            // returns null and is not offered.
            if (newStreams.Count == 1 && newStreams.DataChannels.Count == 1)
            {
                // Exclude possible notification channels
                if ((newStreams[0] as IDataChannel).ChannelType.Name != "RecorderNotifications")
                {
                    RenderPossibility item = new RenderPossibility();
                    item.RenderAction = RenderAction.Replace;
                    item.DestinationType = null;
                    item.RenderProvider = this;
                    return new RenderPossibility[] { item };
                }
            }

            return null;
        }

        /// <summary>
        /// Generates the search setup wizard.
        /// </summary>
        /// <param name="items">The render items.</param>
        /// <returns>The wizard.</returns>
        protected virtual DataSearchSetupWizardBase GenerateSearchSetupWizard(RenderPanelItem[] items)
        {
            // Exactly one item holding exactly one data channel is needed; otherwise no wizard is
            // made and RenderRange only updates the item text and panels.
            if (items.Length == 1 && items[0].Streams.Count == 1 && items[0].Streams[0] is IDataChannel)
            {
                return new GenericDataSearchSetupWizard(items[0].Streams[0] as IDataChannel);
            }

            return null;
        }

        #endregion Methods
    }
}
