/*
 * A task dialog that shows the outcome of authenticating streams. The constructor sets up an
 * OK-only dialog whose main instruction starts as the "corrupt" text. OnAuthenticateComplete may
 * be called from any thread: it moves itself onto the dialog's dispatcher, then picks the message
 * from the result and lists the affected streams. AuthenticationTarget only stores a source, and
 * nothing here reads it.
 */
namespace Syraro.Tasks
{
    using System.Windows.Threading;
    using ObraNia.Sources;
    using Syraro.Properties;
    using TaskDialog = ObraNia.UI.Windows.TaskDialog;
    using DialogCommands = ObraNia.UI.Windows.DialogCommands;

    /// <summary>
    /// Shows the results of authenticating the streams
    /// </summary>
    public partial class AuthenticateTask_AuthenticationResultsWPF : TaskDialog
    {
        #region Private Data
        /// <summary>
        /// This is the task for which we are getting results from authentication.
        /// </summary>
        private ISeekableSource seekableSearch;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="AuthenticateTask_AuthenticationResultsWPF"/> class.
        /// </summary>
        public AuthenticateTask_AuthenticationResultsWPF()
        {
            this.InitializeComponent();

            this.Height = 110;
            this.Commands.Add(DialogCommands.Ok);
            this.Title = Properties.Resources.Authenticate_Results_WindowTitle;
            // The corrupt instruction is only a placeholder until OnAuthenticateComplete sets the
            // real one.
            this.MainInstruction = Properties.Resources.Authenticate_Results_MainInstruction_Corrupt;
            this.DefaultCommand = DialogCommands.Ok.Name;
        }

        public void OnAuthenticateComplete(object sender, AuthenticateCompleteEventArgs e)
        {
            // CheckAccess is false off the dialog's UI thread; the else branch queues this same
            // handler with the same sender and args through BeginInvoke, so the dialog is updated
            // on its own thread and the caller does not wait.
            if (this.CheckAccess())
            {
                if (e.AuthenticationResults == AuthenticateResults.CompletedSuccessfully)
                {
                    // The result counts as clean only when both lists are empty; for example, one
                    // corrupt stream and zero unsupported ones goes to the listing branch.
                    if (e.CorruptStreams.Count == 0 &&
                        e.NoAuthenticationStreams.Count == 0)
                    {
                        this.MainInstruction = Properties.Resources.Authenticate_Results_MainInstruction_Clean;
                    }
                    else
                    {
                        // List the streams
                        this.MainInstruction = Properties.Resources.Authenticate_Results_MainInstruction_Corrupt;
                        // Information is cleared first, so lines from an earlier call are not
                        // kept; corrupt streams are listed before unsupported ones, one line each.
                        this.Information = string.Empty;

                        foreach (IStream s in e.CorruptStreams)
                        {
                            this.Information += s.Name + ": corrupted\n";
                        }

                        foreach (IStream s in e.NoAuthenticationStreams)
                        {
                            this.Information += s.Name + ": not supported\n";
                        }
                    }
                }
                else if (e.AuthenticationResults == AuthenticateResults.NoTsBetaLicense)
                {
                    this.MainInstruction = Properties.Resources.Authenticate_Results_UnableToAuthenticate;
                }
                else
                {
                    this.MainInstruction = Properties.Resources.Authenticate_Results_Failed;
                }
            }
            else
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new AuthenticateCompleteEventHandler(this.OnAuthenticateComplete), sender, e);
            }
        }

        /// <summary>
        /// Gets or sets seekableSearch.
        /// </summary>
        public ISeekableSource AuthenticationTarget
        {
            get
            {
                return this.seekableSearch;
            }

            set
            {
                this.seekableSearch = value;
            }
        }
    }
}
