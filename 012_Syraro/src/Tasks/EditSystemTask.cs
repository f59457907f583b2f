using System;
using System.Linq;
using Integral;
using Integral.Common.Persistence;
using ObraNia.Context;

namespace Syraro.Tasks
{
	/// <seealso cref="Syraro.Tasks.ApplicationTaskBase" />
	internal class EditSystemTask : ApplicationTaskBase
	{
		#region Constructors
		
		/// <summary>
		/// Initializes a new instance of the <see cref="EditSystemTask"/> class.
		/// </summary>
		public EditSystemTask()
		{
			Name = Properties.Resources.EditSystem_Name;
			Category = Properties.Resources.Category_TabItem;
			Description = Properties.Resources.EditSystem_Description;
			Image = App.CreateImageSource("EditSystem_Image.png");
		}

		#endregion // Constructors

		#region Base class overrides

		#region CanExecute
		/// <summary>
		/// Determines whether this instance can be executed in its current state.
		/// </summary>
		/// <param name="application">The application.</param>
		/// <param name="specificContext">The specific context.</param>
		/// <returns>
		///   <c>true</c> if this instance can be executed; otherwise, <c>false</c>.
		/// </returns>
		protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
		{
                // While setup is password-locked, editing is never allowed.
                var passwordProtectTask = App.IntegralApplication.GetTask<LockSetupTask>();
                if (passwordProtectTask != null && passwordProtectTask is LockSetupTask)
                {
                    var passwordProtect = passwordProtectTask as LockSetupTask;
                    if (passwordProtect.PasswordProtected)
                        return false;
                }
                // Enabled if at least one selected system is disconnected; connected ones cannot
                // be edited, and an empty selection disables the task.
                foreach (var integralSys in ApplicationTaskHelpers.GetOutputSelectedItems<IIntegralSystem>(application, specificContext))
                {
                    if (!integralSys.IsConnected)
                    {
                                return true;
                    }
                }
            return false;
		}
		#endregion // CanExecute

		#region OnExecute
		/// <summary>
		/// Called when the task is executed
		/// </summary>
		protected override void OnExecute(IntegralApplication application)
		{
            IOutputManager outputMngr = ApplicationTaskHelpers.GetOutputManager(application, null);
            if (outputMngr != null)
            {
                 // Only an open editor is replaced; other dashboards are left in place when the
                 // editor is set.
                 if (outputMngr.SelectedDashboard is AddEditSystemWizard)
                 {
                     // Close the exist Management Console
                     if (!outputMngr.CloseDashboard())
                         return;
                 }
                var systemList = ApplicationTaskHelpers.GetOutputSelectedItems<IIntegralSystem>(application).ToArray();
                // Selection may have changed since CanExecute, so emptiness is checked again
                // before opening the editor.
                if (systemList != null && systemList.Length > 0)
                {
                    outputMngr.SetDashboard(new AddEditSystemWizard(systemList));
                }
            }
        }
		#endregion // OnExecute

		#endregion // Base class overrides
	}
}
