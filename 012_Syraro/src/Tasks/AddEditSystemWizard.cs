using ObraNia.Sources;
using ObraNia.UI.Windows;
using Integral.Common.Persistence;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Syraro.Tasks {
	/// <summary>
	/// Wraps the AddEditSystemPage in a wizard form for handling the add/edit system output tool.
	/// </summary>
	internal class AddEditSystemWizard : ApplicationWizard {

		#region Static Token Variables

		/// <summary>
		/// String token representing multiple different values in the collection of systems.
		/// </summary>
		private const string TOKEN_ValuesDiffer = "<VALUES DIFFER>";

		#endregion // Static Token Variables

		/// <summary>
		/// In multi-edit mode this is a merged copy whose differing fields hold TOKEN_ValuesDiffer;
		/// it is never one of the real systems.
		/// </summary>
		private IIntegralSystem _editSystem;	// System being set up in the wizard UI
		/// <summary>
		/// IsDirty compares _editSystem against this snapshot, so it must be taken after any
		/// merging or defaults are applied.
		/// </summary>
		private IIntegralSystem _cleanSystem;   // Clone of _editSystem before changes
		/// <summary>
		/// Null means add mode; IsModify depends on this, so only InitEdit with at least one system
		/// may set it.
		/// </summary>
		private IEnumerable<IIntegralSystem> _resultSystems;	// Result systems which we are editing

		/// <summary>
		/// Default constructor sets the wizard to add system mode.
		/// </summary>
		public AddEditSystemWizard() {
			InitAdd();
		}

		/// <summary>
		/// Constructor sets the wizard to add or edit single system mode.
		/// </summary>
		/// <param name="system">'system' to edit, or null to add new system</param>
		public AddEditSystemWizard(IIntegralSystem system) {
			if (system == null) {
				InitAdd();
			} else {
				// A one-element array reuses the multi-edit path, so a single edit also works on a
				// copy and is written back only on finish.
				InitEdit(new IIntegralSystem[] { system });
			}
		}

		/// <summary>
		/// Constructor sets the wizard to add or edit multiple systems mode.
		/// </summary>
		/// <param name="systems">systems to edit, or null to add new system</param>
		public AddEditSystemWizard(IEnumerable<IIntegralSystem> systems) {
			if (systems == null) {
				InitAdd();
			} else {
				InitEdit(systems);
			}
		}

		/// <summary>
		/// Called when the application wizard exits.
		/// </summary>
		/// <param name="application">the integral application instance</param>
		/// <param name="cancelled">true if the wizard was closed from the Cancel button</param>
		protected override void OnWizardEndRun(IntegralApplication application, bool cancelled) {
			if (!cancelled) {
				if (_editSystem != null) {
					// In add mode this must not be null, because the new system is added to its
					// SystemList without a check.
					SystemListOutputContent list = application.GetOutputSelectedItems<SystemListOutputContent>().FirstOrDefault();

					if (IsModify) {
						// Update selected systems
						if (_resultSystems != null) {
							foreach (IIntegralSystem system in _resultSystems) {
								IIntegralSystem editItem = system;
								// CloneSystem skips fields still holding the differ token, and the
								// flags and ports still as in the clean snapshot, so untouched
								// fields keep each system's own value.
								CloneSystem(_editSystem, editItem, _cleanSystem);
							}
						}
					} else {
						// Add system to our list
						list.SystemList.Add(_editSystem);
					}

					// Temporarily add a third party field to the saved configurations, then remove it,
					// so that the saved configurations are rewritten along with the systems.
					var thirdPartyField = new SavedCustomFields(Guid.NewGuid().ToString(), "temp");
					// Adding and removing the field right away leaves the collection as it was
					// while still marking the configurations for rewrite in the next Save.
					LocalCache.Instance.Configurations.AddedFields.Add(thirdPartyField);
					LocalCache.Instance.Configurations.AddedFields.Remove(thirdPartyField);
					// Saving happens before connecting, so the edited settings are stored even if
					// a connection attempt fails.
					LocalCache.Instance.Save();

					// Connect systems
					if (IsModify) {
						// Modify selected systems
						if (_resultSystems != null) {
							foreach (var system in _resultSystems) {
								// This reads AutoConnect from the real system after the copy, so
								// a value changed in the wizard applies to every selected system.
								if (system.AutoConnect) {
									list.ConnectSystem(system);
								}
							}
						}
					} else {
						if (_editSystem.AutoConnect) {
							list.ConnectSystem(_editSystem);
						}
					}
				}
			}
		}

		/// <summary>
		/// Called to test if the form can be closed.
		/// </summary>
		/// <returns>true to allow the form to close, otherwise false</returns>
		protected override bool OnWizardCanClose() {
			if (!IsRunning) {
				// A non running wizard can always be closed
				return true;
			} else {
				// If a running wizard is dirty we need to prompt the user to save changes before closing
				if (IsDirty) {
					// Returns true (close) only when the user picks something other than Save;
					// choosing Save keeps the wizard open.
					return new TaskDialog {
						Width = 400.0,
						Title = Properties.Resources.AddEditSystem_CanClose_Title,
						MainInstruction = Properties.Resources.AddEditSystem_CanClose_MainInstruction,
						Information = Properties.Resources.AddEditSystem_CanClose_Information,
						Commands = {
							new RoutedUICommandLink(Properties.Resources.AddEditSystem_CanClose_Yes_Text, Properties.Resources.AddEditSystem_CanClose_Yes_Explanation, ApplicationCommands.Save.Name, typeof(AddEditSystemWizard)),
							new RoutedUICommandLink(Properties.Resources.AddEditSystem_CanClose_No_Text, Properties.Resources.AddEditSystem_CanClose_No_Explanation, DialogCommands.Close.Name, typeof(AddEditSystemWizard))
						},
						DefaultCommand = ApplicationCommands.Save.Name
					}.ShowDialog() != ApplicationCommands.Save.Name;
				} else {
					// The wizard hasn't changed so we can close
					return true;
				}
			}
		}

		/// <summary>
		/// Called when the wizard is looking for the next wizard page.
		/// </summary>
		/// <param name="page">the current or null if we are requesting the first page</param>
		/// <param name="result">the result name from the form that exited or string.Empty on start</param>
		/// <returns>the next visible page</returns>
		protected override object GetNextPage(object page, string result) {
			if (page == null) {
				return GenerateAddEditSystemPage();
			} else {
				// Take over the system from the page and let the wizard close
				AddEditSystemPage tmp = page as AddEditSystemPage;
				// The page may have replaced or changed the system, so the wizard takes the page's
				// instance as the one to store or copy from.
				_editSystem = tmp.IntegralSystem;
				return null;
			}
		}

		/// <summary>
		/// Generates a new AddEditSystemPage according to what system(s) we are operating on.
		/// </summary>
		/// <returns>an AddEditSystemPage</returns>
		private object GenerateAddEditSystemPage() {
			AddEditSystemPage page = new AddEditSystemPage();
			page.Commands.Add(DialogCommands.Cancel);
			page.Commands.Add(DialogCommands.Ok);

			if (IsModify) {
				page.MainInstruction = Properties.Resources.AddEditSystem_MainInstruction_Edit;
				// The clean snapshot is passed in so the page can compare against original values
				// and show the differ markers.
				page.IntegralEditSystem = _cleanSystem;
			} else {
				// For a new system, typing the name also fills in the hostname until the user
				// separates them.
				page.SynchronizeNameAndHostname = true;
				page.MainInstruction = Properties.Resources.AddEditSystem_MainInstruction_Add;
			}

			// The page edits this same instance, which is why IsDirty can detect changes without
			// copying back.
			page.IntegralSystem = _editSystem;
			page.DefaultCommand = DialogCommands.Ok.Name;
			return page;
		}

		/// <summary>
		/// Sets the wizard up to add a new system
		/// </summary>
		private void InitAdd() {
			Name = Properties.Resources.AddEditSystem_AddName;

			_editSystem = new IntegralSystem();
			_editSystem.Name = Properties.Resources.DefaultSystem_Name;
			_editSystem.IpAddress = "127.0.0.1";
			_editSystem.IsDvrSystem = true;

			IIntegralSystem clean = new IntegralSystem();
			// The snapshot is taken after the defaults are set, so an untouched new system does
			// not count as dirty.
			CloneSystem(_editSystem, clean);
			_cleanSystem = clean;
		}

		/// <summary>
		/// Sets the wizard up to edit one or multiple systems
		/// </summary>
		/// <param name="systems">the systems to edit</param>
		private void InitEdit(IEnumerable<IIntegralSystem> systems) {
			Name = Properties.Resources.AddEditSystem_EditName;

			IIntegralSystem newSystem = null;

			List<IIntegralSystem> result = new List<IIntegralSystem>();
			foreach (IIntegralSystem system in systems) {
				// The first system is the baseline; each later system only turns fields into the
				// differ token and never back.
				if (newSystem == null) {
					newSystem = new IntegralSystem();
					CloneSystem(system, newSystem);
				} else {
					// Verify our system values are the same
					if (string.Compare(system.Description, newSystem.Description) != 0) {
						newSystem.Description = TOKEN_ValuesDiffer;
					}
					if (string.Compare(system.IpAddress, newSystem.IpAddress) != 0) {
						newSystem.IpAddress = TOKEN_ValuesDiffer;
					}
					if (string.Compare(system.LogicalGrouping, newSystem.LogicalGrouping) != 0) {
						newSystem.LogicalGrouping = TOKEN_ValuesDiffer;
					}
					if (string.Compare(system.Name, newSystem.Name) != 0) {
						newSystem.Name = TOKEN_ValuesDiffer;
					}
					if (string.Compare(system.Username, newSystem.Username) != 0) {
						newSystem.Username = TOKEN_ValuesDiffer;
					}
					if (string.Compare(system.Password, newSystem.Password) != 0) {
						newSystem.Password = TOKEN_ValuesDiffer;
					}
					if (system.SystemType != newSystem.SystemType) {
						// -1 is the differ marker for the enum, matching the check in CloneSystem.
						newSystem.SystemType = (SystemType)(-1);
					}
					//mark fields that are missing or differ in this system
					foreach (var field in newSystem.AddedFieldValues.ToArray()) {
						string otherValue;
						// A key that is missing from the other system is also treated as
						// differing.
						if (!system.AddedFieldValues.TryGetValue(field.Key, out otherValue) || String.Compare(otherValue, field.Value) != 0) {
							newSystem.AddedFieldValues[field.Key] = TOKEN_ValuesDiffer;
						}
					}
					//add any fields that were not in the original
					foreach (var field in system.AddedFieldValues) {
						if (!newSystem.AddedFieldValues.ContainsKey(field.Key)) {
							// Keys that only later systems have are added as differing, so the
							// merged copy holds the union of keys.
							newSystem.AddedFieldValues.Add(field.Key, TOKEN_ValuesDiffer);
						}
					}
				}
				result.Add(system);
			}

			// An empty sequence falls back to add mode, so _resultSystems stays null.
			if (newSystem == null) {
				// Unusual case of being mappped to a zero length array
				InitAdd();
			} else {
				_editSystem = newSystem;
				// Setting this switches the wizard to edit mode.
				_resultSystems = result;

				IIntegralSystem cleanSystem = new IntegralSystem();
				CloneSystem(newSystem, cleanSystem);
				_cleanSystem = cleanSystem;
			}
		}

		/// <summary>
		/// Clone one system object's fields into another system object.
		/// </summary>
		/// <param name="src">source object</param>
		/// <param name="dst">destination object</param>
		/// <param name="clean">if given, flags and ports equal to it are not copied</param>
		private void CloneSystem(IIntegralSystem src, IIntegralSystem dst, IIntegralSystem clean = null) {
			if (src == null || dst == null) {
				return;
			}

			if (clean == null || src.AutoConnect != clean.AutoConnect) dst.AutoConnect = src.AutoConnect;
			// Differ tokens are never copied, so a field the user left mixed keeps the
			// destination's value.
			if (!string.Equals(src.Description, TOKEN_ValuesDiffer)) {
				dst.Description = src.Description;
			}
			if (clean == null || src.Favorite != clean.Favorite) dst.Favorite = src.Favorite;
			if (clean == null || src.AlarmPopup != clean.AlarmPopup) dst.AlarmPopup = src.AlarmPopup;
			if (!string.Equals(src.IpAddress, TOKEN_ValuesDiffer)) {
				dst.IpAddress = src.IpAddress;
			}
			if (clean == null || src.IsDvrSystem != clean.IsDvrSystem) dst.IsDvrSystem = src.IsDvrSystem;
			if (clean == null || src.IsTdSystem != clean.IsTdSystem) dst.IsTdSystem = src.IsTdSystem;
			if (!string.Equals(src.LogicalGrouping, TOKEN_ValuesDiffer)) {
				dst.LogicalGrouping = src.LogicalGrouping;
			}
			if (!string.Equals(src.Name, TOKEN_ValuesDiffer)) {
				dst.Name = src.Name;
			}
			if (clean == null || src.DvrPort != clean.DvrPort) dst.DvrPort = src.DvrPort;
			if (clean == null || src.TdPort != clean.TdPort) dst.TdPort = src.TdPort;
			if (!string.Equals(src.Username, TOKEN_ValuesDiffer)) {
				dst.Username = src.Username;
			}
			if (!string.Equals(src.Password, TOKEN_ValuesDiffer)) {
				dst.Password = src.Password;
			}
			// Same rule as the tokens: the -1 marker leaves the destination's type unchanged.
			if (src.SystemType != (SystemType)(-1)) {
				dst.SystemType = src.SystemType;
			}
            if (clean == null || src.AlarmPopup != clean.AlarmPopup) dst.AlarmPopup = src.AlarmPopup;
            if (clean == null || src.UseWindowsAuth != clean.UseWindowsAuth) dst.UseWindowsAuth = src.UseWindowsAuth;

			CloneCustomFields(src, dst);
		}

		/// <summary>
		/// Clone all added field values from the source system to the destination system.
		/// </summary>
		private void CloneCustomFields(IIntegralSystem src, IIntegralSystem dst) {
			//add the new system field values that were edited
			foreach (var field in src.AddedFieldValues) {
				if (!String.Equals(field.Value, TOKEN_ValuesDiffer)) {
					if (!dst.AddedFieldValues.ContainsKey(field.Key))
						dst.AddedFieldValues.Add(field.Key, field.Value);
					else
						dst.AddedFieldValues[field.Key] = field.Value;
				}
			}
			//remove the system field value if the dst is in the src system (when multple are selected)
			foreach (var field in dst.AddedFieldValues.ToArray()) {
				// Keys missing from the source are removed; because the merged copy holds the
				// union of keys, this only removes fields the user deleted.
				if (!src.AddedFieldValues.ContainsKey(field.Key))
					dst.AddedFieldValues.Remove(field.Key);
			}
		}

		/// <summary>
		/// Determines if we are currently in edit mode
		/// </summary>
		private bool IsModify {
			get {
				// If _resultSystems is null we are in add mode otherwise edit mode
				return _resultSystems != null;
			}
		}

		/// <summary>
		/// Determines if a running wizard page has changed.
		/// </summary>
		private bool IsDirty {
			get {
				// Check if the _editSystem differs from the CloneSystem
				IIntegralSystem start = _cleanSystem;
				IIntegralSystem page = _editSystem;

				// Quick fix first
				if (start == null && page == null) {
					return false;
				} else if (start != null && page != null) {
					// Check first set of fields by reference only, these are less likely to change
					if (start.AutoConnect != page.AutoConnect) {
						return true;
					} else if (!string.Equals(start.Description, page.Description)) {
						return true;
					} else if (start.Favorite != page.Favorite) {
						return true;
					} else if (start.AlarmPopup != page.AlarmPopup) {
						return true;
					} else {
						// Check second set of fields by value, these are more likely to change
						if (!string.Equals(start.IpAddress, page.IpAddress)) {
							return true;
						} else {
							// Check third set of fields by reference again
							if (start.IsDvrSystem != page.IsDvrSystem) {
								return true;
							} else if (start.IsTdSystem != page.IsTdSystem) {
								return true;
							} else if (!string.Equals(start.LogicalGrouping, page.LogicalGrouping)) {
								return true;
							} else if (!string.Equals(start.Name, page.Name)) {
								return true;
							} else if (start.DvrPort != page.DvrPort) {
								return true;
							} else if (start.TdPort != page.TdPort) {
								return true;
							} else if (!string.Equals(start.Username, page.Username)) {
								return true;
							}
						}
						// Password, SystemType, UseWindowsAuth and added field values are not
						// compared, so changing only these does not prompt on close.
						return false;
					}
				} else {
					return true;
				}
			}
		}

	}
}
