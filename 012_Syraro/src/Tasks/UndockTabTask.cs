using ObraNia.Context;
using System.Windows;
using Integral.Common.Persistence;
using Syraro.Properties;

namespace Syraro.Tasks {
	/// <summary>
	/// Floats the selected output out of its docking tab into its own window.
	/// </summary>
	internal class UndockTabTask : ApplicationTaskBase {
		public UndockTabTask() {
			Name = Resources.UndockTab_Name;
			Description = Resources.UndockTab_Description;
			Category = Resources.Category_Tab;
			Image = App.CreateImageSource("UndockTab_Image.png");
		}

		protected override bool CanExecute(IntegralApplication application, IContextManager specificContext) {
			// The selected context must be CONTEXT_OUTPUT
			IContextManager contextManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);
			if (contextManager == null) {
				return false;
			}
			// Under BWRemoteMode without BWRestrictCameras, a render panel output cannot be
			// undocked.
			if (App.IntegralApplication.OutputManager.SelectedOutput is RenderPanelOutputContent) {
				if (LocalCache.Instance.Configurations.BWRemoteMode && !LocalCache.Instance.Configurations.BWRestrictCameras) return false;
			}
			// Our Host Control must be OutputContentControl which will be the direct parent
			// in the visual tree usually. The content will be the IOutputContent...
			IOutputManager outputManager = ApplicationTaskHelpers.GetOutputManager(application, specificContext);
			if (outputManager != null) {
				// Get the first OutputContentControl parent
				OutputContentControl hostControl = GetHostControl(outputManager.SelectedOutput as DependencyObject);
				// A full-screen host is excluded, and so is any host not docked in an OutputTab,
				// such as one that is already floating.
				if (hostControl != null && !hostControl.IsFullScreen) {
					// Now we make sure its docking host is OutputTab
					if (hostControl.DockingHost is OutputTab) {
						return true;
					}
				}
			}

			return false;
		}

		protected override void OnExecute(IntegralApplication application, object parameter) {
			// Float the selected output out of its tab
			IOutputManager outputManager = ApplicationTaskHelpers.GetOutputManager(application, null);
			if (outputManager != null) {
				// An explicit IOutputContent parameter takes precedence; otherwise the manager's
				// current selection is used.
				IOutputContent selectedOutputContent = parameter as IOutputContent;
				if (selectedOutputContent == null) {
					selectedOutputContent = outputManager.SelectedOutput;
				}

				if (selectedOutputContent != null) {
					outputManager.SetOutput(selectedOutputContent, SetOutputType.Float);
				}
			}
		}

		protected override void OnExecute(IntegralApplication application) {
			OnExecute(application, null);
		}

		#region Helper Methods

		/// <summary>
		/// Walks up the logical tree, not the visual tree, to the nearest OutputContentControl,
		/// including o itself. It returns null when o is null or has no such ancestor.
		/// </summary>
		private OutputContentControl GetHostControl(DependencyObject o) {
			while (o != null) {
				if (o is OutputContentControl) {
					return o as OutputContentControl;
				};
				o = LogicalTreeHelper.GetParent(o);
			}
			return null;
		}
		#endregion
	}
}
