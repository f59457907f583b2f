/*
 * Offers a motion mask task for one selected render panel item and, when run, shows a
 * MotionMaskWizard in the output manager's dashboard. CanExecute and OnExecute each scan the
 * item's video streams for a recorder whose DVR system is of the accepted type and whose user
 * holds ZoneAdmin. OnExecute receives no context of its own, so it repeats most of those checks.
 * The wizard keeps the application, context manager and render panel it was built with, hands that
 * panel to each MotionMaskPage it creates, and disposes the current page when the run ends.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.Context;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using Integral.Common.Persistence;
using Syraro.Properties;
using Microsoft.Win32;

namespace Syraro.Tasks
{
    public class MotionMaskTask : ApplicationTaskBase
    {
        public MotionMaskTask()
        {
            this.Name = Resources.MotionMask_TaskName;
            this.Category = Resources.Category_TabItem;
            this.Description = Resources.MotionMask_TaskDescription;
            this.Image = App.CreateImageSource("MotionConfig.png");
        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            // The running application comes from App, not from the parameter, and it is the one
            // used to look up the output manager.
            var app = App.IntegralApplication;
            // If not application running, can't execute.
            if (app == null)
                return false;

            // If no output context, can't execute.
            var outputMgr = ApplicationTaskHelpers.GetContextManager(CONTEXT_OUTPUT, application, specificContext);
            if (outputMgr == null)
                return false;

            // Streams the helper flags as alternate are excluded before any other output check.
            if (GrandeyeTaskHelper.IsGrandeyeStreamAlternate(outputMgr))
                return false;

            // If no output manager, can't execute.
            var objOutput = ApplicationTaskHelpers.GetOutputManager(app, outputMgr);
            if (objOutput == null)
            {
                return false;
            }

            // While a search-modify wizard or this task's own wizard occupies the dashboard, the
            // task is disabled so neither is replaced.
            if (objOutput.SelectedDashboard is ModifySearchWizard)
            {
                return false;
            }

            if (objOutput.SelectedDashboard is MotionMaskWizard)
                return false;

            // If there is a selected search, can't execute.
            var selectedSearch = ApplicationTaskHelpers.GetSelectedSearch(null, specificContext);
            if (selectedSearch != null)
                return false;

            // Items with no streams are dropped first, so one filled item plus any number of empty
            // selected ones still counts as exactly one.
            var selectedItems = GetNonEmptySelectedRenderPanelItems(outputMgr);
            if (selectedItems.Length == 1)
            {
                // Can only execute when the selected item is a DVR stream.
                foreach (var stream in selectedItems[0].Streams)
                {
                    if (stream.Type == StreamType.Video)
                    {
                        var recorder = stream.Source as IRecorder;
                        var dvrSystem = recorder != null ? recorder.DVRSystem : null;
                        // The first video stream whose recorder belongs to the accepted system
                        // type decides the result through the ZoneAdmin right; video streams from
                        // other sources are passed over, and if none matches the method falls
                        // through to false.
                        if (dvrSystem != null && dvrSystem.SystemType == SystemType.GrandEye) 
                            return dvrSystem.UserRights.HasRight(dvrSystem, UserRightList.ZoneAdmin);
                    }
                }
            }
            return false;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            // A null context is passed, so the output context is resolved from the application
            // alone.
            var outputMgr = ApplicationTaskHelpers.GetContextManager(CONTEXT_OUTPUT, application, null);
            if (outputMgr == null)
                return;

            var objOutput = ApplicationTaskHelpers.GetOutputManager(application, null);
            if (objOutput == null)
                return;

            var dashboard = objOutput.SelectedDashboard;
            if (dashboard is MotionMaskWizard)
                return;

            if (outputMgr == null)
                return;

            var selectedItems = GetNonEmptySelectedRenderPanelItems(outputMgr);
            if (selectedItems.Length == 1)
            {
                // Can only execute when the selected item is a DVR stream.
                foreach (var stream in selectedItems[0].Streams)
                {
                    if (stream.Type == StreamType.Video)
                    {
                        var recorder = stream.Source as IRecorder;
                        var dvrSystem = recorder != null ? recorder.DVRSystem : null;
                        if (dvrSystem != null && dvrSystem.SystemType == SystemType.GrandEye
                            && dvrSystem.UserRights.HasRight(dvrSystem, UserRightList.ZoneAdmin)
                            )
                        {
                            // The selection is read again, and the wizard is bound to the owner of
                            // its first non-empty item, which is the render panel later passed to
                            // each MotionMaskPage.
                            var wiz = new MotionMaskWizard(application, outputMgr, GetNonEmptySelectedRenderPanelItems(outputMgr).First().Owner);
                            objOutput.SetDashboard(wiz);
                        }
                    }
                }
            }
        }

        private RenderPanelItem[] GetNonEmptySelectedRenderPanelItems(IContextManager mgr)
        {
            return ApplicationTaskHelpers.GetSelectedItems<RenderPanelItem>(mgr).Where(item => item.Streams.Count > 0).ToArray();
        }
    }

    public class MotionMaskWizard : Wizard
    {
        public IntegralApplication Application { get; protected set; }
        public IContextManager ContextManager { get; protected set; }
        public IRenderPanel Panel { get; protected set; }

        public MotionMaskWizard(IntegralApplication app, IContextManager mgr, IRenderPanel panel)
        {
            Application = app;
            ContextManager = mgr;
            Panel = panel;
            Name = Resources.MotionMask_WizardName;
        }

        protected override object GetNextPage(object page, string result)
        {
            // The page and result arguments are ignored: every call builds a fresh MotionMaskPage
            // for the same panel.
            return new MotionMaskPage(Panel);
        }

         protected override void OnWizardEndRun(bool cancelled)
         {
             // The current page is disposed before the base handling, so a disposable page is
             // released whether the run finished or was cancelled.
             if (CurrentPage is IDisposable)
                 (CurrentPage as IDisposable).Dispose();
         
             base.OnWizardEndRun(cancelled);
         }
    }
}
