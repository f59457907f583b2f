using System;
using System.Linq;
using Integral;
using ObraNia.Context;

namespace Syraro.Tasks
{
    /// <seealso cref="Syraro.Tasks.ApplicationTaskBase" />
    public class ManageConnectedSystemsTask : ApplicationTaskBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ManageConnectedSystemsTask"/> class.
        /// </summary>
        public ManageConnectedSystemsTask()
        {
            Name = Syraro.Properties.Resources.ManageConnectedSystems_Name;
            Category = Properties.Resources.Category_System;
            Description = Syraro.Properties.Resources.ManageConnectedSystems_Description;
            Image = App.CreateImageSource("ManageConnectedSystems_Image.png");
        }

        #endregion // Constructors

        #region Base class overrides

        #region CanExecute
        /// <summary>
        /// Determines whether this instance can be executed in its current state.
        /// </summary>
        /// <param name="application">The application.</param>
        /// <param name="specificContext">The specific context.</param>
        /// <returns>
        ///   <c>true</c> if this instance can be executed; otherwise, <c>false</c>.
        /// </returns>
        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            // Always disabled, so this task never becomes executable through the framework's
            // normal flow.
            return false;
        }
        #endregion // CanExecute

        #region OnExecute
        /// <summary>
        /// Called when the task is executed
        /// </summary>
        protected override void OnExecute(IntegralApplication application)
        {
            IOutputManager outputMngr = ApplicationTaskHelpers.GetOutputManager(application, null);
            if (outputMngr != null)
            {
                // If the management connection is already exist from center then focus on it
                foreach (IOutputContent existOutput in outputMngr.Outputs)
                {
                    if (existOutput is SystemListOutputContent)
                    {
                        outputMngr.SelectedOutput = existOutput;
                        return;
                    }
                }
                // Create a new one
                SystemListOutputContent outputContent = new SystemListOutputContent();
                outputContent.ConnectionManager = application.ConnectionManager;
                outputContent.Type = PrimaryNavigationContextProvider.KEY_ManagementConsole;
                outputContent.Text = Syraro.Properties.Resources.ManageConnectedSystems_Name;
                // Sorting runs after the output is attached so it acts on the displayed content.
                outputMngr.SetOutput(outputContent, SetOutputType.After);
                outputContent.DoInitialSort();
            }
        }
        #endregion // OnExecute

        #endregion // Base class overrides
    }
}
