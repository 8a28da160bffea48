/*
 * Exercises the captcha services end to end, with a small controller driving the session-backed
 * service over HTTP and the Redis-backed services resolved straight from a service collection.
 * Each test generates a code and reads the stored answer back through ICaptchaCodeStorageProvider.
 * It then checks the rendered image size and asserts that a right answer validates once, after
 * which the stored code is consumed and a repeat check fails. The text-selection test also checks
 * that each stored character is drawn at its stored position, and that clicks pass only within an
 * offset and in the stored order. The constructor starts Redis before any test resolves those
 * services.
 */
using System.Drawing;
using EvtaNo.Core.Common.Captcha;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace EvtaNo.Core.Common.Tests;

/// <summary>
/// Lets the session captcha run inside real requests, under the session middleware that the host
/// below configures.
/// </summary>
[ApiController]
public class CaptchaTestController : ControllerBase
{
    [HttpGet("/test/captcha/new")]
    public object New([FromServices] IImageCaptchaService captcha, [FromServices] ICaptchaCodeStorageProvider storage)
    {
        // The stored answer is returned next to the key so the test can submit the right code, and
        // the image is base64 encoded so it fits in a JSON string.
        var (key, image) = captcha.GenerateCode(4);
        return new { key, code = storage.GetCode<string>(key), image = Convert.ToBase64String(image) };
    }

    [HttpGet("/test/captcha/check")]
    public bool Check([FromServices] IImageCaptchaService captcha, string key, string code) => captcha.ValidateCode(key, code ?? "");
}

public class CaptchaTests
{
    public CaptchaTests() => TestRedis.EnsureStarted();

    private static void AssertImage(byte[] png, int width, int height)
    {
        using var image = Image.FromStream(new MemoryStream(png));
        Assert.Equal(width, image.Width);
        Assert.Equal(height, image.Height);
    }

    [Fact]
    public async Task SessionCaptcha_ValidatesTheCodeOnce()
    {
        // UseSession has to come before MapControllers so the controller actions run with a
        // session, and the distributed memory cache backs that session.
        await using var host = await TestWebHost.StartAsync(
            s => s.AddDistributedMemoryCache().AddSession().AddHttpContextAccessor().AddSessionCaptcha(),
            app => { app.UseSession(); app.MapControllers(); });

        var created = (await host.Client.GetStringAsync("/test/captcha/new")).ToJsonObject<Dictionary<string, string>>();
        Assert.Matches("^[0-9]{4}$", created["code"]);
        AssertImage(Convert.FromBase64String(created["image"]), 120, 40);

        // The checks run empty, then correct, then correct: the wrong answer leaves the code
        // usable, the right answer passes once, and the repeat fails.
        string Check(string code) => host.Client.GetStringAsync($"/test/captcha/check?key={created["key"]}&code={code}").Result;
        Assert.Equal("false", Check(""));
        Assert.Equal("true", Check(created["code"]));
        Assert.Equal("false", Check(created["code"]));
    }

    [Fact]
    public void RedisCaptcha_ValidatesTheCodeOnceIgnoringCase()
    {
        using var provider = new ServiceCollection().AddRedisCaptcha().BuildServiceProvider();
        var captcha = provider.GetRequiredService<IImageCaptchaService>();
        var storage = provider.GetRequiredService<ICaptchaCodeStorageProvider>();

        var (key, image) = captcha.GenerateCode(5);
        AssertImage(image, 120, 40);
        Assert.Matches("^[0-9]{5}$", storage.GetCode<string>(key));

        // By the third check the right answer abcd is rejected, so the earlier failed checks have
        // used up the stored code, and it is saved again before the case-insensitive match
        // succeeds.
        storage.SaveCode("captcha:letters", "AbCd");
        Assert.False(captcha.ValidateCode("captcha:letters", " "));
        Assert.False(captcha.ValidateCode("captcha:letters", "abce"));
        Assert.False(captcha.ValidateCode("captcha:letters", "abcd"));
        storage.SaveCode("captcha:letters", "AbCd");
        Assert.True(captcha.ValidateCode("captcha:letters", "aBcD"));
        Assert.False(captcha.ValidateCode("captcha:letters", "aBcD"));
    }

    [Fact]
    public void TextSelectionCaptcha_ReturnsTicketForClicksInOrder()
    {
        using var provider = new ServiceCollection().AddRedisCaptcha().BuildServiceProvider();
        var captcha = provider.GetRequiredService<ITextSelectionCaptchaService>();
        var storage = provider.GetRequiredService<ICaptchaCodeStorageProvider>();

        // The stored list holds each character with its position, in the same order as the
        // returned chars.
        var (key, chars, image) = captcha.GenerateCode(3);
        var stored = storage.GetCode<List<TextSelectionCaptchaModel>>(key);
        Assert.Equal(chars, stored.Select(a => a.Text));
        using (var bitmap = new Bitmap(new MemoryStream(image)))
        {
            Assert.Equal(340, bitmap.Width);
            Assert.Equal(240, bitmap.Height);
            foreach (var item in stored)
            {
                // Counts pixels with brightness below 0.6 in the 24 by 24 square around each
                // stored position; more than 60 shows a glyph is drawn there.
                int dark = 0;
                for (int x = -12; x < 12; x++)
                    for (int y = -12; y < 12; y++)
                        if (bitmap.GetPixel((int)item.PositionX + x, (int)item.PositionY + y).GetBrightness() < 0.6) dark++;
                Assert.True(dark > 60, $"{item.Text} at {item.PositionX},{item.PositionY}: {dark}");
            }
        }

        // Keeps the order and moves every click by dx to the right and by dx upward. An offset of
        // 40 still earns a ticket, while 41 on a fresh code does not.
        List<TextSelectionCaptchaModel> Clicks(List<TextSelectionCaptchaModel> list, float dx) =>
            list.Select(a => new TextSelectionCaptchaModel { Text = a.Text, PositionX = a.PositionX + dx, PositionY = a.PositionY - dx }).ToList();

        var ticket = captcha.ValidateCode(key, Clicks(stored, 40));
        Assert.False(string.IsNullOrEmpty(ticket));
        // The ticket is stored with itself as both key and value.
        Assert.Equal(ticket, storage.GetCode<string>(ticket));
        // These are the exact positions, so the empty result comes only from the code having been
        // consumed by the successful check.
        Assert.Equal("", captcha.ValidateCode(key, Clicks(stored, 0)));

        (key, _, _) = captcha.GenerateCode(3);
        stored = storage.GetCode<List<TextSelectionCaptchaModel>>(key);
        Assert.Equal("", captcha.ValidateCode(key, Clicks(stored, 41)));

        (key, _, _) = captcha.GenerateCode(3);
        stored = storage.GetCode<List<TextSelectionCaptchaModel>>(key);
        // Right positions in reverse order fail, and after that an empty click list fails too.
        stored.Reverse();
        Assert.Equal("", captcha.ValidateCode(key, stored));
        Assert.Equal("", captcha.ValidateCode(key, new List<TextSelectionCaptchaModel>()));
        using var scope = provider.CreateScope();
        // The image captcha can also be resolved from a scope of the same provider.
        AssertImage(scope.ServiceProvider.GetRequiredService<IImageCaptchaService>().GenerateCode(4).Item2, 120, 40);
    }
}
