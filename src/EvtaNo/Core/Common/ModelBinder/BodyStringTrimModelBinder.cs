/*
 * Reads the request body with the standard BodyModelBinder, then trims every writable public
 * string property of the resulting object; nested objects and collections are left as they are.
 */
using System.Reflection;
using Microsoft.AspNetCore.Mvc.Formatters;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.ModelBinding.Binders;

namespace EvtaNo.Core.Common.ModelBinder;

/// <summary>
///     body体字符串去除空格
/// </summary>
public class BodyStringTrimModelBinder : IModelBinder
{
    private readonly BodyModelBinder bodyModelBinder;

    public BodyStringTrimModelBinder(IList<IInputFormatter> formatters,
        IHttpRequestStreamReaderFactory readerFactory)
    {
        bodyModelBinder = new BodyModelBinder(formatters, readerFactory);
    }

    public async Task BindModelAsync(ModelBindingContext? bindingContext)
    {
        if (bindingContext == null) throw new ArgumentNullException(nameof(bindingContext));

        await bodyModelBinder.BindModelAsync(bindingContext!);

        // A failed or empty bind is passed on unchanged.
        if (!bindingContext.Result.IsModelSet) return;

        var vModel = bindingContext.Result.Model;
        foreach (var p in vModel!.GetType().GetProperties().Where(c => c.PropertyType == typeof(string) && c.CanWrite))
        {
            // Null strings stay null, because the trimmed value is computed with null-conditional
            // calls.
            var v = p.GetValue(vModel)?.ToString()?.Trim();
            p.SetValue(vModel, v);
        }
    }
}
