/*
 * Turns a failed model validation into a MessageModel failure response before the action runs,
 * unless another filter has already set a result.
 */
using System.Net.Mime;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace EvtaNo.Core.Common.Filters;

/// <summary>
///     模型验证失败过滤器
/// </summary>
public class ActionModelStateInvalidFilterAttribute : ActionFilterAttribute
{
    public override void OnActionExecuting(ActionExecutingContext context)
    {
        if (context.Result == null)
        {
            if (!context.ModelState.IsValid)
            {
                Dictionary<string, List<string>> keyValuePairs = context.ModelState.ToDictionary(dic => dic.Key,
                    dic => dic.Value!.Errors.Select(p => p.ErrorMessage).ToList());

                // The top-level message is the first error of the first key that has any errors,
                // e.g. {Name:[], Age:["required"]} gives "required"; the full per-key map travels
                // in errors.
                List<string>? errorList = keyValuePairs.Values.FirstOrDefault(v => v.Count > 0);
                MessageModel<string>? m = MessageModel<string>.Fail(errorList?.FirstOrDefault(), null);
                m.errors = keyValuePairs;
                // The status stays 200; the failure is signalled inside the JSON body.
                context.Result = new ContentResult
                {
                    Content = m.ToJsonString(), ContentType = MediaTypeNames.Application.Json + ";charset=utf-8",
                    StatusCode = 200
                };
            }
        }
    }
}
