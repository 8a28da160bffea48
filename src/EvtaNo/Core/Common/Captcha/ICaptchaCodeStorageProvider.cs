/*
 * A generic key-value store for captcha state; TicketService keeps tickets through it.
 */
namespace EvtaNo.Core.Common.Captcha
{
    /// <summary>
    /// 验证码存储
    /// </summary>
    public interface ICaptchaCodeStorageProvider
    {
        T GetCode<T>(string key);

        void SaveCode<T>(string key, T captcha);
    }
}
