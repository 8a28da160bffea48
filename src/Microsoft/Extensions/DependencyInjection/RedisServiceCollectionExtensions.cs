/*
 * Initializes static Redis clients from the Redis ConnectionString setting, and registers each
 * client's disposal with ApplicationExit. One FreeRedis client, using JSON serialization, backs
 * the base data client and also the extension client when Redis:Prefix is set. No services are
 * added to the container.
 */
using FreeRedis;
using Microsoft.Extensions.DependencyInjection;
using EvtaNo.Core.Common;

namespace Microsoft.Extensions.DependencyInjection;

/// <summary>
/// IOC扩展
/// </summary>
public static class RedisServiceCollectionExtensions
{
    /// <summary>
    /// 注入基础数据Redis
    /// </summary>
    /// <param name="services"></param>
    public static IServiceCollection AddRedis(this IServiceCollection services)
    {
        //注入基础数据Redis服务
        var connectionString = Appsettings.App("Redis", "ConnectionString");
        // With no connection string, no Redis client is created at all.
        if (string.IsNullOrWhiteSpace(connectionString))
        {
            return services;
        }

        // The check ignores case, so "Prefix=x" is rejected too. A key prefix may only come from
        // the separate Prefix setting.
        if (connectionString.Contains("prefix=", StringComparison.OrdinalIgnoreCase))
        {
            throw new Exception("初始化RedisClient错误：ConnectionString参数中请勿配置prefix。");
        }
        // This one client is shared by RedisBaseDataClient and, when a prefix is set,
        // RedisExtClient.
        var client = new RedisClient(connectionString).InitJsonConvert();

        // Static initialization, so calling AddRedis again initializes the same clients again.
        AbstractRedisClient<RedisBaseDataClient>.Initialization(client);
        ApplicationExit.Register(() => AbstractRedisClient<RedisBaseDataClient>.Dispose());

        // CSRedisCore's static RedisHelper (captcha, signature keys, locks, serials) uses the same connection.
        RedisHelper.Initialization(new CSRedis.CSRedisClient(connectionString));
        // Disposal is deferred to application exit, so the connection stays open for the life of
        // the process.
        ApplicationExit.Register(() => RedisHelper.Instance.Dispose());

        //如果提供了Redis公共库前缀，则开启扩展库能力
        var redisPrefix = Appsettings.App("Redis", "Prefix");
        if (!string.IsNullOrWhiteSpace(redisPrefix))
        {
            // The extension client gets the shared client plus the configured prefix.
            RedisExtClient.Initialization(client, redisPrefix);
            ApplicationExit.Register(() => AbstractRedisClient<RedisExtClient>.Dispose());
        }

        return services;
    }
}
