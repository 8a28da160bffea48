/*
 * List helpers. They pick a random subset, turn a list of objects into a DataTable with one column
 * per public property, and test whether a string list contains a value, ignoring case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace EvtaNo.Core.Common
{
    /// <summary>
    /// List扩展
    /// </summary>
    public static class ListExtension
    {
        /// <summary>
        /// 获取指定数量的【随机的】记录
        /// </summary>
        /// <param name="this"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static List<T> RandomTake<T>(this List<T> @this, int count)
        {
            // When the list holds fewer items than requested, the same list instance comes back
            // unshuffled, not a copy; with exactly count items it is shuffled.
            if (@this == null || @this.Count < count)
            {
                return @this;
            }

            // Sorting by a fresh random key for each element shuffles the list before the first
            // count items are taken.
            return @this.OrderBy(a => Helper.RandomHelper.Next(int.MaxValue)).Take(count).ToList();
        }

        public static DataTable ToDataTable(this IList list)
        {
            var result = new DataTable();
            if (list.Count > 0)
            {
                // Columns come from the runtime type of the first element, so every element must
                // expose the same properties. An empty list yields a table with no columns.
                PropertyInfo[] properties = list[0].GetType().GetProperties();
                foreach (PropertyInfo pi in properties)
                {
                    var columnType = pi.PropertyType;
                    // A DataColumn cannot use Nullable<T> as its type, so the underlying type is
                    // used instead.
                    if (columnType.IsGenericType && columnType.GetGenericTypeDefinition() == typeof(Nullable<>))
                    {
                        //是否泛型,且是Nullable<>
                        columnType = columnType.GetGenericArguments()[0];
                    }

                    result.Columns.Add(new DataColumn(pi.Name, columnType));
                }

                for (int i = 0; i < list.Count; i++)
                {
                    ArrayList tempList = new ArrayList();
                    foreach (PropertyInfo pi in properties)
                    {
                        object obj = pi.GetValue(list[i], null);
                        tempList.Add(obj);
                    }

                    result.LoadDataRow(tempList.ToArray(), true);
                }
            }

            return result;
        }

        /// <summary>
        /// 指定字符串是否存在列表中，请注意不区分大小写
        /// </summary>
        /// <param name="this"></param>
        /// <param name="element"></param>
        /// <returns></returns>
        public static bool Exists(this List<string> @this, string element)
        {
            return @this.Exists(x => string.Equals(x, element, StringComparison.OrdinalIgnoreCase));
        }
    }
}
