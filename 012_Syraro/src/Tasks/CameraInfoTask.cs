/*
 * Opens the camera properties dialog for a selected recorder stream and, when asked, launches the
 * camera's web page. CanExecute enables the task only when the secondary context holds a selected
 * camera on a recorder whose DVR system grants the ConfigViewer right. OnExecute shows the dialog
 * modally and acts on its result.
 */
using System.Linq;
using ObraNia.Sources;
using System.Diagnostics;
using ObraNia.Context;

namespace Syraro.Tasks
{
    public class CameraInfoTask : ApplicationTaskBase
    {
        public CameraInfoTask()
        {
            Name = Syraro.Properties.Resources.CameraInfo_Name;
            Category = Syraro.Properties.Resources.Category_System;
            Description = Syraro.Properties.Resources.CameraInfo_Description;
            Image = App.CreateImageSource("Camera_Properties.png");
        }
        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            var dsApp = App.IntegralApplication;
            if (dsApp == null)
                return false;
            var contextManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_SECONDARY", application, specificContext);
            if (contextManager == null)
                return false;
            // The first node that passes every type check and has a non-null DVR system decides
            // the outcome; nodes after it are not examined.
            foreach (var node in contextManager.SelectedItems)
            {
                if (node.ContextObject != null && node.ContextObject is ICameraDetails)
                {
                    if ((node.ContextObject as IStream).Source != null &&
                        (node.ContextObject as IStream).Source is IRecorder)
                    {
                        var device = node.ContextObject as IStream;
                        var dvrSystem = ((IRecorder)device.Source).DVRSystem;
                        if (dvrSystem != null)
                            return dvrSystem.UserRights.HasRight(dvrSystem, UserRightList.ConfigViewer);
                    }
                }
            }
            return false;
        }
        protected override void OnExecute(IntegralApplication application)
        {
            var contextManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_SECONDARY", application, null);
            if (contextManager == null) return;
            // Takes the first selected stream; the dialog is only created if that stream also
            // carries camera details.
            var device = (from node in contextManager.SelectedItems
                          where node.ContextObject != null && node.ContextObject is IStream
                          select node.ContextObject as IStream).First();
            if (device != null && device is ICameraDetails)
            {
                var cameraInfo = new CameraInfoDlg(device as ICameraDetails);
                var dialog = cameraInfo.ShowDialog();
                // OK alone is not enough; the flag confirms that the web-page button was the one
                // pressed.
                if (dialog == System.Windows.Forms.DialogResult.OK)
                {
                    if (cameraInfo.GoToDeviceWebPage)
                        Process.Start(string.Format("http://{0}", (device as ICameraDetails).IPAddress));
                }
            }
        }
    }
}
