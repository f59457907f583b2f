/*
 * Shows a rename dialog whose Save command is enabled only for a non-empty name that no cached
 * group already has. GroupName is a dependency property bound two-way by default, and each change
 * asks WPF's CommandManager to requery, which reruns OnCommandCanExecute so Save follows the
 * typing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ObraNia.Sources;
using ObraNia.UI.Windows;
using Integral.Common.Persistence;


namespace Syraro.Tasks
{
    public partial class RenameGroupPage : TaskDialog
    {
        /// <summary>
        /// The default value is null, so Save starts disabled until a name is set.
        /// </summary>
        public static DependencyProperty GroupNameProperty = DependencyProperty.Register("GroupName", typeof(string), typeof(RenameGroupPage), new FrameworkPropertyMetadata((object)null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(GroupName_Changed)));

        public RenameGroupPage()
        {
            this.InitializeComponent();
            this.Commands.Add(DialogCommands.Save);
            this.Commands.Add(DialogCommands.Cancel);
            this.DefaultCommand = DialogCommands.Save.Name;
        }

        protected override void OnCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Only allow saving a valid new name
            if (e.Command == DialogCommands.Save)
            {
                string name = this.GroupName; // As entered in the text box. 
                if (String.IsNullOrEmpty(name)) // empty names not allowed 
                {
                    e.CanExecute = false;
                    e.Handled = true;
                }
                else
                {
                    // A match with any cached group disables Save. String.Equals here is ordinal
                    // and case-sensitive, so "Lobby" and "lobby" count as different names.
                    foreach (var existingGroup in LocalCache.Instance.Groups)
                    { // check for existing name 
                        if (String.Equals(existingGroup.Name, name))
                        {
                            e.CanExecute = false; e.Handled = true;
                        }
                    }
                }
            }
            base.OnCommandCanExecute(sender, e);
        }

        // Set Group Name
        public string GroupName
        {
            get { return GetValue(GroupNameProperty) as string; }
            set { SetValue(GroupNameProperty, value); }
        }

        private static void GroupName_Changed(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
