/*
 * A typed local cache keyed by string, with set, get, delete and clear.
 */
namespace EvtaNo.Core.Common;

/// <summary>
/// 基础数据本地缓存
/// </summary>
internal interface IBaseDataCacheService
{
    bool Set<T>(string key, T value);

    string? Get(string key);

    T? Get<T>(string key);

    bool Delete(string key);

    bool Clear();
}
