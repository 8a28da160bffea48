/*
 * Makes deep copies of objects and lists through a Newtonsoft JSON round trip, and collapses a
 * list in the manner of SQL by grouping on some named properties and summing others. GroupByAndSum
 * builds a text key for each item from its group-by values and keeps the first item seen for each
 * key. The sum properties of every later match are added into that kept item. The returned items
 * are therefore the original instances, changed in place.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace EvtaNo.Core.Common
{
    public static class ObjectExtension
    {
        /// <summary>
        /// 深度克隆
        /// </summary>
        /// <param name="this"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T Clone<T>(this T @this)
        {
            // Only what Json.NET serializes survives the copy. Non-public members and ignored
            // members are lost, shared references become separate copies, and the type must be
            // constructible on deserialize.
            string jsonStr = JsonConvert.SerializeObject(@this);
            return JsonConvert.DeserializeObject<T>(jsonStr);
        }

        /// <summary>
        /// 深度克隆集合
        /// </summary>
        /// <param name="this"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static List<T> Clone<T>(this IList<T> @this)
        {
            string jsonStr = JsonConvert.SerializeObject(@this);
            return JsonConvert.DeserializeObject<List<T>>(jsonStr);
        }

        /// <summary>
        /// 按指定的属性结合对数据进行分组求和  select sum(a),b,c from @this group by b,c 类似这样的, b,c就是groupByPropertyNames , a就是sumPropertyNames
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="this"></param>
        /// <param name="groupByPropertyNames"></param>
        /// <param name="sumPropertyNames"></param>
        /// <returns></returns>
        public static List<T> GroupByAndSum<T>(this List<T> @this, List<string> groupByPropertyNames, List<string> sumPropertyNames) where T : class, new()
        {
            //如果源数据是空或数量少于2条，则不需要求和，直接返回
            if (@this == null || @this.Count() < 2 || groupByPropertyNames == null || groupByPropertyNames.Count < 1)
            {
                // When there is nothing to group, the same list instance is returned as it is.
                return @this;
            }

            var objType = @this[0].GetType();

            var groupByProperties = objType.GetProperties(groupByPropertyNames);
            var sumProperties = objType.GetProperties(sumPropertyNames);

            var dic = new Dictionary<string, T>();

            foreach (var item in @this)
            {
                var groupByKey = GetGroupByKey(item, groupByProperties);
                if (!dic.ContainsKey(groupByKey))
                {
                    // Example: grouping on A and summing Qty over {A=x,Qty=2}, {A=x,Qty=3} and
                    // {A=y,Qty=1} keeps the first x item with Qty set to 5, plus the y item, for
                    // two results.
                    dic.Add(groupByKey, item);
                }
                else
                {
                    Sum(dic[groupByKey], item, sumProperties);
                }
            }

            return dic.Values.ToList();
        }

        private static string GetGroupByKey<T>(T obj, List<PropertyInfo> groupByProperties)
        {
            var sb = new StringBuilder();
            foreach (var property in groupByProperties)
            {
                // Each part is Name|value with no separator between parts. A null value appends
                // nothing, so null and an empty string produce the same key.
                sb.Append(property.Name);
                sb.Append("|");
                var value = property.GetValue(obj);
                if (value != null)
                {
                    // Only exact decimal and double values go through ObjToDecimal().TrimEndZero()
                    // before they are appended; decimal? and double? values use their default
                    // ToString.
                    if (property.PropertyType == typeof(decimal))
                    {
                        sb.Append(value.ObjToDecimal().TrimEndZero());
                    }
                    else if (property.PropertyType == typeof(double))
                    {
                        sb.Append(value.ObjToDecimal().TrimEndZero());
                    }
                    else
                    {
                        sb.Append(value);
                    }
                }
            }
            return sb.ToString();
        }

        private static void Sum<T>(T obj1, T obj2, List<PropertyInfo> sumProperties)
        {
            foreach (var property in sumProperties)
            {
                var value1 = property.GetValue(obj1);
                var value2 = property.GetValue(obj2);

                var sumValue = Sum(property.PropertyType, value1, value2);
                property.SetValue(obj1, sumValue);
            }
        }

        private static object Sum(Type objType, object value1, object value2)
        {
            // A null on either side yields the other value, so a null is skipped instead of making
            // the sum null.
            if (value2 == null)
            {
                return value1;
            }

            if (value1 == null)
            {
                return value2;
            }

            // Nullable property types are unwrapped, so int? sums the same way as int.
            objType = Nullable.GetUnderlyingType(objType) ?? objType;

            if (objType == typeof(int))
            {
                return value1.ObjToInt() + value2.ObjToInt();
            }

            if (objType == typeof(long))
            {
                return value1.ObjToInt64() + value2.ObjToInt64();
            }

            if (objType == typeof(uint))
            {
                return value1.ObjToUint() + value2.ObjToUint();
            }

            if (objType == typeof(decimal))
            {
                return value1.ObjToDecimal() + value2.ObjToDecimal();
            }

            if (objType == typeof(double))
            {
                return value1.ObjToDouble() + value2.ObjToDouble();
            }

            // Any other type, such as float or short, throws instead of being summed.
            throw new OBVOVANBaseException($"类型[{objType.FullName}]不支持求和操作");
        }
    }
}
