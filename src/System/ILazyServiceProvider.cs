/*
 * Extends IServiceProvider with typed required/optional lookups and LazyGet* variants whose
 * results the interface's comment says are cached per type.
 */
namespace System
{
    /// <summary>
    /// 服务提供者【LazyGet*把结果按类型缓存】
    /// </summary>
    public interface ILazyServiceProvider : IServiceProvider
    {
        object GetRequiredService(Type serviceType);

        T GetRequiredService<T>() where T : notnull;

        T GetService<T>() where T : class;

        IEnumerable<T> GetServices<T>();

        object LazyGetRequiredService(Type serviceType);

        T LazyGetRequiredService<T>() where T : notnull;

        object LazyGetService(Type serviceType);

        T LazyGetService<T>() where T : class;
    }
}
