/*
 * An action with a name, description and image that can execute against a manager and decide
 * whether it applies to given nodes.
 */
using System.Drawing;

namespace ObraNia.Context 
{
    public interface IContextTask
    {
        event System.EventHandler IsExecutingChanged;
        event System.EventHandler CanExecuteChanged;
        string Name { get; } 
        string Description { get; }
        Image Image { get; } 
        bool IsExecuting { get; }
        string Execute(IContextManager context); 
        bool CanExecute(IContextNode[] nodes);
    }
}
