using FreeRedis;
using Polly;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace EvtaNo.Core.Common
{
    /// <summary>
    /// Static members live per closed generic type, so each TMark gets its own client, key
    /// functions, lock and events; deriving with a distinct marker yields an independent cache
    /// connection.
    /// </summary>
    public abstract class AbstractRedisClient<TMark>
    {
        /// <summary>
        /// Null until an Initialization overload runs, and again after Dispose; every wrapper
        /// checks it through Invoke.
        /// </summary>
        private static RedisClient _client;
        public static RedisClient Client => _client;
        /// <summary>
        /// key加前缀，默认小写；
        /// </summary>
        public static Func<string, string> KeyPrefixFunc = key => key.ToLower();
        /// <summary>
        /// keys加前缀，默认小写；
        /// </summary>
        public static Func<string[], string[]> KeysPrefixFunc = keys => keys.Select(a => a.ToLower()).ToArray();
        /// <summary>
        /// Guards only Dispose; Initialization writes _client without taking this lock.
        /// </summary>
        private static object _lockObj = new object();
        /// <summary>
        /// 使用连接中的通知拦截功能
        /// </summary>
        public static event EventHandler<NoticeEventArgs> Notice;
        /// <summary>
        /// 连接成功的拦截请，初始化时，主机和从机节点都连接成功后触发
        /// </summary>
        public static event EventHandler<ConnectedEventArgs> Connected;
        /// <summary>
        /// 连接断开的拦截器
        /// </summary>
        public static event EventHandler<DisconnectedEventArgs> Disconnected; // Socket断开时
        /// <summary>
        /// 连接不可用的拦截，如果新会话中，主机或从机Ping后不是PONG，触发
        /// </summary>
        public static event EventHandler<UnavailableEventArgs> Unavailable; // 4.3 连接池模式时，Ping不是pong时触发          
        /// <summary>
        /// 初始化RedisClient
        /// </summary>
        /// <param name="connectionString"></param>
        public static void Initialization(string connectionString)
        {
            // The other overload subscribes OnNotice and the other forwarders.
            Initialization(new RedisClient(connectionString).InitJsonConvert());
        }
        /// <summary>
        /// 初始化RedisClient
        /// </summary>
        /// <param name="redisClient"></param>
        public static void Initialization(RedisClient redisClient)
        {
            // A null client is ignored, leaving any earlier client in place rather than clearing
            // it.
            if (redisClient == null)
                return;
            _client = redisClient;
            // Handlers are added each time, so initializing twice with the same client forwards
            // every event twice.
            _client.Notice += OnNotice;
            _client.Connected += OnConnected;
            _client.Disconnected += OnDisconnected;
            _client.Unavailable += OnUnavailable;
        }
        private static void OnNotice(object sender, NoticeEventArgs e)
        {
            Notice?.Invoke(sender, e);
        }
        private static void OnConnected(object sender, ConnectedEventArgs e)
        {
            Connected?.Invoke(sender, e);
        }
        private static void OnDisconnected(object sender, DisconnectedEventArgs e)
        {
            Disconnected?.Invoke(sender, e);
        }
        private static void OnUnavailable(object sender, UnavailableEventArgs e)
        {
            Unavailable?.Invoke(sender, e);
        }


        #region 私有方法
        /// <summary>
        /// A failed read comes after the command was sent, so it is not retried and the server
        /// never applies one command twice; other errors are.
        /// </summary>
        private static bool IsRetried(Exception ex)
            => !(ex is System.Net.ProtocolViolationException && ex.Message.StartsWith("Socket.Read"));
        /// <summary>
        /// With no client the action is skipped silently, so calls made before initialization or
        /// after Dispose do nothing and raise no error.
        /// </summary>
        private static void Invoke(Action action)
        {
            if (_client == null)
            {
                //do nothing 
            }
            else
            {
                // One initial attempt plus up to 3 retries; the fourth failure is rethrown.
                Policy
                    .Handle<Exception>(IsRetried)
                    .Retry(3, (ex, retryCount) =>
                    {
                        // Only errors whose message mentions Dns.GetHostEntry wait before
                        // retrying, 1 s, 2 s, then 3 s, 6 s in all; other errors retry at once.
                        if (ex.Message.Contains("Dns.GetHostEntry"))
                        {
                            // Blocks the calling thread during the wait.
                            Thread.Sleep(retryCount * 1000);
                        }
                    })
                    .Execute(action);
            }


        }
        /// <summary>
        /// Same policy as the void overload; with no client callers get default(T), for example
        /// null, false or 0, which cannot be told apart from a real empty result.
        /// </summary>
        private static T Invoke<T>(Func<T> action)
        {
            if (_client == null)
                return default(T);
            else
            {
                return Policy
                    .Handle<Exception>(IsRetried)
                    .Retry(3, (ex, retryCount) =>
                    {
                        if (ex.Message.Contains("Dns.GetHostEntry"))
                        {
                            Thread.Sleep(retryCount * 1000);
                        }
                    })
                    .Execute(action);
            }
        }
        /// <summary>
        /// Async calls get no retry: the task is returned as is, so a failure surfaces to the
        /// awaiting caller on the first attempt.
        /// </summary>
        private static Task<T> Invoke<T>(Func<Task<T>> action)
        {
            if (_client == null)
                return Task.FromResult<T>(default(T));
            else
            {
                return action();
            }
        }
        #endregion

        #region Set
        /// <summary>
        /// 
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="expireSeconds">过期(秒单位)</param>
        public static void Set<T>(string key, T value, int expireSeconds = 0)
            => Invoke(() => _client.Set(KeyPrefixFunc.Invoke(key), value, expireSeconds));
        /// <summary>
        /// Unlike the overload below with nx and xx, these Set overloads are static.
        /// </summary>
        public static void Set<T>(string key, T value, TimeSpan expire)
            => Invoke(() => _client.Set(KeyPrefixFunc.Invoke(key), value, expire));

        /// <summary>
        /// 在 key 处设置带有 expire 和 pexpire 参数的字符串值， nx 是否存在， xx是否不存在 
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="expire"></param>
        /// <param name="nx"></param>
        /// <param name="xx"></param>
        /// <returns></returns>
        public string Set<T>(string key, T value, TimeSpan expire, bool nx = false, bool xx = false)
            => Invoke(() => _client.Set(KeyPrefixFunc.Invoke(key), value, expire, false, nx, xx, false));
        /// <summary>
        /// Returns false when no client is initialized, the same as when the key already exists.
        /// </summary>
        public static bool SetNx<T>(string key, T value, int timeoutSeconds = 0)
            => Invoke(() => _client.SetNx(KeyPrefixFunc.Invoke(key), value, timeoutSeconds));
        public static bool SetNx<T>(string key, T value, TimeSpan expire)
            => Invoke(() => _client.SetNx(KeyPrefixFunc.Invoke(key), value, expire));
        public static bool SetXx<T>(string key, T value, int timeoutSeconds = 0)
            => Invoke(() => _client.SetXx(KeyPrefixFunc.Invoke(key), value, timeoutSeconds));
        public static bool SetXx<T>(string key, T value, TimeSpan expire)
            => Invoke(() => _client.SetXx(KeyPrefixFunc.Invoke(key), value, expire));
        #endregion

        #region 异步Set

        /// <summary>
        /// 
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="expireSeconds">过期(秒单位)</param>
        public static Task SetAsync<T>(string key, T value, int expireSeconds = 0)
            => Invoke(() => _client.SetAsync(KeyPrefixFunc.Invoke(key), value, expireSeconds)) ?? Task.CompletedTask;

        /// <summary>
        /// 在 key 处设置带有 expire 和 pexpire 参数的字符串值， nx 是否存在， xx是否不存在 
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="expire"></param>
        /// <param name="nx"></param>
        /// <param name="xx"></param>
        /// <returns></returns>
        public Task<string> SetAsync<T>(string key, T value, TimeSpan expire, bool nx = false, bool xx = false)
            => Invoke(() => _client.SetAsync(KeyPrefixFunc.Invoke(key), value, expire, false, nx, xx, false));
        /// <summary>
        /// Reaches the Task overload of Invoke, so it is not retried.
        /// </summary>
        public static Task<bool> SetNxAsync<T>(string key, T value, int timeoutSeconds = 0)
         => Invoke(() => _client.SetNxAsync(KeyPrefixFunc.Invoke(key), value, timeoutSeconds));
        public static Task<bool> SetXxAsync<T>(string key, T value, int timeoutSeconds = 0)
           => Invoke(() => _client.SetXxAsync(KeyPrefixFunc.Invoke(key), value, timeoutSeconds));

        #endregion

        #region SAdd
        /// <summary>
        /// SAdd
        /// </summary>
        /// <param name="key"></param>
        /// <param name="members"></param>
        /// <returns>添加成功的元素数量</returns>
        public static long SAdd(string key, params object[] members)
            => Invoke(() => _client.SAdd(KeyPrefixFunc.Invoke(key), members));
        #endregion


        #region SAdd
        /// <summary>
        /// SAdd
        /// </summary>
        /// <param name="key"></param>
        /// <param name="members"></param>
        /// <returns>添加成功的元素数量</returns>
        public static Task<long> SAddAsync(string key, params object[] members)
            => Invoke(() => _client.SAddAsync(KeyPrefixFunc.Invoke(key), members));

        #endregion


        #region IncrBy

        /// <summary>
        /// 执行命令使储存在指定键的数字值按指定数量递增
        /// </summary>
        /// <param name="key"></param>
        /// <param name="increment">增加的值,默认1</param>
        public static long IncrBy(string key, long increment = 1)
            => Invoke(() => _client.IncrBy(KeyPrefixFunc.Invoke(key), increment));
        #endregion


        #region IncrByAsync

        /// <summary>
        /// 执行命令使储存在指定键的数字值按指定数量递增
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static Task<long> IncrByAsync(string key, long value = 1)
            => Invoke(() => _client.IncrByAsync(KeyPrefixFunc.Invoke(key), value));
        #endregion


        #region Expire

        /// <summary>
        /// 执行命令将给定键的生存时间设置为 seconds 秒钟
        /// </summary>
        /// <param name="key"></param>
        /// <param name="seconds">秒</param>
        public static bool Expire(string key, int seconds)
            => Invoke(() => _client.Expire(KeyPrefixFunc.Invoke(key), seconds));

        /// <summary>
        /// 执行命令将给定键的生存时间设置为 seconds 秒钟
        /// </summary>
        /// <param name="key"></param>
        /// <param name="expire"></param>
        public static bool Expire(string key, TimeSpan expire)
            => Invoke(() => _client.Expire(KeyPrefixFunc.Invoke(key), expire));
        #endregion


        #region ExpireAsync

        /// <summary>
        /// 执行命令将给定键的生存时间设置为 seconds 秒钟
        /// </summary>
        /// <param name="key"></param>
        /// <param name="seconds"></param>
        public static Task<bool> ExpireAsync(string key, int seconds)
            => Invoke(() => _client.ExpireAsync(KeyPrefixFunc.Invoke(key), seconds));

        /// <summary>
        /// 执行命令将给定键的生存时间设置为 seconds 秒钟
        /// </summary>
        /// <param name="key"></param>
        /// <param name="expire"></param>
        public static Task<bool> ExpireAsync(string key, TimeSpan expire)
            => Invoke(() => _client.ExpireAsync(KeyPrefixFunc.Invoke(key), expire));
        #endregion

        #region Pipelining

        /// <summary>
        /// 管道传输（减少频繁IO通讯，组合命令，同类型命令合并为一次请求），executed 调用 EndPipe() 或 Dispose 时执行
        /// 子元素不能返回任何数据，队列中不能存在不同节点的数据存取操作
        /// </summary>
        public static RedisClient.PipelineHook StartPipe()
            => Invoke(() => _client.StartPipe());

        #endregion


        #region Ttl

        /// <summary> 
        /// 以秒为单位返回给定key的剩余生存时间
        /// -1 永久，-2 失败
        /// </summary>  
        public static long Ttl(string key) => Invoke(() => _client.Ttl(KeyPrefixFunc.Invoke(key)));

        /// <summary> 
        /// 以秒为单位返回给定key的剩余生存时间
        /// -1 永久，-2 失败
        /// </summary>  
        public static async Task<long> TtlAsync(string key)
            => await Invoke(() => _client.TtlAsync(KeyPrefixFunc.Invoke(key)));

        #endregion

        #region 获取值
        /// <summary>
        /// Every key passes through KeyPrefixFunc, lower-cased by default, so "User:1" and "user:1"
        /// address the same entry.
        /// </summary>
        public static string Get(string key) => Invoke(() => _client.Get(KeyPrefixFunc.Invoke(key)));
        public static Task<string> GetAsync(string key) => Invoke(() => _client.GetAsync(KeyPrefixFunc.Invoke(key)));

        /// <summary>
        /// With no client this returns default(T), the same as a missing key.
        /// </summary>
        public static T Get<T>(string key) => Invoke(() => _client.Get<T>(KeyPrefixFunc.Invoke(key)));
        public static Task<T> GetAsync<T>(string key) => Invoke(() => _client.GetAsync<T>(KeyPrefixFunc.Invoke(key)));
        /// <summary>
        /// KeysPrefixFunc maps each key in order, so results line up with the keys passed in.
        /// </summary>
        public static T[] MGet<T>(params string[] keys) => Invoke(() => _client.MGet<T>(KeysPrefixFunc.Invoke(keys)));
        public static Task<T[]> MGetAsync<T>(params string[] keys) => Invoke(() => _client.MGetAsync<T>(KeysPrefixFunc.Invoke(keys)));
        #endregion


        #region Exists

        /// <summary>
        /// Returns false both for a missing key and when no client is set.
        /// </summary>
        public static bool Exists(string key) => Invoke(() => _client.Exists(KeyPrefixFunc.Invoke(key)));
        /// <summary>
        /// Counts matches, so a key passed twice is counted twice.
        /// </summary>
        public static long Exists(string[] keys) => Invoke(() => _client.Exists(KeysPrefixFunc.Invoke(keys)));
        public static Task<bool> ExistsAsync(string key) => Invoke(() => _client.ExistsAsync(KeyPrefixFunc.Invoke(key)));
        public static Task<long> ExistsAsync(string[] keys) => Invoke(() => _client.ExistsAsync(KeysPrefixFunc.Invoke(keys)));

        #endregion

        /// <summary>
        /// 功能强大的分布式锁 https://github.com/2881099/FreeRedis/blob/master/README.md#%E5%8A%9F%E8%83%BD%E5%BC%BA%E5%A4%A7%E7%9A%84%E5%88%86%E5%B8%83%E5%BC%8F%E9%94%81
        /// </summary>
        /// <param name="name"></param>
        /// <param name="timeoutSeconds"></param>
        /// <param name="autoDelay"></param>
        /// <returns></returns>
        public static RedisClient.LockController Lock(string name, int timeoutSeconds, bool autoDelay = true)
             => Invoke(() => _client.Lock(KeyPrefixFunc.Invoke(name), timeoutSeconds, autoDelay));

        /// <summary>
        /// 游标迭代，使用说明：https://github.com/2881099/FreeRedis/blob/master/README.md#scan
        /// </summary>
        /// <param name="cursor"></param>
        /// <param name="pattern"></param>
        /// <param name="count"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static ScanResult<string> Scan(long cursor, string pattern = null, long count = 0, string type = null)
                   => Invoke(() => _client.Scan(cursor, KeyPrefixFunc.Invoke(pattern ?? "*"), count, type));

        /// <summary>
        /// 游标迭代，使用说明：https://github.com/2881099/FreeRedis/blob/master/README.md#scan
        /// </summary>
        /// <param name="cursor"></param>
        /// <param name="pattern"></param>
        /// <param name="count"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Task<ScanResult<string>> ScanAsync(long cursor, string pattern = null, long count = 0, string type = null)
            => Invoke(() => _client.ScanAsync(cursor, KeyPrefixFunc.Invoke(pattern ?? "*"), count, type));

        #region SPop
        /// <summary>
        /// 移除集合 key 中的一个随机元素
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string SPop(string key)
            => Invoke(() => _client.SPop(KeyPrefixFunc.Invoke(key)));
        /// <summary>
        /// Async wrappers below run without retry and return a completed default result when no
        /// client is set.
        /// </summary>
        public static Task<string> SPopAsync(string key)
            => Invoke(() => _client.SPopAsync(KeyPrefixFunc.Invoke(key)));
        public static string[] SPop(string key, int count)
            => Invoke(() => _client.SPop(KeyPrefixFunc.Invoke(key), count));
        public static Task<string[]> SPopAsync(string key, int count)
            => Invoke(() => _client.SPopAsync(KeyPrefixFunc.Invoke(key), count));
        public static T[] SPop<T>(string key, int count)
            => Invoke(() => _client.SPop<T>(KeyPrefixFunc.Invoke(key), count));
        public static Task<T[]> SPopAsync<T>(string key, int count)
            => Invoke(() => _client.SPopAsync<T>(KeyPrefixFunc.Invoke(key), count));
        #endregion

        #region LPop

        /// <summary>
        /// 移除并且返回 key 对应的 list 的第一个元素
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string LPop(string key)
            => Invoke(() => _client.LPop(KeyPrefixFunc.Invoke(key)));
        /// <summary>
        /// 移除并且返回 key 对应的 list 的第一个元素
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static Task<string> LPopAsync(string key)
            => Invoke(() => _client.LPopAsync(KeyPrefixFunc.Invoke(key)));
        #endregion

        #region LPush

        /// <summary>
        /// 将一个或多个值插入到列表的头部(左边)。 如果 key 不存在，一个空列表会被创建并执行 LPUSH 操作。
        /// 当 key 存在但不是列表类型时，返回一个错误。
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static long LPush(string key, params object[] value)
                    => Invoke(() => _client.LPush(KeyPrefixFunc.Invoke(key), value));
        /// <summary>
        /// 将一个或多个值插入到列表的头部(左边)。 如果 key 不存在，一个空列表会被创建并执行 LPUSH 操作。
        /// 当 key 存在但不是列表类型时，返回一个错误。
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Task<long> LPushAsync(string key, params object[] value)
            => Invoke(() => _client.LPushAsync(KeyPrefixFunc.Invoke(key), value));
        #endregion

        #region Llen

        /// <summary>
        /// 列表长度
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static long LLen(string key)
            => Invoke(() => _client.LLen(KeyPrefixFunc.Invoke(key)));


        #endregion

        #region RPopLPush
        /// <summary>
        /// 命令 RPOPLPUSH 在一个原子时间内，执行以下两个动作：
        /// 将列表 source 中的最后一个元素(尾元素)弹出，并返回给客户端。
        /// 将 source 弹出的元素插入到列表 destination ，作为 destination 列表的的头元素。
        /// </summary>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        /// <returns></returns>
        public static string RPopLPush(string source, string destination)
            => Invoke(() => _client.RPopLPush(KeyPrefixFunc.Invoke(source), KeyPrefixFunc.Invoke(destination)));
        /// <summary>
        /// 命令 RPOPLPUSH 在一个原子时间内，执行以下两个动作：
        /// 将列表 source 中的最后一个元素(尾元素)弹出，并返回给客户端。
        /// 将 source 弹出的元素插入到列表 destination ，作为 destination 列表的的头元素。
        /// </summary>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        /// <returns></returns>
        public static Task<string> RPopLPushAsync(string source, string destination)
            => Invoke(() => _client.RPopLPushAsync(KeyPrefixFunc.Invoke(source), KeyPrefixFunc.Invoke(destination)));
        #endregion


        #region BRPopLPush

        /// <summary>
        /// BRPOPLPUSH 是 RPOPLPUSH 的阻塞版本， timeoutSeconds 设置阻塞时间(单位秒)
        /// </summary>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        /// <param name="timeoutSeconds"></param>
        /// <returns></returns>
        public static string BRPopLPush(string source, string destination, int timeoutSeconds)
            => Invoke(() => _client.BRPopLPush(KeyPrefixFunc.Invoke(source), KeyPrefixFunc.Invoke(destination), timeoutSeconds));
        /// <summary>
        /// BRPOPLPUSH 是 RPOPLPUSH 的阻塞版本， timeoutSeconds 设置阻塞时间(单位秒)
        /// </summary>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        /// <param name="timeoutSeconds"></param>
        /// <returns></returns>
        public static Task<string> BRPopLPushAsync(string source, string destination, int timeoutSeconds)
            => Invoke(() => _client.BRPopLPushAsync(KeyPrefixFunc.Invoke(source), KeyPrefixFunc.Invoke(destination), timeoutSeconds));

        #endregion

        #region Del

        /// <summary>
        /// 执行命令删除 key 和 对应的 value
        /// 可以删除 key类型：String Hash List Set SortedSet
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static long Del(params string[] key)
                    => Invoke(() => _client.Del(KeysPrefixFunc.Invoke(key)));

        /// <summary>
        /// An empty key array is passed through unchanged to the client.
        /// </summary>
        public static Task<long> DelAsync(params string[] key)
                    => Invoke(() => _client.DelAsync(KeysPrefixFunc.Invoke(key)));
        #endregion


        #region LRem

        /// <summary>
        /// 根据参数 COUNT 的值，移除列表中与参数 VALUE 相等的元素
        /// 返回被移除的数量
        /// 
        /// count>0 : 从表头开始向表尾搜索，移除与 VALUE 相等的元素，数量为 COUNT 。 
        /// count<0 : 从表尾开始向表头搜索，移除与 VALUE 相等的元素，数量为 COUNT 的绝对值。 
        /// count=0 : 移除表中所有与 VALUE 相等的值。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="count"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static long LRem<T>(string key, long count, T value)
            => Invoke(() => _client.LRem(KeyPrefixFunc.Invoke(key), count, value));
        /// <summary>
        /// 根据参数 COUNT 的值，移除列表中与参数 VALUE 相等的元素
        /// 返回被移除的数量
        /// 
        /// count>0 : 从表头开始向表尾搜索，移除与 VALUE 相等的元素，数量为 COUNT 。 
        /// count<0 : 从表尾开始向表头搜索，移除与 VALUE 相等的元素，数量为 COUNT 的绝对值。 
        /// count=0 : 移除表中所有与 VALUE 相等的值。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="count"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Task<long> LRemAsync<T>(string key, long count, T value)
                    => Invoke(() => _client.LRemAsync(KeyPrefixFunc.Invoke(key), count, value));
        #endregion


        #region  Redis发布/订阅

        /// <summary>
        /// 订阅者可以订阅一个或多个频道
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="handler"></param>
        /// <returns></returns>
        public static IDisposable Subscribe(string channel, Action<string, object> handler)
            => Invoke(() => _client.Subscribe(channel, handler));

        /// <summary>
        /// unsubscribe命令可以退订指定的频道
        /// </summary>
        /// <param name="channel"></param>
        public static void UnSubscribe(string channel)
           => Invoke(() => _client.UnSubscribe(channel));

        /// <summary>
        /// 获取Redis服务器信息
        /// </summary>
        /// <param name="section"></param>
        /// <returns></returns>
        public static string Info(string section = null)
            => Invoke(() => _client.Info(section));
        /// <summary>
        /// publish publish 向指定频道发送一条消息
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="message"></param>
        public static long Publish(string channel, string message)
            => Invoke(() => _client.Publish(channel, message));

        /// <summary>
        /// publish publish 向指定频道发送一条消息
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="message"></param>
        public static Task<long> PublishAsync(string channel, string message)
            => Invoke(() => _client.PublishAsync(channel, message));

        #endregion
        #region Dispose
        /// <summary>
        /// Double-checked: the outer test skips locking when already disposed, and the inner test
        /// stops two threads disposing the same client. Later calls then return defaults until
        /// re-initialized.
        /// </summary>
        public static void Dispose()
        {
            if (_client != null)
            {
                lock (_lockObj)
                {
                    if (_client != null)
                    {
                        _client.Dispose();
                        _client = null;
                    }
                }
            }
        }
        #endregion
    }
}
