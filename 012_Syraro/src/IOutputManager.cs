/*
 * Manages a list of output contents and a list of Wizard dashboards, each with a selected item.
 * Outputs can be selected, set, removed or closed, and dashboards can be set, removed or closed.
 * Most of these calls return bool, while the Remove calls return the item they removed. GetOutput
 * and GetDashboard look up one from the other, and per-wizard data is stored and read by string
 * key.
 */
using System;
using System.Collections.Generic;

namespace Syraro
{
    public interface IOutputManager
    {
        IList<IOutputContent> Outputs { get; }
        IList<ObraNia.UI.Windows.Wizard> Dashboards { get; }

        IOutputContent SelectedOutput { get; set; }
        ObraNia.UI.Windows.Wizard SelectedDashboard { get; set; }

        bool SelectOutput(string type);
        void SelectOutput(IOutputContent content);
        bool SetOutput(IOutputContent content);
        /// <summary>
        /// The SetOutputType value chooses where the content goes, and the single-argument overload
        /// takes no placement.
        /// </summary>
        bool SetOutput(IOutputContent content, SetOutputType type);
        bool SetOutput(IOutputContent newContent, IOutputContent contentToReplace);
        bool SetDashboard(ObraNia.UI.Windows.Wizard wizard);
        bool SetDashboard(ObraNia.UI.Windows.Wizard wizard, IOutputContent output);
        IOutputContent RemoveOutput();
        IOutputContent RemoveOutput(IOutputContent content);
        bool CloseOutput();
        void CloseTempOutput();
        bool CloseOutput(IOutputContent content);
        ObraNia.UI.Windows.Wizard RemoveDashboard();
        ObraNia.UI.Windows.Wizard RemoveDashboard(ObraNia.UI.Windows.Wizard wizard);
        bool CloseDashboard();
        bool CloseDashboard(ObraNia.UI.Windows.Wizard wizard);
        IOutputContent GetOutput(ObraNia.UI.Windows.Wizard wizard);
        ObraNia.UI.Windows.Wizard GetDashboard(IOutputContent content);



        /// <summary>
        /// These raise when the outputs change, when a tab closes, and when the selection changes.
        /// </summary>
        event EventHandler OutputChanged;
        event EventHandler OutputTabClosed;
        event EventHandler SelectedOutputChanged;

        object GetContentData(ObraNia.UI.Windows.Wizard wizard, string key);
        bool SetContentData(ObraNia.UI.Windows.Wizard wizard, string key, object value);
        bool IsContentData(ObraNia.UI.Windows.Wizard wizard, string key);
    }
}
