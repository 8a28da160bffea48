/*
 * Makes a FreeRedis client serialize and deserialize values with Newtonsoft.Json by replacing its
 * Serialize and Deserialize delegates.
 */
using FreeRedis;
using Newtonsoft.Json;

namespace FreeRedis;
/// <summary>
/// RedisClient扩展
/// </summary>
public static class RedisClientExtensions
{
    /// <summary>
    /// 初始化使用Newtonsoft.Json提供序列化支持
    /// </summary>
    /// <returns></returns>
    public static RedisClient InitJsonConvert(this RedisClient @this)
    {
        @this.Serialize = obj => JsonConvert.SerializeObject(obj);
        @this.Deserialize = (json, type) => JsonConvert.DeserializeObject(json, type);
        // Returns the same client so the call can be chained after its construction.
        return @this;
    }
}
