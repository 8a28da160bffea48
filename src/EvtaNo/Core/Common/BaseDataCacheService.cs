/*
 * Keeps values in a process-local memory cache under lowercased keys, so lookups ignore key case.
 * Set and Clear share one cancellation source under the same lock. Each entry stored by Set is
 * bound to the current token, so Clear expires all of them at once by cancelling it. Clear then
 * starts a new source for later writes. Dispose runs Clear once, then disposes the cache.
 */
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Primitives;
using System;
using System.Threading;

namespace EvtaNo.Core.Common;

internal class BaseDataCacheService : IBaseDataCacheService, IDisposable
{
    /// <summary>
    /// Owned by this instance and disposed in Dispose(bool).
    /// </summary>
    private readonly IMemoryCache _memoryCache;
    /// <summary>
    /// Replaced on every Clear, so each Set binds to whichever source is current when it runs.
    /// </summary>
    private CancellationTokenSource _resetCacheToken = new CancellationTokenSource();
    /// <summary>
    /// Makes a second Dispose call do nothing.
    /// </summary>
    private bool _disposed;

    public BaseDataCacheService()
    {
        // Expired entries are scanned for at most once every ten days, so an expired value may
        // stay in memory until it is read or the scan runs.
        this._memoryCache = new MemoryCache
        (new MemoryCacheOptions
        {
            ExpirationScanFrequency = TimeSpan.FromDays(10)
        });
    }

    /// <summary>
    /// 插入或覆盖缓存
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public bool Set<T>(string key, T value)
    {
        // Locking with Clear keeps Set from attaching the token of a source that Clear has just
        // cancelled and disposed.
        lock (this)
        {
            using (var entry = this._memoryCache.CreateEntry(key.ToLower()))
            {
                entry.Value = value;
                // Once the current source is cancelled by Clear, this token expires the entry.
                entry.AddExpirationToken(new CancellationChangeToken(_resetCacheToken.Token));
                this._memoryCache.Set(key.ToLower(), value);
                return true;
            }
        }
    }

    /// <summary>
    /// 获得缓存的值
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public string? Get(string key) => this._memoryCache.Get(key.ToLower())?.ToString();

    /// <summary>
    /// 获得缓存的值
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="key"></param>
    /// <returns></returns>
    public T? Get<T>(string key) => this._memoryCache.Get<T>(key.ToLower());

    /// <summary>
    /// 删除某个缓存
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public bool Delete(string key)
    {
        // Removing an absent key does nothing, so the result is true either way.
        this._memoryCache.Remove(key.ToLower());
        return true;
    }

    /// <summary>
    /// 清空缓存
    /// </summary>
    public bool Clear()
    {
        lock (this)
        {
            // Cancelling expires every entry tied to this token, and then the source is swapped
            // for a fresh one.
            _resetCacheToken.Cancel();
            _resetCacheToken.Dispose();
            _resetCacheToken = new CancellationTokenSource();
        }

        return true;
    }

    public void Dispose()
    {
        Dispose(true);
    }


    protected virtual void Dispose(bool disposing)
    {
        if (!_disposed)
        {
            // Clear runs before the cache is disposed, while its entries can still be expired.
            this.Clear();

            if (disposing)
            {
                GC.SuppressFinalize(this);
            }

            this._memoryCache?.Dispose();
            _disposed = true;
        }
    }
}
