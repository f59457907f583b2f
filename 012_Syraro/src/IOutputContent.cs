/*
 * Disposable output content with a name, description, editable text and type, and visibility, plus
 * a CanDispose flag that callers can consult before disposing.
 */
using System;
using ObraNia.UI.Windows;
using System.Windows.Controls;
using ObraNia.Sources.UI;
using ObraNia.Context;
using System.Windows;

namespace Syraro
{
    public interface IOutputContent : IDisposable
    {
        string Name { get; }
        string Description { get; }
        string Text { get; set; }
        string Type { get; set; }
        bool CanDispose { get; }
        bool IsVisible { get; set; }
    }
}
