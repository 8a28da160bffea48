/*
 * Reflection helpers for reading attributes. GetDescription turns an enum value into the text of
 * the DescriptionAttribute on its field. The GetAttribute overloads return the first matching
 * attribute declared directly on an object's runtime type, on a field, or on a type, and skip
 * inherited ones.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace EvtaNo.Core.Common
{
    /// <summary>
    /// 特性操作 扩展类
    /// </summary>
    public static class AttributeExtension
    {
        /// <summary>
        /// 获取描述数据
        /// </summary>
        /// <param name="obj">枚举</param>
        public static string GetDescription(this object obj)
        {
            if (obj == null)
            {
                return string.Empty;
            }

            Type type = obj.GetType();
            // Enum.GetName returns null for a value with no named member, such as a combined flags
            // value, and it throws when obj is not an enum at all; a non-member gives an empty
            // string below.
            string name = Enum.GetName(type, obj);
            if (string.IsNullOrWhiteSpace(name))
            {
                return string.Empty;
            }

            FieldInfo field = type.GetField(name);
            if (field == null)
            {
                return string.Empty;
            }

            if (Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) is DescriptionAttribute attr)
            {
                return attr.Description;
            }

            return string.Empty;
        }

        /// <summary>
        /// 获取 特性
        /// 例：GetAttribute{DescriptionAttribute}(),GetAttribute{XmlIgnoreAttribute}()
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public static T GetAttribute<T>(this object obj) where T : Attribute
        {
            object[] objAttrs = obj.GetType().GetCustomAttributes(typeof(T), false);
            // Only the first match is returned, or null when the type declares none.
            return objAttrs.Length > 0 ? (T)objAttrs[0] : null;
        }

        /// <summary>
        /// 获取 字段（Field）的特性
        /// 例：GetAttribute{DescriptionAttribute}(),GetAttribute{XmlIgnoreAttribute}()
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public static T GetAttribute<T>(this FieldInfo obj) where T : Attribute
        {
            object[] attributes = obj.GetCustomAttributes(typeof(T), false);
            return attributes.Length > 0 ? (T)attributes[0] : null;
        }

        /// <summary>
        /// 获取特性
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public static T GetAttribute<T>(this Type type) where T : class
        {
            object[] objAttrs = type.GetCustomAttributes(typeof(T), false);
            return objAttrs.Length > 0 ? (T)objAttrs[0] : null;
        }
    }
}
