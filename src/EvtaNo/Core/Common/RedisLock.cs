using CSRedis;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvtaNo.Core.Common
{
    /// <summary>
    /// 单个 Redis 缓存锁
    /// </summary>
    public class RedisLock: IDisposable
    {
        /// <summary>
        /// 持有的缓存锁
        /// </summary>
        private readonly List<CSRedisClientLock> _locks;

        /// <summary>
        /// 私有构造函数
        /// </summary>
        /// <param name="name">锁名称</param>
        /// <param name="timeoutSeconds">锁超时时间</param>
        /// <param name="autoDelay">自动延长</param>
        private RedisLock(string name, int timeoutSeconds, bool autoDelay = true)
        {
            // With autoDelay the lock's expiry keeps being extended while it is held.
            var cacheLock = RedisHelper.Lock(name, timeoutSeconds, autoDelay);
            // A null lock means the key could not be taken; this fails at once instead of
            // continuing without the lock.
            if (cacheLock == null)
            {
                throw new OBVOVANBaseException("操作失败，请稍后再重试");
            }

            _locks = new List<CSRedisClientLock> { cacheLock };
        }

        /// <summary>
        /// 私有构造函数
        /// </summary>
        /// <param name="redisKeyPrefix">缓存前缀</param>
        /// <param name="ids">业务 ID 集合</param>
        /// <param name="timeoutSeconds">锁超时时间</param>
        /// <param name="autoDelay">自动延长</param>
        private RedisLock(string redisKeyPrefix, IEnumerable<long> ids, int timeoutSeconds, bool autoDelay = true)
        {
            // Duplicate IDs are removed so the same key is not locked twice in one call.
            var distinctIds = ids.Distinct();
            _locks = new List<CSRedisClientLock>(distinctIds.Count());
            foreach (var id in distinctIds)
            {
                var cacheLock = RedisHelper.Lock(StringExtension.ToCacheKey(redisKeyPrefix, id), timeoutSeconds, autoDelay);
                if (cacheLock == null)
                {
                    // Releases the locks already taken before throwing, so a partial failure
                    // leaves nothing locked.
                    Dispose();
                    throw new OBVOVANBaseException("操作失败，请稍后再重试");
                }

                _locks.Add(cacheLock);
            }
        }

        /// <summary>
        /// 私有构造函数
        /// </summary>
        /// <param name="redisKeyPrefix">缓存前缀</param>
        /// <param name="ids">业务 ID 集合</param>
        /// <param name="timeoutSeconds">锁超时时间</param>
        /// <param name="autoDelay">自动延长</param>
        private RedisLock(string redisKeyPrefix, IEnumerable<string> ids, int timeoutSeconds, bool autoDelay = true)
        {
            var distinctIds = ids.Distinct();
            _locks = new List<CSRedisClientLock>(distinctIds.Count());
            foreach (var id in distinctIds)
            {
                var cacheLock = RedisHelper.Lock(StringExtension.ToCacheKey(redisKeyPrefix, id), timeoutSeconds, autoDelay);
                if (cacheLock == null)
                {
                    Dispose();
                    throw new OBVOVANBaseException("操作失败，请稍后再重试");
                }

                _locks.Add(cacheLock);
            }
        }


        /// <summary>
        /// 释放锁
        /// </summary>
        public void Dispose()
        {
            // Releases every lock taken, including a partial set left by a failed constructor.
            ObjectUtilities.DisposeSafely(_locks.ToArray());
        }

        /// <summary>
        /// 加锁
        /// </summary>
        /// <param name="name">锁名称</param>
        /// <param name="timeoutSeconds">锁超时时间</param>
        /// <returns>缓存锁</returns>
        public static RedisLock Lock(string name, int timeoutSeconds, bool autoDelay = true)
        {
            return new RedisLock(name, timeoutSeconds, autoDelay);
        }

        /// <summary>
        /// 加锁
        /// </summary>
        /// <param name="redisKeyPrefix">缓存前缀</param>
        /// <param name="id">业务 ID</param>
        /// <returns>缓存锁</returns>
        public static RedisLock Lock(string redisKeyPrefix, long id, int timeoutSeconds, bool autoDelay = true)
        {
            // The key is built from the prefix and the ID, so every caller must use the same
            // prefix for the same resource.
            return Lock(StringExtension.ToCacheKey(redisKeyPrefix, id), timeoutSeconds, autoDelay);
        }

        /// <summary>
        /// 加锁
        /// </summary>
        /// <param name="redisKeyPrefix">缓存前缀</param>
        /// <param name="id">业务 ID</param>
        /// <returns>缓存锁</returns>
        public static RedisLock Lock(string redisKeyPrefix, string id, int timeoutSeconds, bool autoDelay = true)
        {
            return Lock(StringExtension.ToCacheKey(redisKeyPrefix, id), timeoutSeconds, autoDelay);
        }

        /// <summary>
        /// 加锁
        /// </summary>
        /// <param name="redisKeyPrefix">缓存前缀</param>
        /// <param name="ids">业务 ID 集合</param>
        /// <param name="timeoutSeconds">锁超时时间</param>
        /// <returns>缓存锁</returns>
        public static RedisLock Lock(string redisKeyPrefix, IEnumerable<long> ids, int timeoutSeconds, bool autoDelay = true)
        {
            // Locks are taken one after another in the order given; all of them are held or none.
            return new RedisLock(redisKeyPrefix, ids, timeoutSeconds, autoDelay);
        }

        /// <summary>
        /// 加锁
        /// </summary>
        /// <param name="redisKeyPrefix">缓存前缀</param>
        /// <param name="ids">业务 ID 集合</param>
        /// <param name="timeoutSeconds">锁超时时间</param>
        /// <returns>缓存锁</returns>
        public static RedisLock Lock(string redisKeyPrefix, IEnumerable<string> ids, int timeoutSeconds, bool autoDelay = true)
        {
            return new RedisLock(redisKeyPrefix, ids, timeoutSeconds, autoDelay);
        }
    }
}
