/*
 * Maps an internal endpoint that re-initializes base data. The request is checked by
 * CheckInnerSignAsync before the handler body runs. The "e" query value is a comma list of event
 * names and "h" names one handler. Both are passed to the scoped IBaseDataManager, and its result
 * is written back as text.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using EvtaNo.Core.Common;
using EvtaNo.Core.Common.BaseData.Manager;

namespace Microsoft.AspNetCore.Builder;

/// <summary>
/// 基础数据管理行为中间件
/// </summary>
public static class BaseDataManagerMiddleware
{
    /// <summary>
    /// 基础数据管理行为中间件
    /// </summary>
    /// <param name="app"></param>
    public static void UseBaseDataManagerMiddleware(this IApplicationBuilder app)
    {
        // Fails at startup rather than at the first request.
        if (app == null)
            throw new OBVOVANArgumentNullException(nameof(app));

        // Map matches this path prefix, and the run delegate ends the pipeline for it.
        app.Map("/api/_system/basedata/init", builder =>
        {
            /* 
             * 示例：
             * /api/_system/basedata/init?e=system/param.changed,bm.param,business/basedata.init&h=bm.param
            */
            builder.Run(async context =>
            {
                await context.CheckInnerSignAsync(async () =>
                {
                    string eventName = context.Request.Query["e"].FirstOrDefault();//sample:system/param.changed
                    string handlerName = context.Request.Query["h"].FirstOrDefault();//sample:bm.param

                    // If either parameter is missing or blank, only a message is written and the
                    // manager is never called.
                    if (string.IsNullOrWhiteSpace(eventName) || string.IsNullOrWhiteSpace(handlerName))
                    {
                        await context.Response.WriteAsync("缺少关键参数(e、h)，请检查");
                        return;
                    }
                    // For example, "e=a,,b" gives ["a","b"], since empty parts are dropped. The
                    // parts themselves are not trimmed.
                    var eventNames = eventName.Split(",", StringSplitOptions.RemoveEmptyEntries).ToList();
                    var baseDataManager = context.RequestServices.GetService<IBaseDataManager>();

                    // The handler name is trimmed and lowercased. " BM.Param " becomes "bm.param".
                    var res = await baseDataManager!.InitAsync(handlerName.Trim().ToLower(), eventNames);
                    await context.Response.WriteAsync($"处理成功：{res}");
                });
            });
        });
    }
}
