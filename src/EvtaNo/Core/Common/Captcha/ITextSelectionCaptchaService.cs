namespace EvtaNo.Core.Common.Captcha
{
    /// <summary>
    /// 文字点选验证码
    /// </summary>
    public interface ITextSelectionCaptchaService
    {
        /// <summary>
        /// 生成验证码
        /// </summary>
        /// <param name="length">文字个数</param>
        /// <returns>key、文字和图片</returns>
        (string, char[], byte[]) GenerateCode(int length);

        /// <summary>
        /// 验证点选结果，成功返回票据，失败返回空字符串
        /// </summary>
        string ValidateCode(string key, List<TextSelectionCaptchaModel> textSelectionCaptchaList);
    }
}
