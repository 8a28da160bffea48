/*
 * Extension helpers for any IEnumerable: running an action per item, projecting to lists, cutting
 * a sequence into fixed-size batches handled one after another, filtering and picking field
 * values, comparing two sequences as sets, emptiness checks and joining to a string. They are
 * independent of each other, apart from ToList being built on Each.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

// ReSharper disable once CheckNamespace
namespace System
{
    public static class IEnumerableExtension
    {
        public static IEnumerable<T> Each<T>(this IEnumerable<T> @this, Action<T> fun)
        {
            // Each walks the source once and hands back the same sequence, so a lazy source is
            // evaluated again by whoever enumerates the return value.
            foreach (var item in @this) fun(item);
            return @this;
        }

        /// <summary>
        /// 转换为list
        /// </summary>
        public static List<TResult> ToList<T,TResult>(this IEnumerable<T> @this,Func<T, TResult> fun)
        {
            var result = new List<TResult>();
            // ToList reuses Each to project every item into a new list, keeping source order.
            @this.Each((m)=> result.Add(fun(m)));
            return result;
        }

        /// <summary>
        /// 数据分批
        /// </summary>
        /// <param name="this">数据集合</param>
        /// <param name="pageSize">批量数量(多少条为一批)</param>
        public static void Page<T>(this IEnumerable<T> @this, int pageSize, Func<List<T>, Task> fun)
        {
            // Count() walks the whole sequence, and a null or empty source ends the call without
            // invoking the callback.
            if (@this == null|| @this.Count() < 1) return;
            // The batch count is rounded up: 25 items with pageSize 10 give 2.5, so 3 batches of
            // 10, 10 and 5 items.
            var total = (int)Math.Ceiling(Convert.ToDecimal(@this.Count()) / pageSize);
            for (var i = 0; i < total; i++)
            {
                // Each batch restarts the enumeration and skips i * pageSize items to reach its
                // slice.
                var pageList = @this.Skip(i * pageSize).Take(pageSize).ToList();
                // Blocking on each task makes batches run strictly one after another.
                fun(pageList).GetAwaiter().GetResult();
            }
        }


        /// <summary>
        /// 数据分批
        /// </summary>
        /// <param name="this">数据集合</param>
        /// <param name="pageSize">批量数量(多少条为一批)</param>
        public static void Page<T>(this IEnumerable<T> @this, int pageSize, Action<List<T>> action)
        {
            if (@this == null || @this.Count() < 1) return;
            var total = (int)Math.Ceiling(Convert.ToDecimal(@this.Count()) / pageSize);
            for (var i = 0; i < total; i++)
            {
                var pageList = @this.Skip(i * pageSize).Take(pageSize).ToList();
                action(pageList);
            }
        }

        /// <summary>
        /// 获取字段值
        /// </summary>
        public static TResult GetFieldValue<T, TResult>(this IEnumerable<T> @this,
            Func<T, TResult> selector,
            Func<T, bool> where) => @this.Where(where).Select(selector).FirstOrDefault();

        /// <summary>
        /// 查询字段值
        /// </summary>
        public static List<TResult> QueryFieldValue<T, TResult>(this IEnumerable<T> @this,
            Func<T, TResult> selector,
            Func<T, bool> where, bool distinct = true)
        {
            if (distinct)
                return @this.Where(where).Select(selector).Distinct().ToList();

            return @this.Where(where).Select(selector).ToList();
        }


        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public static bool Exists<T>(this IEnumerable<T> @this,
            Func<T, bool> where) => @this.Any(where);


        public static async Task ForEachAsync<T>(this IEnumerable<T> @this, Func<T, Task> func)
        {
            if (@this == null) return;
            foreach (T item in @this)
            {
                // Items are awaited in source order, never concurrently.
                await func(item);
            }
        }

        public static bool Equals<T>(this IEnumerable<T> @this, IEnumerable<T> list)
        {
            // Except compares as sets, so order and duplicates are ignored: {1, 1, 2} equals {2,
            // 1}.
            if (@this.Except(list).Any() || list.Except(@this).Any())
            {
                return false;
            }
            return true;
        }

        public static bool IsEmpty<T>(this IEnumerable<T> @this) => @this == null || !(@this.Count() > 0);

        public static bool IsNotEmpty<T>(this IEnumerable<T> @this) => @this != null && @this.Count() > 0;


        /// <summary>
        /// 拼接字符串
        /// </summary>
        public static string JoinString<T>(this IEnumerable<T> @this, string separator = ",") => string.Join(separator, @this);

    }
}
