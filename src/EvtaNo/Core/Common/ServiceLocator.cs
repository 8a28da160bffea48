/*
 * Gives static access to dependency injection services through the current HTTP request. Setup
 * stores the accessor, and each lookup then resolves from HttpContext.RequestServices, so scoped
 * services come from the scope of the current request. Before Setup, or when there is no current
 * HttpContext, lookups return null, default or an empty sequence instead of throwing.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvtaNo.Core.Common
{
    /// <summary>
    /// 服务定位器
    /// </summary>
    public static class ServiceLocator
    {
        private static IHttpContextAccessor _httpContextAccessor;

        /// <summary>
        /// 设置httpContext
        /// </summary>
        /// <param name="httpContextAccessor"></param>
        public static void Setup(IHttpContextAccessor httpContextAccessor)
        {
            // The accessor is held for the lifetime of the process, and calling Setup again
            // replaces it for all callers.
            _httpContextAccessor = httpContextAccessor;
        }

        /// <summary>
        /// 获取指定服务实现
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T GetService<T>()
        {
            // GetService<T> also returns default when T is not registered, so callers must check
            // for null in both cases.
            return _httpContextAccessor?.HttpContext == null ? default : _httpContextAccessor.HttpContext.RequestServices.GetService<T>();
        }

        /// <summary>
        /// 获取【注入的集合服务类】
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static IEnumerable<T> GetServices<T>()
        {
            return _httpContextAccessor?.HttpContext == null ? Enumerable.Empty<T>() : _httpContextAccessor.HttpContext.RequestServices.GetServices<T>();
        }

        /// <summary>
        /// 获取【注入的服务类】
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static object GetService(Type type)
        {
            return _httpContextAccessor?.HttpContext == null ? null : _httpContextAccessor.HttpContext.RequestServices.GetService(type);
        }

        /// <summary>
        /// 获取【注入的集合服务类】
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static IEnumerable<object> GetServices(Type type)
        {
            return _httpContextAccessor?.HttpContext == null ? Enumerable.Empty<object>() : _httpContextAccessor.HttpContext.RequestServices.GetServices(type);
        }
    }
}
