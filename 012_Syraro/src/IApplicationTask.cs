/*
 * Contract for a named, categorized task with an image that the application can list, test and
 * run. CanExecute checks against either a context manager or the application, Execute can take an
 * extra parameter, and callers can set WasDoubleClick.
 */
using ObraNia.UI.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ObraNia.Sources.UI;
using ObraNia.Context;

namespace Syraro
{
    public interface IApplicationTask
    {
        bool ShowOnRightClick { get; }
        bool WasDoubleClick { get; set; }

        string Name { get; }
        string Description { get; }
        string Category { get; }
        ImageSource Image { get; }
        string NameAndDescription { get; }

        bool CanExecute(IContextManager mgr);
        bool CanExecute(IntegralApplication app);
        void Execute(IntegralApplication app);
        void Execute(IntegralApplication app, object parameter);
    }
}
