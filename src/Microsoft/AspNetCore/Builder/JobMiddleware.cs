/*
 * Maps two internal job endpoints, each wrapped in CheckInnerSignAsync. The list endpoint writes
 * every registered job name and its type's full name. The execute endpoint gives the whole
 * HttpContext to the scoped IJobManager and writes back the result strings it returns.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using EvtaNo.Core.Common;
using EvtaNo.Core.Common.Job;

namespace Microsoft.AspNetCore.Builder;

/// <summary>
/// 定时任务管理中间件
/// </summary>
public static class JobMiddleware
{
    /// <summary>
    /// 定时任务管理中间件
    /// </summary>
    /// <param name="app"></param>
    public static void UseJobMiddleware(this IApplicationBuilder app)
    {
        if (app == null)
            throw new OBVOVANArgumentNullException(nameof(app));
        #region 查看任务列表
        app.Map("/api/_system/job/list", builder =>
        {
            builder.Run(async context =>
            {
                await context.CheckInnerSignAsync(async () =>
                {
                    // Reads the static registry that AddJobs fills at startup. A job added there
                    // shows up here without any other change.
                    var jobs = JobManager.GetJobList();
                    foreach (var job in jobs)
                    {
                        // One "name=Namespace.TypeName" line per job, each ending in CRLF.
                        await context.Response.WriteAsync(job.Key + "=" + job.Value.FullName + "\r\n");
                    }
                });
            });
        });
        #endregion

        #region 执行任务()
        app.Map("/api/_system/job/execute", builder =>
        {
            builder.Run(async context =>
            {
                await context.CheckInnerSignAsync(async () =>
                {
                    var jobManager = context.RequestServices.GetService<IJobManager>();

                    // The manager reads whatever it needs from the request itself, so this
                    // endpoint parses no parameters.
                    var res = await jobManager!.ExecuteAsync(context);

                    // When no results come back, nothing is written and the response body stays
                    // empty.
                    if (res.Any())
                    {
                        // Results are separated by a blank line, so two results give
                        // "r1\r\n\r\nr2".
                        await context.Response.WriteAsync(string.Join("\r\n\r\n", res.ToArray()));
                    }
                });
            });
        });
        #endregion
    }
}
