/*
 * Registers LazyServiceProvider as the scoped ILazyServiceProvider, so each scope, such as a
 * request, gets one instance.
 */
namespace Microsoft.Extensions.DependencyInjection
{
    /// <summary>
    /// DependencyInjection ServiceCollectionExtensions
    /// </summary>
    public static class DependencyInjectionServiceCollectionExtensions
    {
        public static IServiceCollection AddLazyServiceProvider(this IServiceCollection services)
        {
            services.AddScoped<ILazyServiceProvider, LazyServiceProvider>();
            return services;
        }
    }
}
