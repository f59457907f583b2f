using System;

namespace Syraro.Tasks.Update
{
    /// <summary>
    /// The update file need not list every product: a node that is not there gives null instead of
    /// a NullReferenceException.
    /// </summary>
    internal static class UpdateExtensions
    {
        public static TResult Try<T, TResult>(this T obj, Func<T, TResult> func) where T : class
        {
            return obj == null ? default(TResult) : func(obj);
        }
    }
}
