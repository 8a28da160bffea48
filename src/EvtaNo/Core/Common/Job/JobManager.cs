/*
 * Runs the jobs named in the request's jobname query value against a static registry of job types.
 * RegistJob fills the registry. ExecuteAsync normalizes each requested name, resolves the type
 * from the service provider, passes the request body text to the job's ExecuteAsync and returns
 * one message per requested job. A value without commas takes a single-job path; any comma
 * switches to a loop that reports each job separately.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Text;

namespace EvtaNo.Core.Common.Job
{
    internal class JobManager : IJobManager
    {
        private readonly IServiceProvider _serviceProvider;

        public JobManager(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public async Task<List<string>> ExecuteAsync(HttpContext context)
        {
            string? jobName = context.Request.Query["jobname"].FirstOrDefault();
            if (string.IsNullOrWhiteSpace(jobName))
            {
                return new List<string> { "缺少关键参数(jobname)，请检查" };
            }
            if (!jobName.Contains(","))
            {
                string jobKey = GetJobName(jobName);
                if (!_jobTypes.ContainsKey(jobKey))
                {
                    return new List<string> { $"Job不存在({jobName})，请检查" };
                }
                string bodyContent = await GetBodyContentAsync(context);
                var job = _serviceProvider.GetService(_jobTypes[jobKey]) as IJob;
                // On this path, a failing job or a type the provider cannot resolve (null after
                // the as cast) throws out to the caller uncaught.
                string jobRes = await job!.ExecuteAsync(bodyContent);
                return new List<string> { jobRes };
            }
            // Empty entries are dropped, so "a,,b" runs a and then b. An unknown name is reported
            // with its normalized key, and the loop goes on.
            var jobNames = jobName!.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            List<string> res = new List<string>();
            foreach (var item in jobNames)
            {
                string jobKey = GetJobName(item);
                if (!_jobTypes.ContainsKey(jobKey))
                {
                    res.Add($"Job不存在({jobKey})，请检查");
                    continue;
                }
                // The body is read again for every job. GetBodyContentAsync rewinds the buffered
                // stream, so each job receives the full text.
                string bodyContent = await GetBodyContentAsync(context);
                string jobRes = "";
                try
                {
                    var job = _serviceProvider.GetService(_jobTypes[jobKey]) as IJob;
                    jobRes = await job!.ExecuteAsync(bodyContent);
                }
                catch (Exception ex)
                {
                    // Here a job's exception is logged and its message becomes that job's result,
                    // so later jobs still run.
                    var logger = _serviceProvider.GetService<ILogger<JobManager>>();
                    logger.LogError(ex, $"执行Job异常:{item},{bodyContent}");
                    jobRes = $"{ex.Message}";
                }
                res.Add($"{item}:{jobRes}");
            }
            return res;
        }

        private async Task<string> GetBodyContentAsync(HttpContext context)
        {
            context.Request.EnableBuffering();
            Stream body = context.Request.Body;
            body.Position = 0;
            string content;
            using (var reader = new StreamReader(body, Encoding.UTF8, detectEncodingFromByteOrderMarks: false, bufferSize: 1024, leaveOpen: true))
            {
                content = await reader.ReadToEndAsync();
            }
            context.Request.Body.Position = 0;
            return content;
        }

        /// <summary>
        /// 注册Job
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        public static void RegistJob(string name, Type type)
        {
            if (string.IsNullOrWhiteSpace(name)) return;
            string jobName = GetJobName(name);
            // The first registration of a name wins; later types for the same normalized name are
            // ignored.
            if (!_jobTypes.ContainsKey(jobName))
            {
                _jobTypes.Add(jobName, type);
            }
        }

        public static Dictionary<string, Type> GetJobList()
        {
            // Returns the live registry itself, so changes a caller makes to it alter later
            // lookups.
            return _jobTypes;
        }

        private static string GetJobName(string name) => name.ToLower().Trim();
        private static Dictionary<string, Type> _jobTypes = new Dictionary<string, Type>();
    }
}
