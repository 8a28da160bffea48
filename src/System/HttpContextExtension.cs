/*
 * Reads the connecting peer's IP address, optionally mapped to a place name by IPUtils. It also
 * runs a callback only when the signature headers pass InnerInterfaceSign.CheckSign, and otherwise
 * answers 401 with a fixed JSON body.
 */
using Microsoft.AspNetCore.Http;
using EvtaNo.Core.Common;
using EvtaNo.Core.Common.Attributes;
using EvtaNo.Core.Common.Security;
using System.Net.Mime;

namespace System
{
    /// <summary>
    /// HttpContext扩展
    /// </summary>
    public static class HttpContextExtension
    {
        /// <summary>
        /// 获取远程IP
        /// </summary>
        /// <param name="this"></param>
        /// <returns></returns>
        public static string? GetClientIpAddress(this HttpContext @this)
        {
            // This is the direct peer's address; behind a proxy it is the proxy's, unless
            // forwarding middleware has replaced it.
            return @this.Connection?.RemoteIpAddress?.ToString();
        }

        /// <summary>
        /// 获取远程IP城市信息
        /// </summary>
        /// <param name="this"></param>
        /// <returns></returns>
        public static string? GetClientIpCity(this HttpContext @this)
        {
            var ip = @this.Connection?.RemoteIpAddress?.ToString();
            return ip == null ? null : IPUtils.IPConvertAddr(ip);
        }

        /// <summary>
        /// 内部接口签名验证：Api-Sign、Api-TimeStamp通过时执行func，否则返回401
        /// </summary>
        /// <param name="this"></param>
        /// <param name="func"></param>
        /// <returns></returns>
        public static async Task CheckInnerSignAsync(this HttpContext @this, Func<Task> func)
        {
            var headers = @this.Request.Headers;
            if (headers.ContainsKey("Api-Sign") && headers.ContainsKey("Api-TimeStamp") &&
                InnerInterfaceSign.CheckSign(headers["Api-Sign"], headers["Api-TimeStamp"].ObjToInt64()))
            {
                await func();
                return;
            }
            // Status and content type are set before the body is written, because writing starts
            // the response and the headers can no longer change after that.
            @this.Response.StatusCode = 401;
            @this.Response.ContentType = MediaTypeNames.Application.Json + ";charset=utf-8";
            await @this.Response.WriteAsync(InnerApiSignCheckAttribute._responseContent);
        }
    }
}
