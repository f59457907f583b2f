using Integral;
using ObraNia.UI.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using Integral.Common;
using Integral.Common.Net;
using ObraNia.Context;
using Integral.Common.Utility;
using Integral.Common.Persistence;

namespace Syraro.Tasks
{
    /// <seealso cref="ObraNia.UI.Windows.Wizard" />
	internal class DiscoverSystemsWizard : ApplicationWizard, IManageSystems
	{
		private IntegralApplication _application;

		public DiscoverSystemsWizard(IntegralApplication pApplication)
		{
            _application = pApplication;
            Name = Syraro.Properties.Resources.DiscoverSystems_Name;
            Icon = App.CreateImageSource("DiscoverSystems_Image.png");
        }


		#region Overrides

		#region GetNextPage
		/// <summary>
        /// Overrides GetNextPage.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="result">The result.</param>
        /// <returns></returns>
        protected override object GetNextPage(object page, string result)
        {
            // This is a single-page wizard: the first request yields the discovery page, and any
            // later one ends it.
            if (page == null)
            {
                return GenerateDiscoverSystemsPage();
            }

            return null;
        }
        #endregion // GetNextPage

        #region Methods

        #region GenerateDiscoverSystemsPage
        /// <summary>
        /// Generates Discover Systems page. 
        /// </summary>
        /// <returns>Discover Systems page.</returns>
        private object GenerateDiscoverSystemsPage()
        {

			// Assumes a system list output is selected, which the task's CanExecute requires
			// before this can run.
			var result = ApplicationTaskHelpers.GetOutputSelectedItems<SystemListOutputContent>(_application).FirstOrDefault();
			return new DiscoverSystemsPage(result.SystemList)
			{ 
				MainInstruction = Properties.Resources.SystemDiscovery_MainInstruction,
				ManageSystems = this,
				Commands = { DialogCommands.Close },
			};
        }
        #endregion // GenerateDiscoverSystemsPage

        #endregion // Methods

        #endregion // Overrides
        #region IManageSystems Members

        /// <summary>
        /// Adds each selected system whose IP is not already in the list, then drops the matching
        /// entry from the found list so it disappears from the results. Duplicates by IP are
        /// skipped silently.
        /// </summary>
        void IManageSystems.AddSystems(List<IIntegralSystem> pSelectedSystems, ref List<NetworkSystem> pSystemsFound)
        {
            // Re-read on every call, so additions go to whichever system list output is selected
            // now.
            var result = ApplicationTaskHelpers.GetOutputSelectedItems<SystemListOutputContent>(_application).FirstOrDefault();
            foreach (var integralSystem in pSelectedSystems)
            {
                var duplicateSystems = result.SystemList.Where(sys => sys.IpAddress == integralSystem.IpAddress);
                if (duplicateSystems.Count() == 0)
                {
                    result.SystemList.Add(integralSystem);
                    var systemsFound = pSystemsFound.Where(sys => sys.IP == integralSystem.IpAddress);
                    if (systemsFound.Count() > 0)
                        pSystemsFound.Remove(systemsFound.First());
                }
            }

        }

        #endregion
    }
}
