/*
 * Offers a task that toggles the diagnostic wizard dashboard for the selected systems. Each
 * CanExecute call refreshes the cached system list from the current output selection. OnExecute
 * closes the wizard if it is already showing, or otherwise installs the one wizard instance the
 * task keeps. The Systems property wraps that cached list, so it reflects whatever the last
 * CanExecute call saw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integral.Common.Persistence;
using ObraNia.Sources;
using ObraNia.Context;
using ObraNia.UI.Windows;
using Syraro.ConnectionMgmt.Tasks.Diagnostics;
using Syraro.Properties;

namespace Syraro.Tasks
{
    public class DiagnosticTask : ApplicationTaskBase
    {
        private IEnumerable<IIntegralSystem> _systems = null;
        /// <summary>
        /// One wizard per task, so reopening the dashboard reuses the same object.
        /// </summary>
        private DiagnosticWizard _wizard = new Syraro.ConnectionMgmt.Tasks.Diagnostics.DiagnosticWizard();

        public DiagnosticTask()
        {
            Name = Resources.Diagnostics_Name;
            Description = Resources.Diagnostics_Description;
            Category = Resources.Category_TabItem;
            Image = App.CreateImageSource("Diagnostics_Image.png");
        }

        public SystemsToDiagnose Systems
        {
            get
            {
                return new SystemsToDiagnose(_systems);
            }
            set
            {
                // A null assignment is ignored, which keeps the list from the last CanExecute
                // call.
                if (value != null)
                    _systems = value;
            }
        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            // The systems are read through the global application object, not the application or
            // context passed in, and are materialised so the counts below walk a fixed array.
            _systems = ApplicationTaskHelpers.GetOutputSelectedItems<IIntegralSystem>(App.IntegralApplication).ToArray(); ;
            bool ret = ApplicationTaskHelpers.GetOutputSelectedItems<SystemListOutputContent>(application, specificContext).Any();                            
            var disconnectedSystems = from system in (_systems)
                                      where (system.ConnectionState == ConnectionState.Uninitialized) ||
                                            (system.ConnectionState == ConnectionState.Disconnected) ||
                                            (system.ConnectionState == ConnectionState.Authenticating) ||
                                            (system.ConnectionState == ConnectionState.Connecting)
                                      select system;

                        
            // The task is enabled only when a system list output is selected, at least one system
            // is selected, and none is uninitialised, disconnected, authenticating or connecting.
            // For example, two selected systems with one of them Connecting gives false.
            ret = ret && (_systems.Count() > 0 && disconnectedSystems.Count() == 0);
            return ret;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            IOutputManager outputMgr = ApplicationTaskHelpers.GetOutputManager(application, null);
            if (outputMgr != null)
            {
                Wizard wizard = outputMgr.SelectedDashboard;
                if (wizard is DiagnosticWizard)
                    outputMgr.CloseDashboard();
                else
                    outputMgr.SetDashboard(_wizard);
            }
        }
    }
}
