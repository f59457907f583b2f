/*
 * Decides whether the password-update task is available and, if so, runs it: CanExecute collects
 * the selected systems, first from the output context and then from the secondary context, into a
 * shared list. EligibleForChange then vets that list. OnExecute asks for confirmation and opens a
 * dialog on the systems CanExecute last gathered, so CanExecute must run before OnExecute.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

using ObraNia.UI.Windows;
using Integral.Common.Persistence;
using ObraNia.Context;
using Syraro.Properties;
using ObraNia.Sources;

namespace Syraro.Tasks
{
	internal class UpdatePasswordTask : ApplicationTaskBase
	{
		#region Private Members
		/// <summary>
		/// Rebuilt on every CanExecute call and read by EligibleForChange and OnExecute, so it
		/// holds whatever the latest check gathered.
		/// </summary>
		private List<IIntegralSystem> IntegralSystems { get; set; }
		#endregion

		#region Ctors

		public UpdatePasswordTask()
		{
			Name = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(Resources.Update_Password);
			Category = Resources.Category_TabItem;
			Description = Resources.Update_Password_Desc;
			Image = App.CreateImageSource(@"UpdatePassword_Image.png");
			IntegralSystems = new List<IIntegralSystem>();
		}

		#endregion

		#region Methods

		protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
		{
			// we want the filter on Output and Secondary and will not honor the filter if passed in
			IContextManager outputManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);
			IContextManager secondaryManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_SECONDARY", application, specificContext);
			if (outputManager == null && secondaryManager == null)
				return false;

			// if any of the system didn't connected, return false
			IntegralSystems.Clear();
			bool allSystemsConnected = true;
			// The loop stops at the first disconnected system, which is still added before the
			// break.
			foreach (var system in ApplicationTaskHelpers.GetOutputSelectedItems<IIntegralSystem>(null, outputManager))
			{
				allSystemsConnected = allSystemsConnected && system.IsConnected;
				IntegralSystems.Add(system);
				if (!allSystemsConnected)
					break;
			}
			if (allSystemsConnected && EligibleForChange())
				return true;

			// try again using secondary manager, note we need to 
			// check connected since DVR might not be connected when
			// we first get here
			IntegralSystems.Clear();
			allSystemsConnected = true;
			// Tracks whether any selected node held an IntegralSystem, so a selection without
			// systems returns false.
			bool validDVRsFound = false;
			if (secondaryManager != null)
			{
                foreach (IContextNode node in secondaryManager.SelectedItems)
                {
                    // Nodes whose object is not an IntegralSystem are skipped without affecting
                    // the connection check.
                    if (node.ContextObject is IntegralSystem)
                    {
                        if (!validDVRsFound) validDVRsFound = true;
                        IntegralSystem onesystem = node.ContextObject as IntegralSystem;
                        allSystemsConnected = allSystemsConnected && onesystem.IsConnected;
                        IntegralSystems.Add(onesystem);
                        if (!allSystemsConnected)
                            break;
                    }
                }

				if (validDVRsFound && allSystemsConnected && EligibleForChange())
					return true;
			}

			return false;
		}

		protected override void OnExecute(IntegralApplication application)
		{
			// The plural title is used only when more than one system was gathered.
			string title = IntegralSystems.Count > 1 ? Resources.Update_Passwords : Resources.Update_Password;

			if (DialogResult.Yes != MessageBox.Show(Resources.ApplyConfig_ChangePassword, Resources.ApplyConfig_TitleText, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation))
				return;

			UpdatePassword updatePasswordDialog = new UpdatePassword(IntegralSystems, title);
			updatePasswordDialog.ShowDialog();
			// Disposed only after the modal dialog closes, since ShowDialog blocks until then.
			updatePasswordDialog.Dispose();
		}

		private bool EligibleForChange()
		{
			if (IntegralSystems == null || IntegralSystems.Count == 0)
				return false;

			bool result = true;
			// Set from the first system that is DigitalSENTRY and not using Windows
			// authentication; every later system must match it.
			string username = string.Empty;
			foreach (IIntegralSystem system in IntegralSystems)
			{
				// Any non-DigitalSENTRY or Windows-authenticated system makes the result false. If
				// two systems use usernames "a" and "b", the second fails the username match.
				if (system.SystemType != SystemType.DigitalSENTRY || system.UseWindowsAuth)
					result = false;
				else if (username == string.Empty) username = system.Username;

				IDVRSystem dvrSystem = system.DvrSystem;
				// A system with no DVR is not checked for rights, but its type and authentication
				// test above still counts.
				if (dvrSystem == null)
					continue;

				try
				{
					result = result && username == system.Username && dvrSystem.UserRights.HasRight("Change Password");
					if (!result)
						break;
				}
				catch (Exception e)
				{
					// The error is only logged, so result keeps its prior value and the loop goes
					// on to the next system.
					App.IntegralApplication.EventLogger.WriteEntry(e, "Error checking for change password rights.");
				}
			}
			return result;
		}
		#endregion
	}
}
