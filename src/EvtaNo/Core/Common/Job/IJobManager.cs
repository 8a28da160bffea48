using Microsoft.AspNetCore.Http;

namespace EvtaNo.Core.Common.Job
{
    /// <summary>
    /// 作业管理
    /// </summary>
    public interface IJobManager
    {
        /// <summary>
        /// 按请求中的jobname执行作业，请求体为参数
        /// </summary>
        /// <param name="context"></param>
        /// <returns>每个作业的执行结果</returns>
        Task<List<string>> ExecuteAsync(HttpContext context);
    }
}
