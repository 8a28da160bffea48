using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;

namespace System;

/// <summary>
/// 字典扩展
/// </summary>
public static class DictionaryExtensions
{
    /// <summary>
    /// dictionary.TryGetValue
    /// </summary>
    /// <typeparam name="TValue"></typeparam>
    /// <param name="dictionary"></param>
    /// <param name="key"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    internal static bool TryGetValue<TValue>(this IDictionary<string, object?> dictionary, string key, out TValue? value)
    {
        // Needs both the key and a value that is a TValue; a stored null or a value of another
        // type returns false.
        if (dictionary.TryGetValue(key, out object? obj) && obj is TValue typedValue)
        {
            value = typedValue;
            return true;
        }
        value = default(TValue);
        return false;
    }

    /// <summary>
    /// 扩展Dictionary.获取值，否则返回默认值
    /// </summary>
    public static TValue? GetOrDefault<TKey, TValue>(this Dictionary<TKey, TValue?> @this, TKey key, TValue? defaultValue = default)
    {
        // Returns defaultValue only when the key is missing; a key stored with a null value
        // returns that null.
        return @this.TryGetValue(key, out var value)
            ? value
            : defaultValue;
    }
    /// <summary>
    /// 扩展IDictionary.获取值，否则返回默认值
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    /// <param name="this"></param>
    /// <param name="key"></param>
    /// <param name="defaultValue"></param>
    /// <returns></returns>
    public static TValue? GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue?> @this, TKey key, TValue? defaultValue = default)
    {
        return @this.TryGetValue(key, out var value)
            ? value
            : defaultValue;
    }

    /// <summary>
    /// 扩展IReadOnlyDictionary.获取值，否则返回默认值
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    /// <param name="this"></param>
    /// <param name="key"></param>
    /// <param name="defaultValue"></param>
    /// <returns></returns>
    public static TValue? GetOrDefault<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> @this, TKey key, TValue? defaultValue = default)
    {
        return @this.TryGetValue(key, out var value)
            ? value
            : defaultValue;
    }

    /// <summary>
    /// 扩展ConcurrentDictionary.获取值，否则返回默认值
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    /// <param name="this"></param>
    /// <param name="key"></param>
    /// <param name="defaultValue"></param>
    /// <returns></returns>
    public static TValue? GetOrDefault<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> @this, TKey key, TValue? defaultValue = default)
    {
        // A single lock-free lookup; nothing is added for a missing key.
        return @this.TryGetValue(key, out var value) ? value : defaultValue;
    }

    /// <summary>
    /// 扩展IDictionary.获取值，否则返回新增加value的值
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    /// <param name="this"></param>
    /// <param name="key"></param>
    /// <param name="factory"></param>
    /// <returns></returns>
    public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> @this, TKey key, [NotNull] Func<TKey, TValue> factory)
    {
        // Not thread-safe: two callers can both miss and each run the factory, the last write
        // winning.
        if (@this.TryGetValue(key, out TValue? value))
            return value;
        // The indexer assigns, so it also overwrites; the assigned value is what is returned.
        return @this[key] = factory(key);
    }


    /// <summary>
    /// 扩展IDictionary.获取值，否则返回新增加value的值
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    /// <param name="this"></param>
    /// <param name="key"></param>
    /// <param name="factory"></param>
    /// <returns></returns>
    public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> @this, TKey key, [NotNull] Func<TValue> factory)
    {
        // Adapts the parameterless factory onto the key-taking overload above.
        return @this.GetOrAdd(key, (k) => factory());
    }

    /// <summary>
    /// 扩展ConcurrentDictionary.获取值，否则返回新增加value的值
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    /// <param name="this"></param>
    /// <param name="key"></param>
    /// <param name="factory"></param>
    /// <returns></returns>
    public static TValue GetOrAdd<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> @this, TKey key, [NotNull] Func<TValue> factory)
    {
        // Resolves to ConcurrentDictionary's own GetOrAdd, so the factory may run more than once
        // under contention while only one value is kept.
        return @this.GetOrAdd(key, (k) => factory());
    }
    /// <summary>
    /// 转换为动态类型
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static dynamic ConvertToDynamicObject(this Dictionary<string, object> @this)
    {
        dynamic expandObj = new ExpandoObject();
        // The ExpandoObject is cast to its collection view so entries can be added by string key
        // at runtime.
        var expandObjCollection = (ICollection<KeyValuePair<string, object>>)expandObj;
        //把传进来朴素dictionary连接到上面的扩展字段中
        foreach (var item in @this)
        {
            // Throws if a key is already present; a Dictionary cannot hold duplicate keys, so this
            // only happens with keys that ExpandoObject treats as equal.
            expandObjCollection.Add(item);
        }

        return expandObj;
    }
}
