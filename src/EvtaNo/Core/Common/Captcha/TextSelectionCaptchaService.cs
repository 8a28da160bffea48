/*
 * Issues click-the-characters captchas: a random key, some random Chinese characters, and an image
 * drawn from them. The character models are stored under the key, and ValidateCode compares
 * submitted points against them in order. It returns a ticket from the ticket service on success
 * and an empty string otherwise. Each key can be validated once.
 */
using EvtaNo.Core.Common.Extension;
using EvtaNo.Core.Common.Helper;

namespace EvtaNo.Core.Common.Captcha
{
    public class TextSelectionCaptchaService : ITextSelectionCaptchaService
    {
        private readonly ICaptchaCodeStorageProvider _captchaCodeStorageProvider;
        private readonly IImageGenerator _imageGenerator;
        private readonly ITicketService _ticketService;

        public TextSelectionCaptchaService(IImageGenerator imageGenerator,
            ICaptchaCodeStorageProvider captchaCodeStorageProvider,
            ITicketService ticketService)
        {
            _imageGenerator = imageGenerator;
            _captchaCodeStorageProvider = captchaCodeStorageProvider;
            _ticketService = ticketService;
        }

        public (string, char[], byte[]) GenerateCode(int length)
        {
            string key = RandomHelper.NextString(10, false);

            List<TextSelectionCaptchaModel> textSelectionCaptchaList = new List<TextSelectionCaptchaModel>();
            //图片
            byte[] image;
            for (int i = 0; i < length; i++)
            {
                textSelectionCaptchaList.Add(new TextSelectionCaptchaModel
                {
                    Text = ChineseGeneratorHelper.GenerateChineseChar()
                });
            }

            // The size is set on the injected generator before Generate, so the image is drawn at
            // 340 by 240.
            _imageGenerator.Width = 340;
            _imageGenerator.Height = 240;
            //生成验证码字符串对应的Byte[]图片
            image = _imageGenerator.Generate(textSelectionCaptchaList);
            //保存验证码字符
            _captchaCodeStorageProvider.SaveCode(key, textSelectionCaptchaList);
            //验证码字符文本
            var textArray = textSelectionCaptchaList.Select(x => x.Text).ToArray();
            // The caller gets only the characters, while storage holds the model list as it was
            // after Generate.
            return (key, textArray, image);
        }

        public string ValidateCode(string key, List<TextSelectionCaptchaModel> textSelectionCaptchaList)
        {
            if (key.IsNullOrWhiteSpace() || !textSelectionCaptchaList.IsNotEmpty())
                return string.Empty;

            List<TextSelectionCaptchaModel> textSelectionCaptchaListTemp = _captchaCodeStorageProvider.
                GetCode<List<TextSelectionCaptchaModel>>(key);

            if (!textSelectionCaptchaListTemp.IsNotEmpty())
                return string.Empty;

            //验证码只能使用一次
            _captchaCodeStorageProvider.SaveCode(key, new List<TextSelectionCaptchaModel>());

            // The stored list has already been replaced by an empty one, so this and every check
            // below ends the key for good.
            if (textSelectionCaptchaList.Count != textSelectionCaptchaListTemp.Count)
                return string.Empty;

            // Entries are matched by index, so clicks must come in the stored order. Each one
            // needs the same character, and its X and Y must each be within 40 of the stored
            // point. For example, stored (100, 50) accepts (130, 85) but rejects (145, 50), since
            // 45 exceeds 40.
            for (int i = 0; i < textSelectionCaptchaListTemp.Count; i++)
            {
                if (!object.Equals(textSelectionCaptchaListTemp[i].Text, textSelectionCaptchaList[i].Text))
                    return string.Empty;

                if (Math.Abs(textSelectionCaptchaListTemp[i].PositionX - textSelectionCaptchaList[i].PositionX) > 40)
                    return string.Empty;

                if (Math.Abs(textSelectionCaptchaListTemp[i].PositionY - textSelectionCaptchaList[i].PositionY) > 40)
                    return string.Empty;
            }

            return _ticketService.GenerateTicket();
        }
    }
}
