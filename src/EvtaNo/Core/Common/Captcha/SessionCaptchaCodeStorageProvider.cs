/*
 * Keeps captcha codes as strings in the current HTTP session, one entry per caller key, so it
 * needs a request with session enabled.
 */
using Microsoft.AspNetCore.Http;
using EvtaNo.Core.Common.Extension;

namespace EvtaNo.Core.Common.Captcha
{
    /// <summary>
    /// 用Session存验证码的
    /// </summary>
    public class SessionCaptchaCodeStorageProvider : ICaptchaCodeStorageProvider
    {
        private readonly IHttpContextAccessor _httpContextAccessor;

        public SessionCaptchaCodeStorageProvider(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        private const string SessionKey = "EvtaNo.Captcha.Codes";

        public void SaveCode<T>(string key, T captcha)
        {
            // Null removes the entry; any other value is saved as its ToString text.
            if (captcha == null)
            {
                _httpContextAccessor.HttpContext.Session.Remove(SessionKey.ToCacheKey(key));
                return;
            }

            string captchaStr = captcha.ToString();
            _httpContextAccessor.HttpContext.Session.SetString(SessionKey.ToCacheKey(key), captchaStr);
        }

        public T GetCode<T>(string key)
        {
            string captchaStr = _httpContextAccessor.HttpContext.Session.GetString(SessionKey.ToCacheKey(key));

            // An empty stored string reads as missing, so the empty string written by a one-time
            // reset makes later lookups fail.
            if (string.IsNullOrEmpty(captchaStr))
                return default(T);

            // Convert.ChangeType turns the text back into T, so T must be a type that conversion
            // supports, such as string.
            return (T)Convert.ChangeType(captchaStr, typeof(T));
        }
    }
}
