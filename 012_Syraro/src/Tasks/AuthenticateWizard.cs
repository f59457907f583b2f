/*
 * Runs authentication of the selected search as a two-page wizard: a progress page, then a results
 * page. OnWizardStartRun disables drag and drop on the selected panels, creates both pages, hooks
 * them to the search's progress and completion events, and starts authentication. GetNextPage
 * steps from progress to results, hiding transport controls while progress is shown.
 * OnWizardEndRun undoes all of this, detaching the handlers and clearing the pages and search so
 * the wizard holds no references afterwards.
 */
using System.Collections.Generic;
using System.Windows;

using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;

namespace Syraro.Tasks
{
	class AuthenticateWizard : ApplicationWizard
	{
		private AuthenticateTask_AuthenticationProgressPage progressPage = null;
		private AuthenticateTask_AuthenticationResultsWPF resultsPage = null; //Authenticate results page
		private SeekableSource seekableSearch = null;

		public AuthenticateWizard() : base()
		{
			this.Name = Syraro.Properties.Resources.Authenticate_Name;
			this.Description = Syraro.Properties.Resources.Authenticate_Description;
			this.Icon = App.CreateImageSource("Authenticate_Image.png");
		}

		#region ApplicationWizard Overrides

		protected override void OnWizardCancelled(IntegralApplication application)
		{
			SetRenderPanelTransportVisibility(true);
			// Relies on seekableSearch having been set by OnWizardStartRun.
			this.seekableSearch.AuthenticateCancel();
		}

		protected override void OnWizardStartRun(IntegralApplication application)
		{
			IContextManager inputCtx = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, null);

			if (inputCtx != null)
			{
				ISearch search = ApplicationTaskHelpers.GetSelectedSearch(null, inputCtx);

				if (search != null)
				{
					// Only a SeekableSource is authenticated here; any other search leaves the
					// pages and seekableSearch null.
					if (search is SeekableSource)
					{
						this.EnableDragDrop(application, false);

						progressPage = new AuthenticateTask_AuthenticationProgressPage();
						resultsPage = new AuthenticateTask_AuthenticationResultsWPF();

						seekableSearch = search as SeekableSource;
						resultsPage.AuthenticationTarget = seekableSearch;

						// Handlers are attached before Authenticate is called so that events it
						// raises reach both pages.
						seekableSearch.AuthenticateProgress += progressPage.OnAuthenticateProgress;
						seekableSearch.AuthenticateComplete += progressPage.OnAuthenticateComplete;
						seekableSearch.AuthenticateComplete += resultsPage.OnAuthenticateComplete;

						seekableSearch.Authenticate();
					}
				}
			}
		}

		/// <summary>
		/// Page order: null (start) to the progress page, progress page to the results page, and
		/// results page to null, which ends the wizard; any other page falls back to the base
		/// order.
		/// </summary>
		protected override object GetNextPage(object page, string result)
		{
			// Hide the transport controls while authenticating.
			if (page == null)
			{
				SetRenderPanelTransportVisibility(false);

				return progressPage;
			}
			else if (page is AuthenticateTask_AuthenticationProgressPage)
			{
				SetRenderPanelTransportVisibility(true);

				return resultsPage;
			}
			else if (page is AuthenticateTask_AuthenticationResultsWPF)
			{
				return null;
			}
			else
				return base.GetNextPage(page, result);
		}

		/// <summary>
		/// Disabling registers a DisableDragDropExtension on each selected render panel; enabling
		/// removes every such extension, so one enable undoes any number of disables.
		/// </summary>
		private void EnableDragDrop(IntegralApplication application, bool enable)
		{
			RenderPanel rp;
			// Enable or disable D&D for the panel.
			if (enable)
			{
				foreach (RenderPanel panel in ApplicationTaskHelpers
					.GetSelectedItems<RenderPanel>(application, null))
				{
					rp = panel;
					// Iterates over a copy so that removing from DragDropExtensions does not
					// disturb the enumeration.
					IList<IDragDropExtension> tempDragDropExtensions = 
						new List<IDragDropExtension>(rp.DragDropExtensions);

					foreach(IDragDropExtension ext in tempDragDropExtensions)
					{
						if (ext is DisableDragDropExtension)
							rp.DragDropExtensions.Remove(ext);
					}
				}
			}
			else
			{
				foreach (RenderPanel panel in ApplicationTaskHelpers
					.GetSelectedItems<RenderPanel>(application, null))
				{
					rp = panel;
					rp.RegisterDragDropExtension(new DisableDragDropExtension());
				}
			}
		}

		protected override void OnWizardEndRun(IntegralApplication application, bool cancelled)
		{
			this.EnableDragDrop(application, true);
			this.SetRenderPanelTransportVisibility(true);

			// Skipped when no seekable search was found at start; in that case the page fields are
			// null too.
			if (seekableSearch != null)
			{
				seekableSearch.AuthenticateProgress -= this.progressPage.OnAuthenticateProgress;
				seekableSearch.AuthenticateComplete -= this.progressPage.OnAuthenticateComplete;
				seekableSearch.AuthenticateComplete -= this.resultsPage.OnAuthenticateComplete;
			}

			this.progressPage = null;
			this.resultsPage = null;
			this.seekableSearch = null;
		}

		private void SetRenderPanelTransportVisibility(bool vis)
		{
			// A null result leaves all panels unchanged.
			IRenderPanel[] renderPanels = ApplicationTaskHelpers.GetNonEmptySelectedRenderPanels(this.Application, null);
			if (renderPanels != null)
			{

				foreach (IRenderPanel panel in renderPanels)
				{
					panel.IsTransportVisible = vis;
				}
			}
		}

		#endregion
	}
}
