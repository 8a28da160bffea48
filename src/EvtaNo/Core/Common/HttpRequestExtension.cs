/*
 * A request counts as Ajax when X-Requested-With equals XMLHttpRequest exactly, with case, in
 * either the query string or the headers. A missing value compares as unequal.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Net.Http.Headers;
using System;

namespace EvtaNo.Core.Common
{
    /// <summary>
    /// userAgent扩展类
    /// </summary>
    public static class HttpRequestExtension
    {
        /// <summary>
        /// 判断是否为Ajax请求
        /// </summary>
        /// <param name="this"></param>
        /// <returns></returns>
        public static bool IsAjaxRequest(this HttpRequest @this)
        {
            return string.Equals(@this.Query[HeaderNames.XRequestedWith], "XMLHttpRequest", StringComparison.Ordinal) ||
                   string.Equals(@this.Headers[HeaderNames.XRequestedWith], "XMLHttpRequest", StringComparison.Ordinal);
        }
    }
}
