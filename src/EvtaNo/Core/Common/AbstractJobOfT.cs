/*
 * Parses the JSON job parameter straight into T and hands it to the typed overload. A blank or
 * whitespace parameter returns a fixed message and never reaches that overload.
 */
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace EvtaNo.Core.Common
{
    /// <summary>
    /// 作业
    /// </summary>
    public abstract class AbstractJob<T> : IJob
    {
        /// <summary>
        /// 作业执行方法
        /// </summary>
        /// <param name="param">参数【主参数】</param>
        /// <returns></returns>
        public async Task<string> ExecuteAsync(string param)
        {
            if (!string.IsNullOrWhiteSpace(param))
            {
                // The JSON literal null gives default(T), which is still passed on to the
                // overload.
                var obj = JsonConvert.DeserializeObject<T>(param);
                return await ExecuteAsync(obj);
            }

            return "参数不能为空";
        }

        public abstract Task<string> ExecuteAsync(T param);
    }
}
