/*
 * Runs a search over a user-chosen time range and shows the results in a new playback panel.
 * GetNextPage(null) opens the time entry page. On Next or Update it loads the streams of the
 * current panel into the search, starts it asynchronously and shows a searching dialog.
 * Search_Completed then either turns that dialog into a no-results page with Back, or builds the
 * result panel and forces Finish. The _search, _previousContent and _cancelExecuted fields carry
 * state between these steps and the cancel handler, and the Status events report progress.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;

namespace Syraro.Tasks
{
	public class ModifySearchWizard : ApplicationWizard, IGenerateStatus
	{
		#region Fields (3)

		/// <summary>
		/// Owned by the wizard. DestroySearch disposes it on cancel, on Back, or when the result
		/// content is disposing. On success it is handed to the new panel's SeekableSources.
		/// </summary>
		private ISearch _search;
		/// <summary>
		/// The tab to restore on an early Cancel. It is disposed and set to null as soon as a
		/// search starts or completes, so after that point it can no longer be restored.
		/// </summary>
		private IOutputContent _previousContent;
        /// <summary>
        /// True only when the most recent completed page ended with the Cancel command.
        /// </summary>
        private bool _cancelExecuted;

		#endregion Fields

		#region Constructors (1)

		public ModifySearchWizard()
		{
			Name = Properties.Resources.ModifySearch_Name;
			Description = Properties.Resources.ModifySearch_Description;
			Icon = App.CreateImageSource("ModifySearch_Image.png");
		}

		#endregion Constructors

		#region Properties (2)

		public IOutputContent PreviousContent
		{
			get { return _previousContent; }
			set { _previousContent = value; }
		}

		public ISearch Search
		{
			get { return _search; }
			set { _search = value; }
		}

		#endregion Properties

		#region Methods (8)

		// Protected Methods (8) 

		protected override void OnWizardStartRun(IntegralApplication application)
		{
			// Reset the state of the cancel flag
		    _cancelExecuted = false;
		}

		/// <summary>
		/// No work is needed here; cleanup happens in OnWizardCancelled and Search_Completed.
		/// </summary>
		protected override void OnWizardEndRun(IntegralApplication application, bool cancelled)
		{
		}

		protected override void OnWizardCancelled(IntegralApplication application)
		{
			// The search is destroyed first on every cancel path, whichever branch follows.
			DestroySearch();

            // The Cancel command exists only on the edit variant of the time entry page, before
            // any search has disposed the previous content.
            if (_cancelExecuted)
            {
                // Since they selected the roll back option set the output to the previous content
                application.OutputManager.SetOutput(_previousContent, SetOutputType.Replace);
            }
            else
            {
                // They moved past the cancel point so lets discard the previous
                // content
                if (_previousContent != null)
                {
                    // In most cases starting the search has already disposed this content and set
                    // it to null, which is why the null check is needed.
                    _previousContent.Dispose();
                    _previousContent = null;
                }
            }
		}

        protected override void OnWizardPageCompleted(object page, string result)
        {
            // This is overwritten on every page completion, so a later page clears an earlier
            // Cancel.
            _cancelExecuted = (result == DialogCommands.Cancel.Name);

            base.OnWizardPageCompleted(page, result);
        }

		protected override bool OnWizardCanExecute(object page, ICommand command, object parameter)
		{
			if (page is SearchTimeEntryMasterPage)
			{
				var timeEntry = page as SearchTimeEntryMasterPage;
				// On the time entry page, Next and Update stay disabled unless the panel has
				// streams and the time range is valid. The time format label is refreshed on each
				// query as a side effect.
				if (command == DialogCommands.Next || command == SearchTimeEntryMasterPage.UpdateCommand)
				{
					IRecorder anyRecorder = null;
					var previousRenderPanel = Application.OutputManager.SelectedOutput as IRenderPanel;

				    bool anyVideo = false;
				    if (previousRenderPanel != null)
				    {
				        var renderGroup = previousRenderPanel.RenderGroup;
				        // The first item that has streams decides; the source of its first stream
				        // supplies the recorder used for the server time label.
				        foreach (var renderGroupItem in renderGroup.Items.Values)
				        {
				            if (renderGroupItem.Streams.Count > 0)
				            {
				                anyVideo = true;
                                anyRecorder = renderGroupItem.Streams[0].Source as IRecorder;
				                break;
				            }
				        }
				    }

					switch (ApplicationTimeFormat.SelectedTimeFormat)
					{
						case ClientTimeFormat.LocalTime:
							timeEntry.TimeFormat = Properties.Resources.SearchCriteria_TimeFormat_LocalTime;
							break;

						case ClientTimeFormat.GMT:
							timeEntry.TimeFormat = Properties.Resources.SearchCriteria_TimeFormat_GMT;
							break;

						case ClientTimeFormat.ServerTime:
							timeEntry.TimeFormat = Properties.Resources.SearchCriteria_TimeFormat_ServerTime;
                            if (anyRecorder != null)
				            {
				                var recorderBias = anyRecorder.RecorderLocalTimeBias;
                                // This appends the recorder system name and the bias text in
                                // brackets after the server time label.
                                timeEntry.TimeFormat += " [" + anyRecorder.DVRSystem.Name + " (" + recorderBias.ToString() + ") ]";
				            }
							break;
					}

				    // The check comes after the label update, so the label stays current even
				    // while the command is disabled.
				    if (!anyVideo)
				    {
				        return false;
				    }

					// The start must be strictly before the end; for example, 12:00 to 12:00 is
					// rejected.
					if (timeEntry.TimeStart >= timeEntry.TimeEnd)
					{
						// Time s_is invalid, dont allow user to next
						return false;
					}

					if (timeEntry.TimeStart == DateTime.MinValue)
					{
						// StartTime has not been set yet, dont allow user to next
						return false;
					}

					if (timeEntry.TimeEnd == DateTime.MaxValue)
					{
						// EndTime has not been set yet, dont allow user to next
						return false;
					}
				}
			}
			else if (page is TaskDialog)
			{
				if (command == DialogCommands.Back)
				{
					if (_search != null)
					{
						if (_search.IsBusy)
						{
							// We are waiting for the search to complete, dont allow back command
							return false;
						}

                        if (_search.OutputStreams.Count == 0)
                        {
                            // We had no results, allow user to go back
                            return true;
                        }
					}

					// Back is blocked while a search runs, when there are results, or when no
					// search exists.
					return false;
				}
			}

			// Other pages and commands follow the base wizard rules.
			return base.OnWizardCanExecute(page, command, parameter);
		}

		protected override object GetNextPage(object page, string result)
		{
			if (page == null)
			{
				return GenerateSearchTimeEntryPage();
			}
			if (page is SearchTimeEntryMasterPage)
			{
				if (result == DialogCommands.Back.Name)
				{
					// Back from the time entry page drops the search and restores the previous
					// tab, and no further page is returned.
					DestroySearch();
					Application.OutputManager.SetOutput(_previousContent, SetOutputType.Replace);
					return null;
				}
				else
				{
					var renderPanel = Application.OutputManager.SelectedOutput as IRenderPanel;
					var timeEntry = page as SearchTimeEntryMasterPage;
					// A previous panel that was not seekable gave no search to clone, so a new one
					// is run on the streams now in the panel.
					if (_search == null)
						_search = new Search();
                    if (renderPanel != null)
                    {
                        // The input streams are rebuilt from everything now in the panel, so
                        // changes made to the panel since the wizard opened are included in the
                        // search.
                        _search.InputStreams.Clear();
                        foreach (var renderPanelItem in renderPanel.Items)
                        {
                            _search.InputStreams.AddRange(renderPanelItem.Streams);
                        }
                    }

					// The times are copied exactly as entered; no time zone conversion happens
					// here.
					_search.TimeStart = timeEntry.TimeStart;
					_search.TimeEnd = timeEntry.TimeEnd;

					OnStatus(Properties.Resources.ModifySearch_Searching_MainInstruction, 0);

					// From this point Cancel can no longer restore the previous tab.
					if (_previousContent != null)
					{
						_previousContent.Dispose();
						_previousContent = null;
					}

					// The handlers are attached before the search starts so that no early event is
					// missed; Search_Completed removes them.
					_search.SearchProgressChanged += Search_Progress;
					_search.SearchCompleted += Search_Completed;
					_search.PerformSearchAsync();

					return GenerateSearchingPage();
				}
			}
			else
			{
				if (result == DialogCommands.Back.Name && Pages.Count > 1)
				{
					// Starting from pages [time entry, searching], this returns the time entry
					// page, so Back re-enters it and a new Next reuses the existing search.
					Pages.Pop();			// remove current page
					return Pages.Pop();		// temporarily remove new current page
				}

				return null;
			}
		}

		private object GenerateSearchTimeEntryPage()
		{
            var timeEntryPage = new SearchTimeEntryMasterPage();

			// The edit variant is shown when there is a tab to return to; otherwise the new-search
			// variant with Next is shown.
			if (_previousContent != null)
			{
				timeEntryPage.MainInstruction = Properties.Resources.ModifySearch_MainInstruction_Edit;
				timeEntryPage.Information = Properties.Resources.ModifySearch_Information_Edit;
				timeEntryPage.Commands.Add(DialogCommands.Cancel);
				timeEntryPage.Commands.Add(SearchTimeEntryMasterPage.UpdateCommand);
			}
			else
			{
				timeEntryPage.MainInstruction = Properties.Resources.ModifySearch_MainInstruction;
				timeEntryPage.Information = Properties.Resources.ModifySearch_Information;
				timeEntryPage.Commands.Add(DialogCommands.Next);
			}

            if (_search != null)
			{
				timeEntryPage.TimeStart = _search.TimeStart;
				timeEntryPage.TimeEnd = _search.TimeEnd;
			}
			else
			{
                 // With no search, the page defaults to the last 30 minutes in UTC.
                 var gmtTime = DateTime.UtcNow;
                 timeEntryPage.TimeEnd = gmtTime;
                 timeEntryPage.TimeStart = gmtTime.AddMinutes(-30);
			}
            
			return timeEntryPage;
		}

		private object GenerateSearchingPage()
		{
			// The height of 160 matches the no-results layout that Search_Completed applies later.
			return new TaskDialog
			{
				MainInstruction = Properties.Resources.ModifySearch_Searching_MainInstruction,
				Information = Properties.Resources.ModifySearch_Searching_Information,
				Height = 160
			};
		}

		private void DestroySearch()
		{
			if (_search != null)
			{
				// Setting the field to null makes repeated calls do nothing.
				_search.Dispose();
				_search = null;
			}
		}

		private void Search_Progress(object sender, ProgressChangedEventArgs e)
		{
			// Forwards the search's progress percentage to Status listeners.
			OnStatus(Properties.Resources.ModifySearch_Searching_MainInstruction, e.ProgressPercentage);
		}

		private void Search_Completed(object sender, EventArgs e)
		{
			// Status completion is signalled even when the wizard has already stopped, so
			// listeners can clear progress.
			OnStatusComplete();

            if (!IsRunning)
	        {
                // User cancelled out of wizard, possibly with back option
                // We are no longer wanting results from this search task so
                // just exit out.
                return;
	        }

			// The local copy keeps the search reachable even if DestroySearch sets _search to null
			// later in this method.
			var search = _search;
			if (search != null)
			{
				search.SearchProgressChanged -= Search_Progress;
				search.SearchCompleted -= Search_Completed;

				// Results are shown only while the searching dialog is the current page.
				var taskDialog = CurrentPage as TaskDialog;
				if (taskDialog != null)
				{
                    if (search.OutputStreams.Count == 0)
					{
						taskDialog.MainInstruction = Properties.Resources.ModifySearch_NoResults_MainInstruction;
						taskDialog.Information = Properties.Resources.ModifySearch_NoResults_Information;
						taskDialog.Commands.Add(DialogCommands.Back);
						taskDialog.Height = 160;
						// Forces the commands to be evaluated again so that Back becomes enabled
						// now that IsBusy is false.
						CommandManager.InvalidateRequerySuggested();
					}
					else
					{
						ForcePageTransition(DialogCommands.Finish.Name);

					    RenderGroup previousRenderGroup = null;

                        // When the selected output is not a render panel, a render group is built
                        // from the search's input streams instead.
                        var renderPanel = Application.OutputManager.SelectedOutput as IRenderPanel;
                        if (renderPanel != null)
                        {
                            previousRenderGroup = renderPanel.RenderGroup;
                        }
                        else
                        {
                            previousRenderGroup = RenderGroupHelper.GenerateRenderGroup(search.InputStreams);
                        }

                        var renderGroup = RenderGroupHelper.GenerateSearchResultRenderGroup(search, previousRenderGroup);

						// The playback panel is built on the previous group; the result group is
						// assigned only after the content has been placed.
						var newRenderPanel = RenderPanelHelper.GenerateBasicSearchPlaybackRenderPanel(previousRenderGroup);

						var content = new RenderPanelOutputContent(newRenderPanel);
						content.Text = Properties.Resources.OutputTabTitle_Search;
						content.Type = PrimaryNavigationContextProvider.KEY_Search;

						if (_previousContent != null)
						{
							_previousContent.Dispose();
							_previousContent = null;
						}

					    // When no result group is produced, the content keeps its default layout.
					    if (renderGroup != null)
					    {
					        content.LayoutFormat = renderGroup.Layout;
					    }

                        Application.OutputManager.SetOutput(content, SetOutputType.Replace);                        
                        content.RenderGroup = renderGroup;

						// If the placed content is already disposing, the search is dropped.
						// Otherwise it plays and is registered with the panel, which then holds
						// it.
						if (content.Disposing)
						{
							DestroySearch();
						}
						else
						{
                            search.Transport.Play();
						    newRenderPanel.SeekableSources.Add(search);
						}
					}
				}
			}
			else
			{
				// The search object got destroyed without the wizard being destroyed.
				// We can't redo an edit at this point. Just cancel out and return to 
				// the previous content
				ForcePageTransition(DialogCommands.Cancel.Name);
			}
		}

		#endregion Methods

        #region IGenerateStatus Members

        /// <summary>
        /// Raised with progress 0 when a search starts, and then with the search's progress
        /// percentages.
        /// </summary>
        public event EventHandler<StatusEventArgs> Status;
	    public event EventHandler StatusComplete;

	    private void OnStatus(string status,int progress)
        {
            // Copying the delegate to a local first means that a handler removed between the null
            // check and the call cannot cause a null invocation.
            EventHandler<StatusEventArgs> temp = Status;
            if (temp != null)
            {
                temp(this, new StatusEventArgs(status,progress));
            }
        }

        private void OnStatusComplete()
        {
            EventHandler temp = StatusComplete;
            if (temp != null)
            {
                temp(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
