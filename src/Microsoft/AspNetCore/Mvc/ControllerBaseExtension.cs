/*
 * Resolves a service of type T from the current request's scoped provider for an MVC
 * ControllerBase.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.AspNetCore.Mvc;

public static class ControllerBaseExtension
{
    public static T GetService<T>(this ControllerBase @this) => @this.HttpContext.RequestServices.GetService<T>();
}
