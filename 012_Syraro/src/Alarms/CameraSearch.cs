/*
 * Runs a time-bounded search over a set of cameras and opens the results in a new search playback
 * output tab. Search resets state and fetches the application, then DoSearch starts the
 * asynchronous search, shows progress, and pumps the Windows Forms message loop until
 * Search_Completed sets the completion flag. The completion flag is what links the search events
 * to that waiting loop, so both handlers are attached before PerformSearchAsync is called. When
 * cameras are found, RenderOutput builds the result panel, and CopyOverlays carries on-screen
 * display settings from a panel built for the input group over to the panel that is shown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;
using ObraNia.Sources;
using ObraNia.Sources.UI;

namespace Syraro.Alarms
{
	class CameraSearch
	{
		IntegralApplication _application;
		bool _searchComplete;

		public CameraSearch()
		{
			_application = App.IntegralApplication;
			_searchComplete = false;
		}

		/// <summary>
		/// Returns true only when the search reported at least one camera and its output was shown;
		/// returns false for an empty camera list or any exception.
		/// </summary>
		public bool Search(SearchParams searchParams)
		{
			ResetState();

			if (_application == null)
			_application = App.IntegralApplication;
			return DoSearch(searchParams) ;
		}

		bool DoSearch(SearchParams searchParams)
		{
			bool status = false;
			try
			{
				#region Search

				// An empty camera list skips all search work, and the method returns false.
				if (searchParams.Cameras.Count > 0)
				{
					ISearch search = new ObraNia.Sources.Search();
					search.InputStreams.AddRange(searchParams.Cameras);
					search.TimeEnd = searchParams.EndTime;
					search.TimeStart = searchParams.StartTime;
					search.ApplySourceTimeOffset = false;

					_searchComplete = false;

					search.SearchProgressChanged += Search_ProgressChanged;
					search.SearchCompleted += Search_Completed;

					_application.MainPage.ShowProgress(Properties.Resources.ModifySearch_Searching_MainInstruction, 0);
					search.PerformSearchAsync();

					// Blocks the caller while keeping the UI responsive: DoEvents lets the
					// completion event run on this thread, and the 20 ms sleep stops the loop from
					// spinning. If SearchCompleted never fires, this loop never ends.
					while (!_searchComplete)
					{
						Application.DoEvents();
						Thread.Sleep(20);
					}

					if (search.Cameras.Count > 0)
					{
						status = true;
						RenderGroup renderGroup = RenderGroupHelper.GenerateRenderGroup(search.InputStreams);
						RenderPanel oldRenderPanel = RenderPanelHelper.GenerateBasicSearchPlaybackRenderPanel(renderGroup);
						RenderOutput(search, renderGroup, oldRenderPanel);

						// Tell the software to play the search content.
						search.Play();
					}
				}

				#endregion
			}
			catch (Exception)
			{
				// Any failure reports false and hides the progress display so it is not left on
				// screen; ResetState in finally still runs afterwards.
				status = false;
				if (_application != null)
				{
					_application.MainPage.HideProgress();
				}
			}
			finally
			{
				// Clears the application reference and the flag, so each call to Search fetches
				// the application again.
				ResetState();
			}
			return status;
		}

		void Search_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			if (_application != null)
			{
				_application.MainPage.ShowProgress(Properties.Resources.ModifySearch_Searching_MainInstruction, e.ProgressPercentage);
			}
		}

		void Search_Completed(object sender, AsyncCompletedEventArgs e)
		{
			if (_application != null)
			{
				_application.MainPage.HideProgress();
			}

			ISearch s = sender as ISearch;
			if (s != null)
			{
				s.SearchProgressChanged -= Search_ProgressChanged;
				s.SearchCompleted -= Search_Completed;
			}

			// Releases the wait loop in DoSearch; the handlers are detached just before, so a
			// later event from the same search object does not reach this instance.
			_searchComplete = true;
		}

		void RenderOutput(ISearch search, RenderGroup rg, IRenderPanel oldRenderPanel)
		{
			if (search != null)
			{
				// Builds the group holding the search results from the search and the input group.
				RenderGroup newRenderGroup = RenderGroupHelper.GenerateSearchResultRenderGroup(search, rg);

				if (_application != null)
				{
					// The panel is built from the input group, so its no-results notice knows which
					// cells had streams; the result group is then shown in it.
					RenderPanel renderPanel = RenderPanelHelper.GenerateBasicSearchPlaybackRenderPanel(rg);

					RenderPanelOutputContent content = new RenderPanelOutputContent(renderPanel);
					content.Text = Syraro.Properties.Resources.OutputTabTitle_Search;
					content.Type = PrimaryNavigationContextProvider.KEY_Search; 
					content.RenderGroup = newRenderGroup;

					_application.OutputManager.SetOutput(content);

					CopyOverlays(oldRenderPanel, content.RenderPanel);

					// Tell the software to play the search content.
					search.Play();

					renderPanel.SeekableSources.Add(search);
				}
			}
		}

		/// <summary>
		/// Copies on-screen display settings between panels by position: item i of the old panel to
		/// item i of the new, and stream j to stream j, up to the shorter count at each level. With
		/// 4 old items and 3 new ones only the first 3 pairs are visited; pairs where either
		/// overlay is null are skipped.
		/// </summary>
		void CopyOverlays(IRenderPanel oldPanel, IRenderPanel newPanel)
		{
			for (int i = 0; i < oldPanel.Items.Count && i < newPanel.Items.Count; i++)
			{
				RenderPanelItem oldItem = oldPanel.Items[i];
				RenderPanelItem newItem = newPanel.Items[i];

				for (int j = 0; j < oldItem.StreamRenderInfos.Count && j < newItem.StreamRenderInfos.Count; j++)
				{
					IVideoOverlay oldOverlay = oldItem.StreamRenderInfos[j].VideoOverlay;
					IVideoOverlay newOverlay = newItem.StreamRenderInfos[j].VideoOverlay;

					if (oldOverlay != null && newOverlay != null)
					{
						newOverlay.SetOSDSettings(oldOverlay.GetOSDSettings());
					}
				}
			}
		}

		void ResetState()
		{
			_application = null;
			_searchComplete = false;
		}

		public class SearchParams
		{
			public SearchParams()
			{
				// Defaults to the last minute in UTC with an empty camera list, so a search with
				// default parameters returns false.
				this.StartTime = DateTime.UtcNow.AddMinutes(-1);
				this.EndTime = DateTime.UtcNow;
				this.Cameras = new CameraCollection();
			}

			public SearchParams(DateTime startTime, DateTime endTime, CameraCollection cameras)
			{
				this.StartTime = startTime;
				this.EndTime = endTime;
				this.Cameras = cameras;
			}


			public DateTime StartTime { get; set; }
			public DateTime EndTime { get; set; }
			public CameraCollection Cameras { get; set; }
		}
	}
}
