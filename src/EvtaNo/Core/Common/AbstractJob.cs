using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EvtaNo.Core.Common
{
    /// <summary>
    /// 作业
    /// </summary>
    public abstract class AbstractJob : IJob
    {
        /// <summary>
        /// 作业执行方法
        /// </summary>
        /// <param name="param">参数【主参数】</param>
        /// <returns></returns>
        public async Task<string> ExecuteAsync(string param)
        {
            // Keys are case-insensitive, so "Id" and "id" reach the same entry.
            var dicParam = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            if (!string.IsNullOrWhiteSpace(param))
            {
                // A JSON object with keys differing only in case makes Add throw. A blank param, or
                // the JSON literal null, still calls the overload, with an empty dictionary.
                var dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(param);

                foreach (var item in dic ?? new Dictionary<string, string>())
                {
                    dicParam.Add(item.Key, item.Value);
                }
            }

            return await ExecuteAsync(dicParam);
        }

        public abstract Task<string> ExecuteAsync(Dictionary<string, string> param);
    }
}
