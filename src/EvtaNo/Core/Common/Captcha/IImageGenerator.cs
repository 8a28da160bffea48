namespace EvtaNo.Core.Common.Captcha
{
    /// <summary>
    /// 验证码图片生成
    /// </summary>
    public interface IImageGenerator
    {
        int Width { get; set; }

        int Height { get; set; }

        /// <summary>
        /// 生成验证码字符的图片
        /// </summary>
        byte[] Generate(string code);

        /// <summary>
        /// 生成点选文字的图片，并把每个文字的位置写入模型
        /// </summary>
        byte[] Generate(List<TextSelectionCaptchaModel> textSelectionCaptchaList);
    }
}
