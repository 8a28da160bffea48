using Microsoft.AspNetCore.Mvc.Formatters;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.ModelBinding.Binders;

namespace EvtaNo.Core.Common.ModelBinder;

/// <summary>
///     复杂类型模型绑定器
/// </summary>
public class ComplexTypeModelBinder : IModelBinder
{
    private readonly BodyModelBinder bodyModelBinder;

    public ComplexTypeModelBinder(IList<IInputFormatter> formatters,
        IHttpRequestStreamReaderFactory readerFactory)
    {
        bodyModelBinder = new BodyModelBinder(formatters, readerFactory);
    }

    public Task BindModelAsync(ModelBindingContext? bindingContext)
    {
        return Task.CompletedTask;
    }
}
