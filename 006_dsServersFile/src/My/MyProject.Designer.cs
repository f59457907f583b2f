namespace dsServersFile.My
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Diagnostics;
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;
    using Microsoft.VisualBasic.MyServices.Internal;
    using System.Runtime.InteropServices;

    [StandardModule, GeneratedCode("MyTemplate", "11.0.0.0"), HideModuleName]
    internal sealed partial class MyProject
    {
        // Fields
        private static readonly ThreadSafeObjectProvider<MyApplication> m_AppObjectProvider;
        private static readonly ThreadSafeObjectProvider<MyComputer> m_ComputerObjectProvider;
        private static readonly ThreadSafeObjectProvider<Microsoft.VisualBasic.ApplicationServices.User> m_UserObjectProvider;
        private static readonly ThreadSafeObjectProvider<MyWebServices> m_MyWebServicesObjectProvider;

        // Methods
        static MyProject()
        {
            m_ComputerObjectProvider = new ThreadSafeObjectProvider<MyComputer>();
            m_AppObjectProvider = new ThreadSafeObjectProvider<MyApplication>();
            m_UserObjectProvider = new ThreadSafeObjectProvider<Microsoft.VisualBasic.ApplicationServices.User>();
            m_MyWebServicesObjectProvider = new ThreadSafeObjectProvider<MyWebServices>();
        }

        // Properties
        [HelpKeyword("My.Application")]
        internal static MyApplication Application
        {
            [DebuggerHidden]
            get
            {
                return m_AppObjectProvider.GetInstance;
            }
        }

        [HelpKeyword("My.Computer")]
        internal static MyComputer Computer
        {
            [DebuggerHidden]
            get
            {
                return m_ComputerObjectProvider.GetInstance;
            }
        }

        [HelpKeyword("My.User")]
        internal static Microsoft.VisualBasic.ApplicationServices.User User
        {
            [DebuggerHidden]
            get
            {
                return m_UserObjectProvider.GetInstance;
            }
        }

        [HelpKeyword("My.WebServices")]
        internal static MyWebServices WebServices
        {
            [DebuggerHidden]
            get
            {
                return m_MyWebServicesObjectProvider.GetInstance;
            }
        }

        [ComVisible(false), EditorBrowsable(EditorBrowsableState.Never)]
        internal sealed class ThreadSafeObjectProvider<T> where T: new()
        {
            // Fields
            private readonly ContextValue<T> m_Context;

            // Methods
            [EditorBrowsable(EditorBrowsableState.Never), DebuggerHidden]
            public ThreadSafeObjectProvider()
            {
                this.m_Context = new ContextValue<T>();
            }

            // Properties
            internal T GetInstance
            {
                [DebuggerHidden]
                get
                {
                    T value = this.m_Context.Value;
                    if (value == null)
                    {
                        value = Activator.CreateInstance<T>();
                        this.m_Context.Value = value;
                    }
                    return value;
                }
            }
        }
    }
}
