/*
 * A content control that turns string content into a clickable link. When Content is set, it is
 * replaced by a TextBlock holding a Hyperlink, whose inner TextBlock is blue, underlined and shows
 * a hand cursor. Strings starting with "mailto:" are shown without the protocol and query, strings
 * that parse as absolute URIs are shown as typed, and any other string becomes a plain TextBlock.
 * A left mouse press on the link text starts the stored target through Process.Start, and a launch
 * failure shows an alert dialog over the main page. IsContentChanging guards the replacement so
 * that writing the built content back does not get rebuilt.
 */
using ObraNia.UI.Windows;

#region Namespaces

using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

#endregion Namespaces

namespace Syraro
{
    [System.Windows.Markup.ContentProperty("Content")]
    [System.ComponentModel.DefaultProperty("Content")]
    public class AutoHyperlink : ContentControl, IDisposable
    {
        #region Constructors

        static AutoHyperlink()
        {
        }

        /// <summary>
        /// IsContentChanging starts false so the first Content assignment goes through
        /// ModifyContent.
        /// </summary>
        public AutoHyperlink()
        {
            IsContentChanging = false;
        }

        ~AutoHyperlink()
        {
            this.Dispose(false);
        }

        #endregion Constructors

        #region Methods

        public void Dispose()
        {
            this.Dispose(true);
        }

        public void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
        }

        /// <summary>
        /// Setting Content from inside this override raises it again. The flag makes that nested
        /// call only run the base handler, so the built TextBlock is kept instead of being passed
        /// back through ModifyContent.
        /// </summary>
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            if (this.IsContentChanging)
            {
                base.OnContentChanged(oldContent, newContent);
                return;
            }

            try
            {
                this.IsContentChanging = true;

                // SetCurrentValue replaces the value without dropping a binding set on Content.
                this.SetCurrentValue(ContentProperty, ModifyContent(oldContent, newContent));
            }
            finally
            {
                // Cleared in finally so an exception in ModifyContent does not cause later content
                // changes to be skipped.
                this.IsContentChanging = false;
            }
        }

        /// <summary>
        /// Builds the displayed element from the new content. Only strings are handled, so null,
        /// empty or non-string content yields null and the control shows nothing.
        /// </summary>
        protected object ModifyContent(object oldContent, object newContent)
        {
            object result = oldContent;

            string text = newContent as String;

            if (String.IsNullOrEmpty(text))
            {
                return null;
            }
            else
            {
                Uri linkUri = null;
                string linkText = text;
                string tag = null;

                // Check for a mailto protocol and remove the querystring
                if (text.StartsWith(mailtoProtocol))
                {
                    // Tag keeps the full mailto string, query included, because the click handler
                    // launches Tag whenever it is set.
                    tag = text;

                    // For example, "mailto:someone?subject=Hi" first becomes "someone?subject=Hi"
                    // here and then "someone" below.
                    linkText = text.Substring(mailtoProtocol.Length);

                    if (linkText.Contains('?'))
                    {
                        int index = linkText.IndexOf('?');

                        if (index >= 0)
                        {
                            // Remove the ? and everything after it
                            linkText = linkText.Substring(0, index);
                        }
                    }
                }
                else if (!Uri.TryCreate(text, UriKind.Absolute, out linkUri))
                {
                    // Text that is not mailto and does not parse as an absolute URI gets no link
                    // styling and no click handler.
                    return new TextBlock() { Text = text };
                }

                // Mailto text reaches here with linkUri still null, so NavigateUri stays null and
                // the click handler relies on Tag instead.
                TextBlock textBlock = new TextBlock();
                Hyperlink hyperlink = new Hyperlink();

                TextBlock linkTextBlock = new TextBlock();
                hyperlink.NavigateUri = linkUri;
                linkTextBlock.Text = linkText;
                
                linkTextBlock.Cursor = Cursors.Hand;
                linkTextBlock.Foreground = new SolidColorBrush(Colors.Blue);
                linkTextBlock.SetValue(TextBlock.TextDecorationsProperty, new TextDecorationCollection() { TextDecorations.Underline });
                // Launching happens in this preview handler on the inner TextBlock, not through
                // the Hyperlink's own navigation.
                linkTextBlock.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(tbLabel_PreviewMouseLeftButtonDown);
                if (tag != null)
                {
                    linkTextBlock.Tag = tag;
                }
                textBlock.Inlines.Add(hyperlink);
                hyperlink.Inlines.Add(linkTextBlock);

                newContent = linkTextBlock;

                return textBlock;
            }
        }

        #endregion Methods

        #region Properties

        protected bool IsContentChanging { get; set; }

        #endregion Properties

        /// <summary>
        /// Uses Tag when it is present (the full mailto string) and otherwise the displayed text,
        /// which for URI content is the original string. Any exception from Process.Start, such as
        /// no registered handler, is caught and reported in a modal TaskDialog centered on the main
        /// page.
        /// </summary>
        void tbLabel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock theTextBlock = sender as TextBlock;

            try
            {
                // Open a mailto link in a new mail window with the address as recipient
                if (theTextBlock.Tag != null)
                {
                    Process.Start(theTextBlock.Tag.ToString());
                }
                else
                {
                    Process.Start(theTextBlock.Text);
                }
            }
            catch (Exception)
            {
                TaskDialog td = new TaskDialog
                {
                    MainInstruction = Syraro.Properties.Resources.AutoHyperlink_ErrorLaunchingLink,
                    Commands = { DialogCommands.Ok },
                    DefaultCommand =
                        DialogCommands.Ok.Name,
                    ShowInTaskbar = false,
                    Width = 400,
                    Title = Syraro.Properties.Resources.General_Alert,
                    Icon = App.CreateImageSource("Exclamation_Image.png")
                };
                td.ShowDialog(App.IntegralApplication.MainPage,
                    System.Windows.WindowStartupLocation.CenterOwner);
            }
        }

        #region Fields

        private const string mailtoProtocol = "mailto:";

        #endregion Fields
    }
}
