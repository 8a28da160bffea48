/*
 * A WebApiClientCore request filter that stamps each outgoing call with a signature and its
 * timestamp from InnerInterfaceSign.GetSign. They go out as the Api-Sign and Api-TimeStamp
 * headers, which InnerApiSignCheckAttribute reads on the receiving side; responses pass through
 * untouched.
 */
using Microsoft.AspNetCore.Mvc.Filters;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using WebApiClientCore;
using WebApiClientCore.Attributes;
using EvtaNo.Core.Common.Security;

namespace EvtaNo.Core.Common.Attributes;

/// <summary>
///     WebApiClientCore内部接口签名特性
/// </summary>
[AttributeUsage(AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Class, AllowMultiple = false)]
public class InnerApiSignAttribute : ApiFilterAttribute
{
    public override Task OnRequestAsync(ApiRequestContext context)
    {
        (string sign,long timeStamp)= InnerInterfaceSign.GetSign();
        context.HttpContext.RequestMessage.Headers.Add("Api-Sign", sign);
        // Sent as a decimal string; the checking side reads it back with ObjToInt64.
        context.HttpContext.RequestMessage.Headers.Add("Api-TimeStamp", timeStamp.ToString());
        return Task.CompletedTask;
    }

    public override Task OnResponseAsync(ApiResponseContext context)
    {
        return Task.CompletedTask;
    }
}
