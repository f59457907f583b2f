/*
 * Docks an output that sits in its own window back into the output manager. CanExecute walks up
 * the logical tree from the selected output to its OutputContentControl. It allows the command
 * only when that control is not full screen and is hosted by a Window. OnExecute passes the
 * content to the output manager again and selects it.
 */
using System;
using System.Windows;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using Syraro.Properties;

namespace Syraro.Tasks
{
    class DockTabTask : ApplicationTaskBase
    {
        public DockTabTask()
        {
            Name = Resources.DockTab_Name;
            Description = Resources.DockTab_Description;
            Category = Resources.Category_Tab;
            Image = App.CreateImageSource("DockTab_Image.png");
        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            IContextManager mgr = GetContextManager(CONTEXT_OUTPUT, application, specificContext);
            if (mgr == null)
                return false;

            IOutputManager oMgr = GetOutputManager(application, specificContext);
            if (oMgr != null)
            {
                // If the selected output is not a DependencyObject or has no OutputContentControl
                // above it, control is null and the task is unavailable.
                OutputContentControl control = GetHostControl(oMgr.SelectedOutput as DependencyObject);
                if (control != null)
                {
                    if (control.IsFullScreen == false)
                    {
                        if (control.DockingHost is System.Windows.Window)
                        {
                            return true; //Window will be docked
                        }
                    }
                }
            }
            return false;
        }

        protected override void OnExecute(IntegralApplication application, Object parameter)
        {
            IOutputManager mgr = GetOutputManager(application);
            if (mgr != null)
            {
                // The parameter may name a specific IOutputContent; if it is null or of another
                // type, the selected output is used, and if neither exists nothing happens.
                IOutputContent  content = parameter as IOutputContent;
                if (content == null)
                {
                    content = mgr.SelectedOutput;
                }
                if (content != null)
                {
                    // The content is passed to SetOutput with SetOutputType.Sort and only then
                    // selected.
                    mgr.SetOutput(content, SetOutputType.Sort);
                    mgr.SelectOutput(content);
                }
            }
        }

        /// <summary>
        /// The parameterless form delegates with a null parameter, so it docks the selected output.
        /// </summary>
        protected override void OnExecute(IntegralApplication application)
        {
            OnExecute(application, null);
        }

        /// <summary>
        /// Returns the nearest OutputContentControl at or above o in the logical tree, checking o
        /// itself first, or null if the walk reaches the root without finding one.
        /// </summary>
        private OutputContentControl GetHostControl(DependencyObject o)
        {
            while (o != null)
            {
                if (o is OutputContentControl)
                {
                    return o as OutputContentControl;
                }
                o = LogicalTreeHelper.GetParent(o);
            }
            return null;
        }
    }
}
