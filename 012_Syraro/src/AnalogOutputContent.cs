using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.Context;
using ObraNia.Sources.UI;

using Syraro.Properties;

namespace Syraro
{
    public class AnalogOutputContent : UserControl, IOutputContent, IDisposable, IGenerateContext, IGenerateStatus
    {
        #region data members
        private string _text;
        private string _type;
        private bool _visible;
        private bool _isClosing = false;
        private ObraNia.Sources.UI.IRenderPanel _livePanel;
        public AnalogOutputItem itemDetails = null;
        #endregion data members

        #region constructor
        public AnalogOutputContent()
        {
            RenderPanel lp = RenderPanelHelper.GenerateSemiBasicAnalogRenderPanel();
            lp.LayoutFormat = LayoutFormat._2x2;
            lp.CanAcceptDrops = false;

            // The layout and drop settings are applied before any handler is attached, so this
            // initial setup never calls PushChangesToMonitor.
            this.LivePanel = lp;

            LivePanel.RenderGroupChanged += OnLiveRenderGroupChanged;
            LivePanel.SelectionChanged += OnLiveSelectionChanged;
            LivePanel.RenderProgressChanged += LivePanel_RenderProgressChanged;
            LivePanel.RenderComplete += LivePanel_RenderComplete;

            this.Content = LivePanel;
        }
        #endregion constructor

        #region helpers

        short[] GetCameraSpread()
        {
            // Sixteen slots, one per tile of the largest layout (4x4). A value of -1 marks a slot
            // with no camera. Slots past the last panel item stay -1.
            short[] chanList = new short[16];

            int j = 0;

            //set all channels to invisible
            for (int i = 0; i < chanList.Length; i++)
                chanList[i] = -1;

            //iterate through all the items on the panel, set the channels to visible and in the correct order.
            foreach (RenderPanelItem item in LivePanel.Items)
            {
                // Items beyond the sixteenth are never sent to the recorder.
                if (j >= chanList.Length)
                    break;
                // A tile with no stream keeps -1, but j still advances, so later cameras stay at
                // their own tile positions. For example, tiles [cam 5, empty, cam 9] give [5, -1,
                // 9, -1, ...]. Only the first stream of a tile is sent.
                if (item.Streams.Count > 0)
                    chanList[j] = (short)item.Streams[0].Number;
                else
                {
                    // Side effect: reading the spread also relabels every empty tile on the panel.
                    item.Text = Properties.Resources.Analog_PanelText;
                }
                j += 1;
            }

            return chanList;
        }

        /// <summary>
        /// <remarks>
        /// There seems to be an issue with the layouts being zero based in the recorder-side systems
        /// this just makes sure that things are zero based before they go to the external systems.
        /// </remarks>
        /// </summary>
        /// <returns></returns>
        short GetNormalizedCurrentLayout()
        {
            // Converts the panel layout into the recorder's zero-based index: 1x1 is 0, 2x2 is 1,
            // 3x3 is 2 and 4x4 is 3.
            switch (LivePanel.LayoutFormat)
            {
                case LayoutFormat._1x1:
                    return (short)0;
                case LayoutFormat._2x2:
                    return (short)1;
                case LayoutFormat._3x3:
                    return (short)2;
                case LayoutFormat._4x4:
                    return (short)3;
                // Any other format is sent as index 1, the same value as 2x2.
                default:
                    return 1;
            }
        }
        #endregion helpers

        #region render panel events
        /// <summary>
        /// This event is handled when the LivePanel.SelectionChanged event has occurred and calls the OnSelectedContextChanged function.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnLiveSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            OnSelectedContextChanged();
        }


        /// <summary>
        /// This event is handled when the LivePanel.RenderGroupChanged event is fired.
        /// When the event is fired and it is not currently closing the content, the changes are pushed to the monitor.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnLiveRenderGroupChanged(object sender, RoutedEventArgs e)
        {
            // Dispose resets RenderGroup, which can raise this event. The _isClosing flag keeps
            // that reset from pushing a blank 2x2 layout to the physical monitor. OSD settings are
            // still reloaded either way.
            if (!_isClosing)
                PushChangesToMonitor();
            RenderPanelHelper.LoadOSDSettings(this.LivePanel);
        }

        /// <summary>
        /// Push analog changes to the DVR recorder being referenced by using the OutputConfiguration xml to set the display to the LivePanel's
        /// Layout and camera arrangements.
        /// </summary>
        private void PushChangesToMonitor()
        {
            // itemDetails must be assigned before the first render group change, because it is
            // dereferenced here without a null check. If no system is found for the IP, the change
            // is dropped silently.
            IDVRSystem system = SystemFactory.FindSystem<IDVRSystem>(itemDetails.SystemIp, 18772);
            if (system != null)
            {
                //when we save the IP address for the analog outputs we use the A1 or the A2 spot
                //but when we are looking for the recorder we have to look at A1 and B1
                IAnalog analogRec = system.Recorders.FindByIPAddress(itemDetails.RecIp) as IAnalog;
                // If the recorder is missing or does not implement IAnalog, nothing is sent and no
                // status is reported.
                if (analogRec != null)
                {
                    short layout = GetNormalizedCurrentLayout();

                    short[] cameraSpread = GetCameraSpread();

                    // Board and output numbers are narrowed to short, so values outside the short
                    // range would wrap.
                    analogRec.SetMultiLayout((short)itemDetails.BoardNumber, (short)itemDetails.OutputNumber, layout, cameraSpread);
                }    
            }
            
        }
        #endregion render panel events

        #region IOutputContent Members

        /// <summary>
        /// Property for the Output Content LivePanel.
        /// </summary>
        public IRenderPanel LivePanel
        {
            get { return _livePanel; }
            private set { _livePanel = value; }
        }



        /// <summary>
        /// This event is raised when the LivePanel's RenderProgress event is raised.
        /// This event invokes the Status event on this object.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void LivePanel_RenderProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            OnStatus(new StatusEventArgs(Properties.Resources.Status_Rendering, e.ProgressPercentage));
        }

        /// <summary>
        /// This event is raised when the LivePanel's RenderComplete event is raised.
        /// This event invokes the OnStatusComplete of this object.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void LivePanel_RenderComplete(object sender, EventArgs e)
        {
            OnStatusComplete(EventArgs.Empty);
        }

        /// <summary>
        /// Property returning a context node for this AnalogOutputContent (this).
        /// </summary>
        public IEnumerable<IContextNode> Context
        {
            // Always returns a new, empty list. This content exposes context only through
            // SelectedContext.
            get { return new List<IContextNode>(); }
        }

        /// <summary>
        /// Event that is raised when the context for this object has changed.
        /// To raise the event, invoke the OnContextChanged() function in this class.
        /// </summary>
        public event EventHandler ContextChanged;

        /// <summary>
        /// Invokes the context ChangedEvent (if it is subscribed to)
        /// </summary>
        protected virtual void OnContextChanged()
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot cause a null invocation.
            EventHandler handler = ContextChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// This property checks if there is a render panel in this class and then creates a context node and returns 
        /// a list of contexts for all the selected Render Panel Items.
        /// </summary>
        public IEnumerable<IContextNode> SelectedContext
        {
            get
            {
                List<IContextNode> contexts = new List<IContextNode>();

                // A new list is built on every read. The root node is always the first entry, even
                // when nothing is selected.
                IContextNode rootThis = new ContextNode("ObraNia.OutputContent");
                rootThis.Name = "AlarmOutputContent";
                rootThis.ContextObject = this;

                contexts.Add(rootThis);

                // The panel and item nodes are added only when at least one tile is selected. They
                // appear both as children of their parent and as flat entries in the returned
                // list.
                if (LivePanel.SelectedItems.Count > 0)
                {
                    IContextNode livePanelCtxNode = new ContextNode("ObraNia.Sources.UI.RenderPanel");
                    livePanelCtxNode.ContextObject = this.LivePanel;
                    livePanelCtxNode.Name = "AlarmOutputRenderPanel_Live";
                    // The panel node is inserted at the front of the root's children, ahead of any
                    // items already there.
                    rootThis.Items.Insert(0, livePanelCtxNode);
                    contexts.Add(livePanelCtxNode);

                    foreach (RenderPanelItem item in LivePanel.SelectedItems)
                    {
                        ContextNode liveContextNode = new ContextNode("ObraNia.Sources.UI.RenderPanelItem");
                        liveContextNode.ContextObject = item;
                        liveContextNode.Name = string.Format("AlarmOutputRenderPanel_Live[{0}]", item.DestinationIndex);

                        // Appending keeps the item nodes in the same order as SelectedItems.
                        livePanelCtxNode.Items.Insert(livePanelCtxNode.Items.Count, liveContextNode);
                        contexts.Add(liveContextNode);
                    }

                }
                return contexts;
            }
        }

        /// <summary>
        /// Event that is raised when the SelectedContext has changed for this object.
        /// To raise the event, invoke the OnSelectedContextChanged function in this class.
        /// </summary>
        public event EventHandler SelectedContextChanged;

        /// <summary>
        /// Raises the SelectedContextChanged event.
        /// </summary>
        protected virtual void OnSelectedContextChanged()
        {
            EventHandler handler = SelectedContextChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Event that is raised when the content has a status update.
        /// To raise the event, invoke the OnStatus function and pass in an instance of a StatusEventArgs object.
        /// </summary>
        public event EventHandler<StatusEventArgs> Status;

        /// <summary>
        /// Raises the Status event.
        /// </summary>
        /// <param name="e">The status data for the status update.</param>
        protected void OnStatus(StatusEventArgs e)
        {
            EventHandler<StatusEventArgs> handler = Status;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Event that is raised when the content has completed a status update.
        /// To raise the event, invoke the OnStatusComplete function.
        /// </summary>
        public event EventHandler StatusComplete;

        /// <summary>
        /// Raises the StatusComplete event.
        /// </summary>
        protected void OnStatusComplete(EventArgs e)
        {
            EventHandler handler = StatusComplete;
            if (handler != null)
            {
                handler(this, e);
            }
        }



        /// <summary>
        /// Dispose method sets the _isclosing bool to true and clears the LivePanel renderGroup
        /// </summary>
        public void Dispose()
        {
            if (_livePanel != null)
            {
                // The flag must be set before RenderGroup is replaced, so that the change event
                // raised by the reset is not pushed to the recorder.
                _isClosing = true;
                // Handlers are not detached here. Calling Dispose again resets the group again,
                // and nothing is pushed.
                _livePanel.RenderGroup = new RenderGroup(LayoutFormat._2x2);
            }
        }
        #endregion

        #region IMenuItemContextProvider Members

        /// <summary>
        /// Property returning the name of this content (analog).
        /// </summary>
        string IOutputContent.Name
        {
            get { return Properties.Resources.ModeAnalog_Name; }
        }

        /// <summary>
        /// Property returning the description of this content.
        /// </summary>
        public string Description
        {
            get { return Properties.Resources.ModeHelp_Description; }
        }

        #endregion

        #region IOutputTab Members

        /// <summary>
        /// Property returning the title for this content.
        /// </summary>
        public string Text
        {
            get
            {
                // Setting this to null or empty restores the resource default on the next read.
                if (String.IsNullOrEmpty(_text))
                    _text = Properties.Resources.OutputTabTitle_Analog;
                return _text;
            }
            set
            {
                _text = value;
            }
        }

        /// <summary>
        /// Property returning the type name for this content.
        /// </summary>
        public string Type
        {
            get
            {
                // Setting this to null or empty falls back to the Analog navigation key on the
                // next read.
                if (String.IsNullOrEmpty(_type))
                    _type = PrimaryNavigationContextProvider.KEY_Analog;
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        public bool CanDispose
        {
            get { return true; }
        }
        #endregion

        #region IOutput Content Arch Changes
        public bool IsVisible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
            }
        }
        #endregion
    }
}
