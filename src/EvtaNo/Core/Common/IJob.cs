namespace EvtaNo.Core.Common
{
    /// <summary>
    /// 作业【由JobManager按名称执行】
    /// </summary>
    public interface IJob
    {
        /// <summary>
        /// 作业执行方法
        /// </summary>
        /// <param name="param">参数【请求体】</param>
        /// <returns>执行结果</returns>
        Task<string> ExecuteAsync(string param);
    }
}
