using System.Windows.Controls;
using System.Windows.Media;

namespace ObraNia.UI.Windows
{
    /// <summary>
    /// A wizard shown in a host ContentControl: each page becomes the host's content in turn.
    /// A TaskDialog page ends when one of its commands runs, and the wizard's
    /// OnWizardCanExecute decides which of its commands are enabled.
    /// </summary>
    public class Wizard : WizardBase
    {
        private ContentControl _host;

        public ImageSource Icon { get; set; }

        /// <summary>
        /// Starts the wizard with its pages shown in 'host'. A running wizard is left as it is.
        /// </summary>
        public void Run(ContentControl host)
        {
            if (IsRunning)
                return;

            _host = host;
            StartRun();
        }

        protected override void OnShowPage(object previous, object page)
        {
            TaskDialog previousDialog = previous as TaskDialog;
            if (previousDialog != null && !ReferenceEquals(previous, page))
                previousDialog.Wizard = null;

            TaskDialog dialog = page as TaskDialog;
            if (dialog != null)
                dialog.Wizard = this;

            if (_host != null)
                _host.Content = page;
            if (page == null)
                _host = null;
        }
    }
}
