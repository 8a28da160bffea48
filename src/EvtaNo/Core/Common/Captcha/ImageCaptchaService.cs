/*
 * Issues numeric image captchas and checks answers against codes kept by an injected storage
 * provider. GenerateCode stores a fresh code under a random key and renders it. ValidateCode reads
 * that key, clears it, then compares, so each key answers one attempt.
 */
using EvtaNo.Core.Common.Helper;

namespace EvtaNo.Core.Common.Captcha
{
    public class ImageCaptchaService : IImageCaptchaService
    {
        private readonly ICaptchaCodeStorageProvider _captchaCodeStorageProvider;
        private readonly IImageGenerator _imageGenerator;

        public ImageCaptchaService(IImageGenerator imageGenerator, ICaptchaCodeStorageProvider captchaCodeStorageProvider)
        {
            _imageGenerator = imageGenerator;
            _captchaCodeStorageProvider = captchaCodeStorageProvider;
        }

        public (string, byte[]) GenerateCode(int length)
        {
            // The 10-character random key is what the caller sends back to ValidateCode; the code
            // itself leaves here only as an image.
            string key = RandomHelper.NextString(10, false);
            string code = RandomHelper.GetRandomNum(length);

            //保存验证码字符
            _captchaCodeStorageProvider.SaveCode(key, code);
            //生成验证码字符串对应的Byte[]图片
            byte[] image = _imageGenerator.Generate(code);

            return (key, image);
        }

        public bool ValidateCode(string key, string code)
        {
            if (code.IsNullOrWhiteSpace())
                return false;

            string storedCode = GetCode(key);
            if (string.IsNullOrEmpty(storedCode))
                return false;

            //验证码只能使用一次
            _captchaCodeStorageProvider.SaveCode(key, string.Empty);

            // The stored code was overwritten above before this comparison, so a wrong answer also
            // uses up the key; letter case is ignored.
            return code.Equals(storedCode, StringComparison.OrdinalIgnoreCase);
        }

        private string GetCode(string key)
        {
            return _captchaCodeStorageProvider.GetCode<string>(key);
        }
    }
}
