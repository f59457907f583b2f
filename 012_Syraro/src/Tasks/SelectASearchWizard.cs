/*
 * Presents a task dialog that lets the user choose a standard search, an alarm search or an
 * advanced data search, then launches the chosen search. While the wizard runs it listens to the
 * secondary navigation context. On every node change it asks WPF to re-query command state, so
 * OnWizardCanExecute re-evaluates the links. Every command requires some system to grant
 * recorded-video viewing. Advanced search also needs a searchable data channel in the secondary
 * context, and alarm search needs an alarm or event right. The command links are static, so the
 * explanation text changed in OnWizardCanExecute is shared by every instance.
 */
using System.Linq;


using System.Windows;

using System.Windows.Controls;

using System.Windows.Input;

using ObraNia.Context;

using ObraNia.UI.Windows;

using Integral.Common.Persistence;


using ObraNia.Sources;

using ObraNia.Sources.Core.TypedCollections;

using ObraNia.Sources.Core;



using Syraro.Alarms.Searcher;




namespace Syraro.Tasks

{
    class SelectASearchWizard : ApplicationWizard

    {

        // RoutedCommands that show up in the TaskDialog.

        private static RoutedUICommandLink CommandSearch = new RoutedUICommandLink(Syraro.Properties.Resources.SelectASearch_Search_Text,

            Syraro.Properties.Resources.SelectASearch_Search_Explanation, "Search", typeof(SelectASearchWizard));

        /// <summary>
        /// Each command's Name is what GetNextPage compares the dialog result against.
        /// </summary>
        private static RoutedUICommandLink CommandAdvancedSearch = new RoutedUICommandLink(Syraro.Properties.Resources.SelectASearch_AdvancedSearch_Text,

            Syraro.Properties.Resources.SelectASearch_AdvancedSearch_Explanation, "AdvancedSearch", typeof(SelectASearchWizard));

        private static RoutedUICommandLink CommandAlarmSearch = new RoutedUICommandLink(Syraro.Properties.Resources.SelectASearch_AlarmSearch_Text,

            Syraro.Properties.Resources.SelectASearch_AlarmSearch_Explanation, "AlarmSearch", typeof(SelectASearchWizard));

        

        // Used to determine if we should enable command links 

        private IContextManager _secondaryNavMgr;



		/// <summary>
		/// Invalidating requery makes WPF call CanExecute again, refreshing the command links'
		/// enabled state when the navigation selection changes.
		/// </summary>
		private void _secondaryNavMgr_ContextNodeChanged(object sender, ObraNia.Context.ContextNodeEventArgs e)

        {

            CommandManager.InvalidateRequerySuggested();

        }



        public SelectASearchWizard()

        {

            this.Name = Syraro.Properties.Resources.SelectASearch_Name;

            this.Description = Syraro.Properties.Resources.SelectASearch_Description;

        }



        protected override void OnWizardStartRun(IntegralApplication application)

        {

            // Without a secondary navigation context the method returns before subscribing, and
            // base.OnWizardStartRun is not called either.
            if (!application.ContextManagers.TryGetValue("CONTEXT_SECONDARY", out _secondaryNavMgr))

            {

                return;

            }

            _secondaryNavMgr.ContextNodeChanged += _secondaryNavMgr_ContextNodeChanged;



            base.OnWizardStartRun(application);

        }



        protected override void OnWizardEndRun(IntegralApplication application, bool cancelled)

        {

            // The null check covers a run where the context lookup failed and no handler was
            // attached.
            if (_secondaryNavMgr != null)

            {

				_secondaryNavMgr.ContextNodeChanged -= _secondaryNavMgr_ContextNodeChanged;

            }

        }

        protected override object GetNextPage(object page, string result)

        {

            // A null page means the wizard is starting, so the initial dialog is returned; every
            // other call acts on the chosen command and then defers to the base for the next page.
            if (page == null)

            {

                // InitialPage

                return new TaskDialog

                {

                    Icon = App.CreateImageSource("Search_Image.png"),

                    MainInstruction = Syraro.Properties.Resources.SelectASearch_MainInstruction,

                    Information= Syraro.Properties.Resources.SelectASearch_Information,

                    CollapsedText = Syraro.Properties.Resources.SelectASearch_CollapsedText,

                    ExpandedText = Syraro.Properties.Resources.SelectASearch_ExpandedText,

                    ExtendedInformation = Syraro.Properties.Resources.SelectASearch_ExtendedInformation,

                    Commands = 

                    { 

                        CommandSearch,

                        CommandAlarmSearch,
						
                        CommandAdvancedSearch 

                    },

                    DefaultCommand = CommandSearch.Name,

                };

            }

            else if (result == CommandSearch.Name)

            {

                // Standard and advanced searches run existing tasks through Application; a missing
                // task is skipped without notice.
                IApplicationTask task = Application.GetTask<ModifySearchTask>();

                if (task != null)

				{

					task.Execute(Application);

				}

            }

            else if (result == CommandAdvancedSearch.Name)

            {

                IApplicationTask task = Application.GetTask<ModifyDataSearchTask>();

                if (task != null)
				{
					task.Execute(Application);
				}

            }

            else if (result == CommandAlarmSearch.Name)

            {

                // Alarm search uses a fresh AlarmSearchManager and the global
                // App.IntegralApplication, not the Application property.
                AlarmSearchManager tmpMgr = new AlarmSearchManager();

                tmpMgr.OnExecute(App.IntegralApplication);

            }

            return base.GetNextPage(page, result);

        }

        protected override bool OnWizardCanExecute(object page, ICommand command, object parameter)

        {

            // This gate applies to every command, so alarm search also needs at least one system
            // with recorded-video rights, not necessarily the same system.
            if (!LocalCache.Instance.Systems.Any((sys)=>HasAnySearchPermission(sys)))

                return false;



            if (command == CommandAdvancedSearch)

            {

                bool canEnable = false;



                IContextManager navMgr = ApplicationTaskHelpers.

                    GetContextManager("CONTEXT_SECONDARY", Application, null);



                if (navMgr != null)

                {

                    // Any single data channel with an ISearchableDataSource in the secondary
                    // context enables advanced search.
                    IDataChannel[] dataChannels = ApplicationTaskHelpers.GetItems<IDataChannel>(navMgr);

                    foreach (IDataChannel dataChannel in dataChannels)

                    {

                        if (dataChannel.Source is ISearchableDataSource)

                        {

                            canEnable = true;

                            break;

                        }

                    }

                }



                if (canEnable)

                {

                    // The link's explanation switches between the normal and the disabled text to
                    // match canEnable.
                    CommandAdvancedSearch.Explanation = Syraro.Properties.Resources.SelectASearch_AdvancedSearch_Explanation;

                }

                else

                {

                    CommandAdvancedSearch.Explanation = Syraro.Properties.Resources.SelectASearch_AdvancedSearch_Explanation_Disabled;

                }

                return canEnable;

            }
			else if (command == CommandAlarmSearch)
			{
				return LocalCache.Instance.Systems.Any((sys) => HasAlarmSearchPermission(sys));
			}

            return base.OnWizardCanExecute(page, command, parameter);
        }

        private bool HasAnySearchPermission(IIntegralSystem sys)
        {
            bool hasPermission = false;
            // A null system, or one without a DVR system, counts as having no permission.
            IDVRSystem dvr = (sys == null) ? null : sys.DvrSystem;

            if (dvr != null)
            {
                if (dvr.UserRights.HasRight(dvr, UserRightList.RecordedVideoViewer))

                {

                    hasPermission = true;

                }

            }

            return hasPermission;

        }

        private bool HasAlarmSearchPermission(IIntegralSystem sys)
        {
            bool hasPermission = false;
            IDVRSystem dvr = (sys == null) ? null : sys.DvrSystem;
            if (dvr != null)
            {

				// Any one of the three rights is enough.
				if (dvr.UserRights.HasRight(dvr, UserRightList.AlarmActivity) ||
				    dvr.UserRights.HasRight(dvr, UserRightList.AlarmClearer) ||
				    dvr.UserRights.HasRight(dvr, UserRightList.EventViewer))
                {
                    hasPermission = true;
                }
            }
            return hasPermission;
        }

    }

}
