/*
 * Two IRedisPrefixService implementations: one returns keys unchanged, and the other prepends a
 * fixed string with no separator and no case change. For example, prefix "a:" and key "b" give
 * "a:b".
 */
using System.Linq;

namespace EvtaNo.Core.Common
{
    class RedisNonePrefixService : IRedisPrefixService
    {
        public string GetPrefixKey(string key) => key;
        public string[] GetPrefixKey(string[] key) => key;
    }
    class RedisPrefixService : IRedisPrefixService
    {
        private readonly string _prefix;
        public RedisPrefixService(string prefix) => _prefix = prefix;
        public string GetPrefixKey(string key) => _prefix + key;
        public string[] GetPrefixKey(string[] key) => key.Select(a => _prefix + a).ToArray();
    }
}
