/*
 * Collects the e-mail options for a video export and keeps them in static fields that other code
 * reads through static properties. The constructor fills the controls from
 * `LocalCache.Instance.ExportInfo`. When the page is hidden, the visibility handler copies the
 * current control values into the static fields. Because the fields are static, every instance
 * shares them, and the last page to be hidden sets what the properties return. Checking the SMTP
 * radio button shows the sender address controls.
 */
using ObraNia.UI.Windows;
using Integral.Common.Persistence;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

// References
using Syraro.Properties;

namespace Syraro.Tasks
{
    /// <summary>
    /// Interaction logic for ExportVideoViaEmailPage.xaml
    /// </summary>
    public partial class ExportVideoViaEmailPage : TaskDialog
    {
        #region Private Varaibles
        /// <summary>
        /// Defaults to true, so `IsUsingSystemMailClient` reports the system client until a page
        /// has been hidden at least once.
        /// </summary>
        private static bool s_usingSystemMailClient = true;
        private static string s_emailTo = string.Empty;
        private static string s_emailFrom = string.Empty;
        private static string s_emailSubject = string.Empty;
        private static string s_emailBody = string.Empty;
        #endregion

        public ExportVideoViaEmailPage()
        {
            InitializeComponent();

            IsVisibleChanged += ExportVideoViaEmailPage_IsVisibleChanged;

            Title = Properties.Resources.Export_Name;
            Information = Properties.Resources.Email_EmailOptions;
            DefaultCommand = DialogCommands.Next.Name;

            Commands.Add(DialogCommands.Next);
            Commands.Add(DialogCommands.Back);
            Commands.Add(DialogCommands.Cancel);

            LoadDefaultValues();
        }

        /// <summary>
        /// Runs on every visibility change but only snapshots when the page becomes hidden, which
        /// covers both leaving the page by Next or Back and closing the dialog.
        /// </summary>
        private void ExportVideoViaEmailPage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!Convert.ToBoolean(e.NewValue))
            {
                s_emailTo = textBoxTo.Text;
                s_emailFrom = textBoxFrom.Text;
                s_emailSubject = textBoxSubject.Text;

                // A `TextRange` spanning the whole `FlowDocument` gives the body as plain text,
                // with block breaks turned into newlines and formatting dropped.
                TextRange tr = new TextRange(richTextBoxBody.Document.ContentStart, richTextBoxBody.Document.ContentEnd);
                s_emailBody = tr.Text;

                bool? usingSystemMailClient = radioButtonSystemMailClient.IsChecked;
                // A null `IsChecked` (indeterminate) counts as false, so the field is true only
                // when the radio button is definitely checked.
                s_usingSystemMailClient = usingSystemMailClient.GetValueOrDefault() && usingSystemMailClient.HasValue;
            }
        }

        #region Public Properties
        public static bool IsUsingSystemMailClient
        {
            get { return s_usingSystemMailClient; }
        }

        public static string EmailTo
        {
            get { return s_emailTo; }
        }

        public static string EmailFrom
        {
            get { return s_emailFrom; }
        }

        public static string EmailSubject
        {
            get { return s_emailSubject; }
        }

        public static string EmailBody
        {
            get { return s_emailBody; }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Relies on the body's `FlowDocument` starting with a `Paragraph`; the cached body is
        /// appended to it as a single inline run.
        /// </summary>
        private void LoadDefaultValues()
        {
            Paragraph paragraph = richTextBoxBody.Document.Blocks.FirstBlock as Paragraph;
            // A zero margin makes the first paragraph start flush with the edge of the rich text
            // box.
            paragraph.Margin = new Thickness(0);

            if (LocalCache.Instance.ExportInfo.UsingAdvancedEmail)
                EnableSmtpOptions(true);

            textBoxTo.Text = LocalCache.Instance.ExportInfo.EmailTo;
            textBoxFrom.Text = LocalCache.Instance.ExportInfo.EmailFrom;
            textBoxSubject.Text = LocalCache.Instance.ExportInfo.EmailSubject;
            paragraph.Inlines.Add(LocalCache.Instance.ExportInfo.EmailBody);
        }

        /// <summary>
        /// The `enable` argument only toggles the From label and box and the SMTP radio state. The
        /// group box visibility follows the cached `UsingAdvancedEmail` flag regardless of
        /// `enable`.
        /// </summary>
        private void EnableSmtpOptions(bool enable)
        {
            Visibility visible = enable ? Visibility.Visible : Visibility.Collapsed;
            Visibility showEmailBox = LocalCache.Instance.ExportInfo.UsingAdvancedEmail ? Visibility.Visible : Visibility.Collapsed;

            groupBoxEmail.Visibility = showEmailBox;
            radioButtonSmtp.IsChecked = enable;
            labelFrom.Visibility = visible;
            textBoxFrom.Visibility = visible;
        }
        #endregion

        #region UI Event Handlers
        private void radioButtonSmtp_Checked(object sender, RoutedEventArgs e)
        {
            // If the event fires before the named field has been assigned, the handler does
            // nothing.
            if (radioButtonSmtp != null)
            {
                bool? enable = radioButtonSmtp.IsChecked;
                EnableSmtpOptions(enable.GetValueOrDefault() && enable.HasValue);
            }
        }

        #endregion
    }
}
