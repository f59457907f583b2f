using System;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.UI.Windows;
using Integral.Common.Utility;


namespace Syraro.Tasks
{
	/// <summary>
	/// Task for displaying FilterSamplesWizard
	/// ContextType -> CONTEXT_OUTPUT
	/// </summary>
	public class FilterSamplesTask : ApplicationTaskBase
	{
		/// <summary>
		/// Primary constructor.
		/// </summary>
		public FilterSamplesTask()
		{
			// Set Details Pane
			this.Name = Syraro.Properties.Resources.FilterSamples_Name;
			this.Category = Syraro.Properties.Resources.Category_Tab;
			this.Description = Syraro.Properties.Resources.FilterSamples_Description;
			this.Image = App.CreateImageSource( "FilterSamples_Image.png" );
		}

		/// <summary>
		/// Check if the Task is Available for the selected underlying Context.
		/// </summary>
		/// <param name="application">Single instance of the current application.</param>
		/// <param name="specificContext"> Context of the task</param>
		/// <returns>True, if the selected search supports filtering of included samples, false otherwise.</returns>
		protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
		{
			// Get ContextManager
			IContextManager contextManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);
			// With no output context there is nothing to filter.
			if (contextManager == null)
			{
				// No Context
				return false;
			}
			else
			{
				// Selected Search
				ISearch search = ApplicationTaskHelpers.GetSelectedSearch(null, contextManager);
				// Hidden unless the selected search can restrict its included samples.
				if (search != null)
				{
					return search.IsIncludedSamplesSupported;
				}
			}
			return false;
		}

		/// <summary>
		/// Execute the task to its full extent.
		/// </summary>
		/// <param name="application">Single instance of the current application.</param>
		protected override void OnExecute(IntegralApplication application)
		{
			//Get Output Manager
			IOutputManager outputManager = ApplicationTaskHelpers.GetOutputManager(application, null);
			if (outputManager != null)
			{
				// A second launch keeps the open filter dashboard instead of replacing it.
				if (outputManager.SelectedDashboard is FilterSamplesWizard)
				{
					// Already running
					return;
				}

				outputManager.SetDashboard(new FilterSamplesWizard());
			}
		}
	}
}
