using FreeRedis;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace EvtaNo.Core.Common
{
    /// <summary>
    /// 基础数据服务：多层缓存架构（本地缓存 + Redis）
    /// </summary>
    public class BaseDataService : IBaseDataService, IDisposable
    {
        // 本地缓存服务（模块级缓存）
        private readonly IBaseDataCacheService _baseDataCacheService;

        // 日志记录器
        private readonly ILogger<BaseDataService> _logger;

        // 订阅频道名称
        private readonly string _topicName;

        // 版本号 Key（"cache:version:" + 频道名称）
        private readonly string _versionKey;

        // 是否已完成订阅（线程安全标志）
        private bool _subscribed;

        // 是否已释放资源（防止重复 Dispose）
        private bool _disposed;

        // 本地记录当前已知的 Redis 基础数据集群版本号（防止误删）
        private long _version = 0;

        /// <summary>
        /// 构造函数 - 初始化基础数据服务
        /// </summary>
        internal BaseDataService(
            IHostApplicationLifetime hostApplicationLifetime,
            IBaseDataCacheService baseDataCacheService,
            ILogger<BaseDataService> logger,
            string topicName)
        {
            _baseDataCacheService = baseDataCacheService;
            _logger = logger;
            _topicName = topicName;
            // Each topic gets its own counter, e.g. topic "basedata" uses the key
            // "cache:version:basedata".
            _versionKey = "cache:version:" + topicName;

            // 注册应用程序生命周期事件：在应用停止时自动释放资源
            hostApplicationLifetime.ApplicationStopping.Register(ApplicationOnStopping);
        }

        /// <summary>
        /// 应用程序正在停止时的回调方法
        /// </summary>
        private void ApplicationOnStopping() => Dispose();

        /// <summary>
        /// 设置基础数据到 Redis 缓存（支持批量 Pipeline）
        /// </summary>
        public bool Set(string key, object value)
        {
            // The write, the version bump and the broadcast share one pipeline and run in that
            // order. Nodes that drop their copy and read again then find the new value already in
            // Redis.
            using (var pipe = AbstractRedisClient<RedisBaseDataClient>.StartPipe())
            {
                // The key is lower-cased as the reads and the list overload form it.
                pipe.Set(key.ToLower(), value);          // 写入真正的数据

                pipe.IncrBy(_versionKey, 1);             // +1！这就是版本号机制

                pipe.Publish(_topicName, key.ToLower()); // 广播通知所有节点

                pipe.EndPipe();
            }

            // There is no false path; the result is true whenever EndPipe returns.
            return true;
        }

        /// <summary>
        /// 异步设置基础数据到 Redis 缓存（支持批量 Pipeline）
        /// </summary>
        public async Task<bool> SetAsync(string key, object value)
        {
            using (var pipe = AbstractRedisClient<RedisBaseDataClient>.StartPipe())
            {
                pipe.Set(key.ToLower(), value);          // 写入真正的数据

                pipe.IncrBy(_versionKey, 1);             // +1！这就是版本号机制

                pipe.Publish(_topicName, key.ToLower()); // 广播通知所有节点

                pipe.EndPipe();
            }

            // The pipeline runs synchronously, so the returned task is already complete.
            return await Task.FromResult(true);
        }

        /// <summary>
        /// 批量设置基础数据到 Redis 缓存（支持批量 Pipeline）
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="list">键值对列表</param>
        /// <returns>操作是否成功</returns>
        public bool Set<T>(List<BaseDataCacheModel<T>> list)
        {
            // An empty list sends nothing and returns false. A null list throws from Any().
            if (!list.Any()) return false;

            // 按每页最多 500 条分批处理，避免 Redis 连接池负载过高
            list.Page(500, pageData =>
            {
                // The version rises once per batch, not once per item. Keys are lower-cased with
                // the current culture for both Set and Publish, so the key a node deletes matches
                // the stored one. A null Key throws here.
                using (var pipe = AbstractRedisClient<RedisBaseDataClient>.StartPipe())
                {
                    // 先自增版本号（必须在发布消息之前）
                    pipe.IncrBy(_versionKey, 1);

                    // 遍历当前批次数据
                    foreach (var item in pageData)
                    {
                        // 写入 Redis 数据
                        pipe.Set(item.Key.ToLower(), item.Value);

                        // 发布删除通知消息（通知所有节点清除本地缓存）
                        pipe.Publish(_topicName, item.Key.ToLower());
                    }

                    // 结束 Pipeline 执行
                    pipe.EndPipe();
                }
            });

            return true;
        }

        /// <summary>
        /// 异步批量设置基础数据到 Redis 缓存（支持批量 Pipeline）
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="list">键值对列表</param>
        /// <returns>操作是否成功</returns>
        public async Task<bool> SetAsync<T>(List<BaseDataCacheModel<T>> list)
        {
            // Delegates to the synchronous batch method; no Redis call is awaited.
            var res = Set<T>(list);

            return await Task.FromResult(res);
        }

        /// <summary>
        /// 获取基础数据（三层缓存：本地 → Redis → 返回默认值）
        /// </summary>
        public string Get(string key)
        {
            // ========== 第一层：本地模块缓存 ==========
            var value = _baseDataCacheService.Get(key);

            // A local hit returns without touching Redis and without triggering the subscription.
            if (value is not null)
                return value;  // 命中本地缓存，直接返回

            _logger.LogInformation($"基础数据的本地缓存未找到值：{key}");

            // ========== 第二层：Redis 远程缓存 ==========
            try
            {
                // A Redis miss and a Redis error both end in string.Empty, so callers cannot tell
                // them apart. Misses are not cached, so every miss reaches Redis again.
                value = RedisBaseDataClient.Get(key);

                if (value is not null)
                {
                    // This is the first point where a node subscribes to invalidations, so a node
                    // that never reads from Redis never subscribes.
                    SetCacheValue(key, value); // 回源本地缓存
                    return value;              // 返回从 Redis 获取的数据
                }
                else
                {
                    _logger.LogInformation($"基础数据的Redis缓存未找到值：{key}");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"从Redis获取基础数据异常：[{key}]");
            }

            // ========== 第三层：未命中 ==========
            return string.Empty;
        }

        /// <summary>
        /// 获取基础数据（泛型版本）（三层缓存：本地 → Redis → 返回默认值）
        /// </summary>
        public T Get<T>(string key)
        {
            // ========== 第一层：本地模块缓存 ==========
            var value = _baseDataCacheService.Get<T>(key);
            // A missing value type reads as default(T), so for value types the entry itself must be there too.
            if (value is not null && (default(T) is null || _baseDataCacheService.Get(key) is not null))
                return value;  // 命中本地缓存，直接返回

            _logger.LogInformation($"基础数据的本地缓存未找到值：{key}");

            // ========== 第二层：Redis 远程缓存 ==========
            try
            {
                // Same flow as Get(string), but a miss returns default(T), which is null for
                // reference types.
                value = RedisBaseDataClient.Get<T>(key);

                if (value is not null)
                {
                    SetCacheValue(key, value); // 回源本地缓存
                    return value;              // 返回从 Redis 获取的数据
                }
                else
                {
                    _logger.LogInformation($"基础数据的Redis缓存未找到值：{key}");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"从Redis获取基础数据异常：[{key}]");
            }

            // ========== 第三层：未命中 ==========
            return default;
        }

        /// <summary>
        /// 异步获取基础数据（三层缓存：本地 → Redis → 返回默认值）
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public async Task<string> GetAsync(string key)
        {
            // ========== 第一层：本地模块缓存 ==========
            var value = _baseDataCacheService.Get(key);

            if (value is not null)
                return value;  // 命中本地缓存，直接返回

            _logger.LogInformation($"基础数据的本地缓存未找到值：{key}");

            // ========== 第二层：Redis 远程缓存 ==========
            try
            {
                // Only the Redis read is awaited; the local lookup and SetCacheValue run
                // synchronously.
                value = await RedisBaseDataClient.GetAsync(key);

                if (value is not null)
                {
                    SetCacheValue(key, value); // 回源本地缓存
                    return value;              // 返回从 Redis 获取的数据
                }
                else
                {
                    _logger.LogInformation($"基础数据的Redis缓存未找到值：{key}");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"从Redis获取基础数据异常：[{key}]");
            }

            // ========== 第三层：未命中 ==========
            return string.Empty;
        }

        /// <summary>
        /// 异步获取基础数据（泛型版本，三层缓存：本地 → Redis → 返回默认值）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        public async Task<T> GetAsync<T>(string key)
        {
            // ========== 第一层：本地模块缓存 ==========
            var value = _baseDataCacheService.Get<T>(key);
            // A missing value type reads as default(T), so for value types the entry itself must be there too.
            if (value is not null && (default(T) is null || _baseDataCacheService.Get(key) is not null))
                return value;  // 命中本地缓存，直接返回

            _logger.LogInformation($"基础数据的本地缓存未找到值：{key}");

            // ========== 第二层：Redis 远程缓存 ==========
            try
            {
                value = await RedisBaseDataClient.GetAsync<T>(key);

                if (value is not null)
                {
                    SetCacheValue(key, value); // 回源本地缓存
                    return value;              // 返回从 Redis 获取的数据
                }
                else
                {
                    _logger.LogInformation($"基础数据的Redis缓存未找到值：{key}");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"从Redis获取基础数据异常：[{key}]");
            }

            // ========== 第三层：未命中 ==========
            return default;
        }

        /// <summary>
        /// 从 Redis 加载后的回源缓存 + 订阅初始化
        /// </summary>
        private void SetCacheValue<T>(string key, T value)
        {
            // 双重检查锁定（DCL）：确保只订阅一次
            if (!_subscribed)
            {
                lock (this)
                {
                    // Subscribing happens lazily on the first Redis read, not in the constructor.
                    if (!_subscribed)
                    {
                        // 绑定连接事件回调（Redis 恢复时自动重连并校验版本号）
                        RedisBaseDataClient.Connected -= RedisBaseDataClient_Connected;
                        // Removing the handler before adding it keeps a single attachment if this
                        // block runs again after Dispose cleared the flag.
                        RedisBaseDataClient.Connected += RedisBaseDataClient_Connected;

                        // 先尝试取消之前的订阅（防止异常导致的重复订阅）
                        RedisBaseDataClient.UnSubscribe(_topicName);

                        // 订阅 Redis 频道（关键：监听远程变更通知）
                        RedisBaseDataClient.Subscribe(_topicName, OnMessage);

                        // 记录订阅成功日志
                        _logger.LogInformation("【" + _topicName + "】订阅成功");

                        // The baseline is read after Subscribe. Any change published after the
                        // read therefore arrives as a message and is not lost in between.
                        _version = RedisBaseDataClient.Get<long>(_versionKey);

                        // 标记为已订阅（防止重复订阅）
                        _subscribed = true;
                    }
                }
            }

            // 将数据写入本地缓存（仅当订阅成功后才写入）
            if (_subscribed)
            {
                // Values are cached locally only while subscribed, so a local copy never exists
                // without a way to invalidate it.
                _baseDataCacheService.Set(key, value);
            }
        }
                         
        /// <summary>
        /// Redis 连接成功事件处理：检测版本号变化（防止误删）
        /// </summary>
        private void RedisBaseDataClient_Connected(object sender, FreeRedis.ConnectedEventArgs e)
        {
            // Messages published while disconnected are not delivered, so on reconnect the stored
            // version is compared with the last known one. Example: local 10 and Redis 11 or more
            // clears the whole local cache; Redis 10 leaves it untouched.
            var version = e.Client.Get<long>(_versionKey);

            // 如果 Redis 中的版本号比本地记录的大，说明有更新发生
            if (version - _version > 0 && _subscribed)
            {
                _logger.LogInformation($"Redis版本号：{version},本地版本号：{_version}");

                // After the clear, the baseline moves to Redis's value so the next reconnect
                // compares from here.
                _version = version;

                // 清空本地整个缓存（确保数据一致性）
                _baseDataCacheService.Clear();
            }
        }


        /// <summary>
        /// 接收 Redis 推送的变更通知（检查版本号，防止误删）
        /// </summary>
        private void OnMessage(string topicName, object message)
        {
            // Each message carries one key. Blank messages are dropped before any Redis round
            // trip.
            if (message is null || string.IsNullOrWhiteSpace(message.ToString()))
            {
                return;
            }

            // A message of exactly "0" after trimming removes nothing, so a key named "0" is never
            // invalidated this way.
            if (message.ToString().Trim() == "0")
            {
                return;
            }

            // 获取当前 Redis 中的版本号
            _version = RedisBaseDataClient.Get<long>(_versionKey);

            // 删除本地缓存
            _baseDataCacheService.Delete(message.ToString());

            _logger.LogInformation($"删除基础数据的本地缓存：{message.ToString()},版本号：{_version}");
        }

        /// <summary>
        /// 删除缓存数据（支持批量 Pipeline）
        /// </summary>
        public void Delete(string key)
        {
            // The Redis value is left in place. Only the version and the broadcast change, so
            // nodes drop their local copy and the next Get reloads it from Redis.
            using (var pipe = AbstractRedisClient<RedisBaseDataClient>.StartPipe())
            {
                pipe.IncrBy(_versionKey, 1);             // 自增版本号

                pipe.Publish(_topicName, key);            // 广播通知所有节点

                pipe.EndPipe();
            }          
        }

        /// <summary>
        /// 外部调用的释放方法
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// 内部释放逻辑（取消订阅 + 解绑事件）
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Dispose runs on ApplicationStopping and may also be called directly; the flag turns
            // any second call into a no-op.
            if (!_disposed)
            {
                RedisBaseDataClient.Connected -= RedisBaseDataClient_Connected;

                // 取消订阅（关键：防止残留）
                RedisBaseDataClient.UnSubscribe(_topicName);

                // With the flag cleared, a later Get goes through the subscription block again
                // instead of caching without invalidation.
                _subscribed = false;

                _logger.LogWarning($"ApplicationStopping：取消订阅[{_topicName}]");

                if (disposing)
                {
                    GC.SuppressFinalize(this);
                }

                _disposed = true;
            }
        }
    }
}
