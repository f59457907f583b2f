using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.UI;
using ObraNia.UI.Windows;
using Integral.Common.Persistence;
using Syraro.ConnectionMgmt.Tasks.Diagnostics;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

namespace Syraro.Tasks {
	/// <summary>
	/// Tasklet for connecting to a DVR/TD System
	/// </summary>
	[Export("Syraro.Tasks", typeof(IApplicationTask))]
	internal class ConnectSystemTask : ApplicationTaskBase {

		/// <summary>Constructor initializes properties</summary>
		public ConnectSystemTask() {
			Name = Properties.Resources.ConnectSystem_Name;
			Category = Properties.Resources.Category_TabItem;
			Description = Properties.Resources.ConnectSystem_Description;

			Image = App.CreateImageSource("ConnectSystem_Image.png");
		}

		/// <summary>
		/// See <see cref="ApplicationTaskBase.CanExecute(ObraNia.IntegralApplication, ObraNia.Context.IContextManager)"/>.
		/// </summary>
		protected override bool CanExecute(IntegralApplication application, IContextManager specificContext) {
			// Output context items
			IContextManager outputManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);
            // The active context's selection has priority
            IContextManager activeManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_SECONDARY", application, specificContext);
			// Either context is enough; only both missing disables the task.
			if (outputManager == null && activeManager == null) {
				return false;
			}

            // Can run if selected output system is disconnetced and not connecting
			foreach (var system in ApplicationTaskHelpers.GetOutputSelectedItems<IIntegralSystem>(null, outputManager)) {
				// Only the first selected system that is not connecting decides the result; later
				// ones are not checked.
				if (system.IsConnecting) {
					continue;
				}
				// A connected system returns false right away even if other selected systems are
				// disconnected.
				return !system.IsConnected;
			}

			// Can run if selected active media system is disconnected and not connecting
			if (activeManager != null) {
				foreach (IContextNode selection in activeManager.SelectedItems) {
					// Only concrete IntegralSystem objects are considered in the secondary
					// context.
					if (selection.ContextObject is IntegralSystem) {
						IntegralSystem system = selection.ContextObject as IntegralSystem;
						if (system.IsConnecting) {
							continue;
						}
						return !system.IsConnected;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Connects to the systems provided and does diagnostics if necessary. Also sets up error handling to let
		/// the user select what to do in case of errors. Note that all systems in the parameter array may not be
		/// connected until after the function returns.
		/// </summary>
		/// <param name="application">the integral application instance</param>
		/// <param name="toConnect">the systems to attempt to connect</param>
		/// <returns>true if there were no errors and the call succeeded completely</returns>
		static public bool ConnectSystems(IntegralApplication application, IEnumerable<IIntegralSystem> toConnect) {
			return ConnectSystems(application, toConnect, true);
		}

		/// <summary>
		/// Connects to the systems provided and does diagnostics if necessary. Also sets up error handling to let
		/// the user select what to do in case of errors. Note that all systems in the parameter array may not be
		/// connected until after the function returns.
		/// </summary>
		/// <param name="application">the integral application instance</param>
		/// <param name="toConnect">the systems to attempt to connect</param>
		/// <param name="allowResetPw">True to allow the user to reset the systems's pw</param>
		/// <returns>true if there were no errors and the call succeeded completely</returns>
		static public bool ConnectSystems(IntegralApplication application, IEnumerable<IIntegralSystem> toConnect, bool allowResetPw) {
			bool success = true;

			// Show login prompt if all username/passwords are unknown
			bool showLogin = false;
			bool cancelLogin = false;
			string username = string.Empty;
			string password = string.Empty;

			// Get connection manager
			var cm = application.ConnectionManager;

			// Connect non-dlog systems
			IEnumerable<IIntegralSystem> disconnected = toConnect.Where(system => system.ConnectionState != ConnectionState.Unreachable);
			IEnumerable<IIntegralSystem> errored = toConnect.Where(system => system.ConnectionState == ConnectionState.Unreachable);

			foreach (var system in disconnected) {
				// Force a password prompt it hasn't been filled in.
				// It is a rare case where we did not get the username and put the window on MultiConnect mode
				// and can't do a reset password with out the username.
				bool force = false;
				// Windows authentication needs no stored credentials, so those systems never
				// prompt.
				if ((!system.HasPassword || !system.HasUsername) && !system.UseWindowsAuth) {
					// The prompt appears at most once per call, and the answer is applied to every
					// later system that lacks credentials.
					if (!showLogin) {
						// Prompt username and password once
						LoginPrompt login = new LoginPrompt();
						login.ShowInTaskbar = false;
						login.Username = system.Username;
						String result = login.ShowDialog(application.MainPage, WindowStartupLocation.CenterOwner);
						if (result == DialogCommands.Ok.Name) {
							username = login.Username;
							password = login.Password;
						} else {
							cancelLogin = true;
						}
						showLogin = true;
					}
					if (cancelLogin) {
						// After a cancel, each system lacking credentials is skipped and reported
						// as failure; systems that already have credentials still connect.
						success = false;
						continue;
					}

					// Update system object and mark as forced to refresh last logged on username
					system.Username = username;
					system.Password = password;
					// Forcing the connection makes the newly entered username replace the last
					// logged-on one.
					force = true;
				}

				if(system.UseWindowsAuth) {
				    cm.BeginTrustedConnection(system);
				} else {
                    // Connections start asynchronously, so a true result only means no prompt was
                    // cancelled, not that the systems are connected.
                    cm.BeginConnection(system, force);
				}
			}

			// Prompt diagnostics for disconnected non dlog-systems after all connects are done
			if (errored.Count() > 0) {
				// Open perform network diagnosis screen
				SystemsToDiagnose stodSystems = new SystemsToDiagnose(errored);
				var diagTask = App.IntegralApplication.GetTask<DiagnosticTask>();
				diagTask.Systems = stodSystems;
				// The diagnostics result does not affect the return value.
				diagTask.Execute(application);
			}

			return success;
		}

		/// <summary>
		/// See <see cref="ApplicationTaskBase.OnExecute(ObraNia.IntegralApplication)"/>.
		/// </summary>
		protected override void OnExecute(IntegralApplication application) {
			// Grab current active context manager or if no item selected output manager then use it's active tab as context.
			List<IIntegralSystem> toConnect = new List<IIntegralSystem>();

			var activeManager = application.ActiveContextManager;
			if (activeManager == null) {
                activeManager = application.ContextManagers["CONTEXT_OUTPUT"];
            }

			// More priority given to the active manager context
			if (activeManager.Name == "CONTEXT_SECONDARY") {
				foreach (IContextNode selection in activeManager.SelectedItems) {
					if (selection.ContextObject is IntegralSystem) {
						IntegralSystem system = selection.ContextObject as IntegralSystem;
						if (!system.IsConnected) {
							toConnect.Add(selection.ContextObject as IIntegralSystem);
						}
					}
				}
			} else {
				// Otherwise use the output manager context if it is not the active manager
				foreach (var system in application.GetOutputSelectedItems<IIntegralSystem>()) {
					if (!system.IsConnected) {
						toConnect.Add(system);
					}
				}
			}
			// The list may be empty, in which case nothing connects and no prompt appears.
			ConnectSystems(application, toConnect);
		}

	}
}
