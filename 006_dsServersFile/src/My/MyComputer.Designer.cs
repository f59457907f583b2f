namespace dsServersFile.My
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;

    [GeneratedCode("MyTemplate", "11.0.0.0"), EditorBrowsable(EditorBrowsableState.Never)]
    internal class MyComputer : Microsoft.VisualBasic.Devices.Computer
    {
        // Methods
        [EditorBrowsable(EditorBrowsableState.Never), DebuggerHidden]
        public MyComputer()
        {
        }
    }
}
