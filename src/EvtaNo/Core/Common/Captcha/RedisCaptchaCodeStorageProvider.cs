/*
 * Keeps captcha codes in Redis under keys built from a fixed prefix and the caller's key, each
 * expiring after 300 seconds.
 */
using EvtaNo.Core.Common.Extension;

namespace EvtaNo.Core.Common.Captcha
{
    /// <summary>
    /// 用Redis存验证码
    /// </summary>
    public class RedisCaptchaCodeStorageProvider : ICaptchaCodeStorageProvider
    {
        private const string RedisKey = "core:img_captcha";

        private const int expireSeconds = 300;

        public T GetCode<T>(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
                return default(T);

            return RedisHelper.Get<T>(RedisKey.ToCacheKey(key));
        }

        public void SaveCode<T>(string key, T captcha)
        {
            // A blank key or a null value is ignored rather than stored, so null cannot clear an
            // entry; it lapses by expiry or is overwritten.
            if (string.IsNullOrWhiteSpace(key) || captcha == null)
                return;

            RedisHelper.Set(RedisKey.ToCacheKey(key), captcha, expireSeconds);
        }
    }
}
