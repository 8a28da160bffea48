/*
 * Demo endpoints, each exercising one library feature: image and text-selection captchas, the
 * duplicate-submit guard, the model-state filter, the inner-API signature check, both id
 * generators, base-data reads and the group webhook. Each captcha issues a key in one call and
 * expects that key back in its validate call.
 */
using EvtaNo.Core.Common.Attributes;
using EvtaNo.Core.Common.Captcha;
using EvtaNo.Core.Common.Filters;
using EvtaNo.Core.Common.WebHook;
using Microsoft.AspNetCore.Mvc;

namespace EvtaNo.Core.Common.Example;

[Route("api/example")]
public class ExampleController : Controller
{
    [HttpGet("captcha/image")]
    public IActionResult ImageCaptcha([FromServices] IImageCaptchaService captcha)
    {
        var (key, image) = captcha.GenerateCode(4);
        // The body is the raw PNG, so the key travels in a response header, and the client must
        // send it back with its answer.
        Response.Headers["Captcha-Key"] = key;
        return File(image, "image/png");
    }

    [HttpGet("captcha/image/validate")]
    public bool ValidateImageCaptcha([FromServices] IImageCaptchaService captcha, string key, string code) => captcha.ValidateCode(key, code);

    [HttpGet("captcha/text")]
    public object TextCaptcha([FromServices] ITextSelectionCaptchaService captcha)
    {
        var (key, chars, image) = captcha.GenerateCode(3);
        // The JSON reply carries the key, the characters to click as a string and the image as
        // base64 text.
        return new { key, chars = new string(chars), image = Convert.ToBase64String(image) };
    }

    [HttpPost("captcha/text/validate")]
    public string ValidateTextCaptcha([FromServices] ITextSelectionCaptchaService captcha, string key, [FromBody] List<TextSelectionCaptchaModel> clicks)
        => captcha.ValidateCode(key, clicks);

    [HttpPost("submit"), DisallowDuplicateSubmit]
    public async Task<string> Submit()
    {
        // Holds the request open for three seconds, so a second submit sent in that window
        // overlaps the first.
        await Task.Delay(3000);
        return "submitted";
    }

    [HttpGet("search"), ActionModelStateInvalidFilter]
    public MessageModel<KeyWordRequestModel> Search(KeyWordRequestModel request) => MessageModel<KeyWordRequestModel>.Success(request);

    [HttpGet("inner"), InnerApiSignCheck]
    public string Inner() => "signed ok";

    [HttpGet("ids")]
    public object Ids([FromServices] IIdGenerator<ExampleController> ids, [FromServices] SnowflakeGenerator snowflake)
        => new { id = ids.NewId().ToString(), snowflake = snowflake.NewId().ToString() };

    [HttpGet("basedata/{key}")]
    public string BaseData([FromServices] IBaseDataService baseData, string key) => baseData.Get(key);

    [HttpPost("wecom")]
    public async Task<string> WeCom([FromServices] IWorkWeixinWebHookService webHook, string key, string text)
    {
        var error = await webHook.SendTextAsync(key, text);
        // A null or empty error means the send went through.
        return string.IsNullOrEmpty(error) ? "sent" : error;
    }
}
