/*
 * Registers the scoped job manager, then scans the types returned for IJob. Each type carrying a
 * JobAttribute is added under the attribute's Name to JobManager's static registry, which the job
 * list endpoint reads, and is registered as a scoped service so the manager can resolve it.
 */
using Microsoft.Extensions.DependencyInjection;
using EvtaNo.Core.Common;
using EvtaNo.Core.Common.Job;
using System.Linq;

namespace Microsoft.Extensions.DependencyInjection;

/// <summary>
/// IOC扩展
/// </summary>
public static class JobServiceCollectionExtensions
{
    /// <summary>
    /// 注入任务服务
    /// </summary>
    /// <param name="services"></param>
    /// <returns></returns>
    public static IServiceCollection AddJobs(this IServiceCollection services)
    {
        services.AddScoped<IJobManager, JobManager>();

        var jobTypes = typeof(IJob).GetAllSubclasses();

        System.IEnumerableExtension.Each(jobTypes, type =>
        {
            // Only an attribute of exactly type JobAttribute counts, and inherited attributes are
            // included.
            var customAttribute = type.GetCustomAttributes(true)
                                      .FirstOrDefault(x => x.GetType() == typeof(JobAttribute));
            var jobAttribute = customAttribute as JobAttribute;
            // A job type with no JobAttribute is neither listed nor executable.
            if (jobAttribute != null)
            {
                JobManager.RegistJob(jobAttribute.Name, type);
                services.AddScoped(type);
            }
        });

        return services;
    }
}
