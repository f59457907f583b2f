using ObraNia.Context;
using ObraNia.UI;
using Integral.Common.Persistence;
using System.ComponentModel.Composition;
using System.Linq;

namespace Syraro.Tasks {
	/// <summary>
	/// Task for cancelling the connection process on a system
	/// </summary>
	[Export("Syraro.Tasks", typeof(IApplicationTask))]
	internal class CancelConnectSystemTask : ApplicationTaskBase {

		/// <summary>Constructor initializes properties</summary>
		public CancelConnectSystemTask() {
			Name = Properties.Resources.CancelConnectSystem_Name;
			Category = Properties.Resources.Category_TabItem;
			Description = Properties.Resources.CancelConnectSystem_Description;

			Image = App.CreateImageSource("CancelConnectSystem_Image.png");
		}

		/// <summary>
		/// See <see cref="ApplicationTaskBase.CanExecute(ObraNia.IntegralApplication, ObraNia.Context.IContextManager)"/>.
		/// </summary>
		protected override bool CanExecute(IntegralApplication application, IContextManager specificContext) {
			// Output context items
			IContextManager outputManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);
			// Without the output context there is no selection to act on.
			if (outputManager == null) {
				return false;
			}

			// Can run if any systems are connecting
			foreach (var system in application.GetOutputSelectedItems<IIntegralSystem>(specificContext)) {
				// A single connecting system is enough to enable the task.
				if (system.IsConnecting) {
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
				foreach (var system in application.GetOutputSelectedItems<IIntegralSystem>()) {
					if (system.IsConnecting) {
						// Systems that are already connected or idle are skipped, so this only
						// stops connections still in progress.
						chosen.DisconnectSystem(system);
					}
				}
			}
		}

	}
}
