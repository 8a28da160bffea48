/*
 * Registers the base data services as singletons, but only when both the Redis connection string
 * and the topic name are configured. One cache service instance is shared with the base data
 * service, which is built by a factory that passes the application lifetime, a logger and the
 * lowercased topic name.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using EvtaNo.Core.Common;

namespace Microsoft.Extensions.DependencyInjection;

/// <summary>
/// IOC扩展
/// </summary>
public static class BaseDataServiceCollectionExtensions
{
    /// <summary>
    /// 注入基础数据服务
    /// </summary>
    /// <param name="services"></param>
    public static IServiceCollection AddBaseData(this IServiceCollection services)
    {
        var connectionString = Appsettings.App("Redis", "ConnectionString");
        var topicName = Appsettings.AppRequired("Redis", "TopicName");
        // A blank value for either setting returns early, and neither IBaseDataCacheService nor
        // IBaseDataService is registered.
        if (string.IsNullOrWhiteSpace(connectionString) || string.IsNullOrWhiteSpace(topicName))
        {
            return services;
        }

        services.AddSingleton<IBaseDataCacheService, BaseDataCacheService>();

        services.AddSingleton<IBaseDataService>(x =>
        {
            // GetService rather than GetRequiredService, so this is null where no host lifetime is
            // registered.
            var lifetime = x.GetService<IHostApplicationLifetime>();
            var cacheService = x.GetRequiredService<IBaseDataCacheService>();
            var logger = x.GetRequiredService<ILogger<BaseDataService>>();
            // The topic name is lowercased, so "Base.Topic" is passed as "base.topic".
            return new BaseDataService(lifetime, cacheService, logger, topicName.ToLower());
        });
        return services;
    }
}
