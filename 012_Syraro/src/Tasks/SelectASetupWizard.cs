/*
 * Setup menu wizard whose pages are TaskDialogs built from static command links. GetNextPage is
 * called with a null page to build the menu, and then with the chosen command's Name. Depending on
 * that name it runs an application task, opens a dialog or the settings window, toggles the alarm
 * popup, or moves between the menu and the alarm popup page. Building the menu also fetches the
 * LockSetupTask into _lockSetup, which the settings branch and OnWizardCanExecute read, so the
 * menu page has to be generated before those run. The alarm popup flag lives in LocalCache and is
 * saved on every toggle.
 */
using System;
using System.Windows;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;
using ObraNia.UI.Windows;
using Integral.Common.Persistence;
using Syraro.Tasks.Setup;

namespace Syraro.Tasks
{
	class SelectASetupWizard : ApplicationWizard
	{
		public SelectASetupWizard()
		{
			this.Name = Syraro.Properties.Resources.SelectASetup_Name;
			this.Description = Syraro.Properties.Resources.SelectASetup_Description;
		}
  
		/// <summary>
		/// Each command's Name is its display text with all whitespace removed by Regex.Replace, so
		/// "About Box" would become "AboutBox"; GetNextPage matches results against these names.
		/// </summary>
		private static RoutedUICommandLink CommandManageConnections =
					new RoutedUICommandLink(Syraro.Properties.Resources.SelectASetup_Systems_Name,
											Syraro.Properties.Resources.ManageConnectedSystems_Description,
                                            Regex.Replace(Syraro.Properties.Resources.SelectASetup_Systems_Name, @"\s", String.Empty),
		                                    typeof(SelectASetupWizard));
  
		private static RoutedUICommandLink CommandCreateTour =
					new RoutedUICommandLink(Syraro.Properties.Resources.CreateTour_Name,
											Syraro.Properties.Resources.CreateTour_Description,
                                            Regex.Replace(Syraro.Properties.Resources.CreateTour_Name, @"\s", String.Empty),
		                                    typeof(SelectASetupWizard));

		private static RoutedUICommandLink CommandAbout =
					new RoutedUICommandLink(Syraro.Properties.Resources.SelectASetup_About_Name,
											Syraro.Properties.Resources.SelectASetup_About_Description,
                                            Regex.Replace(Syraro.Properties.Resources.SelectASetup_About_Name, @"\s", String.Empty),
		                                    typeof(SelectASetupWizard));

		private static RoutedUICommandLink CommandGeneralSettings = 
			                        new RoutedUICommandLink(Syraro.Properties.Resources.CPSettings_ApplicationSettings,
											                Syraro.Properties.Resources.CPSettings_ApplicationSettingsDescription,
                                                            Regex.Replace(Syraro.Properties.Resources.CPSettings_ApplicationSettings, @"\s", String.Empty),
		                                                    typeof(SelectASetupWizard));

		private static RoutedUICommandLink CommandSetupSettings = 
			                        new RoutedUICommandLink(Syraro.Properties.Resources.Setup_ReturnToSetup,
											                string.Empty,
                                                            Regex.Replace(Syraro.Properties.Resources.Setup_ReturnToSetup, @"\s", String.Empty),
		                                                    typeof(SelectASetupWizard));

		private static RoutedUICommandLink CommandDSReports = 
			                        new RoutedUICommandLink(Syraro.Properties.Resources.DSReports_Name,
			                                                Syraro.Properties.Resources.DSReports_Description,
                                                            Regex.Replace(Syraro.Properties.Resources.DSReports_Name, @"\s", String.Empty),
		                                                    typeof(SelectASearchWizard));

		private static RoutedUICommandLink CommandCheckForUpdate =
								    new RoutedUICommandLink(Syraro.Properties.Resources.CheckForUpdate_Name,
															Syraro.Properties.Resources.CheckForUpdate_Description,
                                                            Regex.Replace(Syraro.Properties.Resources.CheckForUpdate_Name, @"\s", String.Empty),
															typeof(SelectASearchWizard));

		private static RoutedUICommandLink CommandAlarmPopup =
									new RoutedUICommandLink(Syraro.Properties.Resources.AlarmPopup_Name,
															Syraro.Properties.Resources.AlarmPopup_Description,
                                                            Regex.Replace(Syraro.Properties.Resources.AlarmPopup_Name, @"\s", String.Empty),
															typeof(SelectASetupWizard));

		/// <summary>
		/// Toggle whose checked state mirrors LocalCache.Instance.AlarmPopup.IsEnabled; its enabled
		/// content is an AlarmConfig that GetNextPage casts back to apply alarm settings.
		/// </summary>
		private static RoutedUICommandToggle CommandEnableAlarmPopup =
									new RoutedUICommandToggle(Syraro.Properties.Resources.AlarmPopup_Setup_Enabled,
															  Syraro.Properties.Resources.AlarmPopup_Setup_Disabled,
															  Syraro.Properties.Resources.AlarmPopup_Setup_Explanation,
															  "EnableAlarmPopup",
															  new AlarmConfig(),
															  typeof(SelectASetupWizard));

		/// <summary>
		/// Set only by GenerateSetupMenuPage; read when opening general settings and when deciding
		/// whether the tour and alarm commands are enabled.
		/// </summary>
		private LockSetupTask _lockSetup;

		protected override object GetNextPage(object page, string result)
		{
			if (page == null)
			{
				/** first page **/
				return GenerateSetupMenuPage();
			}
			else
			{
				IApplicationTask task = null;

				// Task commands only pick the task here; it is executed after the chain, and
				// control then falls through to the base page handling.
				if (result == CommandManageConnections.Name)
					task = Application.GetTask<ManageConnectedSystemsTask>();

				else if (result == CommandCreateTour.Name)
					task = Application.GetTask<CreateTourTask>();

				else if (result == CommandAbout.Name)
				{
					ShowAboutBox();
					return Pages.Pop();
				}
				else if (result == CommandSetupSettings.Name)
				{
					// The return-to-setup command rebuilds the menu page, which also refreshes
					// _lockSetup.
					return GenerateSetupMenuPage();
				}
				else if(result == CommandGeneralSettings.Name)
				{
					//Get password, if it was entered we don't need to ask for it again.
					bool proceed = _lockSetup.TestPasswordIfRequired();

					// The settings window is shown and brought to the front only when
					// TestPasswordIfRequired reports true; either way the result is Pages.Pop().
					if (proceed)
					{
						App.IntegralApplication.MainPage.SettingsForm.Show();
						App.IntegralApplication.MainPage.SettingsForm.Activate();
					}

					return Pages.Pop();
				}
                else if (result == CommandDSReports.Name)
                {
                    // MultipleDsReports.Instance is a shared instance, so each pick calls
                    // InitDsReports on the same object.
                    MultipleDsReports newInstance = MultipleDsReports.Instance;
                    newInstance.InitDsReports( App.IntegralApplication.MainPage, null );

                    return Pages.Pop();
                }
				else if (result == CommandAlarmPopup.Name)
				{
					return GenerateAlarmPopupPage();
				}
				else if (result == CommandEnableAlarmPopup.Name)
				{
					// The flipped flag is saved before the alarm settings are touched, so the new
					// state is already persisted if that later step throws. Alarm settings are
					// pushed through AlarmConfig only when the flag turns on; turning it off only
					// saves. The toggle's IsChecked is then synced from the cache.
					LocalCache.Instance.AlarmPopup.IsEnabled = !LocalCache.Instance.AlarmPopup.IsEnabled;
					LocalCache.Instance.Save();
					if (LocalCache.Instance.AlarmPopup.IsEnabled)
						((CommandEnableAlarmPopup.EnabledContent as AlarmConfig)).UpdateAlarmSettings();
					CommandEnableAlarmPopup.IsChecked = LocalCache.Instance.AlarmPopup.IsEnabled;
					return Pages.Pop();
				}

				if (task != null)
				{
					task.Execute(Application);
				}

				return base.GetNextPage(page, result);
			}
		}

		private object GenerateSetupMenuPage()
		{
			_lockSetup = Application.GetTask<LockSetupTask>();

			// The menu lists six commands in the order shown, with About as the default;
			// CommandSetupSettings, CommandCheckForUpdate and CommandEnableAlarmPopup are not on
			// it.
			TaskDialog td = new TaskDialog()
			{
				Icon = App.CreateImageSource("ModeSetup_Image.png"),
				MainInstruction = Syraro.Properties.Resources.SelectASetup_MainInstruction,
				Information = Syraro.Properties.Resources.SelectASetup_Information,

			Commands = 
            {
                CommandGeneralSettings,
				CommandManageConnections,
				CommandCreateTour,
				CommandAlarmPopup,
                CommandDSReports,
				CommandAbout
            },

				DefaultCommand = CommandAbout.Name
			};

			return td;
		}

		protected override bool OnWizardCanExecute(object page, ICommand command, object parameter)
		{
			// Any command that is not a RoutedUICommandLink is reported as not executable.
			var commandLink = command as RoutedUICommandLink;
			if (commandLink == null)
				return false;
			
			if (commandLink.Name == CommandCheckForUpdate.Name)
			{
			}

			if (commandLink.Name == CommandCreateTour.Name ||
				commandLink.Name == CommandAlarmPopup.Name)
			{
				// Tour creation and alarm popup are enabled when setup has no password protection
				// or the setup password has already been entered.
				return !_lockSetup.PasswordProtected || App.IntegralApplication.SetupPasswordEntered;
			}

			return base.OnWizardCanExecute(page, command, parameter);
		}
 
		private void ShowAboutBox()
		{
			string title = null;
			string company = null;
			string copyright = null;
			string desc = null;
            Assembly asm = Assembly.GetExecutingAssembly();
            // The build version is the executing assembly's version, while the displayed product
            // version comes from resources, so the two lines can differ.
            Version buildversion = asm.GetName().Version;

			Attribute[] attributes = Attribute.GetCustomAttributes(asm);

			foreach (Attribute attr in attributes)
			{
				if (attr is AssemblyTitleAttribute)
				{
					title = (attr as AssemblyTitleAttribute).Title;
				}
				else if (attr is AssemblyCompanyAttribute)
				{
					company = (attr as AssemblyCompanyAttribute).Company;
				}
				else if (attr is AssemblyCopyrightAttribute)
				{
					copyright = (attr as AssemblyCopyrightAttribute).Copyright;
				}
				else if (attr is AssemblyDescriptionAttribute)
				{
					desc = (attr as AssemblyDescriptionAttribute).Description;
				}
			}

			desc = Syraro.Properties.Resources.AssemblyInfo_Description;

			TaskDialog about = new TaskDialog();
			about.Icon = App.CreateImageSource("App.ico");
			about.Title = Syraro.Properties.Resources.SelectASetup_About_Description;
			about.MainInstruction = title;
			about.DefaultCommand = DialogCommands.Ok.Name;

			StringBuilder sb = new StringBuilder();
            
			sb.AppendLine(desc);
			sb.AppendFormat("{0} {1}", Syraro.Properties.Resources.SelectASetup_About_Version, Syraro.Properties.Resources.Version);
			sb.AppendLine();
			sb.AppendFormat("{0} {1}", Syraro.Properties.Resources.SelectASetup_About_BuildVersion, buildversion.ToString());
			sb.AppendLine();
			sb.AppendLine();
			sb.AppendLine(company);
			sb.Append(copyright);

			about.Information = sb.ToString();
			about.ShowInTaskbar = false;
			about.Width = 400;
			about.Commands.Add(DialogCommands.Ok);

			// Shown modally at a fixed width of 400, with no resizing and no taskbar entry; the
			// only command is OK.
			about.MyResizeMode = ResizeMode.NoResize;
			about.ShowDialog();
		}

		private object GenerateAlarmPopupPage()
		{
			TaskDialog td = new TaskDialog()
			{
				Icon = App.CreateImageSource("ModeSetup_Image.png"),
				MainInstruction = Syraro.Properties.Resources.AlarmPage_Name,
				Information = Syraro.Properties.Resources.AlarmPopup_Description,
			};
			// Syncs the toggle's checked state from the cache each time the page is built, so the
			// page shows the saved state.
			CommandEnableAlarmPopup.IsChecked = LocalCache.Instance.AlarmPopup.IsEnabled;

			td.Commands.Add(CommandSetupSettings);
			td.Commands.Add(CommandEnableAlarmPopup);

			return td;
		}
	}
}
