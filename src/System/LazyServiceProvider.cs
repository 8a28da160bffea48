using System.Collections.Concurrent;
using Microsoft.Extensions.DependencyInjection;

namespace System
{
    /// <summary>
    /// 服务提供者
    /// </summary>
    public class LazyServiceProvider : ILazyServiceProvider
    {
        /// <summary>
        /// 服务提供者
        /// </summary>
        private readonly IServiceProvider _serviceProvider;
        /// <summary>
        /// Shared by LazyGetRequiredService and LazyGetService, keyed only by type, so whichever of
        /// the two resolves a type first decides what both return for it afterwards.
        /// </summary>
        private readonly ConcurrentDictionary<Type, object> _cachedServices = new ConcurrentDictionary<Type, object>();

        /// <summary>
        /// 默认构造函数
        /// </summary>
        /// <param name="serviceProvider"></param>
        public LazyServiceProvider(IServiceProvider serviceProvider)
        {
            // Every lazy lookup goes through this provider, so scoped services cached here live as
            // long as this instance does.
            _serviceProvider = serviceProvider;
        }

        /// <summary>
        /// 获取服务，不存在则报错
        /// </summary>
        /// <param name="serviceType"></param>
        /// <returns></returns>
        public object GetRequiredService(Type serviceType)
        {
            return _serviceProvider.GetRequiredService(serviceType);
        }

        /// <summary>
        /// 获取泛型服务，不存在则报错
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetRequiredService<T>() where T : notnull
        {
            return _serviceProvider.GetRequiredService<T>();
        }

        /// <summary>
        /// 获取服务，不存在则返回null
        /// </summary>
        /// <param name="serviceType"></param>
        /// <returns></returns>
        public object GetService(Type serviceType)
        {
            return _serviceProvider.GetService(serviceType);
        }

        /// <summary>
        /// 获取泛型服务，不存在则返回null
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetService<T>() where T : class
        {
            return _serviceProvider.GetService<T>();
        }
        /// <summary>
        /// 获取泛型服务，不存在则返回IEnumerable.empty()
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public IEnumerable<T> GetServices<T>()
        {
            return _serviceProvider.GetServices<T>();
        }
        /// <summary>
        /// 获取服务（存在多个则为首次匹配）并放到缓存中，不存在则报错
        /// </summary>
        /// <param name="serviceType"></param>
        /// <returns></returns>
        public object LazyGetRequiredService(Type serviceType)
        {
            // GetOrAdd may run the factory on more than one thread at once for the same type; only
            // one result is stored, and the other resolved instances are dropped without being
            // disposed. A null cached by LazyGetService is resolved again, and throws if missing.
            return _cachedServices.GetOrAdd(serviceType, (a) => _serviceProvider.GetRequiredService(serviceType)) ?? (_cachedServices[serviceType] = _serviceProvider.GetRequiredService(serviceType));
        }

        /// <summary>
        /// 获取泛型服务（存在多个则为首次匹配）并放到缓存中，不存在则报错
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T LazyGetRequiredService<T>() where T : notnull
        {
            // The cast needs the cached value to be a T; it always is, since the cache key is
            // typeof(T) itself.
            return (T)LazyGetRequiredService(typeof(T));
        }

        /// <summary>
        /// 获取服务（存在多个则为首次匹配）并放到缓存中，不存在则返回null
        /// </summary>
        /// <param name="serviceType"></param>
        /// <returns></returns>
        public object LazyGetService(Type serviceType)
        {
            // A null result is cached as well, so a service registered after the first miss is
            // never seen through this method for this instance.
            return _cachedServices.GetOrAdd(serviceType, (a) => _serviceProvider.GetService(serviceType));
        }

        /// <summary>
        /// 获取泛型服务（存在多个则为首次匹配）并放到缓存中，不存在则返回null
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T LazyGetService<T>() where T : class
        {
            // A cached null casts to a null T here instead of throwing.
            return (T)LazyGetService(typeof(T));
        }
    }
}
