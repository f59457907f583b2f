/*
 * Exposes My.Computer, My.Application, My.User and My.WebServices as static properties of
 * MyProject. Each property reads from its own static ThreadSafeObjectProvider. That provider
 * creates the object the first time it is read in the current context and returns the same object
 * on later reads there. The providers are created along with the class, so nothing needs to be
 * called before any property is used.
 */
namespace ZalnoLin.My {
    using Microsoft.VisualBasic;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("MyTemplate", "11.0.0.0"), 
     global::Microsoft.VisualBasic.CompilerServices.StandardModule(), 
     global::Microsoft.VisualBasic.HideModuleName()]
    internal sealed class MyProject {
        
        [global::System.Runtime.InteropServices.ComVisibleAttribute(false), 
         global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        internal sealed class ThreadSafeObjectProvider<T> where T : new() {
            
            /// <summary>
            /// Holds the instance in a ContextValue rather than a plain field, so the value belongs
            /// to the calling context, such as its thread or its request in a web host. Separate
            /// contexts therefore do not share one instance.
            /// </summary>
            private readonly Microsoft.VisualBasic.MyServices.Internal.ContextValue<T> m_Context = new Microsoft.VisualBasic.MyServices.Internal.ContextValue<T>();
            
            internal T GetInstance {
                [DebuggerHidden()]
                get {
                    // Creates T lazily on the first read in this context and stores it, so later
                    // reads return the same object. The new() constraint on T is what allows new
                    // T() here. Two contexts reading at once each build their own instance,
                    // because the store is per context.
                    T Instance = m_Context.Value;
                    if ((Instance == null)) {
                        Instance = new T();
                        m_Context.Value = Instance;
                    }
                    return Instance;
                }
            }
            
            [DebuggerHidden()]
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public ThreadSafeObjectProvider() {
            }
        }
        
        /// <summary>
        /// The four properties below hold no state of their own and each forwards to its provider,
        /// so reading My.Computer twice on one thread yields one object.
        /// </summary>
        [global::System.ComponentModel.Design.HelpKeyword("My.Computer")]
        internal static global::ZalnoLin.My.MyComputer Computer {
            [DebuggerHidden()]
            get {
                return m_ComputerObjectProvider.GetInstance;
            }
        }
        
        [global::System.ComponentModel.Design.HelpKeyword("My.Application")]
        internal static global::ZalnoLin.My.MyApplication Application {
            [DebuggerHidden()]
            get {
                return m_AppObjectProvider.GetInstance;
            }
        }
        
        [global::System.ComponentModel.Design.HelpKeyword("My.User")]
        internal static global::Microsoft.VisualBasic.ApplicationServices.User User {
            [DebuggerHidden()]
            get {
                return m_UserObjectProvider.GetInstance;
            }
        }
        
        [global::System.ComponentModel.Design.HelpKeyword("My.WebServices")]
        internal static MyProject.MyWebServices WebServices {
            [DebuggerHidden()]
            get {
                return m_MyWebServicesObjectProvider.GetInstance;
            }
        }
        
        /// <summary>
        /// MyGroupCollection names SoapHttpClientProtocol as the base type to collect. It names
        /// Create__Instance__ and Dispose__Instance__ as the factory and reset methods for the
        /// per-web-service properties the VB compiler adds to this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::Microsoft.VisualBasic.MyGroupCollection("System.Web.Services.Protocols.SoapHttpClientProtocol", "Create__Instance__", "Dispose__Instance__", "")]
        internal sealed class MyWebServices {
            
            [DebuggerHidden()]
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public override bool Equals(object o) {
                // GetObjectValue boxes a copy when o is a boxed value type, so base.Equals
                // compares against that copy; reference types pass through unchanged.
                return base.Equals(global::System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(o));
            }
            
            [DebuggerHidden()]
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public override int GetHashCode() {
                return base.GetHashCode();
            }
            
            [DebuggerHidden()]
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            internal new System.Type GetType() {
                // Hides object.GetType with new, so this version is used only when the call is
                // made through a MyWebServices-typed reference.
                return typeof(MyProject.MyWebServices);
            }
            
            [DebuggerHidden()]
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public override string ToString() {
                return base.ToString();
            }
            
            /// <summary>
            /// Returns the proxy already held, or a new one when none is held. For example, null in
            /// gives new T(), and a live proxy in is returned as it is, so each proxy is built on
            /// first use.
            /// </summary>
            [DebuggerHidden()]
            private static T Create__Instance__<T>(T instance) where T : new() {
                if ((instance == null)) {
                    return new T();
                }
                else {
                    return instance;
                }
            }
            
            /// <summary>
            /// Resets the caller's variable to default, which is null for a proxy class, so the
            /// next Create__Instance__ builds a fresh proxy. Nothing is disposed here.
            /// </summary>
            [DebuggerHidden()]
            private void Dispose__Instance__<T>(ref T instance) {
                instance = default(T);
            }
            
            [DebuggerHidden()]
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public MyWebServices() {
            }
        }

        /// <summary>
        /// There is one provider per My object, created with the class and shared by every caller.
        /// The instances they hand out are still kept per context.
        /// </summary>
        private static readonly ThreadSafeObjectProvider<global::ZalnoLin.My.MyComputer> m_ComputerObjectProvider = new ThreadSafeObjectProvider<global::ZalnoLin.My.MyComputer>();
        
        private static readonly ThreadSafeObjectProvider<global::ZalnoLin.My.MyApplication> m_AppObjectProvider = new ThreadSafeObjectProvider<global::ZalnoLin.My.MyApplication>();
        
        private static readonly ThreadSafeObjectProvider<global::Microsoft.VisualBasic.ApplicationServices.User> m_UserObjectProvider = new ThreadSafeObjectProvider<global::Microsoft.VisualBasic.ApplicationServices.User>();
        
        private static readonly ThreadSafeObjectProvider<MyProject.MyWebServices> m_MyWebServicesObjectProvider = new ThreadSafeObjectProvider<MyProject.MyWebServices>();
    }
}
