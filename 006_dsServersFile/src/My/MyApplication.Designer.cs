namespace dsServersFile.My
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;

    [GeneratedCode("MyTemplate", "11.0.0.0"), EditorBrowsable(EditorBrowsableState.Never)]
    internal class MyApplication : Microsoft.VisualBasic.ApplicationServices.ApplicationBase
    {
        // Methods
        public MyApplication()
        {
        }
    }
}
