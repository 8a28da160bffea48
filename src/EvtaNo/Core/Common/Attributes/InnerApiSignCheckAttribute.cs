/*
 * An MVC action filter that rejects a request before the action runs unless it carries both the
 * Api-Sign and Api-TimeStamp headers and InnerInterfaceSign.CheckSign accepts the pair. Both
 * rejection paths answer with the same 401 JSON body, which is built only once.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using System.Net.Mime;
using EvtaNo.Core.Common.Security;
using EvtaNo.Core.Common.Helper;

namespace EvtaNo.Core.Common.Attributes;

/// <summary>
///     内部接口签名验证特性，用于验证签名合法性
/// </summary>
public class InnerApiSignCheckAttribute : ActionFilterAttribute
{
    /// <summary>
    /// Serialized once in the static constructor and shared by every rejection, so no request
    /// serializes it again.
    /// </summary>
    internal static readonly string _responseContent;

    static InnerApiSignCheckAttribute()
    {
        _responseContent = new MessageModel<string>() { status = MessageModelStatusCode.Code401, success = false, msg = "非法访问" }.ToJsonString()!;
    }

    public override void OnActionExecuting(ActionExecutingContext context)
    {
        if (!context.HttpContext.Request.Headers.ContainsKey("Api-Sign") ||
            !context.HttpContext.Request.Headers.ContainsKey("Api-TimeStamp"))
        {
            // Setting Result short-circuits the pipeline, so the action does not run.
            context.Result = new ContentResult
            {
                Content = _responseContent,
                ContentType = MediaTypeNames.Application.Json + ";charset=utf-8",
                StatusCode = 401
            };
        }
        else
        {
            var sign = context.HttpContext.Request.Headers["Api-Sign"];
            long timestamp = context.HttpContext.Request.Headers["Api-TimeStamp"].ObjToInt64();
            if (!InnerInterfaceSign.CheckSign(sign, timestamp))
            {
                context.Result = new ContentResult
                {
                    Content = _responseContent,
                    ContentType = MediaTypeNames.Application.Json + ";charset=utf-8",
                    StatusCode = 401
                };
            }
        }


        // Runs on every path, including after a rejection; it does not undo a Result set above.
        base.OnActionExecuting(context);
    }
}
