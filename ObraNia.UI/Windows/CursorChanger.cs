using System;
using System.Windows;
using System.Windows.Input;

namespace ObraNia.UI.Windows
{
    /// <summary>
    /// Shows a cursor until disposed, then puts back the one before: over the whole application,
    /// or over one element.
    /// </summary>
    public sealed class CursorChanger : IDisposable
    {
        private readonly FrameworkElement _element;
        private readonly Cursor _previous;
        private bool _disposed;

        public CursorChanger(Cursor cursor)
        {
            _previous = Mouse.OverrideCursor;
            Mouse.OverrideCursor = cursor;
        }

        /// <summary>
        /// Changes the cursor of 'element'; an element that has no cursor of its own changes the
        /// application's.
        /// </summary>
        public CursorChanger(DependencyObject element, Cursor cursor)
        {
            _element = element as FrameworkElement;
            if (_element != null)
            {
                _previous = _element.Cursor;
                _element.Cursor = cursor;
            }
            else
            {
                _previous = Mouse.OverrideCursor;
                Mouse.OverrideCursor = cursor;
            }
        }

        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;

            if (_element != null)
                _element.Cursor = _previous;
            else
                Mouse.OverrideCursor = _previous;
        }
    }
}
