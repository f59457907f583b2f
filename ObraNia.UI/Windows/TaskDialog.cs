using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace ObraNia.UI.Windows
{
    /// <summary>
    /// A task dialog page: an icon and main instruction, information text, the page's own content,
    /// command links, an expandable extended information part, a progress bar, and a row of
    /// command buttons. It is shown alone by ShowDialog, which returns the Name of the command
    /// that ended it, or as a page of a Wizard, which it hands that result to.
    /// </summary>
    public class TaskDialog : ContentControl
    {
        #region Dependency properties

        public static readonly DependencyProperty TitleProperty = Register("Title", typeof(string), null);
        public static readonly DependencyProperty MainInstructionProperty = Register("MainInstruction", typeof(string), null);
        public static readonly DependencyProperty InformationProperty = Register("Information", typeof(string), null);
        public static readonly DependencyProperty IconProperty = Register("Icon", typeof(ImageSource), null);
        public static readonly DependencyProperty ShowInTaskbarProperty = Register("ShowInTaskbar", typeof(bool), true);
        public static readonly DependencyProperty MyResizeModeProperty = Register("MyResizeMode", typeof(ResizeMode), ResizeMode.CanResize);
        public static readonly DependencyProperty DefaultCommandProperty = Register("DefaultCommand", typeof(string), null);
        public static readonly DependencyProperty CollapsedTextProperty = Register("CollapsedText", typeof(string), null);
        public static readonly DependencyProperty ExpandedTextProperty = Register("ExpandedText", typeof(string), null);
        public static readonly DependencyProperty ExtendedInformationProperty = Register("ExtendedInformation", typeof(string), null);
        public static readonly DependencyProperty ProgressProperty = Register("Progress", typeof(bool), false);
        public static readonly DependencyProperty ProgressPercentageProperty = Register("ProgressPercentage", typeof(double), 0.0);

        private static DependencyProperty Register(string name, Type type, object defaultValue)
        {
            return DependencyProperty.Register(name, type, typeof(TaskDialog),
                new FrameworkPropertyMetadata(defaultValue, OnPartPropertyChanged));
        }

        private static void OnPartPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dialog = (TaskDialog)d;
            if (e.Property == DefaultCommandProperty)
                dialog.BuildCommandButtons();
            else
                dialog.UpdateParts();
        }

        #endregion

        private const string TemplateXaml =
            "<ControlTemplate TargetType='ContentControl' " +
            "xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' " +
            "xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>" +
            "<Border Background='{DynamicResource {x:Static SystemColors.WindowBrushKey}}'>" +
            "<DockPanel>" +
            "<Border DockPanel.Dock='Bottom' Background='{DynamicResource {x:Static SystemColors.ControlBrushKey}}'>" +
            "<StackPanel x:Name='PART_Buttons' Orientation='Horizontal' HorizontalAlignment='Right' Margin='8' />" +
            "</Border>" +
            "<DockPanel DockPanel.Dock='Top' Margin='8,8,8,4'>" +
            "<Image x:Name='PART_Icon' Width='32' Height='32' VerticalAlignment='Top' Margin='0,0,8,0' />" +
            "<StackPanel>" +
            "<TextBlock x:Name='PART_MainInstruction' TextWrapping='Wrap' FontSize='15' Foreground='DarkBlue' />" +
            "<TextBlock x:Name='PART_Information' TextWrapping='Wrap' Margin='0,4,0,0' />" +
            "</StackPanel>" +
            "</DockPanel>" +
            "<ProgressBar x:Name='PART_Progress' DockPanel.Dock='Bottom' Height='16' Margin='8,4' Minimum='0' Maximum='100' />" +
            "<Expander x:Name='PART_Expander' DockPanel.Dock='Bottom' Margin='8,4'>" +
            "<TextBlock x:Name='PART_ExtendedInformation' TextWrapping='Wrap' Margin='0,4,0,0' />" +
            "</Expander>" +
            "<StackPanel x:Name='PART_Links' DockPanel.Dock='Bottom' Margin='40,0,8,4' />" +
            "<ContentPresenter Margin='8,4' />" +
            "</DockPanel>" +
            "</Border>" +
            "</ControlTemplate>";

        private static ControlTemplate _defaultTemplate;

        private readonly ObservableCollection<RoutedUICommand> _commands = new ObservableCollection<RoutedUICommand>();
        private readonly List<CommandBinding> _commandBindings = new List<CommandBinding>();
        private Window _window;
        private string _result;

        private Image _icon;
        private TextBlock _mainInstruction;
        private TextBlock _information;
        private ProgressBar _progress;
        private Expander _expander;
        private TextBlock _extendedInformation;
        private Panel _links;
        private Panel _buttons;

        public TaskDialog()
        {
            if (_defaultTemplate == null)
                _defaultTemplate = (ControlTemplate)XamlReader.Parse(TemplateXaml);
            Template = _defaultTemplate;
            Focusable = false;
            _commands.CollectionChanged += Commands_CollectionChanged;
        }

        #region Properties

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string MainInstruction
        {
            get { return (string)GetValue(MainInstructionProperty); }
            set { SetValue(MainInstructionProperty, value); }
        }

        public string Information
        {
            get { return (string)GetValue(InformationProperty); }
            set { SetValue(InformationProperty, value); }
        }

        public ImageSource Icon
        {
            get { return (ImageSource)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public bool ShowInTaskbar
        {
            get { return (bool)GetValue(ShowInTaskbarProperty); }
            set { SetValue(ShowInTaskbarProperty, value); }
        }

        /// <summary>
        /// The resize mode of the window ShowDialog opens.
        /// </summary>
        public ResizeMode MyResizeMode
        {
            get { return (ResizeMode)GetValue(MyResizeModeProperty); }
            set { SetValue(MyResizeModeProperty, value); }
        }

        /// <summary>
        /// The Name of the command whose button is the default (Enter) button.
        /// </summary>
        public string DefaultCommand
        {
            get { return (string)GetValue(DefaultCommandProperty); }
            set { SetValue(DefaultCommandProperty, value); }
        }

        /// <summary>
        /// The expander's header while the extended information is hidden.
        /// </summary>
        public string CollapsedText
        {
            get { return (string)GetValue(CollapsedTextProperty); }
            set { SetValue(CollapsedTextProperty, value); }
        }

        /// <summary>
        /// The expander's header while the extended information is shown.
        /// </summary>
        public string ExpandedText
        {
            get { return (string)GetValue(ExpandedTextProperty); }
            set { SetValue(ExpandedTextProperty, value); }
        }

        public string ExtendedInformation
        {
            get { return (string)GetValue(ExtendedInformationProperty); }
            set { SetValue(ExtendedInformationProperty, value); }
        }

        /// <summary>
        /// Shows the progress bar.
        /// </summary>
        public bool Progress
        {
            get { return (bool)GetValue(ProgressProperty); }
            set { SetValue(ProgressProperty, value); }
        }

        public double ProgressPercentage
        {
            get { return (double)GetValue(ProgressPercentageProperty); }
            set { SetValue(ProgressPercentageProperty, value); }
        }

        /// <summary>
        /// The commands offered: command links in the body, other commands as buttons.
        /// </summary>
        public ObservableCollection<RoutedUICommand> Commands
        {
            get { return _commands; }
        }

        /// <summary>
        /// The wizard showing this page, if any.
        /// </summary>
        internal Wizard Wizard { get; set; }

        #endregion

        #region ShowDialog

        public string ShowDialog()
        {
            return ShowDialog(null, WindowStartupLocation.CenterScreen);
        }

        public string ShowDialog(WindowStartupLocation startupLocation)
        {
            return ShowDialog(null, startupLocation);
        }

        /// <summary>
        /// Shows the dialog in a modal window and returns the Name of the command that closed it,
        /// or null when the window was closed otherwise.
        /// </summary>
        public string ShowDialog(Window owner, WindowStartupLocation startupLocation)
        {
            var window = new Window
            {
                Title = Title,
                Icon = Icon,
                ShowInTaskbar = ShowInTaskbar,
                ResizeMode = MyResizeMode,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = startupLocation
            };
            if (owner != null)
                window.Owner = owner;

            _result = null;
            _window = window;
            try
            {
                window.Content = this;
                window.ShowDialog();
            }
            finally
            {
                window.Content = null;
                _window = null;
            }
            return _result;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Decides whether a command of this dialog is enabled. Unless a derived page has
        /// already handled it, the running wizard decides, and without one every command is.
        /// </summary>
        protected virtual void OnCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Handled)
                return;

            Wizard wizard = Wizard;
            e.CanExecute = wizard == null || wizard.CanExecutePageCommand(this, e.Command, e.Parameter);
            e.Handled = true;
        }

        /// <summary>
        /// Runs a command of this dialog: unless a derived page has handled it, it ends the dialog.
        /// </summary>
        protected virtual void OnCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Handled)
                return;

            e.Handled = true;
            ExecuteCommand(e.Command);
        }

        /// <summary>
        /// Ends the dialog with the command's Name as the result: closes the ShowDialog window,
        /// or hands the result to the wizard showing this page.
        /// </summary>
        protected virtual void ExecuteCommand(ICommand command)
        {
            var routedCommand = command as RoutedCommand;
            _result = routedCommand != null ? routedCommand.Name : null;

            Wizard wizard = Wizard;
            if (wizard != null)
                wizard.CompletePage(this, _result);

            if (_window != null)
                _window.Close();
        }

        private void Commands_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (CommandBinding binding in _commandBindings)
                CommandBindings.Remove(binding);
            _commandBindings.Clear();

            foreach (RoutedUICommand command in _commands)
            {
                var binding = new CommandBinding(command,
                    (s, args) => OnCommandExecuted(s, args),
                    (s, args) => OnCommandCanExecute(s, args));
                _commandBindings.Add(binding);
                CommandBindings.Add(binding);
            }

            BuildCommandButtons();
        }

        private void BuildCommandButtons()
        {
            if (_buttons == null || _links == null)
                return;

            _buttons.Children.Clear();
            _links.Children.Clear();

            foreach (RoutedUICommand command in _commands)
            {
                bool isDefault = !string.IsNullOrEmpty(DefaultCommand) && command.Name == DefaultCommand;
                var link = command as RoutedUICommandLink;
                if (link != null)
                {
                    _links.Children.Add(CreateLinkButton(link, isDefault));
                    var toggle = link as RoutedUICommandToggle;
                    if (toggle != null && toggle.EnabledContent != null)
                        _links.Children.Add(CreateToggleContent(toggle));
                }
                else
                {
                    _buttons.Children.Add(new Button
                    {
                        Content = command.Text,
                        Command = command,
                        IsDefault = isDefault,
                        IsCancel = command == DialogCommands.Cancel,
                        MinWidth = 75,
                        Margin = new Thickness(4, 0, 0, 0),
                        Padding = new Thickness(8, 2, 8, 2)
                    });
                }
            }
        }

        private static Button CreateLinkButton(RoutedUICommandLink link, bool isDefault)
        {
            var text = new TextBlock { FontSize = 13, Foreground = Brushes.DarkBlue, TextWrapping = TextWrapping.Wrap };
            text.SetBinding(TextBlock.TextProperty, new Binding("Text") { Source = link });
            var explanation = new TextBlock { TextWrapping = TextWrapping.Wrap };
            explanation.SetBinding(TextBlock.TextProperty, new Binding("Explanation") { Source = link });

            var content = new StackPanel();
            content.Children.Add(text);
            if (!string.IsNullOrEmpty(link.Explanation))
                content.Children.Add(explanation);

            return new Button
            {
                Content = content,
                Command = link,
                IsDefault = isDefault,
                HorizontalContentAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(0, 2, 0, 2),
                Padding = new Thickness(8, 4, 8, 4)
            };
        }

        private static ContentPresenter CreateToggleContent(RoutedUICommandToggle toggle)
        {
            // The content is shared by every page that offers the toggle; it can only be shown by one.
            var visual = toggle.EnabledContent as Visual;
            var oldPresenter = visual != null ? VisualTreeHelper.GetParent(visual) as ContentPresenter : null;
            if (oldPresenter != null)
                oldPresenter.Content = null;

            var presenter = new ContentPresenter { Content = toggle.EnabledContent, Margin = new Thickness(16, 0, 0, 4) };
            presenter.SetBinding(VisibilityProperty, new Binding("IsChecked")
            {
                Source = toggle,
                Converter = new BooleanToVisibilityConverter()
            });
            return presenter;
        }

        #endregion

        #region Template

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (_expander != null)
            {
                _expander.Expanded -= Expander_Changed;
                _expander.Collapsed -= Expander_Changed;
            }

            _icon = GetTemplateChild("PART_Icon") as Image;
            _mainInstruction = GetTemplateChild("PART_MainInstruction") as TextBlock;
            _information = GetTemplateChild("PART_Information") as TextBlock;
            _progress = GetTemplateChild("PART_Progress") as ProgressBar;
            _expander = GetTemplateChild("PART_Expander") as Expander;
            _extendedInformation = GetTemplateChild("PART_ExtendedInformation") as TextBlock;
            _links = GetTemplateChild("PART_Links") as Panel;
            _buttons = GetTemplateChild("PART_Buttons") as Panel;

            if (_expander != null)
            {
                _expander.Expanded += Expander_Changed;
                _expander.Collapsed += Expander_Changed;
            }

            UpdateParts();
            BuildCommandButtons();
        }

        private void Expander_Changed(object sender, RoutedEventArgs e)
        {
            UpdateParts();
        }

        private void UpdateParts()
        {
            if (_icon != null)
            {
                _icon.Source = Icon;
                _icon.Visibility = Icon != null ? Visibility.Visible : Visibility.Collapsed;
            }
            SetText(_mainInstruction, MainInstruction);
            SetText(_information, Information);
            if (_progress != null)
            {
                _progress.Visibility = Progress ? Visibility.Visible : Visibility.Collapsed;
                _progress.Value = ProgressPercentage;
            }
            if (_expander != null)
            {
                _expander.Visibility = string.IsNullOrEmpty(ExtendedInformation) ? Visibility.Collapsed : Visibility.Visible;
                _expander.Header = _expander.IsExpanded ? ExpandedText : CollapsedText;
                if (_extendedInformation != null)
                    _extendedInformation.Text = ExtendedInformation;
            }
            if (_window != null)
                _window.Title = Title;
        }

        private static void SetText(TextBlock block, string text)
        {
            if (block == null)
                return;
            block.Text = text;
            block.Visibility = string.IsNullOrEmpty(text) ? Visibility.Collapsed : Visibility.Visible;
        }

        #endregion
    }
}
