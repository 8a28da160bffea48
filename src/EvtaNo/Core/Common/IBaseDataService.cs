/*
 * Declares the base data cache contract: set, get and delete by key, with single and batch writes.
 * BaseDataCacheModel is the key and value pair used by the batch overloads, and LanguageCodes
 * holds culture name constants.
 */
namespace EvtaNo.Core.Common
{
    /// <summary>
    /// 缓存模型
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class BaseDataCacheModel<T>
    {
        public BaseDataCacheModel() { }

        public BaseDataCacheModel(string key, T value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; set; }

        public T Value { get; set; }
    }

    /// <summary>
    /// 基础数据服务接口
    /// </summary>
    public interface IBaseDataService
    {
        bool Set(string key, object value);

        Task<bool> SetAsync(string key, object value);

        /// <summary>
        /// BaseDataService writes the list in pages of 500 and returns false for an empty list.
        /// </summary>
        bool Set<T>(List<BaseDataCacheModel<T>> list);

        Task<bool> SetAsync<T>(List<BaseDataCacheModel<T>> list);

        /// <summary>
        /// BaseDataService returns an empty string, not null, when neither cache has the key.
        /// </summary>
        string Get(string key);

        Task<string> GetAsync(string key);

        T Get<T>(string key);

        Task<T> GetAsync<T>(string key);

        /// <summary>
        /// In BaseDataService this only bumps the version and publishes the key. The Redis value
        /// itself stays.
        /// </summary>
        void Delete(string key);
    }

    /// <summary>
    /// 语言标识符
    /// </summary>
    public class LanguageCodes
    {
        /// <summary>
        /// 简体中文
        /// </summary>
        public const string SimplifiedChinese = "zh-CN";

        /// <summary>
        /// 繁体中文
        /// </summary>
        public const string TraditionalChinese = "zh-HK";

        /// <summary>
        /// 英语
        /// </summary>
        public const string English = "en-US";
    }
}
