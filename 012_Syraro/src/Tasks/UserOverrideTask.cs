using System.Collections.Generic;
using System.Linq;

using ObraNia.UI.Windows;
using Integral.Common.Persistence;
using ObraNia.Context;
using Syraro.Properties;

namespace Syraro.Tasks
{
	/// <summary>
	/// Lets the user sign in to disconnected systems with other credentials, keeping the saved ones
	/// so they can be put back on disconnect.
	/// </summary>
	internal class UserOverrideTask : ApplicationTaskBase
	{
		private struct OriginalSystemInfo
		{
			public string Username { get; set; }
			public string Password { get; set; }
		}


		#region Private Members
		private List<IIntegralSystem> IntegralSystems { get; set; }
		/// <summary>
		/// Holds the credentials each overridden system had before the override; a system is a key
		/// only while its override is active.
		/// </summary>
		private Dictionary<IIntegralSystem, OriginalSystemInfo> IntegralSystemsMap { get; set; }
		#endregion

		#region Ctors

		public UserOverrideTask()
		{
			Name = Resources.UserOverride_Name;
			Category = Resources.Category_TabItem;
			Description = Resources.UserOverride_Description;
			Image = App.CreateImageSource(@"UserOverride_Image.png");
			IntegralSystems = new List<IIntegralSystem>();
			IntegralSystemsMap = new Dictionary<IIntegralSystem, OriginalSystemInfo>();
		}

		#endregion

		#region Public methods

		public void RevertSystemCredentials()
		{
			// Copied to a list first because the handler removes entries from the map while we
			// loop.
			List<IIntegralSystem> allKeys = IntegralSystemsMap.Keys.ToList();
			foreach (IIntegralSystem system in allKeys)
				ConnectionManager_SystemDisconnected(this, system);

			// Clears any overrides still recorded in the cache even when the map was already
			// empty.
			if (LocalCache.Instance.Configurations.UserOverrides.Length > 0)
			{
				//This is in response to restarting DS. You can click off a tile 
				//and restart DS without signing back into the systems
				LocalCache.Instance.Configurations.UserOverrides = new string[0];
				LocalCache.Instance.Save();
			}
		}

		#endregion

		#region Private methods
		
		/// this is an event handler created for pending changes in IntegralSystemsMap.
		/// reset the credential back to original value and save it to database.
		private void ConnectionManager_SystemDisconnected(object sender, IIntegralSystem system)
		{
			if (IntegralSystemsMap.ContainsKey(system))
			{
				// reset username and password
				system.Username = IntegralSystemsMap[system].Username;
				system.Password = IntegralSystemsMap[system].Password;

				// remove
				IntegralSystemsMap.Remove(system);
				// The disconnect handler is only needed while at least one override is pending, so
				// it is dropped with the last entry.
				if (IntegralSystemsMap.Count == 0)
					App.IntegralApplication.ConnectionManager.SystemDisconnected -= ConnectionManager_SystemDisconnected;

				// update local cache table: Configuration for overrided systems
				LocalCache.Instance.Configurations.UserOverrides = LocalCache.Instance.Configurations.UserOverrides.Where(ip => ip != system.IpAddress).ToArray();
				LocalCache.Instance.Save();
			}
		}

		protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
		{
			bool canExecute = false;

			IntegralSystems.Clear();

			IEnumerable<IIntegralSystem> systems = ApplicationTaskHelpers.GetOutputSelectedItems<IIntegralSystem>(application, specificContext);
			foreach (IIntegralSystem system in systems)
			{
				IntegralSystems.Add(system);
				// Every selected system must be disconnected; the loop stops at the first
				// connected one, and an empty selection leaves this false.
				canExecute = system.IsConnected == false;
				if (!canExecute)
					break;
			}
			if (!canExecute)
				IntegralSystems.Clear();

			return canExecute;
		}

		protected override void OnExecute(IntegralApplication application)
		{
			// Taken before adding so we subscribe only when the map goes from empty to non-empty,
			// never twice.
			int originalSystemsCount = IntegralSystemsMap.Count;

			// prepare data for connecting system
			foreach (var system in IntegralSystems)
			{
				// IntegralTools access to Username and Password
				IntegralSystem integralSystem = (IntegralSystem)system;

				// save original value
				IntegralSystemsMap.Add(integralSystem, new OriginalSystemInfo { Username = integralSystem.Username, Password = integralSystem.Password });

				// clear the password so that the dialog will popup for user to enter password
				integralSystem.Password = string.Empty;
			}

			// Subscribed after the credentials are saved, so a disconnect raised during connecting
			// finds its original values.
			if (originalSystemsCount == 0)
				App.IntegralApplication.ConnectionManager.SystemDisconnected += ConnectionManager_SystemDisconnected;

			// connect the systems
			bool success = ConnectSystemTask.ConnectSystems(application, IntegralSystems, false);

			if (success)
			{
				// cache the ips for new configuration, and save it into database
				LocalCache.Instance.Configurations.UserOverrides = IntegralSystemsMap.Keys.Select(system => system.IpAddress).ToArray();
				LocalCache.Instance.Save();
			}
			else
			{
				// reset the changes if connect failed
				foreach (var system in IntegralSystems)
				{
					IntegralSystem integralSystem = (IntegralSystem)system;
					// Restores the saved credentials, removes the map entry and the cache entry
					// for each system of this run.
					ConnectionManager_SystemDisconnected(this, integralSystem);
				}
			}
		}
		#endregion
	}
}
