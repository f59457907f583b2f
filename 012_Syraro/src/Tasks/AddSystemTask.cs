using ObraNia.UI;
using System.ComponentModel.Composition;
using System.Linq;

namespace Syraro.Tasks {
	/// <summary>
	/// Tasklet for adding a new system
	/// </summary>
	[Export("Syraro.Tasks", typeof(IApplicationTask))]
	internal class AddSystemTask : ApplicationTaskBase {

		/// <summary>Constructor initializes properties</summary>
		public AddSystemTask() {
			Name = Properties.Resources.AddSystem_Name;
			Category = Properties.Resources.Category_TabItem;
			Description = Properties.Resources.AddSystem_Description;

			Image = App.CreateImageSource("AddSystem_Image.png");
		}

		/// <summary>
		/// See <see cref="ApplicationTaskBase.CanExecute(ObraNia.IntegralApplication, ObraNia.Context.IContextManager)"/>.
		/// </summary>
		protected override bool CanExecute(IntegralApplication application, ObraNia.Context.IContextManager specificContext) {
			// Disable the Add System task if the setup is locked.
			var task = App.IntegralApplication.GetTask<LockSetupTask>();
			// A password-protected setup lock hides adding systems.
			if (task != null && task is LockSetupTask) {
				LockSetupTask lockTask = task as LockSetupTask;
				if (lockTask.PasswordProtected) return false;
			}

			// Adding is offered only while a system list output is selected, since the wizard adds
			// the new system to that list.
			return application.GetOutputSelectedItems<SystemListOutputContent>(specificContext).Any();
		}

		/// <summary>
		/// See <see cref="ApplicationTaskBase.OnExecute(ObraNia.IntegralApplication)"/>.
		/// </summary>
		protected override void OnExecute(IntegralApplication application) {
			var om = application.GetOutputManager();
			if (om != null) {
				// The wizard is shown only if the current dashboard agreed to close, which may
				// prompt to save its own changes.
				if (om.CloseDashboard()) {
					AddEditSystemWizard wiz = new AddEditSystemWizard();
					om.SetDashboard(wiz);
				}
			}
		}

	}
}
