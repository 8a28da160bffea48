/*
 * Registers the HTTP client factory services and WorkWeixinWebHookService as one shared
 * IWorkWeixinWebHookService instance for the whole process.
 */
using EvtaNo.Core.Common.WebHook;

namespace Microsoft.Extensions.DependencyInjection
{
    /// <summary>
    /// DependencyInjection ServiceCollectionExtensions
    /// </summary>
    public static class WebHookServiceCollectionExtensions
    {
        public static IServiceCollection AddWorkWeixinWebHook(this IServiceCollection services)
        {
            services.AddHttpClient();
            services.AddSingleton<IWorkWeixinWebHookService, WorkWeixinWebHookService>();
            return services;
        }
    }
}
