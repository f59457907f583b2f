using System;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Forms;

namespace Syraro
{
    /// <summary> This class is a wrapper around a Window that allows the caller to get
    /// a Window's Win32 handle (this object is also an IWin32Window). </summary>
    public class WindowWrapper : System.Windows.Forms.IWin32Window
    {
        /// <summary>Creates a new Window wrapper from a WPF dependency object.</summary>
        /// <param name="obj"></param>
        public WindowWrapper( DependencyObject obj )
        {
            Window wnd = obj as Window;
            // Accepts a Window directly or any element hosted in one.
            if (wnd == null) wnd = Window.GetWindow(obj);

            // Handle stays IntPtr.Zero when no window is found. WindowInteropHelper also reports
            // zero until the window's native handle exists.
            if (wnd != null)
            {
                WindowInteropHelper wop = new WindowInteropHelper(wnd);
                this.Handle = wop.Handle;
            }
        }
        
        /// <summary> Gets the window handle.</summary>
        public IntPtr Handle { get; private set; }
    }
}
