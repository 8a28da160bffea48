/*
 * Binds a simple string from query, form or route values, trimming it before it reaches model
 * state and the framework's SimpleTypeModelBinder.
 */
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.ModelBinding.Binders;
using Microsoft.Extensions.Logging;

namespace EvtaNo.Core.Common.ModelBinder;

/// <summary>
///     使用ValueProvider做字符串去除空格处理
/// </summary>
public class SimpleStringTrimModelBinder : IModelBinder
{
    private readonly Type _type;

    public SimpleStringTrimModelBinder(Type type)
    {
        _type = type;
    }


    public Task BindModelAsync(ModelBindingContext? bindingContext)
    {
        if (bindingContext == null)
        {
            throw new ArgumentNullException(nameof(bindingContext));
        }

        IValueProvider valueProvider = bindingContext.ValueProvider;
        string? modelName = bindingContext.ModelName;
        ValueProviderResult valueProResult = valueProvider.GetValue(modelName);
        // When there is no value under this name, Result stays unset and the parameter keeps its
        // default.
        if (valueProResult == ValueProviderResult.None)
        {
            return Task.CompletedTask;
        }

        // Recording the trimmed value in ModelState means validation and redisplay see the trimmed
        // text.
        string? val = valueProResult.FirstValue!.Trim();
        bindingContext.ModelState.SetModelValue(modelName, new ValueProviderResult(val));
        // The logger factory is taken from request services, since this binder has none injected.
        var simpleTypeModelBinder = new SimpleTypeModelBinder(_type,
            (ILoggerFactory)bindingContext.HttpContext.RequestServices.GetService(typeof(ILoggerFactory)));
        simpleTypeModelBinder.BindModelAsync(bindingContext);
        // SimpleTypeModelBinder reads the raw value again, so its result is trimmed here.
        if (bindingContext.Result.Model is string bound) bindingContext.Result = ModelBindingResult.Success(bound.Trim());
        return Task.CompletedTask;
    }
}
