namespace EvtaNo.Core.Common.Captcha
{
    /// <summary>
    /// 图形验证码
    /// </summary>
    public interface IImageCaptchaService
    {
        /// <summary>
        /// 生成验证码
        /// </summary>
        /// <param name="length">验证码长度</param>
        /// <returns>key和图片</returns>
        (string, byte[]) GenerateCode(int length);

        /// <summary>
        /// 验证验证码【只能使用一次】
        /// </summary>
        bool ValidateCode(string key, string code);
    }
}
