using System.Collections;
using System.Collections.Concurrent;
using System.Reflection;
using EvtaNo.Core.Common;

namespace System
{
    /// <summary>
    /// 类型扩展
    /// </summary>
    public static class TypeExtension
    {
        /// <summary>
        /// 获取所有的自定义子类型实现
        /// </summary>
        /// <param name="this"></param>
        /// <returns></returns>
        public static IEnumerable<Type> GetAllSubclasses(this Type @this)
        {
            // This runs lazily over the assemblies loaded when enumeration starts. Assemblies
            // loaded later are not included.
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (var type in GetSubclasses(@this, assembly))
                {
                    yield return type;
                }
            }
        }

        /// <summary>
        /// 获取当前类型的自定义子类型实现集合
        /// </summary>
        /// <param name="this">当前类型</param>
        /// <param name="assembly">程序集</param>
        public static IEnumerable<Type> GetSubclasses(this Type @this, Assembly assembly)
        {
            // The assembly argument is checked only when enumeration starts, because this is an
            // iterator method.
            Check.NotNull(assembly, nameof(assembly));
            Type[] types;
            try
            {
                // An assembly whose types cannot all be loaded still yields the types that did
                // load.
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            catch
            {
                yield break;
            }
            foreach (var type in types)
            {
                // Only concrete, non-generic types are returned, and the base type itself is
                // excluded. Open generic implementations are therefore never found.
                if (!type.IsInterface && !type.IsAbstract && !type.IsGenericType && @this != type &&
                    @this.IsAssignableFrom(type))
                {
                    yield return type;
                }
            }
        }



        /// <summary>
        /// 创建类型的实例（不管是否有公共构造函数）
        /// </summary>
        /// <param name="this"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static object CreateInstance(this Type @this, params object[] parameters)
        {
            if (parameters == null || parameters.Length == 0)
            {
                // With no arguments, primitive types, DateTime and string get fixed zero-like
                // values, because Activator cannot create a string and would give the same default
                // for the others.
                return Type.GetTypeCode(@this) switch
                {
                    TypeCode.DBNull or TypeCode.Empty => null,
                    TypeCode.Boolean => false,
                    TypeCode.Char => '\0',
                    TypeCode.SByte => (sbyte)0,
                    TypeCode.Byte => (byte)0,
                    TypeCode.Int16 => (short)0,
                    TypeCode.UInt16 => (ushort)0,
                    TypeCode.Int32 => 0,
                    TypeCode.UInt32 => 0u,
                    TypeCode.Int64 => 0L,
                    TypeCode.UInt64 => 0ul,
                    TypeCode.Single => 0f,
                    TypeCode.Double => 0d,
                    TypeCode.Decimal => Decimal.Zero,
                    TypeCode.DateTime => DateTime.MinValue,
                    TypeCode.String => String.Empty,
                    _ => Activator.CreateInstance(@this, true)
                };
            }
            // With arguments, non-public constructors are considered too, like the no-argument
            // path.
            return Activator.CreateInstance(@this, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, parameters, null);
        }

        /// <summary>
        /// 获取类型属性（返回的属性列表顺序和传入的顺序一样）
        /// </summary>
        /// <param name="this"></param>
        /// <param name="propertyNames"></param>
        /// <returns></returns>
        public static List<PropertyInfo> GetProperties(this Type @this, List<string> propertyNames)
        {
            if (propertyNames == null || propertyNames.Count < 1) { return new List<PropertyInfo>(); }
            // The result follows the order of propertyNames. Names that match no property are
            // silently dropped, and matching ignores case.
            var props = @this.GetProperties().ToList();
            return propertyNames.Select(n => props.FirstOrDefault(a => string.Equals(a.Name, n, StringComparison.OrdinalIgnoreCase))).Where(a => a != null).Distinct().ToList();
        }
    }
}
