/*
 * Holds one captcha character and the X and Y point where it is expected in the image.
 */
namespace EvtaNo.Core.Common.Captcha
{
    public class TextSelectionCaptchaModel
    {
        public char Text
        {
            get; set;
        }

        public float PositionX
        {
            get; set;
        }

        public float PositionY
        {
            get; set;
        }
    }
}
