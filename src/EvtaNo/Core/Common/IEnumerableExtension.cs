using System;
using System.Collections.Generic;

namespace EvtaNo.Core.Common
{
    public static class IEnumerableExtension
    {
        /// <summary>
        /// For Each扩展
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="this"></param>
        /// <param name="fun"></param>
        public static IEnumerable<T> Each<T>(this IEnumerable<T> @this, Action<T> fun)
        {
            // The source is enumerated at once. The same sequence is returned, so a lazy source is
            // enumerated again by whoever reads the result.
            foreach (T item in @this)
            {
                fun(item);
            }

            return @this;
        }

        /// <summary>
        /// 转数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="this"></param>
        /// <param name="fun"></param>
        public static List<TResult> ToList<T, TResult>(this IEnumerable<T> @this, Func<T, TResult> fun)
        {
            // Results keep source order. An empty source gives an empty list.
            var result = new List<TResult>();
            @this.Each(m =>
            {
                result.Add(fun(m));
            });

            return result;
        }
    }
}
