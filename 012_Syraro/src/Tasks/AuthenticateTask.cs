/*
 * Adds an Authenticate task that is offered only when a selected stream supports authentication,
 * and that opens the authentication wizard as the dashboard.
 * AuthenticateTask_AuthenticationProgressPage is a cancelable progress dialog driven by
 * authentication progress and completion events, which may arrive on threads other than the
 * dialog's.
 */
using System;
using System.Windows;
using System.Windows.Threading;

using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;

namespace Syraro.Tasks
{
	class AuthenticateTask : ApplicationTaskBase
	{
		public AuthenticateTask() :
			base()
		{
			this.Name = Syraro.Properties.Resources.Authenticate_Name;
			this.Category = Syraro.Properties.Resources.Category_Tab;
			this.Description = Syraro.Properties.Resources.Authenticate_Description;
			this.Image = App.CreateImageSource("Authenticate_Image.png");
		}

		protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
		{
			// Get the input context
			IContextManager inputCtx = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);
			if (inputCtx == null)
			{
				return false;
			}

			// Get all selected render panel items
			RenderPanelItem[] panelItems = ApplicationTaskHelpers.GetSelectedRenderPanelItems(null, inputCtx, true);

			// Returns true at the first stream in any selected panel item whose source is seekable
			// and reports authentication support; non-seekable sources are ignored.
			foreach (RenderPanelItem panelItem in panelItems)
			{
				foreach (IStreamRenderInfo renderInfo in panelItem.StreamRenderInfos)
				{
					ISeekableSource seekSrc = renderInfo.Source as ISeekableSource;

					if (seekSrc != null)
					{
						if (seekSrc.IsAuthenticationSupported(renderInfo))
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		protected override void OnExecute(IntegralApplication application)
		{
			IOutputManager outputManager = ApplicationTaskHelpers.GetOutputManager(application, null);

			if (outputManager != null)
			{
				// Does nothing if the wizard is already the selected dashboard, so running the
				// task again does not replace it.
				if (outputManager.SelectedDashboard is AuthenticateWizard)
					return;
				outputManager.SetDashboard(new AuthenticateWizard());
			}
		}
	}

	class AuthenticateTask_AuthenticationProgressPage : TaskDialog
	{
		public AuthenticateTask_AuthenticationProgressPage()
		{
			this.Title = Syraro.Properties.Resources.Authenticate_Progress_WindowTitle;
			this.Information = Syraro.Properties.Resources.Authenticate_Progress_MainInstruction;
			this.Height = 110.0;

			this.Commands.Add(DialogCommands.Cancel);
			this.Progress = true;
		}

		public void OnAuthenticateProgress(object sender, AuthenticateProgressEventArgs e)
		{
			if (this.CheckAccess())
			{
				if (e.NumSamples > 0)
				{
					// Counts both authentic and corrupt samples as processed; for example 30
					// authentic and 10 corrupt out of 80 samples gives 50 percent.
					this.ProgressPercentage = (double)(e.NumSamplesAuthentic + e.NumSamplesCorrupt) * 100.0 / (double)e.NumSamples;
				}
				else
				{
					// With zero samples the division would fail, so progress shows 0.
					this.ProgressPercentage = 0.0;
				}
			}
			else
			{
				// Called off the dialog's thread, the handler re-posts itself with the same
				// arguments to the dispatcher and returns at once.
				this.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new AuthenticateProgressEventHandler(OnAuthenticateProgress), sender, e);
			}
		}

		public void OnAuthenticateComplete(object sender, AuthenticateCompleteEventArgs e)
		{
			if (this.CheckAccess())
			{
				// Sets the bar to full and executes the Finish command on the dialog once
				// authentication completes.
				this.ProgressPercentage = 100.0;
				this.ExecuteCommand(DialogCommands.Finish);
			}
			else
			{
				this.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new AuthenticateCompleteEventHandler(OnAuthenticateComplete), sender, e);
			}
		}
	}
}
