/*
 * Picks a trimming binder by where a value comes from. Plain string request values get
 * SimpleStringTrimModelBinder, body-bound models get BodyStringTrimModelBinder, and non-collection
 * complex types from request values get ComplexTypeModelBinder. Returning null hands every other
 * case to the next registered provider.
 */
using Microsoft.AspNetCore.Mvc.Formatters;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.DependencyInjection;

namespace EvtaNo.Core.Common.ModelBinder;

/// <summary>
///     字符串去除空格
/// </summary>
public class StringTrimModelBinderProvider : IModelBinderProvider
{
    private readonly IList<IInputFormatter> _formatters;

    public StringTrimModelBinderProvider(IList<IInputFormatter> formatters)
    {
        _formatters = formatters;
    }

    public IModelBinder? GetBinder(ModelBinderProviderContext context)
    {
        if (context == null)
        {
            throw new ArgumentNullException(nameof(context));
        }

        // 来自请求的值（查询、表单、路由）；服务、文件、请求头、包体等交给框架或包体分支
        var fromRequestValues = context.BindingInfo.BindingSource == null || BindingSource.ModelBinding.CanAcceptDataFrom(context.BindingInfo.BindingSource);

        if (!context.Metadata.IsComplexType && context.Metadata.ModelType == typeof(string) && fromRequestValues)
        {
            // 字符串类型（来自请求的值）
            return new SimpleStringTrimModelBinder(context.Metadata.ModelType);
        }

        // Any body-bound type, string or complex, lands here, because the string branch above
        // takes only request values.
        if (context.BindingInfo.BindingSource is { } && context.BindingInfo.BindingSource.CanAcceptDataFrom(BindingSource.Body))
        {
            // 请求包体
            return new BodyStringTrimModelBinder(_formatters, context.Services.GetRequiredService<IHttpRequestStreamReaderFactory>());
        }

        // Collections are left to the framework's own binders.
        if (context.Metadata.IsComplexType && !context.Metadata.IsCollectionType && fromRequestValues)
        {
            // 复杂类型（来自请求的值；服务、文件、请求头等交给框架）
            return new ComplexTypeModelBinder(_formatters, context.Services.GetRequiredService<IHttpRequestStreamReaderFactory>());
        }

        return null;
    }
}
