/*
 * Registers the scoped event manager, and binds handler types to event names in EventManager's
 * static registry. Each handler is registered as a scoped service, so the manager can resolve it
 * per request once it has looked up the handler type for an event.
 */
using Microsoft.Extensions.DependencyInjection;
using EvtaNo.Core.Common.Event;

namespace Microsoft.Extensions.DependencyInjection;

/// <summary>
/// IOC扩展
/// </summary>
public static class EventServiceCollectionExtensions
{
    /// <summary>
    /// 注入事件管理行为的服务
    /// </summary>
    /// <param name="services"></param>
    /// <returns></returns>
    public static IServiceCollection AddEventManger(this IServiceCollection services)
    {
        // The name AddEventManger is the one callers must use.
        services.AddScoped<IEventManager, EventManager>();
        return services;
    }
    /// <summary>
    /// 注册事件服务
    /// </summary>
    /// <param name="services"></param>
    /// <param name="eventNames"></param>
    /// <returns></returns>
    public static IServiceCollection RegistEvent<Handler>(this IServiceCollection services, params string[] eventNames) where Handler : class, IEventHandler
    {
        // One handler type may be bound to several event names in a single call.
        Type handlerType = typeof(Handler);

        foreach (var eventName in eventNames)
        {
            // Each name is registered separately, so ("a","b") adds two entries that point to the
            // same handler.
            EventManager.RegistEvent(eventName, handlerType);
        }
        // The handler is still registered when no event names are passed.
        services.AddScoped(handlerType);

        return services;
    }
}
