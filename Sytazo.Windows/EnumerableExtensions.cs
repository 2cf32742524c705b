/*
 * Adds ForEach to any sequence: it enumerates at once, not deferred, and runs the action on each
 * item in order.
 */
using System;
using System.Collections.Generic;

namespace Sytazo.Windows
{
    /// <summary>
    /// 集合的扩展方法。
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// 对集合中的每一项执行操作。
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
                action(item);
        }
    }
}
