/*
 * Hosts a motion-mask editor for a render panel inside a task dialog that offers Save and Close.
 * Save is enabled only while the editor reports unsaved changes, and it runs its save under a wait
 * cursor. Any other command disposes the editor, and so does disposing the dialog.
 */
using System;
using ObraNia.UI.Windows;
using System.Windows.Input;
using ObraNia.Sources.UI;

namespace Syraro.Tasks
{
    public class MotionMaskPage : TaskDialog, IDisposable
    {
        public MotionMaskPage(IRenderPanel panel)
        {
            this.Content = new MotionMaskPageContent(panel);
            
            this.DefaultCommand = DialogCommands.Save.Name;

            this.Commands.Add(DialogCommands.Save);
            this.Commands.Add(DialogCommands.Close);
        }

        protected override void OnCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Command == DialogCommands.Save)
                e.CanExecute = this.MotionMaskPageContent.HasChanges;
            else
                e.CanExecute = true;

            e.Handled = true;

            base.OnCommandCanExecute(sender, e);
        }

        protected override void OnCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == DialogCommands.Save)
            {
                using (new CursorChanger(Cursors.Wait))
                {
                    e.Handled = true;

                    this.MotionMaskPageContent.SaveSettings();
                }
            }
            else
            {
                // Every non-Save command, Close included, ends the editor's lifetime here, so the
                // content must not be used after such a command.
                this.MotionMaskPageContent.Dispose();
            }

            base.OnCommandExecuted(sender, e);
        }

        /// <summary>
        /// Reads Content through an 'as' cast, so it yields null if Content is ever replaced by an
        /// object of another type.
        /// </summary>
        protected MotionMaskPageContent MotionMaskPageContent
        {
            get
            {
                return this.Content as MotionMaskPageContent;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.MotionMaskPageContent.Dispose();
        }

        #endregion
        
    }
}
