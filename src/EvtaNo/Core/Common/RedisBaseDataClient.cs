/*
 * Has its own static client, because the generic base's statics differ per type argument.
 */
namespace EvtaNo.Core.Common
{
    public abstract class RedisBaseDataClient : AbstractRedisClient<RedisBaseDataClient>
    {
    }
}
