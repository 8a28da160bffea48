using Microsoft.Extensions.DependencyInjection;
using EvtaNo.Core.Common.Captcha;

namespace Microsoft.Extensions.DependencyInjection;

/// <summary>
/// IOC扩展
/// </summary>
public static class CaptchaServiceCollectionExtensions
{
    /// <summary>
    ///  使用Session存储验证码
    /// </summary>
    /// <param name="services"></param>
    /// <returns></returns>
    public static IServiceCollection AddSessionCaptcha(this IServiceCollection services)
    {
        //图形验证码
        services.AddScoped<IImageCaptchaService, ImageCaptchaService>();
        // The image generator keeps the size its captcha service sets, so each request gets its own.
        services.AddScoped<IImageGenerator, DefaultImageGenerator>();

        // Codes are kept in session, so session middleware must be configured.
        services.AddScoped<ICaptchaCodeStorageProvider, SessionCaptchaCodeStorageProvider>();
        return services;
    }
    /// <summary>
    /// 使用Redis存储验证码
    /// </summary>
    /// <param name="services"></param>
    /// <returns></returns>
    public static IServiceCollection AddRedisCaptcha(this IServiceCollection services)
    {
        // Only the Redis variant also registers text-selection captchas and tickets.
        services.AddScoped<IImageCaptchaService, ImageCaptchaService>();
        services.AddScoped<ITextSelectionCaptchaService, TextSelectionCaptchaService>();
        services.AddScoped<ITicketService, TicketService>();

        services.AddScoped<IImageGenerator, DefaultImageGenerator>();

        // Codes are stored in Redis, so AddRedis must have initialized the client.
        services.AddScoped<ICaptchaCodeStorageProvider, RedisCaptchaCodeStorageProvider>();
        return services;
    }
}
