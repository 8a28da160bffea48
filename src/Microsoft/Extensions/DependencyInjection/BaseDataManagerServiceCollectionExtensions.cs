/*
 * Registers the scoped base data manager, then scans the types returned for IBaseDataProvider.
 * Each type carrying a BaseDataAttribute is added under the attribute's Name to the manager's
 * static registry and registered as a scoped service, so the manager can resolve it per request.
 */
using Microsoft.Extensions.DependencyInjection;
using EvtaNo.Core.Common;
using EvtaNo.Core.Common.BaseData.Manager;
using System.Linq;

namespace Microsoft.Extensions.DependencyInjection;

/// <summary>
/// IOC扩展
/// </summary>
public static class BaseDataManagerServiceCollectionExtensions
{
    /// <summary>
    /// 注入基础数据运行时管理
    /// </summary>
    /// <param name="services"></param>
    /// <returns></returns>
    public static IServiceCollection AddBaseDataManager(this IServiceCollection services)
    {      
        // Scoped, so each request gets its own manager.
        services.AddScoped<IBaseDataManager, BaseDataManager>();

        var baseDataTypes = typeof(IBaseDataProvider).GetAllSubclasses();

        System.IEnumerableExtension.Each(baseDataTypes, type =>
        {
            // The type match is exact, so an attribute subclassing BaseDataAttribute is not picked
            // up. Inherited attributes are included.
            var customAttribute = type.GetCustomAttributes(true)
                                      .FirstOrDefault(x => x.GetType() == typeof(BaseDataAttribute));
            var baseDataAttribute = customAttribute as BaseDataAttribute;
            // Types without the attribute are skipped and are neither registered nor resolvable by
            // name.
            if (baseDataAttribute != null)
            {
                // Static registration outlives the container, so calling this method twice
                // registers each provider twice.
                BaseDataManager.Regist(baseDataAttribute.Name, type);
                services.AddScoped(type);
            }
        });

        return services;
    }
}
