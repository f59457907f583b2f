/*
 * Provides a task that reopens a search over a new time window in a wizard. CanExecute enables it
 * only when the context has a selected search, the selected output is not alarm content, and the
 * search's ApplySourceTimeOffset is false. OnExecute seeds a ModifySearchWizard with a clone of
 * the current panel's search, or with a new search covering the last 30 minutes. It then replaces
 * the output with an empty search panel and shows the wizard as the dashboard.
 */
using System;

using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using Syraro.Tasks.ModifySearch;

namespace Syraro.Tasks
{
	public class ModifySearchTask : ApplicationTaskBase
	{
		public ModifySearchTask()
		{
			Name = Properties.Resources.ModifySearch_Name;
			Category = Properties.Resources.Category_Tab;
			Description = Properties.Resources.ModifySearch_Description;

			Image = App.CreateImageSource("ModifySearch_Image.png");
		}


		protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
		{
			// The application argument is null here, so the selected search comes only from
			// specificContext.
			var search = ApplicationTaskHelpers.GetSelectedSearch(null, specificContext);
			if (search != null)
			{
                // don't allow the edit search if we are in alarm view
			    IOutputManager outputManager = ApplicationTaskHelpers.GetOutputManager(application, specificContext);
                if ((outputManager != null) && (outputManager.SelectedOutput is AlarmOutputContent)) return false;

                if (search.ApplySourceTimeOffset == false)
                {
                    // modifying is only allowed when source time offset is disabled
                    return true;
                }
			}

			return false;
		}

		protected override void OnExecute(IntegralApplication application)
		{
			var outputManager = ApplicationTaskHelpers.GetOutputManager(application, null);
			if (outputManager != null)
			{
				// Only allow one instance of this wizard
				if (outputManager.SelectedDashboard is ModifySearchWizard)
				{
					return;
				}

				var wizard = new ModifySearchWizard();
			    // The `as` cast gives null when the selected output is not a
			    // RenderPanelOutputContent, and the wizard then shows its new-search page with
			    // Next instead of Cancel and Update.
			    wizard.PreviousContent = outputManager.SelectedOutput as RenderPanelOutputContent;

				var renderPanel = RenderPanelHelper.GenerateBasicGroupBuilderRenderPanel();
				renderPanel.RegisterDragDropExtension(new SearchSetupDragDropExtension());

				var content = new RenderPanelOutputContent(renderPanel);
				content.Text = Properties.Resources.OutputTabTitle_Search;
				content.Type = PrimaryNavigationContextProvider.KEY_Search;
				content.RenderGroup = new RenderGroup(LayoutFormat.Auto);

			    if (wizard.PreviousContent is IRenderPanel)
			    {
			        var previousRenderPanel = wizard.PreviousContent as IRenderPanel;
			        if (previousRenderPanel.RenderGroup.IsSeekable)
			        {
			            var search = previousRenderPanel.RenderGroup.GetSeekableSource() as Search;
			            if (search != null)
			            {
			                // The search is cloned so that the wizard can change the times and
			                // dispose its copy without touching the search behind the previous
			                // panel.
			                wizard.Search = search.Clone();
                            // Only a Search has inputs to map; for any other seekable source the
                            // panel stays empty and the wizard runs a new search on what is put in it.
                            content.RenderGroup = RenderGroupHelper.GenerateSearchModificationRenderGroup(wizard.Search.InputStreams, previousRenderPanel.RenderGroup);
			            }
			        }
                    // The old output leaves the output manager, but the wizard still holds it in
                    // PreviousContent so that a Cancel can put it back.
                    outputManager.RemoveOutput();
			    }
			    else
			    {
			        wizard.Search = new Search();
			        wizard.Search.TimeEnd = DateTime.UtcNow;
                    // For example, running this at 12:00 UTC gives a window from 11:30 to 12:00
                    // UTC.
                    wizard.Search.TimeStart = wizard.Search.TimeEnd.AddMinutes(-30);
			    }


				// The new panel is placed before the dashboard is set, so the wizard's later reads
				// of SelectedOutput find this panel.
				outputManager.SetOutput(content, SetOutputType.Replace);
				outputManager.SetDashboard(wizard);
			}
		}
	}
}
