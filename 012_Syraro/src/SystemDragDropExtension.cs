/*
 * Lets an IIntegralSystem or IDVRSystem be dropped onto a render panel by replacing the dragged
 * data with a RenderGroup built from it. IsDropSupported first finds the DVR system behind the
 * data and refuses the drop when bandwidth limits apply. It then offers a Copy effect if a group
 * could be generated. NotifyDrop generates the group again without the bandwidth check. Neither
 * method marks the drop as handled.
 */
using System;
using System.Linq;
using ObraNia.Sources.UI;
using ObraNia.Sources;
using System.Windows;
using Integral.Common.Persistence;

namespace Syraro
{
    class SystemDragDropExtension : IDragDropExtension
    {
        public bool IsDropSupported(IRenderPanel panel, RenderPanelItem item, ref object data, ref DragDropEffects effect, System.Windows.DragDropKeyStates keyStates, out bool handled)
        {
            handled = false;
            effect = DragDropEffects.None;
            if (data is IIntegralSystem || data is IDVRSystem)
            {
                IDVRSystem dvrSystem = GetDvrSystem(data);
                if (ShouldRestrictBandwidth(dvrSystem))
                {
                    return false;
                }
                RenderGroup newRg = RenderGroupHelper.GenerateRenderGroup(data);
                if (newRg != null)
                {
                    data = newRg;
                    effect = DragDropEffects.Copy;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Restricts only in remote mode. If camera streams are not limited one by one, any remote
        /// system is refused. Otherwise it counts cameras with video across connected recorders and
        /// refuses when that count exceeds MaxCameraStreams. For example, connected recorders with
        /// 3 and 2 such cameras against a maximum of 4 give 5 &gt; 4, so the drop is restricted.
        /// </summary>
        private static bool ShouldRestrictBandwidth(IDVRSystem dvrSystem)
        {
            bool shouldRestrict = false;
            if (dvrSystem != null && dvrSystem.RemoteModeEnabled)
            {
                int camCount = 0;

                if (dvrSystem.RestrictCameraStreams)
                {
                    camCount += dvrSystem.Recorders
                        .Where(recorder => recorder.IsConnected)
                        .Select(recorder => recorder.Streams.Cameras)
                        .Select(cameras => cameras.Count(camera => camera.HasVideo))
                        .Sum();

                    shouldRestrict = camCount > dvrSystem.MaxCameraStreams;
                }
                else
                {
                    shouldRestrict = true;
                }
            }
            return shouldRestrict;
        }

        /// <summary>
        /// An IIntegralSystem yields its DvrSystem; other data is cast directly, so anything that
        /// is not a DVR system gives null and is never restricted.
        /// </summary>
        private static IDVRSystem GetDvrSystem(object data)
        {
            IIntegralSystem integralSystem = data as IIntegralSystem;
            if (integralSystem != null)
                return integralSystem.DvrSystem;

            return data as IDVRSystem;
        }

        public void NotifyDrop(IRenderPanel panel, RenderPanelItem item, ref object data, ref DragDropEffects effect, DragDropKeyStates keyStates, out bool handled)
        {
            handled = false;
            effect = DragDropEffects.None;
            if (data is IIntegralSystem || data is IDVRSystem)
            {
                RenderGroup newRg;
                newRg = RenderGroupHelper.GenerateRenderGroup(data);
                if (newRg != null)
                {
                    data = newRg;
                    effect = DragDropEffects.Copy;
                }
            }
        }

        public void NotifyDropElsewhere(IRenderPanel panel, RenderPanelItem item, object data)
        {
        }
    }
}
