/*
 * Init records the calling thread's ID, and IsMainThread compares the current thread against it.
 * Init must therefore run first, on the main thread.
 */
using System.Threading;

namespace ObraNia.Sources.Util
{
    public static class MainThread
    {
        static int _threadId;

        public static void Init()
        {
            _threadId = Thread.CurrentThread.ManagedThreadId;
        }

        public static bool IsMainThread
        {
            get { return _threadId == Thread.CurrentThread.ManagedThreadId; }
        }
    }
}
