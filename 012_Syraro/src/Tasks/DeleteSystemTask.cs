using ObraNia.Sources;
using ObraNia.UI;
using Integral.Common.Persistence;
using System;
using System.ComponentModel.Composition;
using System.Linq;

namespace Syraro.Tasks {
	/// <summary>
	/// Tasklet for deleting a system
	/// </summary>
	[Export("Syraro.Tasks", typeof(IApplicationTask))]
	internal class DeleteSystemTask : ApplicationTaskBase {

		/// <summary>Constructor initializes properties</summary>
		public DeleteSystemTask() {
			Name = Properties.Resources.DeleteSystem_Name;
			Category = Properties.Resources.Category_TabItem;
			Description = Properties.Resources.DeleteSystem_Description;

			Image = App.CreateImageSource("DeleteSystem_Image.png");
		}

		/// <summary>
		/// See <see cref="ApplicationTaskBase.CanExecute(ObraNia.IntegralApplication, ObraNia.Context.IContextManager)"/>.
		/// </summary>
		protected override bool CanExecute(IntegralApplication application, ObraNia.Context.IContextManager specificContext) {
			// Disable the Delete System task if the setup is locked.
			var task = App.IntegralApplication.GetTask<LockSetupTask>();
			if (task != null && task is LockSetupTask) {
				LockSetupTask lockTask = task as LockSetupTask;
				// A password-protected setup lock hides deleting systems.
				if (lockTask.PasswordProtected) return false;
			}
			
			//need to loop through and see if there are any systems that can be deleted.
			foreach (var system in application.GetOutputSelectedItems<IIntegralSystem>(specificContext)) {
				// Enabled if at least one selected system is disconnected; connected ones are
				// filtered again when the task runs.
				if (!system.IsConnected) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// See <see cref="ApplicationTaskBase.OnExecute(ObraNia.IntegralApplication)"/>.
		/// </summary>
		protected override void OnExecute(IntegralApplication application) {
			SystemListOutputContent chosen = application.GetOutputSelectedItems<SystemListOutputContent>().FirstOrDefault();
			if (chosen != null) {
				IIntegralSystem[] systems = application.GetOutputSelectedItems<IIntegralSystem>().ToArray();
				string singleName = Properties.Resources.ConfirmDelete_MultipleSystems;
				// A single selection is confirmed by name; otherwise a generic multi-system text
				// is shown.
				if (systems.Length == 1) singleName = systems[0].Name;
				// Changes are batched until disposal, and the scope is released even if the user
				// declines.
				using (IDisposable defer = LocalCache.Instance.Systems.DeferChanges()) {
					if (application.ConfirmDelete(singleName)) {
						foreach (IIntegralSystem system in systems) {
							// Double check to make sure that the system still does not have an active connection left
							if ((system.DvrSystem != null && system.DvrSystem.ConnectionStatus == ConnectionState.Connected) || system.DataSource != null) {
								// System has some active connection remaining so do not delete
							} else {
								chosen.SystemList.Remove(system);
							}
						}
						// Saving runs only after confirmation, and it runs even if every system
						// was skipped.
						LocalCache.Instance.Save();
					}
				}
			}
		}

	}
}
