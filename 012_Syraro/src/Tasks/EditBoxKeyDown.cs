/*
 * Delegate for key-down handlers on an edit box, using WPF KeyEventArgs.
 */
using System.Windows.Input;

namespace Syraro.Tasks
{
    public delegate void EditBoxKeyDown(object sender, KeyEventArgs e);
}
