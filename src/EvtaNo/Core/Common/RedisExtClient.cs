/*
 * Variant of the shared Redis wrapper whose keys are namespaced. The static constructor replaces
 * the base's key functions so that each key becomes lowercase "prefix:key", and Initialization
 * stores the prefix alongside the client.
 */
using FreeRedis;
using System;
using System.Linq;

namespace EvtaNo.Core.Common
{
    public abstract class RedisExtClient : AbstractRedisClient<RedisExtClient>
    {
        private static string _keyPrefix;
        public static string KeyPrefix
        {
            get
            {
                // A blank prefix throws here, so key-based calls fail until a non-blank prefix has
                // been set.
                if (string.IsNullOrWhiteSpace(_keyPrefix)) { throw new Exception("使用前请初始化 RedisExtClient.Initialization(\"RedisClient\",\"key前辍\");"); }
                return _keyPrefix;
            }
        }
        static RedisExtClient()
        {
            RedisExtClient.KeyPrefixFunc = AddKeyPrefix;
            RedisExtClient.KeysPrefixFunc = AddKeyPrefix;
        }
        /// <summary>
        /// For example, prefix "App" and key "User:1" give "app:user:1", with the prefix lowercased
        /// as well.
        /// </summary>
        private static string AddKeyPrefix(string key) => (KeyPrefix + ":" + key).ToLower();
        private static string[] AddKeyPrefix(string[] key) => key.Select(a => (KeyPrefix + ":" + a).ToLower()).ToArray();
        /// <summary>
        /// 初始化RedisClient
        /// </summary>
        /// <param name="redisClient"></param>
        /// <param name="keyPrefix"></param>
        public static void Initialization(RedisClient redisClient, string keyPrefix)
        {
            AbstractRedisClient<RedisExtClient>.Initialization(redisClient);
            _keyPrefix = keyPrefix;
        }
    }
}
