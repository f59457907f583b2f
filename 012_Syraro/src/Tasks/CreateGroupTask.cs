/*
 * Lets the user name the render group of the first selected non-empty render panel and store that
 * group in the LocalCache group list. CreateGroupTask decides when the command is offered and
 * opens a CreateGroupWizard on the output manager's dashboard. The wizard shows one
 * CreateGroup_NamePage and keeps the chosen name in _name. When the wizard finishes without being
 * cancelled, it writes the group into the cache, saves the cache and invalidates the secondary
 * context. The name page switches between typing a new name and picking an existing group,
 * depending on which control last received focus, and its Save command stays disabled for empty
 * names or for new names that already exist.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using ObraNia.Context;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using Integral.Common.Persistence;
using Integral.Common.Utility;
using System.Xaml;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using ObraNia.Sources;
using Syraro.Properties;

namespace Syraro.Tasks
{
    public class CreateGroupTask : ApplicationTaskBase
    {
        public CreateGroupTask()
        {
            Name = Resources.CreateGroup_Name;
            Category = Resources.Category_Tab;
            Description = Resources.CreateGroup_Description;
            Image = App.CreateImageSource("CreateGroup_Image.png");
        }

        /// <summary>
        /// Offered only when an output context exists, no ModifySearchWizard is on the dashboard,
        /// the configuration allows new groups, and the first selected non-empty render panel's
        /// group is not seekable; with no selected non-empty panels it returns false.
        /// </summary>
        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            IContextManager mgr = GetContextManager(CONTEXT_OUTPUT, application, specificContext);
            if (mgr == null)
                return false;

            IOutputManager om = GetOutputManager(null, mgr);
            if (om != null && om.SelectedDashboard is ModifySearchWizard)
            {
                return false;
            }

            if (LocalCache.Instance.Configurations.DisableCreatingNewGroups)
                return false;

            IRenderPanel[] items = GetNonEmptySelectedRenderPanels(null, mgr);
            if ((items != null) && (items.Length > 0))
                return !items[0].RenderGroup.IsSeekable;
            else
                return false;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            IOutputManager om = GetOutputManager(application);
            if (om != null)
            {
                // Returns early if a CreateGroupWizard is already the dashboard, so invoking the
                // task again does not replace a wizard that is in progress.
                if (om.SelectedDashboard is CreateGroupWizard)
                {
                    return;
                }

                om.SetDashboard(new CreateGroupWizard());
            }
        }
    }

    class CreateGroupWizard : ApplicationWizard
    {
        string _name;

        public CreateGroupWizard()
        {
            Name = Resources.CreateGroup_Name;
            Description = Resources.CreateGroup_Description;
            Icon = App.CreateImageSource("CreateGroup_Image.png");
        }

        /// <summary>
        /// Called with a null page to get the first page and afterwards with the page just shown;
        /// after the name page it stores the name and returns null, so the name page is the only
        /// page this method supplies.
        /// </summary>
        protected override object GetNextPage(object page, string result)
        {
            if (page == null)
            {
                return new CreateGroup_NamePage();
            }
            else if (page is CreateGroup_NamePage)
            {
                CreateGroup_NamePage namePage = page as CreateGroup_NamePage;

                _name = namePage.GroupName;
            }
            return default(object);
        }

        protected override void OnWizardEndRun(IntegralApplication application, bool cancelled)
        {
            if (!cancelled)
            {
                IRenderPanel[] items = GetNonEmptySelectedRenderPanels(application);
                if ((items != null) && (items.Length > 0))
                {
                    // The name is applied to the panel's own group object before the cache lookup,
                    // so that same instance is what ends up in the cache under the new name.
                    RenderGroup group = items[0].RenderGroup;
                    group.Name = _name;

                    LocalCache cache = LocalCache.Instance;
                    if (cache != null)
                    {
                        bool foundExisting = false;
                        // String.Equals here is ordinal and case-sensitive: with "Lobby" at index
                        // 2, the name "Lobby" replaces entry 2 in place and keeps the list order,
                        // while "lobby" is appended as a new entry. Only the first match is
                        // replaced.
                        for (int i = 0; i < cache.Groups.Count; i++)
                        {
                            if (String.Equals(cache.Groups[i].Name, group.Name))
                            {
                                cache.Groups.RemoveAt(i);
                                cache.Groups.Insert(i, group);
                                foundExisting = true;

                                break;
                            }
                        }

                        if (!foundExisting)
                        {
                            cache.Groups.Add(group);
                        }

                        // Saves after the list changes; the secondary context is then invalidated
                        // so views bound to the groups pick up the updated list.
                        cache.Save();

                        IContextManager mgr = application.ContextManagers[CONTEXT_SECONDARY];
                        if (mgr != null)
                        {
                            mgr.Invalidate();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Asks the user whether to close; choosing the Save link returns false and keeps the
        /// wizard open, while any other result returns true and lets it close.
        /// </summary>
        protected override bool OnWizardCanClose()
        {
            TaskDialog dlg = new TaskDialog
            {
                Width = 400,
                Title = Resources.CreateGroup_CanClose_Title,
                MainInstruction = Resources.CreateGroup_CanClose_MainInstruction,
                Information = Resources.CreateGroup_CanClose_Information,
                Commands =
                {
                    new RoutedUICommandLink(Resources.CreateGroup_CanClose_Yes_Text, Resources.CreateGroup_CanClose_Yes_Explanation, ApplicationCommands.Save.Name, typeof(CreateGroupWizard)),
                    new RoutedUICommandLink(Resources.CreateGroup_CanClose_No_Text, Resources.CreateGroup_CanClose_No_Explanation, DialogCommands.Close.Name, typeof(CreateGroupWizard)),
                },
                DefaultCommand = ApplicationCommands.Save.Name,
            };


            if (dlg.ShowDialog() == ApplicationCommands.Save.Name)
            {
                return false;
            }
            return true;
        }
    }

    public partial class CreateGroup_NamePage : TaskDialog
    {
        public CreateGroup_NamePage()
        {
            InitializeComponent();

            // Save is the default command, and OnCommandCanExecute below decides whether it is
            // enabled.
            Commands.Add(DialogCommands.Cancel);
            Commands.Add(DialogCommands.Save);
            DefaultCommand = DialogCommands.Save.Name;
            // The list is bound directly to the cached group collection, so its items are the same
            // RenderGroup objects that the tasks edit.
            listboxGroups.ItemsSource = LocalCache.Instance.Groups;
        }

        /// <summary>
        /// Reads from the list only when the new-group image is hidden (the list had focus last)
        /// and an item is selected; otherwise it returns the textbox text, including when the list
        /// has focus but nothing is selected. The setter writes only the textbox.
        /// </summary>
        public string GroupName
        {
            get
            {
                return (imageNewGroup.IsVisible == false && listboxGroups.SelectedItem != null) ?
                    listboxGroups.SelectedItem.ToString() :
                    textboxGroupName.Text;
            }
            set { textboxGroupName.Text = value; }
        }

        /// <summary>
        /// For Save, disables the command when GroupName is null or empty, or when the page is in
        /// new-group mode and the name exactly matches an existing group name (ordinal,
        /// case-sensitive). Picking an existing group from the list stays allowed, because that
        /// mode reuses the name. The base handler still runs afterwards.
        /// </summary>
        protected override void OnCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Command == DialogCommands.Save)
            {
                String name = GroupName;

                if (String.IsNullOrEmpty(name))
                {
                    e.CanExecute = false;
                    e.Handled = true;
                }
                else
                {
                    foreach (var group in LocalCache.Instance.Groups)
                    {
                        if (String.Equals(group.Name, name) && imageNewGroup.IsVisible)
                        {
                            e.CanExecute = false;
                            e.Handled = true;
                        }
                    }
                }
            }
            base.OnCommandCanExecute(sender, e);
        }

        /// <summary>
        /// Focus sets the mode: focusing the textbox shows the new-group image, which GroupName and
        /// the duplicate check read back.
        /// </summary>
        private void textboxGroupName_GotFocus(object sender, RoutedEventArgs e)
        {
            imageExistingGroup.Visibility = Visibility.Hidden;
            imageNewGroup.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Focusing the list switches to existing-group mode, so GroupName returns the selected
        /// item and duplicates are no longer rejected.
        /// </summary>
        private void listboxGroups_GotFocus(object sender, RoutedEventArgs e)
        {
            imageNewGroup.Visibility = Visibility.Hidden;
            imageExistingGroup.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Focusing the textbox on load starts the page in new-group mode.
        /// </summary>
        private void TaskDialog_Loaded(object sender, RoutedEventArgs e)
        {
            textboxGroupName.Focus();
        }

    }
}
