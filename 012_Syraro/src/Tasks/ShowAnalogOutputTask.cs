/*
 * Opens or focuses a tab for the analog output chosen in the secondary context tree. CanExecute
 * enables the task only when the first selected node wraps an AnalogOutputItem. OnExecute then
 * looks for an open AnalogOutputContent with the same RecIp, BoardNumber and OutputNumber and
 * selects it. Otherwise it builds a new tab for that output and hands it to the output manager.
 * Both methods read the "CONTEXT_SECONDARY" manager, but CanExecute finds it through
 * ApplicationTaskHelpers while OnExecute looks it up in application.ContextManagers.
 */
using System;
using System.Linq;
using ObraNia.Context;
using ObraNia.Sources.Context;
using System.Windows;

namespace Syraro.Tasks
{
    /// <summary>
    /// the task for show single analog output stream, called by double click
    /// </summary>
    class ShowAnalogOutputTask : ApplicationTaskBase
    {
        public ShowAnalogOutputTask()
        {
        }

        /// <summary>
        /// override function for judge the workability of the task
        /// </summary>
        /// <param name="application">IntegralApplication parameter from user</param>
        /// <param name="specificContext">IContextManager parameter from user</param>
        /// <returns>The workability boolean after judgement</returns>
        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            // The application argument is passed as null, so the manager is found from
            // specificContext alone; without a manager there is no selection to test.
            IContextManager contextManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_SECONDARY", null, specificContext);
            if (contextManager == null)
            {
                return false;
            }

            if (application == null)
            {
                application = App.IntegralApplication;
                if (application == null)
                    return false;
            }

            // judge the type of tree node
            if (contextManager.SelectedItems.Count > 0)
            {
                // Only the first selected node counts; further selected nodes are ignored, and an
                // empty selection disables the task.
                IContextNode item = contextManager.SelectedItems[0];
                if (item.ContextObject is AnalogOutputItem == false)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// the custom codes for execute
        /// </summary>
        /// <param name="application">IntegralApplication parameter from user</param>
        protected override void OnExecute(IntegralApplication application)
        {
            if (application == null)
            {
                return;
            }

            IContextManager contextManager;
            // Returns quietly if the application holds no manager under this key.
            if (!application.ContextManagers.TryGetValue("CONTEXT_SECONDARY", out contextManager))
            {
                return;
            }

            IContextNode selectedNode = null;
            if (contextManager.SelectedItems.Count > 0)
            {
                selectedNode = contextManager.SelectedItems[0];
            }

            if (selectedNode != null)
            {
                if (selectedNode.ContextObject is AnalogOutputItem)
                {
                    AnalogOutputItem analogItem = selectedNode.ContextObject as AnalogOutputItem;

                    bool isAlreadExist = false;
                    // An output counts as the same tab when all three identifiers match; the name
                    // is not compared. The loop does not stop at a match, so if several tabs
                    // match, each is selected in turn and the last one stays selected.
                    foreach (IOutputContent output in application.OutputManager.Outputs)
                    {
                        if (output is AnalogOutputContent)
                        {
                            if ((output as AnalogOutputContent).itemDetails.RecIp == analogItem.RecIp &&
                                (output as AnalogOutputContent).itemDetails.BoardNumber == analogItem.BoardNumber &&
                                (output as AnalogOutputContent).itemDetails.OutputNumber == analogItem.OutputNumber)
                            {
                                isAlreadExist = true;
                                application.OutputManager.SelectOutput(output);
                            }
                        }
                    }

                    if (isAlreadExist == false)
                    {
                        // Title example: board 2, output 5, named Lobby gives the localized analog
                        // prefix followed by "2-5 (Lobby)".
                        AnalogOutputContent analogCtrl = new AnalogOutputContent();
						// 1927041 - Localize new Tab Names
                        analogCtrl.Text = String.Format("{0} {1}-{2} ({3})",
                            Syraro.Properties.Resources.OutputTabTitle_Analog, analogItem.BoardNumber, analogItem.OutputNumber, analogItem.Name);
                        analogCtrl.Type = PrimaryNavigationContextProvider.KEY_Analog;
                        // The tab keeps its own AnalogOutputItem built from the selection, and the
                        // duplicate check above compares against these stored details.
                        analogCtrl.itemDetails = new AnalogOutputItem(analogItem);
                        application.OutputManager.SetOutput(analogCtrl);

                    }
                }
            }
        }
    }
}
