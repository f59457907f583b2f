using System;

namespace Syraro.Tasks
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// The function's result for an object that is there, the result type's default for
        /// null: doc.SelectSingleNode(path).Try(node => node.InnerText) is null when no node
        /// matches.
        /// </summary>
        public static TResult Try<T, TResult>(this T obj, Func<T, TResult> func) where T : class
        {
            return obj == null ? default(TResult) : func(obj);
        }
    }
}
