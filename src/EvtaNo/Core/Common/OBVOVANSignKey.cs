/*
 * Keeps a daily signing key in Redis and caches today's and yesterday's keys in memory. Signing
 * uses today's key, while verification accepts either, so a signature made just before midnight
 * still passes afterwards.
 */
using EvtaNo.Core.Common.Helper;

namespace EvtaNo.Core.Common;

/// <summary>
/// 签名密钥
/// </summary>
public static class OBVOVANSignKey
{
    /// <summary>
    /// Slot 0 holds today's key and slot 1 yesterday's; both stay empty until the first refresh.
    /// </summary>
    private static List<string> _keyCache = new List<string>() { string.Empty, string.Empty };

    public static DateTime CacheUpdateTime = DateTime.MinValue;

    public const string SignKey = "cache:sighkey";

    public static async Task<string> GetSignKeyAsync()
    {
        await InitKeyCacheAsync();
        return _keyCache.First();
    }

    public static async Task<bool> CheckSignAsync(Func<string,bool> func)
    {
      
        await InitKeyCacheAsync();
        for (int i = 0; i < _keyCache.Count; i++)
        {
            if(!string.IsNullOrWhiteSpace(_keyCache[i]))
            {
                if (func.Invoke(_keyCache[i]))
                {
                    return true;
                }
            }
        }

        return false;
    }

    private static async Task InitKeyCacheAsync()
    {
        // CacheUpdateTime starts at DateTime.MinValue, so the first call always loads.
        if (CacheUpdateTime.Date != DateTime.Now.Date)
        {
            _keyCache[0] = await GetSignKeyFromRedisAsync(DateTime.Now, true);
            _keyCache[1] = await GetSignKeyFromRedisAsync(DateTime.Now.AddDays(-1));
            CacheUpdateTime = DateTime.Now;
        }
    }

    private static async Task<string> GetSignKeyFromRedisAsync(DateTime dt, bool generateKey = false)
    {
        var key = SignKey.ToCacheKey(dt.ToString("yyMMdd"));
        if (generateKey)
        {
            // The first process to store today's key wins and later callers read that same value;
            // the two-day expiry keeps it readable as yesterday's key.
            await RedisHelper.SetNxAsync(key, RandomHelper.NextString(16,false));
            //设置缓存key为 两天
            await RedisHelper.ExpireAsync(key, 86400 * 2);
        }

        return await RedisHelper.GetAsync(key);
    }
}
