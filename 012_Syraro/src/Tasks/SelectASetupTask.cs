/*
 * Setup-menu task that brings the setup wizard into the main output area. On execution it gets the
 * output manager and, if an output already holds a wizard, selects that one; otherwise it wraps a
 * new SelectASetupWizard in a WizardOutputContent and sets it as the output.
 */
using System.Windows;
using System.Windows.Controls;
using ObraNia.Sources.Context;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;

namespace Syraro.Tasks
{
	class SelectASetupTask : ApplicationTaskBase
	{
		public SelectASetupTask()
		{
			this.Name = Syraro.Properties.Resources.SelectASetup_Name;
			this.Category = Syraro.Properties.Resources.Category_System;
			this.Description = Syraro.Properties.Resources.SelectASetup_Description;
		}

		protected override bool CanExecute(IntegralApplication application, ObraNia.Context.IContextManager specificContext)
		{
			// Returns false for every application and context, so this check never reports the
			// task as runnable.
			return false;
		}

		protected override void OnExecute(IntegralApplication application)
		{
			IOutputManager outputManager = ApplicationTaskHelpers.GetOutputManager(application, null);

			if (outputManager != null)
			{
				// The first wizard output found ends the method, so no second menu is created.
				foreach (IOutputContent oc in outputManager.Outputs)
				{
					if (oc is WizardOutputContent)
					{
						outputManager.SelectedOutput = oc;
						return;
					}
				}

				/** No menu found, so we'll display a new one. **/
				Wizard menuWizard = null;
				IOutputContent soc = outputManager.SelectedOutput;
				if (soc is WizardOutputContent)
				{
					WizardOutputContent swoc = soc as WizardOutputContent;

					menuWizard = swoc.Wizard;

					if (!menuWizard.IsRunning)
						menuWizard.Run(swoc);
				}
				else
				{
					WizardOutputContent menuWizContent = new WizardOutputContent(new SelectASetupWizard());
					outputManager.SetOutput(menuWizContent);
				}
			}
		}
	}
}
