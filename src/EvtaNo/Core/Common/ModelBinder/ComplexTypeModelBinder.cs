/*
 * Binds a complex model from request values one property at a time. For each writable property it
 * asks the framework's binder factory for a binder and runs it in a nested scope named after that
 * property, so the registered trimming binders also reach nested properties.
 */
using Microsoft.AspNetCore.Mvc.Formatters;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.ModelBinding.Binders;
using Microsoft.Extensions.DependencyInjection;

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

    /// <summary>
    /// Binds each property through the binder the factory gives for it, so string properties go
    /// through SimpleStringTrimModelBinder and are trimmed.
    /// </summary>
    public async Task BindModelAsync(ModelBindingContext? bindingContext)
    {
        if (bindingContext == null) throw new ArgumentNullException(nameof(bindingContext));

        var binderFactory = bindingContext.HttpContext.RequestServices.GetRequiredService<IModelBinderFactory>();
        // An existing model is filled in place; otherwise the type needs a public parameterless
        // constructor for Activator.
        var model = bindingContext.Model ?? Activator.CreateInstance(bindingContext.ModelType)!;
        foreach (var property in bindingContext.ModelMetadata.Properties.Where(p => !p.IsReadOnly))
        {
            var binder = binderFactory.CreateBinder(new ModelBinderFactoryContext { Metadata = property, BindingInfo = new BindingInfo { BindingSource = property.BindingSource } });
            // A binder name set by an attribute overrides the property name; e.g. prefix "order"
            // and field "Id" give the model name "order.Id".
            var fieldName = property.BinderModelName ?? property.PropertyName!;
            var modelName = ModelNames.CreatePropertyModelName(bindingContext.ModelName, fieldName);
            using (bindingContext.EnterNestedScope(property, fieldName, modelName, property.PropertyGetter!(model)))
            {
                await binder.BindModelAsync(bindingContext);
                // A property whose binder finds nothing keeps its current value.
                if (bindingContext.Result.IsModelSet) property.PropertySetter!(model, bindingContext.Result.Model);
            }
        }
        // Success is reported even when no property was bound, so the action always receives an
        // instance.
        bindingContext.Result = ModelBindingResult.Success(model);
    }
}
