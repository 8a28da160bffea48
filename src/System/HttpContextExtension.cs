using Microsoft.AspNetCore.Http;
using EvtaNo.Core.Common;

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
            // This is the direct peer address; behind a proxy it is the proxy's address unless
            // forwarded-headers middleware has already replaced it.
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
            // IPv6 and IPv4 addresses are both passed on as strings; null is returned without a
            // lookup when there is no address.
            return ip == null ? null : IPUtils.IPConvertAddr(ip);
        }
    }
}
