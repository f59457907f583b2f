using System;
using System.Linq;
using Integral;
using Integral.Common.Persistence;
using ObraNia.Context;

namespace Syraro.Tasks
{
	/// <seealso cref="Syraro.Tasks.ApplicationTaskBase" />
	internal class DiscoverSystemsTask : ApplicationTaskBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DiscoverSystemsTask"/> class.
		/// </summary>
		public DiscoverSystemsTask()
		{
			this.Name = Properties.Resources.DiscoverSystems_Name;
			this.Category = Properties.Resources.Category_TabItem;
			this.Description = Properties.Resources.DiscoverSystems_Description;
			this.Image = App.CreateImageSource("DiscoverSystems_Image.png");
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
            // The task is enabled only when a system list output is selected; the wizard reads
            // that list.
            var systemList = ApplicationTaskHelpers.GetOutputSelectedItems<SystemListOutputContent>(application, specificContext);
			return systemList.Any();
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
                // Close the exist Management Console
                if (!outputMngr.CloseDashboard())
                    return;
                var discoverWizard = new DiscoverSystemsWizard(application);
				outputMngr.SetDashboard(discoverWizard);
            }
        }
		#endregion // OnExecute

		#endregion // Base class overrides
	}
}
