/*
 * Runs a quick search over the last few minutes of the selected cameras and opens the result as a
 * new search playback tab. A call without a TimeSpan shows a context menu at the mouse. Choosing a
 * duration stores it in _time, and closing the menu starts the search; a TimeSpan parameter skips
 * the menu. The private fields carry state between these steps and the asynchronous search:
 * DoQuickReview fills them, Search_Completed consumes them, and ResetState clears all but
 * _useSelectedItems. Full screen is left before the search and, if it was on, restored with the
 * saved bounds once results are shown.
 */
using System;

using System.Collections.Generic;

using System.ComponentModel;

using System.Drawing;

using System.Linq;


using System.Windows;

using System.Windows.Controls;


using ObraNia.Sources;

using ObraNia.Sources.Core;

using ObraNia.Sources.UI;

using Integral.Common.Persistence;


using Integral.ErrorHandler;



namespace Syraro.Tasks

{
    class QuickReviewTask : ApplicationTaskBase

    {

        /// <summary>
        /// _application and _mgr are set by OnExecute before any menu or search work and are read
        /// by the event handlers that run later; ResetState nulls them.
        /// </summary>
        private IntegralApplication _application = null;

		private ObraNia.Context.IContextManager _mgr = null;

        private TimeSpan _time = TimeSpan.Zero;

        private bool _wasInFullScreen = false;

        /// <summary>
        /// Tracks the use-selected-cameras checkbox; ResetState leaves it untouched, so the choice
        /// carries over to the next menu.
        /// </summary>
        private bool _useSelectedItems = false;

        /// <summary>
        /// _renderPanels and _rg are filled by GetSelectedRenderPanels; _rg is the group whose
        /// streams get searched and stays null when nothing was selected.
        /// </summary>
        private IRenderPanel[] _renderPanels = null;

        private RenderGroup _rg = null;

        /// <summary>
        /// Holds the bounds captured by LeaveFullScreen, used by EnterFullscreen only when
        /// _wasInFullScreen is true.
        /// </summary>
        private Rectangle _rect = Rectangle.Empty;



		public QuickReviewTask()

		{

			this.Name = Syraro.Properties.Resources.QuickReview_Name;

			this.Category = Syraro.Properties.Resources.Category_Tab; 

			this.Description = Syraro.Properties.Resources.QuickReview_Description;

			this.Image = App.CreateImageSource("QuickReview_Image.png");

		}



        protected override bool CanExecute(IntegralApplication application, ObraNia.Context.IContextManager specificContext)

        {

			ObraNia.Context.IContextManager contextManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);

			if (contextManager == null)

				return false;



            // The task is hidden while the search-modification wizard is the selected dashboard.
            IOutputManager outMgr = ApplicationTaskHelpers.GetOutputManager(application, contextManager);

            if (outMgr != null)

            {

                if (outMgr.SelectedDashboard is ModifySearchWizard)

                {

                    return false;

                }

            }

            IRenderPanel[] selPanels = ApplicationTaskHelpers.GetNonEmptySelectedRenderPanels(null, contextManager);

            if (selPanels != null && (selPanels.Length > 0))

            {

                // A seekable render group is already in playback, so quick review of it is not
                // offered.
                if (selPanels[0].RenderGroup.IsSeekable)

                {

                    return false;

                }

            }

            ObraNia.Sources.UI.RenderPanelItem[] selItems = ApplicationTaskHelpers.GetSelectedRenderPanelItems(null, contextManager);

            if (selItems != null && (selItems.Length > 0))

            {

                // An item with no streams, or any stream whose source is not an ISearchableSource,
                // blocks the task; when every item passes, true is returned without the base
                // check.
                foreach (ObraNia.Sources.UI.RenderPanelItem item in selItems)

                {

                    if (item.StreamRenderInfos.Count == 0)

                    {

                        return false;

                    }

                    foreach (IStreamRenderInfo info in item.StreamRenderInfos)

                    {

                        if ((info.Source as ISearchableSource) == null)

                        {

                            return false;

                        }

                    }

                }

                return true;        

            }

            // With no selected items, availability is left to the base implementation.
            return base.CanExecute(application, specificContext);

        }

        protected override void OnExecute(IntegralApplication application)

        {

            // State is cleared first so a leftover duration or render group from an earlier run
            // cannot carry into this one.
            ResetState();

            if (application == null)

                return;



			ObraNia.Context.IContextManager contextManager = null;

			if (!application.ContextManagers.TryGetValue("CONTEXT_OUTPUT", out contextManager))

				return;



            _application = application;

			_mgr = contextManager;

			ShowContextMenu();

		}

        protected override void OnExecute(IntegralApplication application, object parameter)

        {

            ResetState();



            // A TimeSpan parameter runs the search at once for that duration; any other parameter,
            // including null, falls back to the menu path.
            if (parameter is TimeSpan)

            {

				if (application == null) return;

				ObraNia.Context.IContextManager contextManager = null;

				if (!application.ContextManagers.TryGetValue("CONTEXT_OUTPUT", out contextManager)) return;



                _application = application;

				_mgr = contextManager;

                DoQuickReview((TimeSpan)parameter);

            }

            else

            {

                OnExecute(application);

            }

        }



        private void ShowContextMenu()

        {

            ContextMenu cm = new ContextMenu();



            cm.Items.Add(CreateMenuOption(Syraro.Properties.Resources.QuickReview_UseSelectedCameras, string.Empty));

            // The 1-minute option is disabled when any selected stream is a DeltaX camera;
            // HasDXStreams also fills _renderPanels and _rg as a side effect.
            cm.Items.Add(CreateMenuItem(1,Syraro.Properties.Resources._1_Minute,HasDXStreams()));

            cm.Items.Add(CreateMenuItem(5, Syraro.Properties.Resources._5_Minutes));

            cm.Items.Add(CreateMenuItem(15, Syraro.Properties.Resources._15_Minutes));

            cm.Items.Add(CreateMenuItem(30, Syraro.Properties.Resources._30_Minutes));

            cm.Items.Add(CreateMenuItem(60, Syraro.Properties.Resources._60_Minutes));

            cm.Items.Add(CreateMenuItem(90, Syraro.Properties.Resources._90_Minutes));



            // With StaysOpen false a click outside closes the menu, which raises Closed with _time
            // still zero and so cancels the run.
            cm.Closed += ContextMenu_Closed;

            cm.StaysOpen = false;

            cm.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;

            cm.IsOpen = true;

        }

        private MenuItem CreateMenuItem(int minutes, string text)

        {

            return CreateMenuItem(minutes, text, false);

        }

        /// <summary>
        /// minutes becomes the Tag as a TimeSpan, e.g. 15 gives 00:15:00, which MenuItem_Clicked
        /// recognises by type.
        /// </summary>
        private MenuItem CreateMenuItem(int minutes, string text,bool hasDxStreams)
        {

            MenuItem mi = new MenuItem

            {

                Header = text,

                Tag = new TimeSpan(0, minutes, 0)

            };

            // A disabled item gets no Click handler, so it can never set _time.
            if (hasDxStreams)

            {

                      mi.IsEnabled=false;

              

            }else

            {

                mi.Click += MenuItem_Clicked;

           }

            return mi;

        }

        private MenuItem CreateMenuOption(string optionDesc,string tagInfo)

        {

            // StaysOpenOnClick keeps the menu open when the checkbox is toggled, so a duration can
            // still be picked afterwards; the string Tag marks this as the option item.
            MenuItem opMenu = new MenuItem

            {

                IsCheckable = true,

                StaysOpenOnClick = true,

                IsChecked = _useSelectedItems,

                Header = optionDesc,

                Tag = tagInfo

            };

            opMenu.Click += MenuItem_Clicked;

            return opMenu;

        }



        private void MenuItem_Clicked(object sender, RoutedEventArgs e)

        {

            MenuItem mi = sender as MenuItem;

            if (mi == null) return;

            // Items are told apart by Tag type: a TimeSpan selects a duration, while the option's
            // empty-string Tag toggles _useSelectedItems.
            if (mi.Tag is TimeSpan)

                _time = (TimeSpan)mi.Tag;

            else if (mi.Tag is string)

                _useSelectedItems = mi.IsChecked;

        }



        private void ContextMenu_Closed(object sender, RoutedEventArgs e)

        {

            ContextMenu cm = sender as ContextMenu;

            if (cm != null)

            {

                // Handlers are detached and items cleared so the menu keeps no references back to
                // this task.
                cm.Closed -= ContextMenu_Closed;

                foreach (MenuItem mi in cm.Items)

                {

                    mi.Click -= MenuItem_Clicked;



				}

                cm.Items.Clear();

                cm = null;

            }



			// The decision relies on MenuItem_Clicked having stored a non-zero _time before the
			// menu closed.
			if (_time != TimeSpan.Zero)

			{

				//User clicked on a minute option..search

				DoQuickReview(_time);

			}

			else

			{

				//user clicked elsewhere but on the menu

				//cancel everything

				ResetState();

			}

        }



        private void DoQuickReview(TimeSpan ts)

        {

            try

            {

                // The selection is re-read here, so it reflects the checkbox as it stands when the
                // search starts; with no non-empty selected panel _rg stays null and nothing
                // happens.
                GetSelectedRenderPanels();

                if (_rg == null)

                    return;



                LeaveFullScreen();



                ISearch search = new Search();

                foreach (RenderGroupItem rgi in _rg.Items.Values)

                {

                    search.InputStreams.AddRange(rgi.Streams);

                }

                // The window ends 30 seconds before now in UTC and reaches ts back from there; for
                // ts of 5 minutes at 12:00:00 UTC the search covers 11:54:30 to 11:59:30.
                search.TimeEnd = DateTime.UtcNow.Subtract(TimeSpan.FromSeconds(30));

                search.TimeStart = search.TimeEnd.Subtract(ts);

                search.ApplySourceTimeOffset = true;

                // Handlers are attached before the search starts, and Search_Completed detaches
                // them again.
                search.SearchProgressChanged += Search_ProgressChanged;

                search.SearchCompleted += Search_Completed;

                _application.MainPage.ShowProgress("Searching...", 0);

                search.PerformSearchAsync();

            }

            catch (Exception x)

            {

                // Failures are reported through ErrorDebug; ResetState is not called on this path.
                ErrorDebug.ShowException(x);

            }

        }

        private bool HasDXStreams()

        {

           

          IEnumerable<IStream> streams = GetStreams();

                // Only streams that are ICamera are inspected; any one with DeltaX source type
                // makes the result true.
                return   streams.OfType<ICamera>().Any(camera => camera.CameraSourceType == CameraSourceType.DeltaX);

             

        }



        private IEnumerable<IStream> GetStreams()

        {

            GetSelectedRenderPanels();

            List<IStream> streams = new List<IStream>();

            if (_rg != null)

                foreach (RenderGroupItem rgi in _rg.Items.Values)

                    streams.AddRange(rgi.Streams);



            return streams;

        }



        private void GetSelectedRenderPanels()

        {

            // Only the first returned panel is used; if none is returned, _rg keeps its previous
            // value, which after ResetState is null.
            _renderPanels = ApplicationTaskHelpers.GetNonEmptySelectedRenderPanels(_application,_mgr);

            if (_renderPanels.Length > 0)

            {

                if (_useSelectedItems)

                {

                    // With the option checked, a new group is built from just the selected items,
                    // keyed by each item's DestinationIndex and laid out like the source panel;
                    // otherwise the panel's whole render group is searched.
                    RenderGroup rgAll = new RenderGroup();

                    rgAll.Layout = _renderPanels[0].LayoutFormat;



                    foreach (ObraNia.Sources.UI.RenderPanelItem rpi in _renderPanels[0].SelectedItems)

                        rgAll.Items.Add(rpi.DestinationIndex, new RenderGroupItem(rpi.Streams));



                    _rg = rgAll;

                }

                else

                    _rg = _renderPanels[0].RenderGroup;

            }

        }



        private void LeaveFullScreen()

        {

            IOutputManager outMgr = ApplicationTaskHelpers.GetOutputManager(_application,_mgr);

            if (outMgr == null)

                return;



            OutputContentControl ocContent = ApplicationTaskHelpers.GetHostControl(outMgr.SelectedOutput as DependencyObject);

            if (ocContent == null)

                return;



            if (!ocContent.IsFullScreen)

                return;



            // The flag and bounds are recorded before the task runs so EnterFullscreen can later
            // go back to full screen with the same bounds.
            LeaveFullScreenTask leaveFullScreenTask = _application.GetTask<LeaveFullScreenTask>();



            _wasInFullScreen = true;



            Window window = ocContent.DockingHost as Window;

            // If the host is not a Window, the primary screen bounds are used; window coordinates
            // are truncated to int.
            if (window != null)

                _rect = new Rectangle((int)window.Left, (int)window.Top, (int)window.Width, (int)window.Height);

            else

                _rect = System.Windows.Forms.Screen.PrimaryScreen.Bounds;



            leaveFullScreenTask.Execute(_application);

        }



        private void Search_ProgressChanged(object sender, ProgressChangedEventArgs e)

        {

            if (_application != null)

            {

                _application.MainPage.ShowProgress("Searching...", e.ProgressPercentage);

            }

        }



        private void Search_Completed(object sender, System.ComponentModel.AsyncCompletedEventArgs e)

        {

            ISearch search = sender as ISearch;

            if (search != null)

            {

                // Results are shown only if a render group and a source panel exist; handlers are
                // removed and state reset in every case.
                if (_rg != null && _renderPanels.Length > 0)

                {

                    RenderOutput(search, _rg,_renderPanels[0]);

                    EnterFullscreen();

                    search.Play();



                }

                search.SearchProgressChanged -= Search_ProgressChanged;

                search.SearchCompleted -= Search_Completed;

            }

            // ResetState also hides the progress display that DoQuickReview showed.
            ResetState();

        }



        private void EnterFullscreen()

        {

            if (!_wasInFullScreen || _application == null)

                return;



            FullScreenTask fsTask = _application.GetTask<FullScreenTask>();

            // Full screen is restored only if the FullScreenTask reports it can run.
            if (fsTask.CanExecute(_application))

                fsTask.GoFullScreen(_application,_rect);

        }



        private void RenderOutput(ISearch search, RenderGroup rg,IRenderPanel oldRenderPanel)

        {

            if (search == null)

                return;



			// The result group is derived from the search and the searched group, while the panel
			// itself is generated from the searched group rg.
			RenderGroup searchResultRG = RenderGroupHelper.GenerateSearchResultRenderGroup(search, rg);



			if (_application == null)

				return;



			RenderPanel rp = RenderPanelHelper.GenerateBasicSearchPlaybackRenderPanel(rg);

			RenderPanelOutputContent rpoc = new RenderPanelOutputContent(rp);

			rpoc.Text = Syraro.Properties.Resources.OutputTabTitle_Search;

			rpoc.Type = PrimaryNavigationContextProvider.KEY_Search;

			rpoc.RenderGroup = searchResultRG;



			// The new tab is set and selected before OSD settings are copied onto its panel.
			_application.OutputManager.SetOutput(rpoc);

			_application.OutputManager.SelectOutput(rpoc);



			CopyOverlays(oldRenderPanel, rpoc.RenderPanel);

			// The search is registered as a seekable source of the new panel; Search_Completed
			// calls Play after this returns.
			rp.SeekableSources.Add(search);

        }



        private void CopyOverlays(IRenderPanel oldPanel, IRenderPanel newPanel)

        {

            // Items and their stream infos are paired by index up to the shorter list; e.g. 4 old
            // items and 3 new ones copy only the first 3, and pairs where either overlay is null
            // are skipped.
            for (int i = 0; i < oldPanel.Items.Count && i < newPanel.Items.Count; i++)

            {

                RenderPanelItem rpI = oldPanel.Items[i];

                RenderPanelItem rpN = newPanel.Items[i];

                for (int sri = 0; sri < rpI.StreamRenderInfos.Count && sri < rpN.StreamRenderInfos.Count; sri++)

                {

                    IVideoOverlay oldVo = rpI.StreamRenderInfos[sri].VideoOverlay;

                    IVideoOverlay newVo = rpN.StreamRenderInfos[sri].VideoOverlay;

                    if (oldVo != null && newVo != null)

                    {

                        newVo.SetOSDSettings(oldVo.GetOSDSettings());                       

                    }

                }

            }

        }



        private void ResetState()

        {

            _time = TimeSpan.Zero;

			_mgr = null;

            _renderPanels = null;

            _rg = null;

            _rect = Rectangle.Empty;

            _wasInFullScreen = false;



            // Progress is hidden only while an application is known; _application is cleared last.
            if (_application != null)

            {

                _application.MainPage.HideProgress();

                _application = null;

            }

        }





    }

    /// <summary>
    /// Pairs a duration with its display text; minutes becomes a TimeSpan, e.g. 90 gives 01:30:00,
    /// and ToString returns the text.
    /// </summary>
    class QROption

    {

        public TimeSpan Time;

        public string Text;



        public QROption(int minutes, string text)

        {

            Time = new TimeSpan(0, minutes, 0);

            Text = text;

        }



        public override string ToString()

        {

            return Text;

        }

    }

}
